using System;
using Dravidor.Windows;
using Dravidor.Cooperative.Business;
using Dravidor.Cooperative.WindowsUI.Properties;
using Dravidor.Cooperative.WindowsUI.Base;
using System.Windows.Forms;
using System.Threading.Tasks;
using Dravidor.Windows.Csla;
using Csla.Core;

namespace Dravidor.Cooperative.WindowsUI
{
    public partial class FormGenericObjectEdit : FormDockBaseEdit
    {
        private Guid m_id;
        private int m_type;

        /// <summary>
        /// Bindings are wired before any object is known. Every new form clears the categorical
        /// data type cache.
        /// </summary>
        protected FormGenericObjectEdit()
        {
            InitializeComponent();
            ctlGenericObjectEdit.SetUpBindings(bindObject, ewiProvider, false);
            CategoricalDataType.InvalidateCache();
        }

        public FormGenericObjectEdit(Guid id, int type)
            : this()
        {
            m_id = id;
            m_type = type;
        }

        public FormGenericObjectEdit(GenericObjectInfo genericObjectInfo)
            : this(genericObjectInfo.Id, genericObjectInfo.Type)
        {
        }

        /// <summary>
        /// With an object given directly, OnShown skips loading and binds it as is, and m_id and
        /// m_type stay empty.
        /// </summary>
        public FormGenericObjectEdit(IGenericObject iGenericObject)
            : this()
        {
            BusinessObject = iGenericObject;
        }

        protected async override void OnShown(EventArgs e)
        {
            base.OnShown(e);

            // Designer hosting must not load or bind data.
            if (DesignMode)
                return;

            this.BeforeLoading();

            // Loads by m_id and m_type only when no object was passed in. On failure
            // BusinessObject stays null and BindUI binds only the type.
            if (IGenericObject == null)
                await TryLoadGenericObjectAsync();

            BindUI();

            this.AfterLoading();
        }

        protected override void SetIcon()
        {
            IGenericObject iGenericObject = IGenericObject;
            // Without an object, or for a non-folder object, the plain object icon is used.
            if (iGenericObject != null)
            {
                if (iGenericObject.GenericObject.IsFolder)
                {
                    base.SetIcon(Resources.GenericObjectFolder16);
                    return;
                }
            }
            base.SetIcon(Resources.GenericObject16);
        }

        public override string HelpKeyword
        {
            get { return "generic-objects"; }
        }

        private async Task TryLoadGenericObjectAsync()
        {
            try
            {
                IGenericObject genericObject = await GenericObjectBase.GetGenericObjectAsync(m_id, m_type);
                BusinessObject = genericObject;
            }
            catch (Exception ex)
            {
                UIHelper.ShowLoadFailedMessage(StringsScb.GenericObject, ex);
            }
        }

        public IGenericObject IGenericObject
        {
            get { return BusinessObject as IGenericObject; }
            // The first assignment binds from scratch. Replacing an object first cancels the old
            // object's edit through RebindUIAsync (saveObject and rebind false, which completes
            // at once and rethrows its errors here), then binds the new one.
            set 
            {
                if (BusinessObject == null)
                {
                    BusinessObject = value;
                    BindUI();
                }
                else
                {
                    RebindUIAsync(false, false).GetAwaiter().GetResult();
                    BusinessObject = value;
                    BindUI();
                }
            }
        }

        private GenericObject GenericObject
        {
            get { return (IGenericObject == null) ? null : IGenericObject.GenericObject; }
        }

        private void BindUI()
        {
            IGenericObject iGenericObject = IGenericObject;
            if (iGenericObject == null)
                bindObject.DataSource = typeof(IGenericObject);
            else
            {
                // Each BindUI opens a new CSLA edit level, which RebindUIAsync later closes with
                // ApplyEdit or CancelEdit.
                iGenericObject.BeginEdit();
                bindObject.DataSource = iGenericObject;
                ctlGenericObjectEdit.BindUI(bindObject, OnCurrentItemChanged);
                SetIcon();
            }
        }

        /// <summary>
        /// Apply edit, save object if saveObject is true, where in either case, unbinding is performed.
        /// If binding source has a current item, bindObject.Unbind is called as well, applying current values.
        /// </summary>
        /// <param name="saveObject">when true, save the object; this also calls IGenericObject.ApplyEdit</param>
        /// <param name="rebind">if true, rebind the UI; this is the case when the object is not saved, the form stays open and the object must be viewed again</param>
        /// <returns>Returns true if the operation succeeded without exceptions</returns>
        protected async override Task<bool> RebindUIAsync(bool saveObject, bool rebind)
        {
            this.BeforeRebindUI(saveObject);

            bool operationCompleted = false;

            // List change events stay off while unbinding so the controls do not react to
            // intermediate values.
            SetRaiseListChangedEvents(false);
            bindObject.RaiseListChangedEvents = false;
            
            try
            {
                // With apply true, pending control values reach the object before ApplyEdit and
                // SaveAsync.
                UnbindBindingSources(saveObject);
                bindObject.Unbind(saveObject);

                IGenericObject iGenericObject = IGenericObject;
                if (saveObject)
                {
                    iGenericObject.ApplyEdit();
                    try
                    {
                        // A CSLA save returns a new instance. The form switches to it so later
                        // edits and the saved event refer to the saved copy.
                        IGenericObject iSavedObject = (IGenericObject)await iGenericObject.SaveAsync();
                        iGenericObject = iSavedObject;
                        BusinessObject = iSavedObject;
                        ObjectEventHelper.Instance.OnObjectSaved(this, iGenericObject);
                        operationCompleted = true;
                    }
                    catch (Exception ex)
                    {
                        // A failed save leaves operationCompleted false, so the finally block
                        // rebinds the unsaved object and the form stays editable.
                        FormMessage.ShowError(ex);
                    }
                }
                else
                {
                    iGenericObject.CancelEdit();
                    operationCompleted = true;
                }
            }
            finally
            {
                // Rebinds when asked or after a failed save. After a successful save or cancel
                // without rebind, the UI stays unbound.
                if (rebind || !operationCompleted)
                    BindUI();

                // Events come back on before the reset so that the reset reaches the controls.
                bindObject.RaiseListChangedEvents = true;
                SetRaiseListChangedEvents(true);

                if (rebind || !operationCompleted)
                {
                    bindObject.ResetBindings(false);
                    ResetBindingSources();
                }

                this.AfterRebindUI(saveObject, operationCompleted);
            }

            return operationCompleted;
        }

        /// <summary>
        /// Sets RaiseListChangedEvents on root and on all binding sources attached to the properties grids
        /// Use this to avoid events during rebinding
        /// </summary>
        private void SetRaiseListChangedEvents(bool value)
        {   
            ctlGenericObjectEdit.SetRaiseListChangedEvents(value);
            bindObject.RaiseListChangedEvents = value;
        }

        /// <summary>
        /// Detaches of the IGenericObject.ChildProperties binding objects and the root object.
        /// </summary>
        /// <param name="apply">True to save all dirty field values to the IGenericObject.ChildProperties.</param>
        private void UnbindBindingSources(bool apply)
        {
            ctlGenericObjectEdit.UnbindBindingSources(apply);
            bindObject.Unbind(apply);
        }

        /// <summary>
        /// Refreshes all binding sources attached to the properties grids
        /// </summary>
        private void ResetBindingSources()
        {
            ctlGenericObjectEdit.ResetBindingSources();
            bindObject.ResetBindings(false);
        }

    }
}
