/*
 * Lists the drawings of one job in a single-column grid with a search box and lets the user pick
 * one. The constructor creates the controls and binds the grid to bindList. When the form is first
 * shown, OnShown loads the job's drawings asynchronously between the base BeforeLoading and
 * AfterLoading calls. Callers read the chosen row through CoDrawingInfo or DrawingNumber, which
 * both follow bindList.Current.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Dravidor.Cooperative.Business;
using Dravidor.Windows.Base;
using Csla.Core;
using System.Threading.Tasks;
using Dravidor.Business;

namespace Dravidor.Cooperative.WindowsUI
{
	/// <summary>
	/// Select a drawing from the list of drawings for job
	/// </summary>
	public class FormCoDrawingInfoSelect : FormBaseDialog
	{
		/// <summary>
		/// default constructor with no job id because we are using the default constructor
		/// for the csla factory. ie. CoDrawingInfoSelect.GetDrawingInfoSelect()
		/// </summary>
		protected FormCoDrawingInfoSelect()
		{
			InitializeComponent();

			// SetUpGridColumns has to run after InitializeComponent, because grid and bindList are
			// only created there.
			SetUpGridColumns();

			SetGrid( grid );
		}

		public FormCoDrawingInfoSelect( Guid jobId )
			: this()
		{
			// This runs after the chained constructor has finished, so nothing can be loaded
			// during construction; loading waits for OnShown, when m_jobId is already set.
			m_jobId = jobId;
		}

		private Guid m_jobId;
		private CoDrawingList m_drawingList;
		private System.Windows.Forms.DataGridViewTextBoxColumn colNumber;
		private Dravidor.Windows.Grid grid;
		private System.Windows.Forms.BindingSource bindList;
		private System.Windows.Forms.Panel pnlGrid;
		private System.Windows.Forms.Panel pnlTop;
		private Dravidor.Windows.SearchBox searchBox;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		protected async override void OnShown( EventArgs e )
		{
			base.OnShown( e );

			this.BeforeLoading( true );

			// Awaiting the load means AfterLoading runs only once the list is bound or the error
			// has been shown.
			await TryLoadAsync();

			this.AfterLoading( true );
		}

		public override bool UseFormTextSuffix
		{
			get{return false;}
		}

		protected override void SetIcon()
		{
			base.SetIcon( Properties.Resources.Drawing16 );
		}

		public CoDrawingList CoDrawingList
		{
			get{ return m_drawingList; }
		}

        public CoDrawingInfo CoDrawingInfo
        {
            // This is null when the list has no current row, for example before loading finishes
            // or when the list is empty.
            get { return bindList.Current as CoDrawingInfo; }
        }

        #region Data Access

        private async Task TryLoadAsync()
		{
			try
			{
				m_drawingList = await CoDrawingList.GetListByJobAsync( m_jobId );
				// Binding happens only after the fetch succeeds, so a failed fetch leaves
				// m_drawingList and the grid unbound.
				bindList.BindUI<CoDrawingInfo>( m_drawingList, CoDrawingInfo.NumberProperty, grid, searchBox, null );
			}
			catch( Exception ex )
			{
				Dravidor.Windows.FormMessage.ShowError( ex );
				// If fetching or binding fails, the error is reported and the dialog closes
				// instead of staying open with an empty grid.
				this.Close();
			}
		}
		#endregion

		public string DrawingNumber
		{
			get
			{			
				CoDrawingInfo drawingInfo = CoDrawingInfo;
				// Returns an empty string when nothing is selected, so callers can use the result
				// without a null check.
				return drawingInfo != null ? drawingInfo.Number.Value : string.Empty;
			}
		}

		private void OnGridCellMouseDoubleClick( object sender, DataGridViewCellMouseEventArgs e )
		{
			// A RowIndex of -1 is the column header row, so only a double-click on a data row
			// confirms the choice.
			if( e.RowIndex < 0 )
				return;

            OKAsync();
		}
        #region Grid Setup

        private void SetUpGridColumns()
		{
			grid.BeginInit();

            colNumber = grid.AddTextBoxColumn(CoDrawingInfo.NumberProperty);
			colNumber.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;

			// Turning off auto-generation before DataSource is set keeps the grid to the Number
			// column, even though bindList exposes every CoDrawingInfo property.
			grid.AutoGenerateColumns = false;            
			grid.DataSource = bindList;

			grid.EndInit();
		}
        #endregion

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
            grid = new Dravidor.Windows.Grid();
            bindList = new BindingSource(components);
            pnlGrid = new Panel();
            pnlTop = new Panel();
            searchBox = new Dravidor.Windows.SearchBox();
            this.pnlMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindList)).BeginInit();
            this.pnlGrid.SuspendLayout();
            this.pnlTop.SuspendLayout();
            SuspendLayout();
            // 
            // pnlMain
            // 
            this.pnlMain.Controls.Add(this.pnlGrid);
            this.pnlMain.Controls.Add(this.pnlTop);
            this.pnlMain.Size = new System.Drawing.Size(784, 526);
            // 
            // pnlBottomBaseDialog
            // 
            this.pnlBottomBaseDialog.Location = new System.Drawing.Point(0, 526);
            this.pnlBottomBaseDialog.Size = new System.Drawing.Size(784, 35);
            // 
            // grid
            // 
            this.grid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grid.Location = new System.Drawing.Point(12, 0);
            this.grid.Name = "grid";
            this.grid.Size = new System.Drawing.Size(760, 482);
            this.grid.TabIndex = 0;
            this.grid.CellMouseDoubleClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.OnGridCellMouseDoubleClick);
            // 
            // bindList
            // 
            this.bindList.DataSource = typeof(Dravidor.Cooperative.Business.CoDrawingList);
            // 
            // pnlGrid
            // 
            this.pnlGrid.Controls.Add(this.grid);
            this.pnlGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlGrid.Location = new System.Drawing.Point(0, 38);
            this.pnlGrid.Name = "pnlGrid";
            this.pnlGrid.Padding = new Padding(12, 0, 12, 6);
            this.pnlGrid.Size = new System.Drawing.Size(784, 488);
            this.pnlGrid.TabIndex = 1;
            // 
            // pnlTop
            // 
            this.pnlTop.Controls.Add(this.searchBox);
            this.pnlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlTop.Location = new System.Drawing.Point(0, 0);
            this.pnlTop.Name = "pnlTop";
            this.pnlTop.Padding = new Padding(12, 12, 12, 3);
            this.pnlTop.Size = new System.Drawing.Size(784, 38);
            this.pnlTop.TabIndex = 0;
            // 
            // searchBox
            // 
            this.searchBox.BackColor = System.Drawing.Color.Transparent;
            this.searchBox.Dock = System.Windows.Forms.DockStyle.Right;
            this.searchBox.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.searchBox.Location = new System.Drawing.Point(542, 12);
            this.searchBox.MinimumSize = new System.Drawing.Size(230, 23);
            this.searchBox.Name = "searchBox";
            this.searchBox.Size = new System.Drawing.Size(230, 23);
            this.searchBox.TabIndex = 11;
            // 
            // FormCoDrawingInfoSelect
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.ClientSize = new System.Drawing.Size(784, 561);
            this.MinimumSize = new System.Drawing.Size(640, 480);
            this.Name = "FormCoDrawingInfoSelect";
            this.Text = "Select Drawing";
            this.pnlMain.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindList)).EndInit();
            this.pnlGrid.ResumeLayout(false);
            this.pnlTop.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion
    }
}
