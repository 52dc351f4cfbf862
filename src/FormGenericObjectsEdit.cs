/*
 * Edits a collection of generic objects through a grid and a detail control that share one binding
 * source. BindUI opens an edit level on the collection and builds the grid columns once, from the
 * first item's numbered properties. It also wires the search box filter and sort events. When a
 * property changes while several rows are selected, the value is copied from the current item to
 * the other selected rows after a 475 ms pause. With a single row, the grid is only repainted
 * after the same pause. RebindUIAsync saves or cancels the edit, and it rebinds when asked to or
 * when the save fails.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Threading.Tasks;

using Csla;
using Csla.Data;
using Csla.Core;

using Dravidor;
using Dravidor.Poco;
using Dravidor.Business;
using Dravidor.Windows;
using Dravidor.Windows.Csla;

using Dravidor.Cooperative.Business;
using Dravidor.Cooperative.WindowsUI.Properties;


namespace Dravidor.Cooperative.WindowsUI
{
    public partial class FormGenericObjectsEdit : FormBaseEditCollection, IGenericObjectsEdit
    {

        #region Fields
        /// <summary>
        /// Filter returned by the last BindUI call, kept so its FilterChanging and SortChanging
        /// handlers can be removed before the next binding subscribes again.
        /// </summary>
        private IFilterable m_filterSearchBox = null;
        /// <summary>
        /// Set once the id column has been hidden, so the hiding in BindUI happens only once per
        /// form.
        /// </summary>
        private bool m_hasHiddenColId = false;
        /// <summary>
        /// Delays copying a changed value to the other selected rows; each new change restarts it.
        /// </summary>
        private System.Windows.Forms.Timer m_timerCopyValue = new System.Windows.Forms.Timer();
        /// <summary>
        /// Delays the grid repaint after an edit to a single item or its name.
        /// </summary>
        private System.Windows.Forms.Timer m_timerResetBindings = new System.Windows.Forms.Timer();
        /// <summary>
        /// Property read by CopyValue when the copy runs; Guid.Empty means no copy is pending.
        /// </summary>
        private Guid m_genericClassPropertyIdToCopy = Guid.Empty;
        /// <summary>
        /// Columns of deprecated properties, filled only when SetUpGridColumns builds the columns,
        /// and shown or hidden together on request.
        /// </summary>
        private List<DataGridViewColumn> m_deprecatedColumns = new List<DataGridViewColumn>();
        #endregion

        public FormGenericObjectsEdit()
        {
            InitializeComponent();
            this.ApplyVisible = true;

            // The detail control binds to the same bindObject as the grid, so selecting a row
            // changes what it edits.
            ctlGenericObjectEdit.SetUpBindings(this.bindObject, this.ewiProvider, true);
            this.ctlGenericObjectEdit.txtName.KeyUp += OnTxtNameKeyUp;

            this.grid.SetDoubleBuffered(true);
            // Called before any BindUI, so the categorical types cached while binding are loaded
            // after this form opens.
            CategoricalDataType.InvalidateCache();
        }

        private DataGridViewTextBoxColumn colId;
        private DataGridViewTextBoxColumn colName;
        private Grid grid;
        private CtlGenericObjectEdit ctlGenericObjectEdit;
        private Panel pnlTop;
        private Panel pnlSearchBox;
        private SearchBox searchBox;
        private SpltContainer splitContainer;

        public override bool UseFormTextSuffix
        {
            get
            {
                return false;
            }
        }

        protected override void SetIcon()
        {
            base.SetIcon(Dravidor.Cooperative.WindowsUI.Properties.Resources.GenericObject16);
        }

        public override string HelpKeyword
        {
            get
            {
                return "generic-objects";
            }
        }

        public IEditableCollection GenericObjects
        {
            get
            {
                return this.Collection;
            }
        }

        /// <summary>
        /// Removes the old handlers, opens an edit level and builds the columns if there are none
        /// yet. It then binds the list to the grid and search box and subscribes again. Repeated
        /// calls leave exactly one handler on each event.
        /// </summary>
        public FilterableBindingList<C> BindUI<T, C>(GenericObjectsBase<T, C> genericObjects)
            where T : GenericObjectsBase<T, C>
            where C : GenericObjectBase<C>
        {
            if (m_filterSearchBox != null)
            {
                m_filterSearchBox.FilterChanging -= OnFilterOrSortChanging;
                ((ISortable)m_filterSearchBox).SortChanging -= OnFilterOrSortChanging;
            }

            this.Collection = genericObjects;
            // Opens the edit level that RebindUIAsync later closes with ApplyEdit or CancelEdit.
            genericObjects.BeginEdit();

            // Column set-up needs a sample item, so an empty collection gets neither columns nor
            // preloaded categorical types.
            if (genericObjects.Count > 0)
            {
                this.TryLoadCategoricalDataTypes(genericObjects[0].GenericObject.Properties);
                this.SetUpGridColumns(genericObjects[0]);
            }

            this.SetGrid(this.grid);
            this.grid.ContextMenuStrip = null;

            var filterSearchBox = this.bindObject.BindUI<C>(genericObjects, GenericObjectBase<C>.NameProperty,
                grid, this.searchBox);

            this.m_filterSearchBox = filterSearchBox;

            ctlGenericObjectEdit.BindUI(bindObject, OnCurrentItemChanged);
            // Removing before adding keeps a single CurrentChanged subscription across repeated
            // BindUI calls.
            bindObject.CurrentChanged -= OnCurrentChanged;
            bindObject.CurrentChanged += OnCurrentChanged;

            m_filterSearchBox.FilterChanging += OnFilterOrSortChanging;
            ((ISortable)m_filterSearchBox).SortChanging += OnFilterOrSortChanging;

            // NOTE: The first time we bind and assign DataSource, it doesn't
            //       generate columns automatically even if AutoGenerateColumns is not false (because the DataSource is null)
            //
            //       so in that case the colId must be set to not visible.
            // 
            //       Because the columns are added once, only the first time the user selects other items, and this function
            //       is called again, it needs to not show the id column the second time!
            //       An empty collection builds no columns, so there is no colId yet.
            //
            if (!m_hasHiddenColId && colId != null)
            {
                colId.Visible = false;
                m_hasHiddenColId = true;
            }

            // The cast throws if bindObject.BindUI returned some other IFilterable type.
            return (FilterableBindingList<C>)filterSearchBox;
        }

        /// <summary>
        /// Warms the categorical data type cache that SetUpGridColumns reads when it builds combo
        /// box columns. Because the try wraps the whole loop, the first failure shows an error and
        /// skips the remaining properties instead of aborting the binding.
        /// </summary>
        private void TryLoadCategoricalDataTypes(GenericObjectProperties properties)
        {
            try
            {
                foreach (GenericObjectProperty property in properties)
                {
                    if (property.CategoricalDataTypeId.IsEmpty())
                        continue;

                    CategoricalDataType.GetCachedCategoricalDataType(property.CategoricalDataTypeId);
                }
            }
            catch (Exception ex)
            {
                FormMessage.ShowError(ex);
            }
        }

        private void OnCurrentChanged(object sender, EventArgs e)
        {
            this.OnCurrentChanged();
        }

        private void OnCurrentChanged()
        {
            // A pending copy takes the current item as its source when it fires, so it is dropped
            // once the current item changes.
            m_timerCopyValue.Stop();

            ctlGenericObjectEdit.OnCurrentChanged();
            this.SetCopyButtonsEnabled();
        }

        private void OnGridRowStateChanged(object sender, DataGridViewRowStateChangedEventArgs e)
        {
            // Only changes to the Selected state affect how many rows are selected; other row
            // state changes are ignored.
            if (!e.StateChanged.IsFlagged(DataGridViewElementStates.Selected))
                return;

            this.SetCopyButtonsEnabled();
        }

        private void SetCopyButtonsEnabled()
        {
            // Copying needs a source and at least one destination, so two or more selected rows
            // are required.
            ctlGenericObjectEdit.SetCopyButtonsEnabled(grid.SelectedRows.Count > 1);
        }

        private void OnFilterOrSortChanging(object sender, EventArgs e)
        {
            // Commits the pending edit before the filter or sort reorders the list, then resets
            // the timer and copy buttons as for a new current item.
            this.bindObject.EndEdit();
            this.OnCurrentChanged();
        }


        protected override void BindUI()
        {
            // Only a ProjectGenericObjects collection is rebound; any other collection type leaves
            // the UI as it is.
            ProjectGenericObjects projectGenericObjects = this.Collection as ProjectGenericObjects;
            if (projectGenericObjects != null)
                this.BindUI(projectGenericObjects);
        }
 

        #region // FormBaseEditCollection Save/Undo/Revert behaviours

        private IGenericObject Current
        {
            get
            {
                return this.bindObject.Current as IGenericObject;
            }
        }

        public bool HasBeenSaved { get; private set; }

        /// <summary>
        /// Returns whether the save or cancel finished. For example, with saveObject true and
        /// rebind false, a throwing SaveAsync leaves completed false. The finally block then calls
        /// BindUI and ResetBindingSources, and false is returned. With saveObject false and rebind
        /// false, CancelEdit runs and the UI stays unbound.
        /// </summary>
        protected override async Task<bool> RebindUIAsync(bool saveObject, bool rebind)
        {
            bool completed = false;
            // List change events stay off while the sources are unbound and the collection is
            // saved, so the grid does not react to intermediate states.
            this.SetRaiseListChangedEvents(false);
            try
            {
                this.UnbindBindingSources(saveObject);

                if (saveObject)
                {
                    // Commits the edit level opened by BindUI before saving.
                    this.Collection.ApplyEdit();
                    try
                    {
                        var savedCollection = await this.Collection.SaveAsync();

                        this.HasBeenSaved = true;
                        // SaveAsync returns a new collection instance, so later bindings must use
                        // it rather than the one that was edited.
                        this.Collection = (IEditableCollection)savedCollection;
                        completed = true;
                        ObjectEventHelper.Instance.OnObjectSaved(this, savedCollection);
                    }
                    catch (Exception ex)
                    {
                        // On failure completed stays false, so the collection is rebound for
                        // another try and the caller gets false.
                        FormMessage.ShowError(ex);
                    }                
                }
                else
                {
                    this.Collection.CancelEdit();
                    completed = true;
                }
            }
            finally
            {
                // BindUI also calls BeginEdit again, so a rebound collection always has an open
                // edit level.
                if (rebind | !completed)
                    this.BindUI();

                // Events are turned back on before ResetBindingSources so the reset notifications
                // reach the grid and the detail control.
                this.SetRaiseListChangedEvents(true);
                if (rebind | !completed)
                    this.ResetBindingSources();
            }

            return completed;
        }

        private void SetRaiseListChangedEvents(bool value)
        {
            ctlGenericObjectEdit.SetRaiseListChangedEvents(value);
            this.bindObject.RaiseListChangedEvents = value;
        }

        private void UnbindBindingSources(bool apply)
        {
            ctlGenericObjectEdit.UnbindBindingSources(apply);
            bindObject.Unbind(apply);
        }
        private void ResetBindingSources()
        {
            ctlGenericObjectEdit.ResetBindingSources();
            this.bindObject.ResetBindings(false);
        }
        #endregion

        #region IGenericObjectsEdit
        /// <summary>
        /// Copies immediately, on demand. Any pending delayed copy is cancelled first so the same
        /// value is not copied twice.
        /// </summary>
        void IGenericObjectsEdit.CopyValue(Guid propertyId)
        {
            m_genericClassPropertyIdToCopy = Guid.Empty;

            // OnValueChange() and OnCurrentChanged() are not going to be fired, so manually stop the timer
            this.m_timerCopyValue.Stop();

            if (grid.SelectedRows.Count <= 1)
                return;

            this.CopyValueToSelectedItemsNow(propertyId);
        }

        /// <summary>
        /// Decides what an edit to the current item triggers. For example, with three rows selected
        /// and property P edited, P is copied to the other two rows 475 ms after the last change.
        /// Every change restarts the timer, so a burst of edits copies once.
        /// </summary>
        void IGenericObjectsEdit.OnPropertyValueChanged(Guid propertyId)
        {
            m_genericClassPropertyIdToCopy = Guid.Empty;
            m_timerCopyValue.Stop();
            m_timerResetBindings.Stop();

            // No selected cells means there are no destinations and nothing to refresh.
            if (grid.SelectedCells.Count == 0)
                return;
            if (grid.SelectedRows.Count < 2)
            {
                // Only one item is selected, so just refresh the grid after a short period
                if (this.Current != null)
                {
                    // Re-adding after removing keeps one Tick handler however often this runs.
                    m_timerResetBindings.Tick -= OnDelayedResetBindingsAndSetRowsSelected;
                    m_timerResetBindings.Tick += OnDelayedResetBindingsAndSetRowsSelected;
                    m_timerResetBindings.Interval = 475;
                    m_timerResetBindings.Start();
                }
            }
            else
                this.StartCopyValueTimer(propertyId);        
        }

        private void OnTxtNameKeyUp(object sender, KeyEventArgs e)
        {
            // Each key press restarts the delay, so the grid repaints once typing pauses.
            this.m_timerResetBindings.Stop();
            if (this.Current != null)
            {
                m_timerResetBindings.Tick -= OnDelayedResetBindingsAndSetRowsSelected;
                m_timerResetBindings.Tick += OnDelayedResetBindingsAndSetRowsSelected;
                m_timerResetBindings.Interval = 475;
                m_timerResetBindings.Start();
            }
        }

        private void StartCopyValueTimer(Guid propertyId)
        {
            // Stored so the delayed handler knows which property to copy.
            m_genericClassPropertyIdToCopy = propertyId;

            m_timerCopyValue.Tick -= OnDelayedCopyValueToSelectedItems;
            m_timerCopyValue.Tick += OnDelayedCopyValueToSelectedItems;

            m_timerCopyValue.Interval = 475;
            m_timerCopyValue.Start();
        }
        
        private void OnDelayedCopyValueToSelectedItems(object sender, EventArgs e)
        {
            // Stopped first so the copy runs once per change instead of repeating every interval.
            m_timerCopyValue.Stop();
            this.CopyValueToSelectedItemsNow();
        }

        private void CopyValueToSelectedItemsNow(Guid propertyId)
        {
            m_genericClassPropertyIdToCopy = propertyId;
            this.CopyValueToSelectedItemsNow();
        }
        /// <summary>
        /// The current item is the source and is skipped by reference among the selected rows. A
        /// null or empty selection copies nothing. The final Refresh repaints the copied values.
        /// </summary>
        private void CopyValueToSelectedItemsNow()
        {
            IGenericObject[] selectedItems = grid.GetSelectedDataBoundItems<IGenericObject>(false);
            if (selectedItems == null)
                return;
            if (selectedItems.Length == 0)
                return;

            // NOTE: The current item is the source and the rest of the selected items
            //       are each a destination.
            IGenericObject fromGenericObject = this.Current;
            foreach (IGenericObject toGenericObject in selectedItems)
            {
                if (toGenericObject == fromGenericObject)
                {
                    continue;
                }
                this.CopyValue(fromGenericObject, toGenericObject);
            }

            grid.Refresh();
        }

        /// <summary>
        /// Looks up the pending property by id on both objects. If either object lacks it, that
        /// pair is skipped without an error.
        /// </summary>
        private void CopyValue(IGenericObject from, IGenericObject to)
        {
            GenericObjectProperty copyFrom = from.GenericObject.Properties.GetGenericObjectProperty(m_genericClassPropertyIdToCopy);
            GenericObjectProperty copyTo = to.GenericObject.Properties.GetGenericObjectProperty(m_genericClassPropertyIdToCopy);

            if (copyFrom == null)
                return;
            if (copyTo == null)
                return;

            copyTo.CopyFrom(copyFrom, false);
        }

        void IGenericObjectsEdit.OnShowDeprecatedPropertiesChanged()
        {
            // Only the columns recorded at set-up are toggled, so they follow the detail control's
            // setting.
            bool visible = ctlGenericObjectEdit.ShowDeprecatedProperties;
            foreach (var column in m_deprecatedColumns)
                column.Visible = visible;
        }
        #endregion

        private void OnDelayedResetBindingsAndSetRowsSelected(object sender, EventArgs e)
        {
            // Stopped so the repaint happens once per edit burst.
            m_timerResetBindings.Stop();

            IGenericObject current = this.Current;

            // Refresh the grid so the current item shows its changed values.
            if (current != null)
                grid.Refresh();
        }

        #region Grid Columns Generation

        /// <summary>
        /// Returns early when the grid already has columns, so the first item's numbered properties
        /// define the columns for every later binding. Data types not listed in the switch get no
        /// column.
        /// </summary>
        private void SetUpGridColumns<C>(GenericObjectBase<C> genericObject)
            where C : GenericObjectBase<C>
        {
            if (this.grid.ColumnCount > 0)
                return;

            this.grid.BeginInit();

            colId = this.grid.AddTextBoxColumn(GenericObjectBase<C>.IdProperty, true);
            colName = this.grid.AddTextBoxColumn(GenericObjectBase<C>.NameProperty, false);

            colId.Visible = false;

            PropertyInfoFriendlyName[] numberedProperties = genericObject.GetNumberedProperties();

            foreach (var property in numberedProperties)
            {
                DataGridViewColumn column = null;

                switch (property.Property.PropertyTypeDataType)
                {
                    case DataTypeEnum.Date:
                        column = this.grid.AddDateTimeColumn(property.PropertyInfo, false, "d");
                        break;
                    // For strings use a textbox cell type data grid view
                    case DataTypeEnum.TextualShort:
                    case DataTypeEnum.TextualLong:
                    case DataTypeEnum.TextualFixed:
                    case DataTypeEnum.TextualOpen:
                    case DataTypeEnum.TextualObservation:
                    case DataTypeEnum.Uri:
                    case DataTypeEnum.Email:
                        column = this.grid.AddTextBoxColumn(property.PropertyInfo, false);
                        break;
                    // For bool use a checkbox cell type data grid view
                    // note: set to allow indeterminate state (mixed)
                    case DataTypeEnum.Boolean:
                    case DataTypeEnum.CheckBox:
                    case DataTypeEnum.CheckBoxLiteral:
                        column = this.grid.AddCheckBoxColumn(property.PropertyInfo, false, true);
                        break;
                    case DataTypeEnum.CategoricalDataType:
                        // if it's a flags categorical data type do a textbox basic column
                        if (property.Property.CategoricalDataTypeIsFlags)
                        {
                            column = this.grid.AddTextBoxColumn(property.PropertyInfo, true);
                            break;
                        }
                        // Reads the cache that TryLoadCategoricalDataTypes filled during binding.
                        var dataType = CategoricalDataType.GetCachedCategoricalDataType(property.Property.CategoricalDataTypeId);
                        column = this.grid.AddComboBoxColumn(property.PropertyInfo, dataType.Values,
                            CategoricalDataTypeValue.CodeProperty, CategoricalDataTypeValue.ValueProperty, false);
                        break;
                }
            
                if (column != null)
                {
                    column.HeaderText = property.FriendlyName;
                    // Deprecated columns start hidden whatever the detail control's setting is,
                    // until OnShowDeprecatedPropertiesChanged runs.
                    column.Visible = !property.Property.IsDeprecated;
                    if (property.Property.IsDeprecated)
                        m_deprecatedColumns.Add(column);
                }
            }

            // Turning off auto generation before assigning DataSource keeps the grid to the
            // columns added above.
            this.grid.AutoGenerateColumns = false;
            this.grid.DataSource = this.bindObject;

            this.grid.EndInit();
        }

        #endregion
    }
}
