/*
 * A docked editor form for the PropertyTypes collection: a read-only grid lists the property
 * types, and a bottom panel edits the row that is current in bindObject. Loading starts from
 * OnShown. It fills the lookup lists for data type, categorical data type and unit type, then
 * fetches the collection and binds it. Each lookup has one binding source for the grid and one for
 * the edit panel. RebindUIAsync unbinds, then either applies and saves the edits or cancels them,
 * and rebinds when asked to or when the save fails.
 */
using Csla.Core;
using Dravidor.Business;
using Dravidor.Cooperative.Business;
using Dravidor.Windows;
using System;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Dravidor.Cooperative.WindowsUI
{
    public class FormPropertyTypesEdit : Base.FormDockBaseEditCollection
    {
        /// <summary>
        /// Always holds the same instance as Collection; both are reassigned together after loading
        /// and after saving, because the saved collection is the object SaveAsync returns.
        /// </summary>
        PropertyTypes m_propertyTypes;

        private System.Windows.Forms.Panel pnlGrid;
        private Dravidor.Windows.Grid grid;
        private System.Windows.Forms.Panel pnlGridBottom;
        private System.Windows.Forms.LblLabel lblDataType;
        private System.Windows.Forms.LblLabel lblName;
        private System.Windows.Forms.TxtTextBox txtName;
        private System.Windows.Forms.BindingSource bindDataTypeGrid;
        private System.Windows.Forms.BindingSource bindDataTypeEdit;
        private System.Windows.Forms.BindingSource bindCategoricalDataTypeGrid;
        private System.Windows.Forms.BindingSource bindCategoricalDataTypeEdit;
        private System.Windows.Forms.BindingSource bindUnitTypeGrid;
        private System.Windows.Forms.BindingSource bindUnitTypeEdit;
        private System.Windows.Forms.CboComboBox cboDataType;
        private System.Windows.Forms.CboComboBox cboUnitType;
        private System.Windows.Forms.LblLabel lblUnitType;
        private System.Windows.Forms.CboComboBox cboCategoricalDataType;
        private System.Windows.Forms.LblLabel lblCategoricalDataType;
        private System.Windows.Forms.DataGridViewTextBoxColumn colName;
        private System.Windows.Forms.DataGridViewComboBoxColumn colDataType;
        private System.Windows.Forms.DataGridViewComboBoxColumn colCategoricalDataTypeId;
        private System.Windows.Forms.DataGridViewComboBoxColumn colUnitTypeId;
        private System.ComponentModel.IContainer components = null;

        public FormPropertyTypesEdit()
        {
            InitializeComponent();
            SetGrid(grid);
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);

            if (DesignMode)
                return;

            // The task is discarded, not awaited, so TryLoadAsync shows its own errors and still
            // calls AfterLoading; the designer skips loading entirely.
            _ = TryLoadAsync();
        }

        public override string HelpKeyword => "property-types";

        async Task TryLoadAsync()
        {
            BeforeLoading();

            try
            {
                bindDataTypeGrid.DataSource = Dravidor.Business.DataTypeEnum.False.GetList();
                bindDataTypeEdit.DataSource = Dravidor.Business.DataTypeEnum.False.GetList();

                var categoricalDataTypeList = await CategoricalDataTypeList.GetListAsync(includeUnknown: true);
                bindCategoricalDataTypeGrid.DataSource = categoricalDataTypeList;
                // The clone is a separate list instance, so the edit combo box gets its own
                // currency manager and does not move the grid column's position.
                bindCategoricalDataTypeEdit.DataSource = categoricalDataTypeList.Clone();

                var unitTypeList = await UnitTypeList.GetListAsync();
                bindUnitTypeGrid.DataSource = unitTypeList;
                bindUnitTypeEdit.DataSource = unitTypeList.Clone();

                // The lookups are already filled here, before BindUI binds the collection.
                Collection = m_propertyTypes = await PropertyTypes.GetPropertyTypesAsync();

                BindUI();

                grid.SetAutoSizeModeNotSetAndWidthPlusMarginIfNoSettingsLoaded();
            }
            catch (Exception ex)
            {
                FormMessage.ShowError(ex);
            }

            AfterLoading();
        }

        protected override async Task<bool> RebindUIAsync(bool saveObject, bool rebind)
        {
            BeforeRebindUI(saveObject);

            bool operationCompleted = false;

            // Notifications stay off while unbinding and saving, and are turned back on in
            // finally.
            bindObject.RaiseListChangedEvents = false;

            try
            {
                // Unbind general controls from business object before saving
                bindObject.Unbind(saveObject);

                if (saveObject)
                {
                    // ApplyEdit commits the edit level opened by binding before the save; in the
                    // cancel branch, CancelEdit rolls the collection back instead.
                    m_propertyTypes.ApplyEdit();

                    try
                    {
                        // If SaveAsync throws, operationCompleted stays false and finally rebinds
                        // the unsaved collection, so the user's edits remain on screen.
                        Collection = m_propertyTypes = await m_propertyTypes.SaveAsync();
                        operationCompleted = true;
                    }
                    catch (Exception e)
                    {
                        FormMessage.ShowError(e);
                    }
                }
                else
                {
                    m_propertyTypes.CancelEdit();
                    operationCompleted = true;
                }
            }
            finally
            {
                // For example, a successful save with rebind false leaves the UI unbound, while a
                // failed save rebinds even when rebind is false.
                if (rebind || !operationCompleted)
                    BindUI();

                bindObject.RaiseListChangedEvents = true;
                // Runs only after notifications are re-enabled; false refreshes values without
                // treating the schema as changed.
                if (rebind || !operationCompleted)
                    bindObject.ResetBindings(false);

                AfterRebindUI(saveObject, operationCompleted);
            }

            return operationCompleted;
        }

        protected override void New()
        {
            base.New();

            txtName.Focus();
        }

        void OnBindObjectCurrentChanged(object sender, EventArgs e)
        {
            // With an empty collection there is no current row, so the edit panel, which starts
            // disabled, stays disabled.
            pnlGridBottom.Enabled = bindObject.Count > 0;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Every grid column is read-only, so edits go through the bottom panel; the categorical
        /// combo and its label follow IsDataTypeCategorical, and names are limited to 50
        /// characters.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.pnlGrid = new System.Windows.Forms.Panel();
            this.grid = new Dravidor.Windows.Grid();
            this.colName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colDataType = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.bindDataTypeGrid = new System.Windows.Forms.BindingSource(this.components);
            this.colCategoricalDataTypeId = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.bindCategoricalDataTypeGrid = new System.Windows.Forms.BindingSource(this.components);
            this.colUnitTypeId = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.bindUnitTypeGrid = new System.Windows.Forms.BindingSource(this.components);
            this.pnlGridBottom = new System.Windows.Forms.Panel();
            this.cboUnitType = new System.Windows.Forms.CboComboBox();
            this.bindUnitTypeEdit = new System.Windows.Forms.BindingSource(this.components);
            this.lblUnitType = new System.Windows.Forms.LblLabel();
            this.cboCategoricalDataType = new System.Windows.Forms.CboComboBox();
            this.bindCategoricalDataTypeEdit = new System.Windows.Forms.BindingSource(this.components);
            this.lblCategoricalDataType = new System.Windows.Forms.LblLabel();
            this.cboDataType = new System.Windows.Forms.CboComboBox();
            this.bindDataTypeEdit = new System.Windows.Forms.BindingSource(this.components);
            this.lblDataType = new System.Windows.Forms.LblLabel();
            this.lblName = new System.Windows.Forms.LblLabel();
            this.txtName = new System.Windows.Forms.TxtTextBox();
            ((System.ComponentModel.ISupportInitialize)(this.bindObject)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ewiProvider)).BeginInit();
            this.pnlMain.SuspendLayout();
            this.pnlGrid.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindDataTypeGrid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindCategoricalDataTypeGrid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindUnitTypeGrid)).BeginInit();
            this.pnlGridBottom.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bindUnitTypeEdit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindCategoricalDataTypeEdit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindDataTypeEdit)).BeginInit();
            this.SuspendLayout();
            // 
            // bindObject
            // 
            this.bindObject.DataSource = typeof(Dravidor.Cooperative.Business.PropertyTypes);
            this.bindObject.CurrentChanged += new System.EventHandler(this.OnBindObjectCurrentChanged);
            // 
            // pnlMain
            // 
            this.pnlMain.Controls.Add(this.pnlGrid);
            this.pnlMain.Controls.Add(this.pnlGridBottom);
            this.pnlMain.Controls.SetChildIndex(this.pnlGridBottom, 0);
            this.pnlMain.Controls.SetChildIndex(this.pnlGrid, 0);
            // 
            // pnlGrid
            // 
            this.pnlGrid.Controls.Add(this.grid);
            this.pnlGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlGrid.Location = new System.Drawing.Point(0, 38);
            this.pnlGrid.Name = "pnlGrid";
            this.pnlGrid.Padding = new System.Windows.Forms.Padding(12, 0, 12, 0);
            this.pnlGrid.Size = new System.Drawing.Size(632, 249);
            this.pnlGrid.TabIndex = 1;
            // 
            // grid
            // 
            this.grid.AutoGenerateColumns = false;
            this.grid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colName,
            this.colDataType,
            this.colCategoricalDataTypeId,
            this.colUnitTypeId});
            this.grid.DataSource = this.bindObject;
            this.grid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grid.Location = new System.Drawing.Point(12, 0);
            this.grid.Name = "grid";
            this.grid.Size = new System.Drawing.Size(608, 249);
            this.grid.TabIndex = 0;
            // 
            // colName
            // 
            this.colName.DataPropertyName = "Name";
            this.colName.HeaderText = "Name";
            this.colName.Name = "colName";
            this.colName.ReadOnly = true;
            // 
            // colDataType
            // 
            this.colDataType.DataPropertyName = "DataType";
            this.colDataType.DataSource = this.bindDataTypeGrid;
            this.colDataType.DisplayMember = "Display";
            this.colDataType.DisplayStyle = System.Windows.Forms.DataGridViewComboBoxDisplayStyle.Nothing;
            this.colDataType.HeaderText = "Data type";
            this.colDataType.Name = "colDataType";
            this.colDataType.ReadOnly = true;
            this.colDataType.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.colDataType.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.colDataType.ValueMember = "Value";
            // 
            // bindDataTypeGrid
            // 
            this.bindDataTypeGrid.DataSource = typeof(Dravidor.Business.DisplayValueItems);
            // 
            // colCategoricalDataTypeId
            // 
            this.colCategoricalDataTypeId.DataPropertyName = "CategoricalDataTypeId";
            this.colCategoricalDataTypeId.DataSource = this.bindCategoricalDataTypeGrid;
            this.colCategoricalDataTypeId.DisplayMember = "Name";
            this.colCategoricalDataTypeId.DisplayStyle = System.Windows.Forms.DataGridViewComboBoxDisplayStyle.Nothing;
            this.colCategoricalDataTypeId.HeaderText = "Categorical data type";
            this.colCategoricalDataTypeId.Name = "colCategoricalDataTypeId";
            this.colCategoricalDataTypeId.ReadOnly = true;
            this.colCategoricalDataTypeId.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.colCategoricalDataTypeId.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.colCategoricalDataTypeId.ValueMember = "Id";
            // 
            // bindCategoricalDataTypeGrid
            // 
            this.bindCategoricalDataTypeGrid.DataSource = typeof(Dravidor.Cooperative.Business.CategoricalDataTypeList);
            // 
            // colUnitTypeId
            // 
            this.colUnitTypeId.DataPropertyName = "UnitTypeId";
            this.colUnitTypeId.DataSource = this.bindUnitTypeGrid;
            this.colUnitTypeId.DisplayMember = "Name";
            this.colUnitTypeId.DisplayStyle = System.Windows.Forms.DataGridViewComboBoxDisplayStyle.Nothing;
            this.colUnitTypeId.HeaderText = "Unit type";
            this.colUnitTypeId.Name = "colUnitTypeId";
            this.colUnitTypeId.ReadOnly = true;
            this.colUnitTypeId.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.colUnitTypeId.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.colUnitTypeId.ValueMember = "Id";
            // 
            // bindUnitTypeGrid
            // 
            this.bindUnitTypeGrid.DataSource = typeof(Dravidor.Cooperative.Business.UnitTypeList);
            // 
            // pnlGridBottom
            // 
            this.pnlGridBottom.Controls.Add(this.cboUnitType);
            this.pnlGridBottom.Controls.Add(this.lblUnitType);
            this.pnlGridBottom.Controls.Add(this.cboCategoricalDataType);
            this.pnlGridBottom.Controls.Add(this.lblCategoricalDataType);
            this.pnlGridBottom.Controls.Add(this.cboDataType);
            this.pnlGridBottom.Controls.Add(this.lblDataType);
            this.pnlGridBottom.Controls.Add(this.lblName);
            this.pnlGridBottom.Controls.Add(this.txtName);
            this.pnlGridBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlGridBottom.Enabled = false;
            this.pnlGridBottom.Location = new System.Drawing.Point(0, 287);
            this.pnlGridBottom.Name = "pnlGridBottom";
            this.pnlGridBottom.Padding = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this.pnlGridBottom.Size = new System.Drawing.Size(632, 128);
            this.pnlGridBottom.TabIndex = 2;
            // 
            // cboUnitType
            // 
            this.cboUnitType.DataBindings.Add(new System.Windows.Forms.Binding("SelectedValue", this.bindObject, "UnitTypeId", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.cboUnitType.DataSource = this.bindUnitTypeEdit;
            this.cboUnitType.DisplayMember = "Name";
            this.cboUnitType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboUnitType.FormattingEnabled = true;
            this.cboUnitType.Location = new System.Drawing.Point(150, 93);
            this.cboUnitType.Name = "cboUnitType";
            this.cboUnitType.Size = new System.Drawing.Size(230, 23);
            this.cboUnitType.TabIndex = 7;
            this.cboUnitType.ValueMember = "Id";
            // 
            // bindUnitTypeEdit
            // 
            this.bindUnitTypeEdit.DataSource = typeof(Dravidor.Cooperative.Business.UnitTypeList);
            // 
            // lblUnitType
            // 
            this.lblUnitType.AutoSize = true;
            this.lblUnitType.Location = new System.Drawing.Point(9, 96);
            this.lblUnitType.Name = "lblUnitType";
            this.lblUnitType.Size = new System.Drawing.Size(58, 15);
            this.lblUnitType.TabIndex = 6;
            this.lblUnitType.Text = "Unit type:";
            // 
            // cboCategoricalDataType
            // 
            this.cboCategoricalDataType.DataBindings.Add(new System.Windows.Forms.Binding("SelectedValue", this.bindObject, "CategoricalDataTypeId", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.cboCategoricalDataType.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this.bindObject, "IsDataTypeCategorical", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.cboCategoricalDataType.DataSource = this.bindCategoricalDataTypeEdit;
            this.cboCategoricalDataType.DisplayMember = "Name";
            this.cboCategoricalDataType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboCategoricalDataType.FormattingEnabled = true;
            this.cboCategoricalDataType.Location = new System.Drawing.Point(150, 64);
            this.cboCategoricalDataType.Name = "cboCategoricalDataType";
            this.cboCategoricalDataType.Size = new System.Drawing.Size(230, 23);
            this.cboCategoricalDataType.TabIndex = 5;
            this.cboCategoricalDataType.ValueMember = "Id";
            // 
            // bindCategoricalDataTypeEdit
            // 
            this.bindCategoricalDataTypeEdit.DataSource = typeof(Dravidor.Cooperative.Business.CategoricalDataTypeList);
            // 
            // lblCategoricalDataType
            // 
            this.lblCategoricalDataType.AutoSize = true;
            this.lblCategoricalDataType.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this.bindObject, "IsDataTypeCategorical", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.lblCategoricalDataType.Location = new System.Drawing.Point(9, 67);
            this.lblCategoricalDataType.Name = "lblCategoricalDataType";
            this.lblCategoricalDataType.Size = new System.Drawing.Size(122, 15);
            this.lblCategoricalDataType.TabIndex = 4;
            this.lblCategoricalDataType.Text = "Categorical data type:";
            // 
            // cboDataType
            // 
            this.cboDataType.DataBindings.Add(new System.Windows.Forms.Binding("SelectedValue", this.bindObject, "DataType", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.cboDataType.DataSource = this.bindDataTypeEdit;
            this.cboDataType.DisplayMember = "Display";
            this.cboDataType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboDataType.FormattingEnabled = true;
            this.cboDataType.Location = new System.Drawing.Point(150, 35);
            this.cboDataType.Name = "cboDataType";
            this.cboDataType.Size = new System.Drawing.Size(230, 23);
            this.cboDataType.TabIndex = 3;
            this.cboDataType.ValueMember = "Value";
            // 
            // bindDataTypeEdit
            // 
            this.bindDataTypeEdit.DataSource = typeof(Dravidor.Business.DisplayValueItems);
            // 
            // lblDataType
            // 
            this.lblDataType.AutoSize = true;
            this.lblDataType.Location = new System.Drawing.Point(9, 38);
            this.lblDataType.Name = "lblDataType";
            this.lblDataType.Size = new System.Drawing.Size(60, 15);
            this.lblDataType.TabIndex = 2;
            this.lblDataType.Text = "Data type:";
            // 
            // lblName
            // 
            this.lblName.AutoSize = true;
            this.lblName.Location = new System.Drawing.Point(9, 9);
            this.lblName.Name = "lblName";
            this.lblName.Size = new System.Drawing.Size(42, 15);
            this.lblName.TabIndex = 0;
            this.lblName.Text = "Name:";
            // 
            // txtName
            // 
            this.txtName.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.bindObject, "Name", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.txtName.Editable = true;
            this.txtName.Location = new System.Drawing.Point(150, 6);
            this.txtName.MaxLength = 50;
            this.txtName.Name = "txtName";
            this.txtName.Size = new System.Drawing.Size(230, 23);
            this.txtName.TabIndex = 1;
            // 
            // FormPropertyTypesEdit
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(632, 450);
            this.Name = "FormPropertyTypesEdit";
            this.ShowIcon = false;
            this.Text = "Property Types";
            ((System.ComponentModel.ISupportInitialize)(this.bindObject)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ewiProvider)).EndInit();
            this.pnlMain.ResumeLayout(false);
            this.pnlGrid.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindDataTypeGrid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindCategoricalDataTypeGrid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindUnitTypeGrid)).EndInit();
            this.pnlGridBottom.ResumeLayout(false);
            this.pnlGridBottom.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bindUnitTypeEdit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindCategoricalDataTypeEdit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindDataTypeEdit)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
