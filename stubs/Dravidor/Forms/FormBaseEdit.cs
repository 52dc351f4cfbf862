// Stand-in for the maker's shared library (Dravidor): the base of forms that edit a CSLA object.
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows.Forms;
using Dravidor.Windows.Base;
using IEditableBusinessObject = Csla.Core.IEditableBusinessObject;
using ISavable = Csla.Core.ISavable;
using ISupportUndo = Csla.Core.ISupportUndo;
using ITrackStatus = Csla.Core.ITrackStatus;

namespace Dravidor.Windows.Csla
{
    /// <summary>
    /// Edits <see cref="BusinessObject"/> through bindObject. OK, Apply and Cancel call
    /// <see cref="RebindUIAsync"/> with (true, false), (true, true) and (false, false); OK and
    /// Cancel then close. Closing the window otherwise cancels as Cancel does.
    /// </summary>
    public class FormBaseEdit : FormBaseDialog
    {
        private readonly Container m_components = new Container();
        private readonly BtnButton m_btnApply = new BtnButton();
        private bool m_applyVisible;
        private bool m_closeOnly;
        private bool m_closing;
        protected BindingSource bindObject;
        protected ErrorWarningInformationProvider ewiProvider;

        public FormBaseEdit()
        {
            bindObject = new BindingSource(m_components);
            ewiProvider = new ErrorWarningInformationProvider(m_components) { ContainerControl = this, DataSource = bindObject };
            bindObject.CurrentItemChanged += OnCurrentItemChanged;
            bindObject.ListChanged += OnBindObjectListChanged;
            AddBottomButton(m_btnApply, "Apply");
            m_btnApply.Visible = false;
            m_btnApply.Click += OnApplyClick;
        }

        public IEditableBusinessObject BusinessObject { get; set; }

        /// <summary>The edited object (BusinessObject here, the collection in FormBaseEditCollection).</summary>
        internal virtual object Edited
        {
            get { return BusinessObject; }
            set { BusinessObject = (IEditableBusinessObject)value; }
        }

        /// <summary>The edited object's state: it drives the dirty indicator and the close-as-cancel rule.</summary>
        internal ITrackStatus Tracked => Edited as ITrackStatus;

        public bool ApplyVisible
        {
            get { return m_applyVisible; }
            set
            {
                m_applyVisible = value;
                m_btnApply.Visible = value && !m_closeOnly;
            }
        }

        /// <summary>Unbinds, then saves (saveObject) or cancels the edit, and rebinds when asked; true when done.</summary>
        protected virtual async Task<bool> RebindUIAsync(bool saveObject, bool rebind)
        {
            BeforeRebindUI(saveObject);
            bool completed = false;
            try
            {
                bindObject.Unbind(saveObject);
                var edited = (ISupportUndo)Edited;
                if (saveObject)
                {
                    edited.ApplyEdit();
                    Edited = await ((ISavable)edited).SaveAsync();
                    ObjectEventHelper.Instance.OnObjectSaved(this, Edited);
                }
                else
                    edited.CancelEdit();
                completed = true;
            }
            catch (Exception ex)
            {
                FormMessage.ShowError(ex);
            }
            finally
            {
                if (rebind || !completed)
                {
                    ((ISupportUndo)Edited).BeginEdit();
                    bindObject.DataSource = Edited;
                }
                AfterRebindUI(saveObject, completed);
            }
            return completed;
        }

        protected void BeforeRebindUI(bool saveObject)
        {
            UseWaitCursor = true;
            m_btnOK.Enabled = m_btnCancel.Enabled = m_btnApply.Enabled = false;
        }

        protected void AfterRebindUI(bool saveObject, bool completed)
        {
            UseWaitCursor = false;
            m_btnOK.Enabled = m_btnCancel.Enabled = true;
            OnCurrentItemChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Mono's CurrencyManager refreshes the bound controls on a change of the current item only
        /// until the position first moves (or an item is added): refresh them on every change, as .NET does.
        /// </summary>
        private void OnBindObjectListChanged(object sender, ListChangedEventArgs e)
        {
            if (e.ListChangedType != ListChangedType.ItemChanged || e.NewIndex != bindObject.Position)
                return;
            foreach (Binding binding in bindObject.CurrencyManager.Bindings)
                binding.ReadValue();
        }

        /// <summary>The dirty indicator: Apply is enabled while the object has unsaved changes.</summary>
        protected void OnCurrentItemChanged(object sender, EventArgs e)
        {
            m_btnApply.Enabled = m_btnOK.Enabled && Tracked != null && Tracked.IsDirty;
        }

        public void SetCancelTextToCloseAndHideOKApply()
        {
            m_closeOnly = true;
            m_btnCancel.Text = "Close";
            m_btnOK.Visible = false;
            m_btnApply.Visible = false;
            AcceptButton = null;
        }

        public void SetCancelTextToCancelAndShowOKApply()
        {
            m_closeOnly = false;
            m_btnCancel.Text = "Cancel";
            m_btnOK.Visible = true;
            m_btnApply.Visible = m_applyVisible;
            AcceptButton = m_btnOK;
        }

        protected override async Task OKAsync()
        {
            if (!ValidateChildren())
                return;
            if (Tracked != null && !await RebindUIAsync(true, false))
                return;
            m_closing = true;
            CloseWith(DialogResult.OK);
        }

        internal override async Task CancelAsync()
        {
            m_closing = true;
            if (Tracked != null)
                await RebindUIAsync(false, false);
            CloseWith(DialogResult.Cancel);
        }

        private async void OnApplyClick(object sender, EventArgs e)
        {
            try
            {
                ValidateChildren();
                await RebindUIAsync(true, true);
            }
            catch (Exception ex)
            {
                FormMessage.ShowError(ex);
            }
        }

        protected override async void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            if (e.Cancel || m_closing || Tracked == null)
                return;
            m_closing = true;
            try
            {
                await RebindUIAsync(false, false);
            }
            catch (Exception ex)
            {
                FormMessage.ShowError(ex);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                m_components.Dispose();
            base.Dispose(disposing);
        }
    }
}
