/*
 * Edits one GenericClass and its ordered list of properties in a docked form. A form built from an
 * id loads the object when it is first shown, while a form built from an object uses it as it is.
 * BindUI then opens an edit on the object and binds bindObject to it and bindProperties to a
 * sortable view of its property list. The grid buttons and the context menu add, delete and
 * reorder properties, and the bottom panels edit the limits of the current property. RebindUIAsync
 * ends the edit by saving or cancelling and rebinds when asked or when the operation fails.
 */
using System;
using System.Windows.Forms;
using Dravidor.Cooperative.Business;
using Dravidor.Cooperative.WindowsUI.Base;
using Dravidor.Poco;
using Dravidor.Windows;
using Dravidor.Business;
using System.Threading.Tasks;
using Dravidor.Windows.Csla;
using Dravidor.Business.Csla;

namespace Dravidor.Cooperative.WindowsUI
{
    public class FormGenericClassEdit : FormDockBaseEdit
    {
        Guid m_id;
        /// <summary>
        /// Sortable view returned by BindUISortOrderList; it is replaced on each BindUI with a
        /// bound object and used by SortAndReposition to reapply the list order.
        /// </summary>
        ISortable m_sortedColumns;
        private LblLabel lblId;
        private TxtTextBox txtId;
        private TxtTextBox txtName;
        private LblLabel lblName;
        private Panel pnlTop;
        private Panel pnlGrid;
        private Panel pnlBottom;
        private ToolTip toolTip;
        private BtnLightweight btnMoveDown;
        private BtnLightweight btnMoveUp;
        private BtnLightweight btnDelete;
        private BtnLightweight btnNew;
        private Grid grid;
        /// <summary>
        /// Supplies the rows of the grid, and its current item feeds the bottom panel's controls.
        /// </summary>
        private BindingSource bindProperties;
        private TxtNumeric txtMinIntegerValue;
        private LblLabel lblInteger;
        private Panel pnlInteger;
        private Panel pnlMinMax;
        private LblLabel lblMinimum;
        private LblLabel lblMaximum;
        private TxtNumeric txtMaxIntegerValue;
        private Panel pnlDecimal;
        private TxtNumeric txtMaxDecimalValue;
        private TxtNumeric txtMinDecimalValue;
        private LblLabel lblDecimalValue;
        private Panel pnlString;
        private TxtNumeric txtMaxStringLength;
        private TxtNumeric txtMinStringLength;
        private LblLabel lblStringLength;
        private LblHeadingMed lblProperties;
        private Panel pnlDeprecated;
        private ChkCheckBox chkIsDeprecated;
        private ErrorWarningInformationProvider ewiProperties;
        private DataGridViewTextBoxColumn colPropertyTypeName;
        private DataGridViewTextBoxColumn colDataTypeOrCategoricalDataTypeName;
        private DataGridViewTextBoxColumn colUnitTypeName;
        private DataGridViewTextBoxColumn colMinimum;
        private DataGridViewTextBoxColumn colMaximum;
        private DataGridViewCheckBoxDisabledColumn colIsDeprecated;


        protected FormGenericClassEdit()
        {
            InitializeComponent();
            // Column-header sorting is disabled, so row order comes only from the list order
            // changed by the move buttons.
            grid.DisableColumnSorting();
            this.SetGrid(grid);
            // The context menu is built after InitializeComponent because it reuses the buttons
            // and tooltip created there.
            SetUpContextMenu();

            bindProperties.CurrentItemChanged += new EventHandler(OnCurrentItemChanged);
        }

        public FormGenericClassEdit(Guid id)
            : this()
        {
            m_id = id;
        }

        public FormGenericClassEdit(GenericClass genericClass)
            : this()
        {
            BusinessObject = genericClass;
        }

        /// <summary>
        /// GenericClass is null here only for a form built from an id, so only that form loads. If
        /// the load fails, BindUI still runs and binds the sources to types, leaving the form
        /// empty.
        /// </summary>
        protected override async void OnShown(EventArgs e)
        {
            base.OnShown(e);

            if (DesignMode)
                return;

            this.BeforeLoading();

            if (GenericClass == null)
                await TryLoadAsync();

            BindUI();
            
            this.AfterLoading();

            // Focus goes to the name box only for a new object.
            if (GenericClass != null && GenericClass.IsNew)
                txtName.Focus();
        }

        public override string HelpKeyword
        {
            get { return "generic-classes"; }
        }

