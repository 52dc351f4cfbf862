/*
 * Keeps one per-property editor control per Guid key and applies a single setting to every one of
 * them in turn: list-change events, unbinding, binding resets, deprecated visibility and
 * copy-button state. Each method walks the whole dictionary, so an empty dictionary does nothing.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Dravidor.Cooperative.Business;

namespace Dravidor.Cooperative.WindowsUI 
{
    public class CtlDataTypeDictionary : Dictionary<Guid, CtlDataTypeBase>
    {		
		public void SetControlsRaiseListChangedEvents(bool value)
		{
			foreach (var pair in this)
            {
            	var item = pair.Value;
				item.bindProperty.RaiseListChangedEvents = value;			
            }
		}

		public void UnbindControlBindingSources(bool apply)
		{
            foreach (var pair in this)
            {
            	var item = pair.Value;
				item.bindProperty.Unbind(apply);
			}
		}
		
		public void ResetControlBindings()
		{
            foreach (var pair in this)
            {
            	var item = pair.Value;
 				item.bindProperty.ResetBindings(false);				
            }
		}

        public void SetDeprecatedPropertiesVisibility(bool visible)
        {
            foreach (var pair in this)
            {
                var control = pair.Value;
                // The data source is cast directly, so it must be a GenericObjectProperty.
                // Controls for non-deprecated properties are skipped and stay visible whatever the
                // flag is.
                var property = (GenericObjectProperty)(control.bindProperty.DataSource);
                if (!property.IsDeprecated)
                    continue;
                control.Visible = visible;
            }
        }

        public void SetCopyButtonsEnabled(bool value)
        {
            foreach (var pair in this)
            {
                pair.Value.btnCopyValue.Enabled = value;
            }
        }		
    }
}
