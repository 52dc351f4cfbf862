/*
 * Edits the whole unit-type collection in a grid, with detail text boxes below it. Showing the
 * form starts an async load that fills both m_unitTypes and the base Collection. RebindUIAsync
 * then commits or discards the edits and rebinds the UI. The field and Collection are reassigned
 * together so they keep pointing at the same object.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Forms;
using Csla;
using Dravidor.Windows;
using Dravidor.Cooperative.Business;
using Dravidor.Cooperative.WindowsUI.Base;

namespace Dravidor.Cooperative.WindowsUI
{
    public partial class FormUnitTypesEdit : FormDockBaseEditCollection
    {
        #region Fields

        UnitTypes m_unitTypes;
        #endregion

        #region Constructors

        public FormUnitTypesEdit()
        {
            InitializeComponent();
            SetGrid(grid);
            BindDeleteEnabled(UnitType.CanEditProperty);
        }

        #endregion

        #region Protected Methods

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            if (DesignMode) return;
            // The returned task is not awaited; TryLoadAsync catches load errors itself and shows
            // them through FormMessage.
            var ignore = TryLoadAsync();
        }

        #endregion

        #region Properties

        public override string HelpKeyword { get { return "unit-types"; } }

        #endregion

        #region Private Methods

        private async Task TryLoadAsync()
        {
            BeforeLoading();
            try
            {
                m_unitTypes = await UnitTypes.GetUnitTypesAsync();
                Collection = m_unitTypes;
                BindUI();
                grid.SetAutoSizeModeNotSetAndWidthPlusMarginIfNoSettingsLoaded();
            }
            catch (Exception exception)
            {
                FormMessage.ShowError(exception);
            }
            AfterLoading();
        }

        protected override async Task<bool> RebindUIAsync(bool saveObject, bool rebind)
        {
            BeforeRebindUI(saveObject);
            bool operationCompleted = false;
            #region Unbind UIs
            // List-change events stay off while the objects are unbound and saved or cancelled.
            // The finally block turns them back on even if any step throws.
            bindObject.RaiseListChangedEvents = false;
            try
            {
                bindObject.Unbind(saveObject);
                #endregion
                if (saveObject)
                {
                    m_unitTypes.ApplyEdit();
                    try
                    {
                        // SaveAsync returns a new collection, so both the field and Collection
                        // take the returned object.
                        Collection = m_unitTypes = await m_unitTypes.SaveAsync();
                        operationCompleted = true;
                    }
                    catch (Exception exception)
                    {
                        FormMessage.ShowError(exception);
                    }
                }
                else
                {
                    m_unitTypes.CancelEdit();
                    operationCompleted = true;
                }
            }
            finally
            {
                // After a failed save, the UI is rebound to the unsaved collection even when
                // rebind is false, so the user's edits stay on screen. Binding happens before
                // events resume, and ResetBindings then refreshes the grid.
                if (rebind || !operationCompleted) BindUI();
                
                bindObject.RaiseListChangedEvents = true;
                if (rebind || !operationCompleted) bindObject.ResetBindings(false);
                AfterRebindUI(saveObject, operationCompleted);
            }
            return operationCompleted;
        }

        protected override void New()
        {
            base.New();
            txtName.Focus();
        }

        #endregion
    }
}