        /// <summary>
        /// Any load exception is reported to the user and swallowed, so BusinessObject keeps its
        /// previous value.
        /// </summary>
        async System.Threading.Tasks.Task TryLoadAsync()
        {

            try
            {
                GenericClass instance = await GenericClass.GetGenericClassAsync(m_id);
                BusinessObject = instance;
            }
            catch (Exception ex)
            {
                UIHelper.ShowLoadFailedMessage(StringsScb.GenericClass, ex);
            }

        }

        /// <summary>
        /// Null until an object is loaded or assigned.
        /// </summary>
        public GenericClass GenericClass
        {
            get { return BusinessObject as GenericClass; }
        }

        /// <summary>
        /// BeginEdit must come before binding so that CancelEdit in RebindUIAsync can roll back
        /// everything the user changed.
        /// </summary>
        void BindUI()
        {
            GenericClass genericClass = GenericClass;
            if (genericClass == null)
            {
                bindObject.DataSource = typeof(GenericClass);
                bindProperties.DataSource = typeof(GenericClassProperties);
            }
            else
            {
                genericClass.BeginEdit();
                bindObject.DataSource = genericClass;
                m_sortedColumns = bindProperties.BindUISortOrderList(genericClass.Properties);
                m_sortedColumns.SortChanging += OnSortChanging;
            }

            grid.SetAutoSizeModeNotSetAndWidthPlusMarginIfNoSettingsLoaded();
        }

        /// <summary>
        /// Commits the pending edit of the current row before the list is reordered, so the edit is
        /// not lost or applied to the wrong row.
        /// </summary>
        void OnSortChanging(object sender, EventArgs e)
        {
            bindProperties.EndEdit();
        }

        /// <summary>
        /// List-changed events are switched off so the controls do not react while the sources are
        /// unbound, and the child list is unbound before the parent. On a save, ApplyEdit commits
        /// the edit and SaveAsync returns a new instance that replaces BusinessObject. If the save
        /// throws, the error is shown and the result stays false. Example: with saveObject true and
        /// rebind false, a successful save skips BindUI, but a failed one rebinds so the form stays
        /// editable.
        /// </summary>
        protected override async Task<bool> RebindUIAsync(bool saveObject, bool rebind)
        {
            this.BeforeRebindUI(saveObject);

            bool operationCompleted = false;

            bindObject.RaiseListChangedEvents = false;
            bindProperties.RaiseListChangedEvents = false;
            try
            {
                bindProperties.Unbind(saveObject);
                bindObject.Unbind(saveObject);
                GenericClass genericClass = GenericClass;

                if (saveObject)
                {
                    genericClass.ApplyEdit();

                    try
                    {
                        genericClass = await genericClass.SaveAsync();
                        BusinessObject = genericClass;
                        operationCompleted = true;

                        // Passes the instance returned by SaveAsync, not the one that was saved.
                        ObjectEventHelper.Instance.OnObjectSaved(this, genericClass);
                    }
                    catch (Exception ex)
                    {
                        FormMessage.ShowError(ex);                        
                    }                   
                }
                else
                {
                    genericClass.CancelEdit();
                    operationCompleted = true;                    
                }
            }
            finally
            {
                if (rebind || !operationCompleted)
                    BindUI();
                bindObject.RaiseListChangedEvents = true;
                bindProperties.RaiseListChangedEvents = true;

                if (rebind || !operationCompleted)
                {
                    // Passing false refreshes the bound values only; the data schema is taken as
                    // unchanged.
                    bindObject.ResetBindings(false);
                    bindProperties.ResetBindings(false);
                }

                this.AfterRebindUI(saveObject, operationCompleted);
            }

            return operationCompleted;
        }

        /// <summary>
        /// Null when the list is empty.
        /// </summary>
        GenericClassProperty GenericClassProperty
        {
            get { return bindProperties.Current as GenericClassProperty; }
        }

        /// <summary>
        /// Returns without change if the dialog is cancelled or gives no type. The panels' Enabled
        /// states are bound to the new property's IsDataType flags, so focus goes to the panel that
        /// matches its data type. The deprecated panel is the fallback.
        /// </summary>
        void NewProperty(object sender, EventArgs e)
        {
            FormPropertyTypeSelect form = new FormPropertyTypeSelect();
            if (form.ShowDialog() != DialogResult.OK)
                return;

            PropertyTypeInfo ti = form.PropertyTypeInfo;
            if (ti == null)
                return;

            GenericClassProperty genericClassProperty = GenericClass.Properties.AddNew(ti);
            bindProperties.Position = bindProperties.IndexOf(genericClassProperty);

            if (pnlInteger.Enabled)
                pnlInteger.Focus();
            else   
            if (pnlDecimal.Enabled)
                pnlDecimal.Focus();
            else if (pnlString.Enabled)
                pnlString.Focus();
            else
                pnlDeprecated.Focus();
        }

