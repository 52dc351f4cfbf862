using System;
using System.Windows.Forms;
using Dravidor.Business;
using Dravidor.Cooperative.Business;
using System.Collections.Generic;

namespace Dravidor.Cooperative.WindowsUI
{
    /// <summary>
    /// Maps PropertyTypeId to the control showing that property. The bulk helpers below act on each
    /// control's bindProperty binding source.
    /// </summary>
    public class CtlGenericClassPropertyMapDictionary : Dictionary<Guid, CtlGenericClassPropertyMap>
    {
        /// <summary>
        /// Sets RaiseListChangedEvents on all bind properties.
        /// </summary>
        public void SetControlsRaiseListChangedEvents(bool value)
        {
            foreach (var item in this)
                item.Value.bindProperty.RaiseListChangedEvents = value;
        }

        /// <summary>
        /// Detaches all control binding object on the bind property.
        /// </summary>
        /// <param name="apply">True to save all dirty field values to the data source</param>
        public void UnbindControlBindingSources(bool apply)
        {
            foreach (var item in this)
                item.Value.bindProperty.Unbind(apply);
        }

        public void ResetControlBindings()
        {
            // false means only values changed and the list schema is kept.
            foreach (var item in this)
                item.Value.bindProperty.ResetBindings(false);
        }

        /// <summary>
        /// Sets the visibility of all deprecated controls.
        /// </summary>
        /// <param name="visible"></param>
        public void SetDeprecatedPropertiesVisibility(bool visible)
        {
            foreach (var item in this)
            {
                CtlGenericClassPropertyMap control = item.Value;
                // Each bindProperty holds the GenericClassPropertyMap that SetProperty bound; a
                // null source throws NullReferenceException.
                GenericClassPropertyMap propertyMap =
                    (GenericClassPropertyMap)control.bindProperty.DataSource;

                // Non-deprecated controls are never shown or hidden here.
                if (propertyMap.IsDeprecated)
                    control.Visible = visible;
            }
        }
    }
}
