/*
 * Edits one GenericObject. A top panel shows its id, class and name, and one editor control per
 * property is built below it and kept in m_controls, keyed by class-property id. BindUI attaches
 * bindChild to the caller's binding source and builds the controls. Each current-item change ends
 * pending edits and rebuilds, reusing controls whose key remains and disposing the rest.
 * SetUpBindings should run before BindUI, because the copy-button flag it stores is read only when
 * controls are created.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Csla;
using Dravidor.Windows;
using Csla.Core;
using Csla.Windows;
using Dravidor.Business;
using Dravidor.Business.Csla;
using Dravidor.Cooperative.Business;

namespace Dravidor.Cooperative.WindowsUI
{
    public partial class CtlGenericObjectEdit : Dravidor.Windows.Base.UserControlBase
	{
        EventHandler m_onCurrentItemChanged;
        /// <summary>
        /// Holds the designer text with its {0} placeholder, because CreateControls overwrites the
        /// link's Text with the formatted result.
        /// </summary>
        string m_copyToText = null;
        bool m_showCopyButtons = false;
        /// <summary>
        /// Kept across rebuilds: a control stays here until the current object no longer has that
        /// property id.
        /// </summary>
        CtlDataTypeDictionary m_controls = new CtlDataTypeDictionary();

        public CtlGenericObjectEdit()
		{
			InitializeComponent();
            m_copyToText = lnkCopyNameToFirstProperty.Text;
		}		
		public void SetUpBindings(BindingSource bindingSource, ErrorProvider errorProvider, bool showCopyButtons)
        {
			txtId.Bind(bindChild, GenericObject.IdProperty);
			txtGenericClassName.Bind(bindChild, GenericObject.GenericClassNameProperty);
			txtName.Bind(bindChild, GenericObject.NameProperty);
            m_showCopyButtons = showCopyButtons;			
		}

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            lnkCopyValuesFromAnotherObject.TabStop = false;
            lnkCopyNameToFirstProperty.TabStop = false;
        }

		public void BindUI(BindingSource bindingSource, EventHandler onCurrentItemChanged)
        {
            // Events are off while DataSource and DataMember change, so listeners see no
            // in-between list. ResetBindings then pushes the final state once.
            bindChild.RaiseListChangedEvents = false;
            bindChild.DataSource = bindingSource;
            bindChild.DataMember = "GenericObject";
            bindChild.RaiseListChangedEvents = true;
            bindChild.ResetBindings(false);

            // Remove-then-add stops a repeated BindUI call from subscribing the handler twice. The
            // handler is also stored for controls created later, which subscribe to it.
            bindChild.CurrentItemChanged -= onCurrentItemChanged;
            bindChild.CurrentItemChanged += onCurrentItemChanged;
            m_onCurrentItemChanged = onCurrentItemChanged;
            CreateControls();

            bindChild.CurrentChanged -= OnBindChildCurrentChanged;
            bindChild.CurrentChanged += OnBindChildCurrentChanged;
        }

        public void OnCurrentChanged()
        {
            bindChild.EndEdit();
        }

        void OnBindChildCurrentChanged(object sender, EventArgs e)
        {
            // Pushes pending input on each per-property source before CreateControls hands the
            // reused controls the new item's properties.
            foreach (var pair in m_controls)
            {
                var item = pair.Value;
                item.bindProperty.EndEdit();
            }
            CreateControls();
        }
		
		GenericObject GenericObject 
		{
			get
			{		
				// Null when there is no current item or it is not a GenericObject, and the callers
				// below return early on null.
				return bindChild.Current as GenericObject;
			}
		}
		
		void CopyValuesFromAnotherObject(object sender, LinkLabelLinkClickedEventArgs e)
		{
			var genericObject = GenericObject;
			if (genericObject == null)
				return;

			var igenericObject = genericObject.IGenericObject;

			// Guid.Empty means no project is preselected; only project-type objects supply their
			// own id.
			var projectId = System.Guid.Empty;
			
			// only provide project filter to projects
			if (igenericObject.Type == GenericObjectType.Project)
			{
				projectId = ((ProjectGenericObject)igenericObject).ProjectId;
			}
			
			var formProject = new FormProjectSelect(projectId);
					if (formProject.ShowDialog() != DialogResult.OK)
						return;

			// Cancelling, or confirming with nothing selected, leaves Guid.Empty and stops without
			// copying.
			projectId = formProject.Selected?.Id ?? Guid.Empty;
			if (projectId == Guid.Empty)
				return;
		
			// Limits the list to the chosen project and to the current object's generic class.
			var form = new FormProjectGenericObjectSelect(projectId, igenericObject.GenericObject.GenericClassId);
			if (form.ShowDialog() != DialogResult.OK)
				return;

			var selected = form.Selected;
			try
			{
				// A failure while loading or copying is shown in a message form instead of
				// propagating.
				var source = GenericObjectBase.GetGenericObject(selected.Id, selected.Type);
				igenericObject.CopyFrom(source, false);
			}
			catch (Exception ex)
			{
				FormMessage.ShowError(ex);
			}
		}

        void CopyNameToFirstProperty(object sender, LinkLabelLinkClickedEventArgs e)
        {
            var genericObject = GenericObject;
            if (genericObject == null)
                return;
            // Assumes a first property exists; CreateControls shows this link only when it exists
            // and is string-typed.
            var first = genericObject.Properties[0];
            first.StringValue = genericObject.Name;
        }

        void CreateControls()
        {
            var genericObject = GenericObject;
            if (genericObject == null)
                return;
                
            SuspendLayout();
            try
            {
			    CreateControls(GenericObject, Controls, m_controls, chkShowDeprecatedProperties.Checked, m_onCurrentItemChanged, m_showCopyButtons);
                var isFolder = genericObject.IsFolder;
                chkShowDeprecatedProperties.Visible = !isFolder;
                lnkCopyValuesFromAnotherObject.Visible = !isFolder;
                // Folder status and an empty property list hide it first. Then, when there are
                // properties, the type of the first one decides it.
                lnkCopyNameToFirstProperty.Visible = !isFolder && genericObject.Properties.Count > 0;
                // Example: for a non-folder object whose first property is string-typed with type
                // name "Title", the link reads "Copy name to Title". A date-typed first property
                // hides the link.
                var properties = genericObject.Properties;
                if (properties.Count > 0)
                {
                    var first = properties[0];
                    var isString = first.PropertyTypeDataType.IsString();
                    if(isString)
                        lnkCopyNameToFirstProperty.Text = string.Format(m_copyToText, first.PropertyTypeName);
                    lnkCopyNameToFirstProperty.Visible = isString;
                }
            }
            finally
            {
                // Being in finally, this keeps layout from staying suspended if building controls
                // throws.
                ResumeLayout();
            }
        }
		
		/// <summary>
		/// The dictionary must hold only controls already in the given collection, because stale
		/// entries are removed from that collection and disposed.
		/// </summary>
		public static void CreateControls(GenericObject genericObject, Control.ControlCollection controls, CtlDataTypeDictionary dictionary, bool showDeprecatedProperties, EventHandler onCurrentItemChanged, bool showCopyButtons=false)
        {		 
		    var properties = genericObject.Properties;
			foreach (var iProperty in properties)
			{
				CtlDataTypeBase control;
				if(!dictionary.TryGetValue(iProperty.GenericClassPropertyId, out control))
				{
                    control = NewCtlDataType(iProperty.PropertyTypeDataType, iProperty.PropertyTypeId);
					if (showCopyButtons)
						control.ShowCopyButton();
					dictionary.Add(iProperty.GenericClassPropertyId, control);
					controls.Add(control);
					// Docking places the front-most control last, so BringToFront puts each new
					// control below those already docked, in property order.
					control.Dock = DockStyle.Top;
                    control.BringToFront();
                    // Set only on creation; reused controls keep their visibility, which the
                    // deprecated checkbox handler changes.
                    control.Visible = !iProperty.IsDeprecated || showDeprecatedProperties;

					// Notify parent so it can display dirty indicator
					// properly for sub-controls.
					control.bindProperty.CurrentItemChanged += onCurrentItemChanged;

                    // list data
                    var dropDown = control as CtlDataTypeDropDown;
                    if (dropDown != null)
                        dropDown.TryLoadStringValues(iProperty.GenericClassPropertyId);
				}
				// Runs for both new and reused controls, giving each one the current object's
				// property for its key.
				control.SetProperty(iProperty);
			}

			// Remove properties that aren't in the result
			var ids = dictionary.Keys.ToArray();
			foreach (var id in ids)
            {
            	if (properties.GetGenericObjectProperty(id) == null)
            	{
					controls.Remove(dictionary[id]);
					dictionary[id].Dispose();
					dictionary.Remove(id);
            	}
            }
        }

        /// <summary>
        /// Several values share one editor (three textual kinds, Email and Url, three boolean
        /// kinds); any unlisted value yields null.
        /// </summary>
        static CtlDataTypeBase NewCtlDataType(DataTypeEnum dataType, System.Guid propertyTypeId)
        {
            switch (dataType)
            {
                case DataTypeEnum.Date:
                    return new CtlDataTypeDate();
                case DataTypeEnum.DropDown:
                    return new CtlDataTypeDropDown();
                case DataTypeEnum.MultilineText:
                    return new CtlDataTypeMultilineText();
                case DataTypeEnum.TextualShort:
                case DataTypeEnum.TextualFixed:
                case DataTypeEnum.TextualObservation:
                    return new CtlDataTypeText();
                case DataTypeEnum.Email:
                case DataTypeEnum.Url:
                    return new CtlDataTypeUrl();
                case DataTypeEnum.Boolean:
                case DataTypeEnum.YN:
                case DataTypeEnum.TF:
                    return new CtlDataTypeBool();
                case DataTypeEnum.Integer:
                    return new CtlDataTypeInteger();
                case DataTypeEnum.Decimal:
                    return new CtlDataTypeDecimal();
                case DataTypeEnum.GUID:
                    return new CtlDataTypeGuid();
                case DataTypeEnum.GenericClass:
                    return new CtlDataTypeCategorical();
                default:
                    return null;
            }
        }
		
		public void SetRaiseListChangedEvents(bool value)
		{
			// Per-property sources first, then bindChild; the unbind and reset methods below use
			// the same order.
			m_controls.SetControlsRaiseListChangedEvents(value);
            bindChild.RaiseListChangedEvents = value;			
		}

		public void UnbindBindingSources(bool apply)
		{
			m_controls.UnbindControlBindingSources(apply);
  			bindChild.Unbind(apply);
		}
		
		public void ResetBindingSources()
		{
			m_controls.ResetControlBindings();
			bindChild.ResetBindings(false);
		}

        void OnShowDeprecatedPropertiesCheckedChanged(object sender, EventArgs e)
        {
            m_controls.SetDeprecatedPropertiesVisibility(chkShowDeprecatedProperties.Checked);

            // Find parent that implements IGenericObjectsEdit
            var iGenericObjectsEdit = GetIGenericObjectsEdit(Parent);
            if (iGenericObjectsEdit != null)
                iGenericObjectsEdit.OnShowDeprecatedPropertiesChanged();
        }

        public bool ShowDeprecatedProperties
        {
            get { return chkShowDeprecatedProperties.Checked; }
        }

        public void SetCopyButtonsEnabled(bool value)
        {
            m_controls.SetCopyButtonsEnabled(value);
        }

        /// <summary>
        /// Recursive walk up the Parent chain, starting with the control itself, returning the
        /// first match or null past the top-level control.
        /// </summary>
        internal static IGenericObjectsEdit GetIGenericObjectsEdit(Control control)
        {
            if (control == null)
                return null;

            var result = control as IGenericObjectsEdit;
            if (result != null)
                return result;

            return GetIGenericObjectsEdit(control.Parent);
        }		
    }
}
