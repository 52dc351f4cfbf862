namespace Dravidor.Cooperative.WindowsUI
{
    partial class FormPropertyTypeSelect
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            grid = new Dravidor.Windows.Grid();
            colName = new System.Windows.Forms.DataGridViewAutoFilterStringColumn();
            colDataTypeOrCategoricalDataTypeName = new System.Windows.Forms.DataGridViewAutoFilterStringColumn();
            colUnitTypeName = new System.Windows.Forms.DataGridViewAutoFilterStringColumn();
            bindList = new System.Windows.Forms.BindingSource(components);
            pnlTop = new System.Windows.Forms.Panel();
            pnlGrid = new System.Windows.Forms.Panel();
            searchBox = new Windows.SearchBox();
            pnlMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)grid).BeginInit();
            ((System.ComponentModel.ISupportInitialize)bindList).BeginInit();
            pnlTop.SuspendLayout();
            pnlGrid.SuspendLayout();
            SuspendLayout();
            // 
            // pnlMain
            // 
            pnlMain.Controls.Add(pnlGrid);
            pnlMain.Controls.Add(pnlTop);
            pnlMain.Size = new System.Drawing.Size(964, 646);
            // 
            // pnlBottomBaseDialog
            // 
            pnlBottomBaseDialog.Location = new System.Drawing.Point(0, 646);
            pnlBottomBaseDialog.Size = new System.Drawing.Size(964, 35);
            // 
            // grid
            // 
            grid.AutoGenerateColumns = false;
            grid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { colName, colDataTypeOrCategoricalDataTypeName, colUnitTypeName });
            grid.DataSource = bindList;
            grid.Dock = System.Windows.Forms.DockStyle.Fill;
            grid.Location = new System.Drawing.Point(12, 0);
            grid.Name = "grid";
            grid.Size = new System.Drawing.Size(940, 602);
            grid.TabIndex = 0;
            grid.CellMouseDoubleClick += OnGridCellMouseDoubleClick;
            // 
            // colName
            // 
            colName.DataPropertyName = "Name";
            colName.HeaderText = "Name";
            colName.Name = "colName";
            colName.ReadOnly = true;
            colName.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            // 
            // colDataTypeOrCategoricalDataTypeName
            // 
            colDataTypeOrCategoricalDataTypeName.DataPropertyName = "DataTypeOrCategoricalDataTypeName";
            colDataTypeOrCategoricalDataTypeName.HeaderText = "Data type";
            colDataTypeOrCategoricalDataTypeName.Name = "colDataTypeOrCategoricalDataTypeName";
            colDataTypeOrCategoricalDataTypeName.ReadOnly = true;
            colDataTypeOrCategoricalDataTypeName.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            // 
            // colUnitTypeName
            // 
            colUnitTypeName.DataPropertyName = "UnitTypeName";
            colUnitTypeName.HeaderText = "Unit type";
            colUnitTypeName.Name = "colUnitTypeName";
            colUnitTypeName.ReadOnly = true;
            colUnitTypeName.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            // 
            // bindList
            // 
            bindList.DataSource = typeof(Dravidor.Cooperative.Business.PropertyTypeList);
            // 
            // pnlTop
            // 
            pnlTop.Controls.Add(searchBox);
            pnlTop.Dock = System.Windows.Forms.DockStyle.Top;
            pnlTop.Location = new System.Drawing.Point(0, 0);
            pnlTop.Name = "pnlTop";
            pnlTop.Padding = new System.Windows.Forms.Padding(12, 12, 12, 3);
            pnlTop.Size = new System.Drawing.Size(964, 38);
            pnlTop.TabIndex = 0;
            // 
            // pnlGrid
            // 
            pnlGrid.Controls.Add(grid);
            pnlGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            pnlGrid.Location = new System.Drawing.Point(0, 38);
            pnlGrid.Name = "pnlGrid";
            pnlGrid.Padding = new System.Windows.Forms.Padding(12, 0, 12, 6);
            pnlGrid.Size = new System.Drawing.Size(964, 608);
            pnlGrid.TabIndex = 1;
            // 
            // searchBox
            // 
            searchBox.BackColor = System.Drawing.Color.Transparent;
            searchBox.Dock = System.Windows.Forms.DockStyle.Right;
            searchBox.Font = new System.Drawing.Font("Segoe UI", 9F);
            searchBox.Location = new System.Drawing.Point(722, 12);
            searchBox.MinimumSize = new System.Drawing.Size(230, 23);
            searchBox.Name = "searchBox";
            searchBox.Size = new System.Drawing.Size(230, 23);
            searchBox.TabIndex = 0;
            // 
            // FormPropertyTypeSelect
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(964, 681);
            MinimumSize = new System.Drawing.Size(640, 480);
            Name = "FormPropertyTypeSelect";
            ShowIcon = false;
            Text = "Select Property Type";
            pnlMain.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)grid).EndInit();
            ((System.ComponentModel.ISupportInitialize)bindList).EndInit();
            pnlTop.ResumeLayout(false);
            pnlGrid.ResumeLayout(false);
            ResumeLayout(false);

        }
        #endregion

        private Dravidor.Windows.Grid grid;
        private System.Windows.Forms.BindingSource bindList;
        private System.Windows.Forms.DataGridViewAutoFilterStringColumn colName;
        private System.Windows.Forms.DataGridViewAutoFilterStringColumn colDataTypeOrCategoricalDataTypeName;
        private System.Windows.Forms.DataGridViewAutoFilterStringColumn colUnitTypeName;
        private System.Windows.Forms.Panel pnlGrid;
        private System.Windows.Forms.Panel pnlTop;
        private Dravidor.Windows.SearchBox searchBox;
    }
}
