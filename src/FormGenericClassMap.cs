/*
 * Edits a GenericClassMap by showing one row control for each property map, where each row chooses
 * a property of another generic class to map from. On load the form fetches that class and lets
 * the map match properties against it. It then builds a choice list that starts with a not-mapped
 * entry and creates or reuses the row controls. RebindUIAsync only stops list-change events and
 * unbinds the rows, applying their values when saving, and it always reports success.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Forms;
using Dravidor.Cooperative.Business;
using Dravidor.Windows;
using Dravidor.Windows.Csla;
using Dravidor.Business;

namespace Dravidor.Cooperative.WindowsUI
{
    public partial class FormGenericClassMap : FormBaseEdit
    {
        GenericClassMap m_genericClassMap;

        // This id is the id of the generic class that encloses the property to be mapped.
        private Guid m_mappedGenericClassId;

        /// <summary>
        /// Keyed by each property map's PropertyTypeId, so a second call to CreateControls reuses
        /// the existing row for a key instead of adding another.
        /// </summary>
        private CtlGenericClassPropertyMapDictionary m_controls = new CtlGenericClassPropertyMapDictionary();

        protected FormGenericClassMap()
        {
            InitializeComponent();
        }

        /// <summary>
        /// mappedGenericClassId names the class whose properties become the choices;
        /// genericClassMap is also stored as BusinessObject.
        /// </summary>
        public FormGenericClassMap(GenericClassMap genericClassMap, Guid mappedGenericClassId)
            : this()
        {
            BusinessObject = m_genericClassMap = genericClassMap;
            m_mappedGenericClassId = mappedGenericClassId;
        }

        protected async override void OnLoad(EventArgs e)
        {
            base.OnLoad (e);
            try
            {
                // Everything in this block runs after the await, including MatchProperties and
                // control creation, and any failure shows the error and closes the form.
                var mappedGenericClass = await GenericClass.GetGenericClassAsync(m_mappedGenericClassId);
                m_genericClassMap.MatchProperties(mappedGenericClass);

                DisplayValueItems displayValueItems = new DisplayValueItems();
                // Guid.Empty as the first choice lets a row stay unmapped.
                displayValueItems.Add(StringsScb.NotMapped, Guid.Empty);

                foreach (GenericClassProperty property in mappedGenericClass.Properties)
                    displayValueItems.Add(property.PropertyTypeName, property.PropertyTypeId);

                // Each row's choices show PropertyTypeName and carry PropertyTypeId.
                CreateControls(displayValueItems);

                lblTo.Text = m_genericClassMap.Name;
                lblFrom.Text = mappedGenericClass.Name;
            }
            catch (Exception ex)
            {
                FormMessage.ShowError(ex);
                Close();
                return;
            }
        }

        public override bool UseFormTextSuffix
        {
            get { return false; }
        }

        private void CreateControls(DisplayValueItems displayValueItems)
        {
            // Sorting is provided by GenericClassPropertyMapList
            foreach (GenericClassPropertyMap propertyMap in m_genericClassMap.Properties)
            {
                CtlGenericClassPropertyMap control;
                if (!m_controls.TryGetValue(propertyMap.PropertyTypeId, out control))
                {
                    control = new CtlGenericClassPropertyMap();
                    m_controls.Add(propertyMap.PropertyTypeId, control);
                    pnlFill.Controls.Add(control);
                    control.Dock = DockStyle.Top;
                    // Top-docked controls are laid out from the back of the z-order, so bringing
                    // each new row to the front places it below the rows added before it, which
                    // keeps the list's order on screen.
                    control.BringToFront();
                }

                control.SetProperty(propertyMap, displayValueItems);
            }
        }

        protected override Task<bool> RebindUIAsync(bool saveObject, bool rebind)
        {
            // Events are switched off before unbinding, so detaching the rows raises no list
            // changes.
            m_controls.SetControlsRaiseListChangedEvents(false);
            m_controls.UnbindControlBindingSources(saveObject);
            return Task.FromResult(true);
        }
    }
}