        void DeleteProperty(object sender, EventArgs e)
        {
            bindProperties.RemoveSelectedRows(grid, true);
        }

        /// <summary>
        /// SortAndReposition keeps the moved property selected at its new place.
        /// </summary>
        void MoveUp(object sender, EventArgs e)
        {
            GenericClassProperty genericClassProperty = GenericClassProperty;
            if (genericClassProperty != null)
            {
                GenericClass.Properties.MoveUp(genericClassProperty);
                SortAndReposition(genericClassProperty);
            }
        }

        void MoveDown(object sender, EventArgs e)
        {
            GenericClassProperty genericClassProperty = GenericClassProperty;
            if (genericClassProperty != null)
            {
                GenericClass.Properties.MoveDown(genericClassProperty);
                SortAndReposition(genericClassProperty);
            }
        }

        /// <summary>
        /// Example: a property at index 2 is moved up, RefreshSort reorders the view, and IndexOf
        /// returns 1, so Position becomes 1.
        /// </summary>
        void SortAndReposition(GenericClassProperty current)
        {
            m_sortedColumns.RefreshSort();
            bindProperties.Position = bindProperties.IndexOf(current);
        }
        /// <summary>
        /// The bottom panel starts disabled and is enabled only while the list has at least one
        /// row.
        /// </summary>
        void OnBindPropertiesCurrentChanged(object sender, EventArgs e)
        {
            pnlBottom.Enabled = bindProperties.Count > 0;
        }

