/*
 * A dialog that lists projects in a searchable grid and lets the user pick one. The constructor
 * builds the grid's columns and binds the grid to bindList, but data is fetched only once the form
 * is shown, when BindUIAsync loads the project list asynchronously and binds it to the grid and
 * search box. If an id was passed in, that project is made current after loading. Callers read the
 * choice from Selected, which is bindList's current item, and a left double-click on a data row
 * confirms the dialog.
 */
using Dravidor.Cooperative.Business;
using Dravidor.Cooperative.WindowsUI.Properties;
using Dravidor.Windows;
using Dravidor.Windows.Base;
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Dravidor.Cooperative.WindowsUI
{
    public class FormProjectSelect : FormBaseDialog
    {

        #region Constructor

        public FormProjectSelect()
        {
            InitializeComponent();

            SetUpGridColumns();

            SetGrid(this.grid);
        }

        public FormProjectSelect(Guid projectIdToSelect)
            : this()
        {
            // Runs after the parameterless constructor, and the id is used only when BindUIAsync
            // finishes loading.
            m_projectIdToSelect = projectIdToSelect;
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);

            // The task is not awaited, and load errors caught inside BindUIAsync are shown to the
            // user there.
            _ = BindUIAsync();
        }

        #endregion

        #region Properties

        public override bool UseFormTextSuffix
        {
            get
            {
                return false;
            }
        }

        protected override void SetIcon()
        {
            SetIcon(Dravidor.Cooperative.WindowsUI.Properties.Resources.Project16);
        }

        #endregion

        #region Methods
        public async Task BindUIAsync()
        {
            this.BeforeLoading();

            try
            {
                CoProjectList list = await CoProjectList.GetListAsync();

                bindList.BindUI(list, CoProjectInfo.NumberProperty, grid, searchBox);

                grid.SetAutoSizeModeNotSetAndWidthPlusMarginIfNoSettingsLoaded();
            }
            catch (Exception ex)
            {
                FormMessage.ShowError(ex);
            }

            // Runs whether or not loading failed, because the catch handles the exception.
            this.AfterLoading();

            // Positioning waits until after binding so that the list holds the project to find.
            if (m_projectIdToSelect.IsNotEmpty())
                bindList.SetPosition(m_projectIdToSelect);
        }

        #endregion

        #region Selected
        public CoProjectInfo Selected
        {
            // Null when nothing is current or the current item is not a CoProjectInfo.
            get { return bindList.Current as CoProjectInfo; }
        }

        private void OnGridCellMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            // A RowIndex of -1 is the column header row, so double-clicking a header does not
            // confirm.
            if (e.RowIndex == -1)
                return;

            if (MouseButtons.Left != e.Button)
                return;

            this.OKAsync();
        }
        #endregion


        /// <summary>
        /// Left as Guid.Empty by the parameterless constructor.
        /// </summary>
        Guid m_projectIdToSelect = Guid.Empty;

        #region Grid

        private void SetUpGridColumns()
        {
            ((ISupportInitialize)(this.grid)).BeginInit();
            this.colNumber = grid.AddTextBoxColumn(CoProjectInfo.NumberProperty);
            this.colName = grid.AddTextBoxColumn(CoProjectInfo.NameProperty);
            this.colInternalName = grid.AddTextBoxColumn(CoProjectInfo.InternalNameProperty);


            // Without this, the grid would generate a column for every bound property, not only
            // the three added above.
            this.grid.AutoGenerateColumns = false;
            this.grid.DataSource = this.bindList;
            ((ISupportInitialize)(this.grid)).EndInit();
        }

        private DataGridViewTextBoxColumn colNumber;
        private DataGridViewTextBoxColumn colName;
        private DataGridViewTextBoxColumn colInternalName;
        protected BindingSource bindList;

        #endregion

        #region Component Designer Code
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

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.bindList = new BindingSource(this.components);
            this.grid = new global::Dravidor.Windows.Grid();
            this.pnlTop = new System.Windows.Forms.Panel();
            this.pnlSearchBox = new System.Windows.Forms.Panel();
            this.searchBox = new Dravidor.Windows.SearchBox();
            this.pnlGrid = new System.Windows.Forms.Panel();
            this.pnlMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bindList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grid)).BeginInit();
            this.pnlTop.SuspendLayout();
            this.pnlSearchBox.SuspendLayout();
            this.pnlGrid.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlMain
            // 
            this.pnlMain.Controls.Add(this.pnlGrid);
            this.pnlMain.Controls.Add(this.pnlTop);
            this.pnlMain.Size = new System.Drawing.Size(964, 646);
            // 
            // pnlBottomBaseDialog
            // 
            this.pnlBottomBaseDialog.Location = new System.Drawing.Point(0, 646);
            this.pnlBottomBaseDialog.Size = new System.Drawing.Size(964, 35);
            // 
            // bindList
            // 
            this.bindList.DataSource = typeof(Dravidor.Cooperative.Business.CoProjectList);
            // 
            // grid
            // 
            this.grid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grid.Location = new System.Drawing.Point(12, 0);
            this.grid.Name = "grid";
            this.grid.Size = new System.Drawing.Size(940, 602);
            this.grid.SuppressEnterKey = true;
            this.grid.TabIndex = 0;
            this.grid.CellMouseDoubleClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.OnGridCellMouseDoubleClick);
            // 
            // pnlTop
            // 
            this.pnlTop.Controls.Add(this.pnlSearchBox);
            this.pnlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlTop.Location = new System.Drawing.Point(0, 0);
            this.pnlTop.Name = "pnlTop";
            this.pnlTop.Size = new System.Drawing.Size(964, 38);
            this.pnlTop.TabIndex = 0;
            // 
            // pnlSearchBox
            // 
            this.pnlSearchBox.Controls.Add(this.searchBox);
            this.pnlSearchBox.Dock = System.Windows.Forms.DockStyle.Right;
            this.pnlSearchBox.Location = new System.Drawing.Point(722, 0);
            this.pnlSearchBox.Name = "pnlSearchBox";
            this.pnlSearchBox.Size = new System.Drawing.Size(242, 38);
            this.pnlSearchBox.TabIndex = 0;
            // 
            // searchBox
            // 
            this.searchBox.BackColor = System.Drawing.Color.Transparent;
            this.searchBox.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.searchBox.Location = new System.Drawing.Point(0, 12);
            this.searchBox.MinimumSize = new System.Drawing.Size(230, 23);
            this.searchBox.Name = "searchBox";
            this.searchBox.Size = new System.Drawing.Size(230, 23);
            this.searchBox.TabIndex = 0;
            // 
            // pnlGrid
            // 
            this.pnlGrid.Controls.Add(this.grid);
            this.pnlGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlGrid.Location = new System.Drawing.Point(0, 38);
            this.pnlGrid.Name = "pnlGrid";
            this.pnlGrid.Padding = new System.Windows.Forms.Padding(12, 0, 12, 6);
            this.pnlGrid.Size = new System.Drawing.Size(964, 608);
            this.pnlGrid.TabIndex = 1;
            // 
            // FormProjectSelect
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.ClientSize = new System.Drawing.Size(964, 681);
            this.MinimumSize = new System.Drawing.Size(800, 600);
            this.Name = "FormProjectSelect";
            this.OKOnEnterKeyUp = true;
            this.Text = "Select Project";
            this.pnlMain.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.bindList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grid)).EndInit();
            this.pnlTop.ResumeLayout(false);
            this.pnlSearchBox.ResumeLayout(false);
            this.pnlGrid.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        private Dravidor.Windows.Grid grid;
        private System.Windows.Forms.Panel pnlGrid;
        private System.Windows.Forms.Panel pnlTop;
        private System.Windows.Forms.Panel pnlSearchBox;
        private Dravidor.Windows.SearchBox searchBox;
        private System.ComponentModel.IContainer components = null;

        #endregion
    }
}
