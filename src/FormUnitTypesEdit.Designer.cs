namespace Dravidor.Cooperative.WindowsUI
{
    partial class FormUnitTypesEdit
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
            pnlGridBottom = new System.Windows.Forms.Panel();
            lblSymbol = new System.Windows.Forms.LblLabel();
            txtSymbol = new System.Windows.Forms.TxtTextBox();
            lblId = new System.Windows.Forms.LblLabel();
            txtId = new System.Windows.Forms.TxtTextBox();
            lblName = new System.Windows.Forms.LblLabel();
            txtName = new System.Windows.Forms.TxtTextBox();
            grid = new Dravidor.Windows.Grid();
            colName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            colSymbol = new System.Windows.Forms.DataGridViewTextBoxColumn();
            pnlGrid = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)bindObject).BeginInit();
            ((System.ComponentModel.ISupportInitialize)ewiProvider).BeginInit();
            pnlButtons0.SuspendLayout();
            pnlMain.SuspendLayout();
            pnlGridBottom.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)grid).BeginInit();
            pnlGrid.SuspendLayout();
            SuspendLayout();
            // 
            // bindObject
            // 
            bindObject.DataSource = typeof(Dravidor.Cooperative.Business.UnitTypes);
            // 
            // pnlButtons1
            // 
            pnlButtons1.Size = new System.Drawing.Size(272, 38);
            // 
            // pnlButtons0
            // 
            pnlButtons0.Size = new System.Drawing.Size(434, 38);
            // 
            // pnlMain
            // 
            pnlMain.Controls.Add(pnlGrid);
            pnlMain.Controls.Add(pnlGridBottom);
            pnlMain.Size = new System.Drawing.Size(434, 376);
            pnlMain.Controls.SetChildIndex(pnlButtons0, 0);
            pnlMain.Controls.SetChildIndex(pnlGridBottom, 0);
            pnlMain.Controls.SetChildIndex(pnlGrid, 0);
            // 
            // pnlBottomBaseDialog
            // 
            pnlBottomBaseDialog.Location = new System.Drawing.Point(0, 376);
            pnlBottomBaseDialog.Size = new System.Drawing.Size(434, 35);
            // 
            // pnlGridBottom
            // 
            pnlGridBottom.Controls.Add(lblSymbol);
            pnlGridBottom.Controls.Add(txtSymbol);
            pnlGridBottom.Controls.Add(lblId);
            pnlGridBottom.Controls.Add(txtId);
            pnlGridBottom.Controls.Add(lblName);
            pnlGridBottom.Controls.Add(txtName);
            pnlGridBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            pnlGridBottom.Location = new System.Drawing.Point(0, 277);
            pnlGridBottom.Name = "pnlGridBottom";
            pnlGridBottom.Padding = new System.Windows.Forms.Padding(0, 3, 0, 0);
            pnlGridBottom.Size = new System.Drawing.Size(434, 99);
            pnlGridBottom.TabIndex = 2;
            // 
            // lblSymbol
            // 
            lblSymbol.AutoSize = true;
            lblSymbol.Location = new System.Drawing.Point(3, 67);
            lblSymbol.Name = "lblSymbol";
            lblSymbol.Size = new System.Drawing.Size(50, 15);
            lblSymbol.TabIndex = 4;
            lblSymbol.Text = "Symbol:";
            // 
            // txtSymbol
            // 
            txtSymbol.DataBindings.Add(new System.Windows.Forms.Binding("Text", bindObject, "Symbol", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            txtSymbol.Editable = true;
            txtSymbol.Location = new System.Drawing.Point(150, 64);
            txtSymbol.MaxLength = 20;
            txtSymbol.Name = "txtSymbol";
            txtSymbol.Size = new System.Drawing.Size(230, 23);
            txtSymbol.TabIndex = 5;
            // 
            // lblId
            // 
            lblId.AutoSize = true;
            lblId.Location = new System.Drawing.Point(3, 9);
            lblId.Name = "lblId";
            lblId.Size = new System.Drawing.Size(20, 15);
            lblId.TabIndex = 0;
            lblId.Text = "Id:";
            // 
            // txtId
            // 
            txtId.DataBindings.Add(new System.Windows.Forms.Binding("Text", bindObject, "Id", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            txtId.DataBindings.Add(new System.Windows.Forms.Binding("Editable", bindObject, "CanEditId", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            txtId.Editable = true;
            txtId.Location = new System.Drawing.Point(150, 6);
            txtId.Name = "txtId";
            txtId.Size = new System.Drawing.Size(230, 23);
            txtId.TabIndex = 1;
            txtId.TabStop = false;
            // 
            // lblName
            // 
            lblName.AutoSize = true;
            lblName.Location = new System.Drawing.Point(3, 38);
            lblName.Name = "lblName";
            lblName.Size = new System.Drawing.Size(97, 15);
            lblName.TabIndex = 2;
            lblName.Text = "Name (required):";
            // 
            // txtName
            // 
            txtName.DataBindings.Add(new System.Windows.Forms.Binding("Text", bindObject, "Name", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            txtName.DataBindings.Add(new System.Windows.Forms.Binding("Editable", bindObject, "CanEdit", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            txtName.Editable = true;
            txtName.Location = new System.Drawing.Point(150, 35);
            txtName.MaxLength = 50;
            txtName.Name = "txtName";
            txtName.Size = new System.Drawing.Size(230, 23);
            txtName.TabIndex = 3;
            // 
            // grid
            // 
            grid.AutoGenerateColumns = false;
            grid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { colName, colSymbol });
            grid.DataSource = bindObject;
            grid.Dock = System.Windows.Forms.DockStyle.Fill;
            grid.Location = new System.Drawing.Point(12, 0);
            grid.Name = "grid";
            grid.Size = new System.Drawing.Size(410, 239);
            grid.TabIndex = 2;
            // 
            // colName
            // 
            colName.DataPropertyName = "Name";
            colName.HeaderText = "Name";
            colName.Name = "colName";
            colName.ReadOnly = true;
            // 
            // colSymbol
            // 
            colSymbol.DataPropertyName = "Symbol";
            colSymbol.HeaderText = "Symbol";
            colSymbol.Name = "colSymbol";
            colSymbol.ReadOnly = true;
            // 
            // pnlGrid
            // 
            pnlGrid.Controls.Add(grid);
            pnlGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            pnlGrid.Location = new System.Drawing.Point(0, 38);
            pnlGrid.Name = "pnlGrid";
            pnlGrid.Padding = new System.Windows.Forms.Padding(12, 0, 12, 0);
            pnlGrid.Size = new System.Drawing.Size(434, 239);
            pnlGrid.TabIndex = 1;
            // 
            // FormUnitTypesEdit
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(434, 411);
            Name = "FormUnitTypesEdit";
            ShowIcon = false;
            Text = "Unit Types";
            ((System.ComponentModel.ISupportInitialize)bindObject).EndInit();
            ((System.ComponentModel.ISupportInitialize)ewiProvider).EndInit();
            pnlButtons0.ResumeLayout(false);
            pnlMain.ResumeLayout(false);
            pnlGridBottom.ResumeLayout(false);
            pnlGridBottom.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)grid).EndInit();
            pnlGrid.ResumeLayout(false);
            ResumeLayout(false);

        }
        #endregion

        private System.Windows.Forms.Panel pnlGridBottom;
        private System.Windows.Forms.LblLabel lblSymbol;
        private System.Windows.Forms.TxtTextBox txtSymbol;
        private System.Windows.Forms.LblLabel lblId;
        private System.Windows.Forms.TxtTextBox txtId;
        private System.Windows.Forms.LblLabel lblName;
        private System.Windows.Forms.TxtTextBox txtName;
        private Dravidor.Windows.Grid grid;
        private System.Windows.Forms.Panel pnlGrid;
        private System.Windows.Forms.DataGridViewTextBoxColumn colName;
        private System.Windows.Forms.DataGridViewTextBoxColumn colSymbol;

    }
}
