/*
 * A Windows Forms user control that shows generic classes in a searchable grid and lets the user
 * create, edit, copy, delete and reload them. BindUIAsync fetches the list and binds it through
 * bindList to the grid and the search box. Delete, reload and some saves call BindUIAsync again to
 * refresh the grid. Toolbar buttons and a grid context menu share the same handlers, and edit and
 * copy act on the row that bindList marks as current.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Forms;
using Dravidor.Business;
using Dravidor.Cooperative.Business;
using Dravidor.Windows;
using Dravidor.Windows.Base;
using Dravidor.Windows.Csla;
namespace Dravidor.Cooperative.WindowsUI
{
	public class CtlGenericClassList : Dravidor.Windows.Base.UserControlBaseOnObjectXyz
	{
		private DataGridViewTextBoxColumn colName;
		private Panel pnlMain;
		private Panel pnlGrid;
		private Grid grid;
		private Panel pnlTop;
		private BtnButton btnDelete;
		private BtnButton btnEdit;
		private BtnButton btnReload;
		private Panel pnlSearch;
		private SearchBox searchBox;
		public BindingSource bindList;
		private BtnButton btnNew;
		private System.Windows.Forms.ToolTip toolTip;
		private BtnButton btnCreateNewCopy;

		/// <summary>
		/// Gets <see cref="GenericClassList"/>.
		/// </summary>
		public GenericClassList GenericClassList { get; private set; }

		private System.ComponentModel.IContainer components = null;

		public CtlGenericClassList()
		{
			InitializeComponent();
			// This runs after InitializeComponent because it needs grid and bindList to exist.
			SetUpGridColumns();
			SetUpContextMenu();

			SetGrid(grid);
		}

		/// <summary>
		/// Contains string that will be displayed as windows contextual-help page.
		/// </summary>
		public override string HelpKeyword => "generic-classes";

		/// <summary>
		/// Null when no row is current or the current item is not a GenericClassInfo; callers
		/// return early on null.
		/// </summary>
		private GenericClassInfo CurrentInfo => bindList.Current as GenericClassInfo;

		/// <summary>
		/// While fetching, the first-generation controls are disabled and the grid shows as
		/// loading. A failed load shows a message and leaves the existing bindings as they were.
		/// Either way, the loading state is cleared and the controls are re-enabled.
		/// </summary>
		public async Task BindUIAsync()
		{
			this.DisableFirstGenerationControls();
			grid.IsLoading = true;
			try
			{
				GenericClassList = await GenericClassList.GetListAsync();
				bindList.BindUI(GenericClassList, GenericClassInfo.NameProperty,
					grid, searchBox);
			}
			catch (Exception ex)
			{
				UIHelper.ShowLoadFailedMessage(StringsScb.GenericClasses, ex);
			}

			grid.IsLoading = false;
			this.EnableFirstGenerationControls();
		}

		private void New(object sender, EventArgs e)
		{			
			GenericDataUI.Instance.NewGenericClass();
		}

		private void Edit()
		{
			GenericClassInfo info = CurrentInfo;
			if (info == null) return;
			GenericDataUI.Instance.EditGenericClass(info.Id);
		}

		private void Edit(object sender, EventArgs e)
		{
			Edit();
		}

		private void OnGridCellMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
		{
			Edit();
		}

		private async void Delete(object sender, EventArgs e)
		{
			// Items are deleted one at a time in selection order. An exception stops the remaining
			// deletes, but the list is reloaded anyway so the grid matches what was removed.
			GenericClassInfo[] items = grid.GetSelectedDataBoundItems<GenericClassInfo>();
			if (!items.ShowConfirmDeleteMessageBox()) return;

			try
			{
				foreach (GenericClassInfo item in items)
					await GenericClass.DeleteGenericClassAsync(item.Id);
			}
			catch (Exception ex)
			{
				FormMessage.ShowError(ex);
			}

			Task ignored = BindUIAsync();
		}

		private void Reload(object sender, EventArgs e)
		{
			Task ignored = BindUIAsync();
		}
		
		/// <summary>
		/// Loads the full object for the current row and opens it as the template for a new class;
		/// does nothing without a current row.
		/// </summary>
		private async void CreateNewCopy(object sender, EventArgs e)
		{
			try
			{
				GenericClassInfo current = CurrentInfo;
				if (current != null)
				{
					GenericClass copyFrom = await GenericClass.GetGenericClassAsync(current.Id);
					GenericDataUI.Instance.NewGenericClass(copyFrom);
				}
			}
			catch(Exception ex)
			{
				FormMessage.ShowError(ex);
			}
		}

		/// <summary>
		/// Objects other than GenericClass are ignored. If the saved class is already in the loaded
		/// list, its row is updated in place and the bindings are refreshed without a fetch. A new
		/// class, or a list not yet loaded, triggers a full reload.
		/// </summary>
		public override void OnObjectSaved(object obj)
		{
			if (obj is GenericClass saved)
				if (GenericClassList != null)
				{
					GenericClassInfo info = GenericClassList.GetItem(saved.Id);
					if (info != null)
					{
						info.OnObjectSaved(saved);
						bindList.ResetBindings(false);
					}
					else { Task ignored = BindUIAsync(); }
				}
				else { Task ignored = BindUIAsync(); }
		}

		#region Set Up

		private void SetUpGridColumns()
		{
			((System.ComponentModel.ISupportInitialize)grid).BeginInit();
			colName = grid.AddTextBoxColumn(GenericClassInfo.NameProperty);
			colName.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			// Set before DataSource is assigned so that only the Name column added above appears.
			grid.AutoGenerateColumns = false;
			grid.DataSource = bindList;
			((System.ComponentModel.ISupportInitialize)grid).EndInit();
		}

		#endregion

		#region Context Menu

		private void SetUpContextMenu()
		{
			ContextMenuStrip contextMenu = grid.SetUpContextMenu(toolTip
				, btnNew, New
				, btnEdit, Edit
				, btnDelete, Delete
				, btnReload, Reload
				);

			contextMenu.Items.Add("-");
			contextMenu.Items.Add(btnCreateNewCopy, toolTip, CreateNewCopy);
		}

		#endregion

		#region Auto-Generated
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			pnlMain = new Panel();
			pnlGrid = new Panel();
			grid = new Grid();
			pnlTop = new Panel();
			btnCreateNewCopy = new BtnButton();
			btnNew = new BtnButton();
			btnDelete = new BtnButton();
			btnEdit = new BtnButton();
			btnReload = new BtnButton();
			pnlSearch = new Panel();
			searchBox = new SearchBox();
			bindList = new BindingSource(components);
			toolTip = new System.Windows.Forms.ToolTip(components);
			pnlMain.SuspendLayout();
			pnlGrid.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)grid).BeginInit();
			pnlTop.SuspendLayout();
			pnlSearch.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)bindList).BeginInit();
			SuspendLayout();
			// 
			// pnlMain
			// 
			pnlMain.Controls.Add(pnlGrid);
			pnlMain.Controls.Add(pnlTop);
			pnlMain.Dock = DockStyle.Fill;
			pnlMain.Location = new System.Drawing.Point(0, 0);
			pnlMain.Name = "pnlMain";
			pnlMain.Size = new System.Drawing.Size(640, 480);
			pnlMain.TabIndex = 3;
			// 
			// pnlGrid
			// 
			pnlGrid.Controls.Add(grid);
			pnlGrid.Dock = DockStyle.Fill;
			pnlGrid.Location = new System.Drawing.Point(0, 32);
			pnlGrid.Name = "pnlGrid";
			pnlGrid.Padding = new Padding(6, 0, 6, 6);
			pnlGrid.Size = new System.Drawing.Size(640, 448);
			pnlGrid.TabIndex = 1;
			// 
			// grid
			// 
			grid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
			grid.ColumnHeadersVisible = false;
			grid.Dock = DockStyle.Fill;
			grid.Location = new System.Drawing.Point(6, 0);
			grid.MultiSelect = true;
			grid.Name = "grid";
			grid.Size = new System.Drawing.Size(628, 442);
			grid.TabIndex = 0;
			grid.CellMouseDoubleClick += OnGridCellMouseDoubleClick;
			// 
			// pnlTop
			// 
			pnlTop.Controls.Add(btnCreateNewCopy);
			pnlTop.Controls.Add(btnNew);
			pnlTop.Controls.Add(btnDelete);
			pnlTop.Controls.Add(btnEdit);
			pnlTop.Controls.Add(btnReload);
			pnlTop.Controls.Add(pnlSearch);
			pnlTop.Dock = DockStyle.Top;
			pnlTop.Location = new System.Drawing.Point(0, 0);
			pnlTop.Name = "pnlTop";
			pnlTop.Size = new System.Drawing.Size(640, 32);
			pnlTop.TabIndex = 0;
			// 
			// btnCreateNewCopy
			// 
			btnCreateNewCopy.Image = Properties.Resources.Copy16;
			btnCreateNewCopy.IsLightweight = true;
			btnCreateNewCopy.Location = new System.Drawing.Point(110, 6);
			btnCreateNewCopy.Margin = new Padding(3, 3, 3, 0);
			btnCreateNewCopy.Name = "btnCreateNewCopy";
			btnCreateNewCopy.Size = new System.Drawing.Size(23, 23);
			btnCreateNewCopy.TabIndex = 4;
			toolTip.SetToolTip(btnCreateNewCopy, "Create new copy...");
			btnCreateNewCopy.UseVisualStyleBackColor = false;
			btnCreateNewCopy.Click += CreateNewCopy;
			// 
			// btnNew
			// 
			btnNew.Image = Properties.Resources.New16;
			btnNew.IsLightweight = true;
			btnNew.Location = new System.Drawing.Point(6, 6);
			btnNew.Margin = new Padding(0, 3, 0, 0);
			btnNew.Name = "btnNew";
			btnNew.Size = new System.Drawing.Size(23, 23);
			btnNew.TabIndex = 0;
			toolTip.SetToolTip(btnNew, "New");
			btnNew.UseVisualStyleBackColor = false;
			btnNew.Click += New;
			// 
			// btnDelete
			// 
			btnDelete.Image = Properties.Resources.Delete16;
			btnDelete.IsLightweight = true;
			btnDelete.Location = new System.Drawing.Point(52, 6);
			btnDelete.Margin = new Padding(0, 3, 3, 0);
			btnDelete.Name = "btnDelete";
			btnDelete.Size = new System.Drawing.Size(23, 23);
			btnDelete.TabIndex = 2;
			toolTip.SetToolTip(btnDelete, "Delete");
			btnDelete.UseVisualStyleBackColor = false;
			btnDelete.Click += Delete;
			// 
			// btnEdit
			// 
			btnEdit.Image = Properties.Resources.Edit16;
			btnEdit.IsLightweight = true;
			btnEdit.Location = new System.Drawing.Point(29, 6);
			btnEdit.Margin = new Padding(0, 3, 0, 0);
			btnEdit.Name = "btnEdit";
			btnEdit.Size = new System.Drawing.Size(23, 23);
			btnEdit.TabIndex = 1;
			toolTip.SetToolTip(btnEdit, "Edit");
			btnEdit.UseVisualStyleBackColor = false;
			btnEdit.Click += Edit;
			// 
			// btnReload
			// 
			btnReload.Image = Properties.Resources.Refresh16;
			btnReload.IsLightweight = true;
			btnReload.Location = new System.Drawing.Point(81, 6);
			btnReload.Margin = new Padding(3, 3, 3, 0);
			btnReload.Name = "btnReload";
			btnReload.Size = new System.Drawing.Size(23, 23);
			btnReload.TabIndex = 3;
			toolTip.SetToolTip(btnReload, "Reload from database");
			btnReload.UseVisualStyleBackColor = false;
			btnReload.Click += Reload;
			// 
			// pnlSearch
			// 
			pnlSearch.Controls.Add(searchBox);
			pnlSearch.Dock = DockStyle.Right;
			pnlSearch.Location = new System.Drawing.Point(404, 0);
			pnlSearch.Name = "pnlSearch";
			pnlSearch.Size = new System.Drawing.Size(236, 32);
			pnlSearch.TabIndex = 1;
			// 
			// searchBox
			// 
			searchBox.BackColor = System.Drawing.Color.Transparent;
			searchBox.Font = new System.Drawing.Font("Segoe UI", 9F);
			searchBox.Location = new System.Drawing.Point(0, 6);
			searchBox.MinimumSize = new System.Drawing.Size(100, 23);
			searchBox.Name = "searchBox";
			searchBox.Size = new System.Drawing.Size(230, 23);
			searchBox.TabIndex = 10;
			// 
			// bindList
			// 
			bindList.DataSource = typeof(GenericClassList);
			// 
			// CtlGenericClassList
			// 
			AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
			AutoScaleMode = AutoScaleMode.Font;
			Controls.Add(pnlMain);
			Name = "CtlGenericClassList";
			Size = new System.Drawing.Size(640, 480);
			pnlMain.ResumeLayout(false);
			pnlGrid.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)grid).EndInit();
			pnlTop.ResumeLayout(false);
			pnlSearch.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)bindList).EndInit();
			ResumeLayout(false);
		}
		#endregion
	}
}