        /// <summary>
        /// The menu items reuse the handlers and tooltips of the four buttons, with a separator
        /// between adding or deleting and moving.
        /// </summary>
        void SetUpContextMenu()
        {
            ContextMenuStrip contextMenuStrip = new ContextMenuStrip();
            ToolStripItemCollection items = contextMenuStrip.Items;

            items.Add(btnNew, this.toolTip, new EventHandler(this.NewProperty));
            items.Add(btnDelete, toolTip, new EventHandler(this.DeleteProperty));
            items.Add("-");
            items.Add(btnMoveUp, this.toolTip, new EventHandler(this.MoveUp));
            items.Add(btnMoveDown, this.toolTip, new EventHandler(this.MoveDown));

            grid.ContextMenuStrip = contextMenuStrip;
        }

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Grid columns are read-only, so property values are edited only through the bottom panel.
        /// Its boxes write back on each change and display with the format "0.##". Each limit panel
        /// is enabled only when the current property's matching IsDataType flag is true.
        /// ewiProperties shows the validation messages for bindProperties.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormGenericClassEdit));
            this.lblId = new System.Windows.Forms.LblLabel();
            this.txtId = new System.Windows.Forms.TxtTextBox();
            this.txtName = new System.Windows.Forms.TxtTextBox();
            this.lblName = new System.Windows.Forms.LblLabel();
            this.pnlTop = new System.Windows.Forms.Panel();
            this.btnMoveDown = new System.Windows.Forms.BtnLightweight();
            this.btnMoveUp = new System.Windows.Forms.BtnLightweight();
            this.btnDelete = new System.Windows.Forms.BtnLightweight();
            this.btnNew = new System.Windows.Forms.BtnLightweight();
            this.lblProperties = new System.Windows.Forms.LblHeadingMed();
            this.pnlGrid = new System.Windows.Forms.Panel();
            this.grid = new Dravidor.Windows.Grid();
            this.colPropertyTypeName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colDataTypeOrCategoricalDataTypeName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colUnitTypeName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colMinimum = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colMaximum = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colIsDeprecated = new System.Windows.Forms.DataGridViewCheckBoxDisabledColumn();
            this.bindProperties = new System.Windows.Forms.BindingSource(this.components);
            this.pnlBottom = new System.Windows.Forms.Panel();
            this.pnlDeprecated = new System.Windows.Forms.Panel();
            this.chkIsDeprecated = new System.Windows.Forms.ChkCheckBox();
            this.pnlString = new System.Windows.Forms.Panel();
            this.txtMaxStringLength = new System.Windows.Forms.TxtNumeric();
            this.txtMinStringLength = new System.Windows.Forms.TxtNumeric();
            this.lblStringLength = new System.Windows.Forms.LblLabel();
            this.pnlDecimal = new System.Windows.Forms.Panel();
            this.txtMaxDecimalValue = new System.Windows.Forms.TxtNumeric();
            this.txtMinDecimalValue = new System.Windows.Forms.TxtNumeric();
            this.lblDecimalValue = new System.Windows.Forms.LblLabel();
            this.pnlInteger = new System.Windows.Forms.Panel();
            this.txtMaxIntegerValue = new System.Windows.Forms.TxtNumeric();
            this.txtMinIntegerValue = new System.Windows.Forms.TxtNumeric();
            this.lblInteger = new System.Windows.Forms.LblLabel();
            this.pnlMinMax = new System.Windows.Forms.Panel();
            this.lblMinimum = new System.Windows.Forms.LblLabel();
            this.lblMaximum = new System.Windows.Forms.LblLabel();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.ewiProperties = new Dravidor.Windows.Csla.ErrorWarningInformationProvider(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.bindObject)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ewiProvider)).BeginInit();
            this.pnlMain.SuspendLayout();
            this.pnlTop.SuspendLayout();
            this.pnlGrid.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindProperties)).BeginInit();
            this.pnlBottom.SuspendLayout();
            this.pnlDeprecated.SuspendLayout();
            this.pnlString.SuspendLayout();
            this.pnlDecimal.SuspendLayout();
            this.pnlInteger.SuspendLayout();
            this.pnlMinMax.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ewiProperties)).BeginInit();
            this.SuspendLayout();
            // 
            // bindObject
            // 
            this.bindObject.DataSource = typeof(Dravidor.Cooperative.Business.GenericClass);
            // 
            // pnlMain
            // 
            this.pnlMain.Controls.Add(this.pnlGrid);
            this.pnlMain.Controls.Add(this.pnlTop);
            this.pnlMain.Controls.Add(this.pnlBottom);
            this.pnlMain.Size = new System.Drawing.Size(584, 376);
            // 
            // pnlBottomBaseDialog
            // 
            this.pnlBottomBaseDialog.Location = new System.Drawing.Point(0, 376);
            this.pnlBottomBaseDialog.Size = new System.Drawing.Size(584, 35);
            // 
            // lblId
            // 
            this.lblId.AutoSize = true;
            this.lblId.Location = new System.Drawing.Point(9, 15);
            this.lblId.Name = "lblId";
            this.lblId.Size = new System.Drawing.Size(20, 15);
            this.lblId.TabIndex = 100;
            this.lblId.Text = "Id:";
            // 
            // txtId
            // 
            this.txtId.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.bindObject, "Id", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.txtId.Editable = false;
            this.txtId.Location = new System.Drawing.Point(150, 12);
            this.txtId.Name = "txtId";
            this.txtId.ReadOnly = true;
            this.txtId.Size = new System.Drawing.Size(230, 23);
            this.txtId.TabIndex = 101;
            // 
            // txtName
            // 
            this.txtName.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.bindObject, "Name", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.txtName.DataBindings.Add(new System.Windows.Forms.Binding("ReadOnly", this.bindObject, "IsNameReadOnly", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.txtName.Editable = true;
            this.txtName.Location = new System.Drawing.Point(150, 41);
            this.txtName.Margin = new System.Windows.Forms.Padding(3, 3, 0, 3);
            this.txtName.MaxLength = 50;
            this.txtName.Name = "txtName";
            this.txtName.Size = new System.Drawing.Size(230, 23);
            this.txtName.TabIndex = 3;
            // 
            // lblName
            // 
            this.lblName.AutoSize = true;
            this.lblName.Location = new System.Drawing.Point(9, 44);
            this.lblName.Name = "lblName";
            this.lblName.Size = new System.Drawing.Size(42, 15);
            this.lblName.TabIndex = 2;
            this.lblName.Text = "Name:";
            // 
            // pnlTop
            // 
            this.pnlTop.Controls.Add(this.btnMoveDown);
            this.pnlTop.Controls.Add(this.btnMoveUp);
            this.pnlTop.Controls.Add(this.btnDelete);
            this.pnlTop.Controls.Add(this.btnNew);
            this.pnlTop.Controls.Add(this.txtId);
            this.pnlTop.Controls.Add(this.lblId);
            this.pnlTop.Controls.Add(this.lblName);
            this.pnlTop.Controls.Add(this.txtName);
            this.pnlTop.Controls.Add(this.lblProperties);
            this.pnlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlTop.Location = new System.Drawing.Point(0, 0);
            this.pnlTop.Name = "pnlTop";
            this.pnlTop.Size = new System.Drawing.Size(584, 96);
            this.pnlTop.TabIndex = 0;
            // 
            // btnMoveDown
            // 
            this.btnMoveDown.Image = global::Dravidor.Cooperative.WindowsUI.Properties.Resources.ArrowDown16;
            this.btnMoveDown.IsLightweight = true;
            this.btnMoveDown.Location = new System.Drawing.Point(87, 70);
            this.btnMoveDown.Margin = new System.Windows.Forms.Padding(0, 3, 3, 0);
            this.btnMoveDown.Name = "btnMoveDown";
            this.btnMoveDown.Size = new System.Drawing.Size(23, 23);
            this.btnMoveDown.TabIndex = 7;
            this.toolTip.SetToolTip(this.btnMoveDown, "Move down");
            this.btnMoveDown.UseVisualStyleBackColor = true;
            this.btnMoveDown.Click += new System.EventHandler(this.MoveDown);
            // 
            // btnMoveUp
            // 
            this.btnMoveUp.Image = global::Dravidor.Cooperative.WindowsUI.Properties.Resources.ArrowUp16;
            this.btnMoveUp.IsLightweight = true;
            this.btnMoveUp.Location = new System.Drawing.Point(64, 70);
            this.btnMoveUp.Margin = new System.Windows.Forms.Padding(3, 3, 0, 0);
            this.btnMoveUp.Name = "btnMoveUp";
            this.btnMoveUp.Size = new System.Drawing.Size(23, 23);
            this.btnMoveUp.TabIndex = 6;
            this.toolTip.SetToolTip(this.btnMoveUp, "Move up");
            this.btnMoveUp.UseVisualStyleBackColor = true;
            this.btnMoveUp.Click += new System.EventHandler(this.MoveUp);
            // 
            // btnDelete
            // 
            this.btnDelete.Image = global::Dravidor.Cooperative.WindowsUI.Properties.Resources.Delete16;
            this.btnDelete.IsLightweight = true;
            this.btnDelete.Location = new System.Drawing.Point(35, 70);
            this.btnDelete.Margin = new System.Windows.Forms.Padding(0, 3, 3, 0);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new System.Drawing.Size(23, 23);
            this.btnDelete.TabIndex = 5;
            this.toolTip.SetToolTip(this.btnDelete, "Delete");
            this.btnDelete.UseVisualStyleBackColor = true;
            this.btnDelete.Click += new System.EventHandler(DeleteProperty);
            // 
            // btnNew
            // 
            this.btnNew.Image = global::Dravidor.Cooperative.WindowsUI.Properties.Resources.Plus16;
            this.btnNew.IsLightweight = true;
            this.btnNew.Location = new System.Drawing.Point(12, 70);
            this.btnNew.Margin = new System.Windows.Forms.Padding(3, 3, 0, 0);
            this.btnNew.Name = "btnNew";
            this.btnNew.Size = new System.Drawing.Size(23, 23);
            this.btnNew.TabIndex = 4;
            this.toolTip.SetToolTip(this.btnNew, "Add new");
            this.btnNew.UseVisualStyleBackColor = true;
            this.btnNew.Click += new System.EventHandler(NewProperty);
            // 
            // lblProperties
            // 
            this.lblProperties.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblProperties.AutoSize = true;
            this.lblProperties.Location = new System.Drawing.Point(497, 75);
            this.lblProperties.Name = "lblProperties";
            this.lblProperties.Size = new System.Drawing.Size(81, 21);
            this.lblProperties.TabIndex = 8;
            this.lblProperties.Text = "Properties";
            this.toolTip.SetToolTip(this.lblProperties, resources.GetString("lblProperties.ToolTip"));
            // 
            // pnlGrid
            // 
            this.pnlGrid.Controls.Add(this.grid);
            this.pnlGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlGrid.Location = new System.Drawing.Point(0, 96);
            this.pnlGrid.Name = "pnlGrid";
            this.pnlGrid.Padding = new System.Windows.Forms.Padding(12, 0, 12, 0);
            this.pnlGrid.Size = new System.Drawing.Size(584, 134);
            this.pnlGrid.TabIndex = 1;
            // 
            // grid
            // 
            this.grid.AutoGenerateColumns = false;
            this.grid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colPropertyTypeName,
            this.colDataTypeOrCategoricalDataTypeName,
            this.colUnitTypeName,
            this.colMinimum,
            this.colMaximum,
            this.colIsDeprecated});
            this.grid.DataSource = this.bindProperties;
            this.grid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grid.Location = new System.Drawing.Point(12, 0);
            this.grid.Name = "grid";
            this.grid.Size = new System.Drawing.Size(560, 134);
            this.grid.TabIndex = 0;
            // 
            // colPropertyTypeName
            // 
            this.colPropertyTypeName.DataPropertyName = "PropertyTypeName";
            this.colPropertyTypeName.HeaderText = "Property type";
            this.colPropertyTypeName.Name = "colPropertyTypeName";
            this.colPropertyTypeName.ReadOnly = true;
            // 
            // colDataTypeOrCategoricalDataTypeName
            // 
            this.colDataTypeOrCategoricalDataTypeName.DataPropertyName = "DataTypeOrCategoricalDataTypeName";
            this.colDataTypeOrCategoricalDataTypeName.HeaderText = "Data type";
            this.colDataTypeOrCategoricalDataTypeName.Name = "colDataTypeOrCategoricalDataTypeName";
            this.colDataTypeOrCategoricalDataTypeName.ReadOnly = true;
            // 
            // colUnitTypeName
            // 
            this.colUnitTypeName.DataPropertyName = "UnitTypeName";
            this.colUnitTypeName.HeaderText = "Unit type";
            this.colUnitTypeName.Name = "colUnitTypeName";
            this.colUnitTypeName.ReadOnly = true;
            // 
            // colMinimum
            // 
            this.colMinimum.DataPropertyName = "Minimum";
            this.colMinimum.HeaderText = "Minimum";
            this.colMinimum.Name = "colMinimum";
            this.colMinimum.ReadOnly = true;
            // 
            // colMaximum
            // 
            this.colMaximum.DataPropertyName = "Maximum";
            this.colMaximum.HeaderText = "Maximum";
            this.colMaximum.Name = "colMaximum";
            this.colMaximum.ReadOnly = true;
            // 
            // colIsDeprecated
            // 
            this.colIsDeprecated.DataPropertyName = "IsDeprecated";
            this.colIsDeprecated.HeaderText = "Deprecated";
            this.colIsDeprecated.Name = "colIsDeprecated";
            this.colIsDeprecated.ReadOnly = true;
            this.colIsDeprecated.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            // 
            // bindProperties
            // 
            this.bindProperties.DataSource = typeof(Dravidor.Cooperative.Business.GenericClassProperties);
            this.bindProperties.CurrentChanged += new System.EventHandler(this.OnBindPropertiesCurrentChanged);
            // 
            // pnlBottom
            // 
            this.pnlBottom.Controls.Add(this.pnlDeprecated);
            this.pnlBottom.Controls.Add(this.pnlString);
            this.pnlBottom.Controls.Add(this.pnlDecimal);
            this.pnlBottom.Controls.Add(this.pnlInteger);
            this.pnlBottom.Controls.Add(this.pnlMinMax);
            this.pnlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlBottom.Enabled = false;
            this.pnlBottom.Location = new System.Drawing.Point(0, 230);
            this.pnlBottom.Name = "pnlBottom";
            this.pnlBottom.Size = new System.Drawing.Size(584, 146);
            this.pnlBottom.TabIndex = 2;
            // 
            // pnlDeprecated
            // 
            this.pnlDeprecated.Controls.Add(this.chkIsDeprecated);
            this.pnlDeprecated.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlDeprecated.Location = new System.Drawing.Point(0, 111);
            this.pnlDeprecated.Name = "pnlDeprecated";
            this.pnlDeprecated.Size = new System.Drawing.Size(584, 29);
            this.pnlDeprecated.TabIndex = 4;
            // 
            // chkIsDeprecated
            // 
            this.chkIsDeprecated.AutoSize = true;
            this.chkIsDeprecated.DataBindings.Add(new System.Windows.Forms.Binding("CheckState", this.bindProperties, "IsDeprecated", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.chkIsDeprecated.Location = new System.Drawing.Point(12, 0);
            this.chkIsDeprecated.Name = "chkIsDeprecated";
            this.chkIsDeprecated.Size = new System.Drawing.Size(86, 19);
            this.chkIsDeprecated.TabIndex = 0;
            this.chkIsDeprecated.Text = "Deprecated";
            this.toolTip.SetToolTip(this.chkIsDeprecated, resources.GetString("chkIsDeprecated.ToolTip"));
            this.chkIsDeprecated.UseVisualStyleBackColor = true;
            // 
            // pnlString
            // 
            this.pnlString.Controls.Add(this.txtMaxStringLength);
            this.pnlString.Controls.Add(this.txtMinStringLength);
            this.pnlString.Controls.Add(this.lblStringLength);
            this.pnlString.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this.bindProperties, "IsDataTypeString", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.pnlString.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlString.Location = new System.Drawing.Point(0, 82);
            this.pnlString.Name = "pnlString";
            this.pnlString.Size = new System.Drawing.Size(584, 29);
            this.pnlString.TabIndex = 3;
            // 
            // txtMaxStringLength
            // 
            this.txtMaxStringLength.AllowGroupSeparator = false;
            this.txtMaxStringLength.CustomFormatString = null;
            this.txtMaxStringLength.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.bindProperties, "MaxStringLength", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged, null, "0.##"));
            this.txtMaxStringLength.Editable = true;
            this.txtMaxStringLength.Location = new System.Drawing.Point(273, 0);
            this.txtMaxStringLength.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
            this.txtMaxStringLength.Name = "txtMaxStringLength";
            this.txtMaxStringLength.Size = new System.Drawing.Size(100, 23);
            this.txtMaxStringLength.TabIndex = 2;
            // 
            // txtMinStringLength
            // 
            this.txtMinStringLength.AllowGroupSeparator = false;
            this.txtMinStringLength.CustomFormatString = null;
            this.txtMinStringLength.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.bindProperties, "MinStringLength", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged, null, "0.##"));
            this.txtMinStringLength.Editable = true;
            this.txtMinStringLength.Location = new System.Drawing.Point(150, 0);
            this.txtMinStringLength.Margin = new System.Windows.Forms.Padding(3, 3, 23, 3);
            this.txtMinStringLength.Name = "txtMinStringLength";
            this.txtMinStringLength.Size = new System.Drawing.Size(100, 23);
            this.txtMinStringLength.TabIndex = 1;
            // 
            // lblStringLength
            // 
            this.lblStringLength.AutoSize = true;
            this.lblStringLength.Location = new System.Drawing.Point(9, 6);
            this.lblStringLength.Name = "lblStringLength";
            this.lblStringLength.Size = new System.Drawing.Size(78, 15);
            this.lblStringLength.TabIndex = 0;
            this.lblStringLength.Text = "String length:";
            // 
            // pnlDecimal
            // 
            this.pnlDecimal.Controls.Add(this.txtMaxDecimalValue);
            this.pnlDecimal.Controls.Add(this.txtMinDecimalValue);
            this.pnlDecimal.Controls.Add(this.lblDecimalValue);
            this.pnlDecimal.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this.bindProperties, "IsDataTypeDecimal", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.pnlDecimal.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlDecimal.Location = new System.Drawing.Point(0, 53);
            this.pnlDecimal.Name = "pnlDecimal";
            this.pnlDecimal.Size = new System.Drawing.Size(584, 29);
            this.pnlDecimal.TabIndex = 2;
            // 
            // txtMaxDecimalValue
            // 
            this.txtMaxDecimalValue.AllowGroupSeparator = false;
            this.txtMaxDecimalValue.CustomFormatString = null;
            this.txtMaxDecimalValue.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.bindProperties, "MaxDecimalValue", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged, null, "0.##"));
            this.txtMaxDecimalValue.Editable = true;
            this.txtMaxDecimalValue.Location = new System.Drawing.Point(273, 0);
            this.txtMaxDecimalValue.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
            this.txtMaxDecimalValue.Name = "txtMaxDecimalValue";
            this.txtMaxDecimalValue.Size = new System.Drawing.Size(100, 23);
            this.txtMaxDecimalValue.TabIndex = 2;
            // 
            // txtMinDecimalValue
            // 
            this.txtMinDecimalValue.AllowGroupSeparator = false;
            this.txtMinDecimalValue.CustomFormatString = null;
            this.txtMinDecimalValue.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.bindProperties, "MinDecimalValue", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged, null, "0.##"));
            this.txtMinDecimalValue.Editable = true;
            this.txtMinDecimalValue.Location = new System.Drawing.Point(150, 0);
            this.txtMinDecimalValue.Margin = new System.Windows.Forms.Padding(3, 3, 23, 3);
            this.txtMinDecimalValue.Name = "txtMinDecimalValue";
            this.txtMinDecimalValue.Size = new System.Drawing.Size(100, 23);
            this.txtMinDecimalValue.TabIndex = 1;
            // 
            // lblDecimalValue
            // 
            this.lblDecimalValue.AutoSize = true;
            this.lblDecimalValue.Location = new System.Drawing.Point(9, 6);
            this.lblDecimalValue.Name = "lblDecimalValue";
            this.lblDecimalValue.Size = new System.Drawing.Size(84, 15);
            this.lblDecimalValue.TabIndex = 0;
            this.lblDecimalValue.Text = "Decimal value:";
            // 
            // pnlInteger
            // 
            this.pnlInteger.Controls.Add(this.txtMaxIntegerValue);
            this.pnlInteger.Controls.Add(this.txtMinIntegerValue);
            this.pnlInteger.Controls.Add(this.lblInteger);
            this.pnlInteger.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this.bindProperties, "IsDataTypeInteger", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.pnlInteger.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlInteger.Location = new System.Drawing.Point(0, 24);
            this.pnlInteger.Name = "pnlInteger";
            this.pnlInteger.Size = new System.Drawing.Size(584, 29);
            this.pnlInteger.TabIndex = 1;
            // 
            // txtMaxIntegerValue
            // 
            this.txtMaxIntegerValue.AllowGroupSeparator = false;
            this.txtMaxIntegerValue.CustomFormatString = null;
            this.txtMaxIntegerValue.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.bindProperties, "MaxIntegerValue", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged, null, "0.##"));
            this.txtMaxIntegerValue.Editable = true;
            this.txtMaxIntegerValue.Location = new System.Drawing.Point(273, 0);
            this.txtMaxIntegerValue.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
            this.txtMaxIntegerValue.Name = "txtMaxIntegerValue";
            this.txtMaxIntegerValue.Size = new System.Drawing.Size(100, 23);
            this.txtMaxIntegerValue.TabIndex = 2;
            // 
            // txtMinIntegerValue
            // 
            this.txtMinIntegerValue.AllowGroupSeparator = false;
            this.txtMinIntegerValue.CustomFormatString = null;
            this.txtMinIntegerValue.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.bindProperties, "MinIntegerValue", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged, null, "0.##"));
            this.txtMinIntegerValue.Editable = true;
            this.txtMinIntegerValue.Location = new System.Drawing.Point(150, 0);
            this.txtMinIntegerValue.Margin = new System.Windows.Forms.Padding(3, 3, 23, 3);
            this.txtMinIntegerValue.Name = "txtMinIntegerValue";
            this.txtMinIntegerValue.Size = new System.Drawing.Size(100, 23);
            this.txtMinIntegerValue.TabIndex = 1;
            // 
            // lblInteger
            // 
            this.lblInteger.AutoSize = true;
            this.lblInteger.Location = new System.Drawing.Point(9, 6);
            this.lblInteger.Name = "lblInteger";
            this.lblInteger.Size = new System.Drawing.Size(78, 15);
            this.lblInteger.TabIndex = 0;
            this.lblInteger.Text = "Integer value:";
            // 
            // pnlMinMax
            // 
            this.pnlMinMax.Controls.Add(this.lblMinimum);
            this.pnlMinMax.Controls.Add(this.lblMaximum);
            this.pnlMinMax.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlMinMax.Location = new System.Drawing.Point(0, 0);
            this.pnlMinMax.Name = "pnlMinMax";
            this.pnlMinMax.Size = new System.Drawing.Size(584, 24);
            this.pnlMinMax.TabIndex = 0;
            // 
            // lblMinimum
            // 
            this.lblMinimum.AutoSize = true;
            this.lblMinimum.Location = new System.Drawing.Point(147, 6);
            this.lblMinimum.Name = "lblMinimum";
            this.lblMinimum.Size = new System.Drawing.Size(63, 15);
            this.lblMinimum.TabIndex = 0;
            this.lblMinimum.Text = "Minimum:";
            // 
            // lblMaximum
            // 
            this.lblMaximum.AutoSize = true;
            this.lblMaximum.Location = new System.Drawing.Point(270, 6);
            this.lblMaximum.Name = "lblMaximum";
            this.lblMaximum.Size = new System.Drawing.Size(64, 15);
            this.lblMaximum.TabIndex = 1;
            this.lblMaximum.Text = "Maximum:";
            // 
            // ewiProperties
            // 
            this.ewiProperties.ContainerControl = this;
            this.ewiProperties.DataSource = this.bindProperties;
            // 
            // FormGenericClassEdit
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(584, 411);
            this.Name = "FormGenericClassEdit";
            this.ShowIcon = false;
            this.Text = "Edit Generic Class";
            ((System.ComponentModel.ISupportInitialize)(this.bindObject)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ewiProvider)).EndInit();
            this.pnlMain.ResumeLayout(false);
            this.pnlTop.ResumeLayout(false);
            this.pnlTop.PerformLayout();
            this.pnlGrid.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindProperties)).EndInit();
            this.pnlBottom.ResumeLayout(false);
            this.pnlDeprecated.ResumeLayout(false);
            this.pnlDeprecated.PerformLayout();
            this.pnlString.ResumeLayout(false);
            this.pnlString.PerformLayout();
            this.pnlDecimal.ResumeLayout(false);
            this.pnlDecimal.PerformLayout();
            this.pnlInteger.ResumeLayout(false);
            this.pnlInteger.PerformLayout();
            this.pnlMinMax.ResumeLayout(false);
            this.pnlMinMax.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ewiProperties)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
