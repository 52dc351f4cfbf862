/*
 * Shows every report template of every type that ReportInterfaceConsumer.Instance offers, in a
 * searchable multi-select grid whose New, Edit, Delete and Reload buttons are also wired into the
 * grid's context menu. BindUIAsync gathers the templates on a pool thread, fills m_types so that
 * Edit can pass each template's type key, and binds the list to the grid and the search box. The
 * list reloads after every delete, Reload click and save of a ReportTemplate. New and Edit only
 * hand off to ReportTemplateUI.Instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Dravidor.Cooperative.Business;
using Dravidor.Windows;
using Dravidor.Windows.Base;

namespace Dravidor.Cooperative.WindowsUI
{
	/// <summary>
	/// Lists the report templates of every report type with search. Editors open through
	/// ReportTemplateUI.Instance; the list reloads when a template is saved.
	/// </summary>
	public class CtlReportTemplateList : UserControlBaseOnObjectXyz
	{
		private DataGridViewTextBoxColumn colName;
		private DataGridViewTextBoxColumn colTitle;
		private DataGridViewTextBoxColumn colPaperSizeDisplay;
		private DataGridViewTextBoxColumn colPageOrientationDisplay;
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

		/// <summary>
		/// The report type of each listed template, by template id.
		/// </summary>
		private Dictionary<Guid, ReportTemplateType> m_types = new Dictionary<Guid, ReportTemplateType>();

		private System.ComponentModel.IContainer components = null;

		public CtlReportTemplateList()
		{
			InitializeComponent();
			SetUpGridColumns();
			grid.SetUpContextMenu(toolTip
				, btnNew, New
				, btnEdit, Edit
				, btnDelete, Delete
				, btnReload, Reload
				);

			SetGrid(grid);
		}

		public override string HelpKeyword => "report-templates";

		private ReportTemplateInfo CurrentInfo => bindList.Current as ReportTemplateInfo;

		public async Task BindUIAsync()
		{
			// The first-generation controls stay disabled and the grid shows as loading until the
			// end of the method. The end is reached on failure too, because the catch shows a
			// message instead of rethrowing.
			this.DisableFirstGenerationControls();
			grid.IsLoading = true;
			try
			{
				// The types are read into an array before the pool thread starts, so that thread
				// works over a fixed copy.
				var types = ReportInterfaceConsumer.Instance.ReportTemplateTypes.ToArray();
				var list = new List<ReportTemplateInfo>();
				// m_types is cleared here on the UI thread and refilled from the pool thread; if a
				// template id appears twice, the last type wins.
				m_types.Clear();
				await Task.Run(() =>
				{
					foreach (ReportTemplateType type in types)
						foreach (ReportTemplateInfo info in ReportTemplateList.GetList(type))
						{
							list.Add(info);
							m_types[info.Id] = type;
						}
				});
				bindList.BindUI(list, ReportTemplateInfo.NameProperty, grid, searchBox);
			}
			catch (Exception ex)
			{
				UIHelper.ShowLoadFailedMessage(StringsScb.ReportTemplate, ex);
			}

			grid.IsLoading = false;
			this.EnableFirstGenerationControls();
		}

		/// <summary>
		/// With several report types the user chooses the type of the new template.
		/// </summary>
		private void New(object sender, EventArgs e)
		{
			try
			{
				var types = ReportInterfaceConsumer.Instance.ReportTemplateTypes.ToArray();
				// With exactly one type it is used directly. With zero or several types the user
				// picks from their NameAndExtension strings, and an empty list still opens the
				// dialog.
				ReportTemplateType type = types.Length == 1 ? types[0] : null;
				if (type == null)
				{
					var form = new FormStringSelect(types.Select(t => t.NameAndExtension).ToArray());
					if (form.ShowDialog() != DialogResult.OK)
						return;
					// The chosen string is matched back to a type; if none matches, type stays
					// null and nothing is created.
					type = types.FirstOrDefault(t => t.NameAndExtension == form.Selected);
				}
				if (type != null)
					ReportTemplateUI.Instance.NewReportTemplate(type);
			}
			catch (Exception ex)
			{
				FormMessage.ShowError(ex);
			}
		}

		private void Edit()
		{
			ReportTemplateInfo info = CurrentInfo;
			if (info == null) return;
			// BindUIAsync filled m_types for every template it bound, so the id lookup finds the
			// type whose Key the editor needs.
			ReportTemplateUI.Instance.EditReportTemplate(info.Id, m_types[info.Id].Key);
		}

		private void Edit(object sender, EventArgs e)
		{
			Edit();
		}

		private void OnGridCellMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
		{
			if (e.IsMouseButtonLeftAndRowIndexData())
				Edit();
		}

		private async void Delete(object sender, EventArgs e)
		{
			await CoUIHelper.TryDeleteReportTemplateAsync(grid.GetSelectedDataBoundItems<ReportTemplateInfo>());
			// The list is reloaded whether or not the delete went through.
			Task ignored = BindUIAsync();
		}

		private void Reload(object sender, EventArgs e)
		{
			Task ignored = BindUIAsync();
		}

		public override void OnObjectSaved(object obj)
		{
			if (obj is ReportTemplate)
			{
				Task ignored = BindUIAsync();
			}
		}

		#region Set Up

		private void SetUpGridColumns()
		{
			grid.BeginInit();
			colName = grid.AddTextBoxColumn(ReportTemplateInfo.NameProperty);
			colTitle = grid.AddTextBoxColumn(ReportTemplateInfo.TitleProperty);
			colPaperSizeDisplay = grid.AddTextBoxColumn(ReportTemplateInfo.PaperSizeDisplayProperty);
			colPageOrientationDisplay = grid.AddTextBoxColumn(ReportTemplateInfo.PageOrientationDisplayProperty);
			colName.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			grid.AutoGenerateColumns = false;
			grid.DataSource = bindList;
			grid.EndInit();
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
			pnlMain.Name = "pnlMain";
			pnlMain.Size = new System.Drawing.Size(640, 480);
			pnlMain.TabIndex = 3;
			// 
			// pnlGrid
			// 
			pnlGrid.Controls.Add(grid);
			pnlGrid.Dock = DockStyle.Fill;
			pnlGrid.Name = "pnlGrid";
			pnlGrid.Padding = new Padding(6, 0, 6, 6);
			pnlGrid.TabIndex = 1;
			// 
			// grid
			// 
			grid.Dock = DockStyle.Fill;
			grid.MultiSelect = true;
			grid.Name = "grid";
			grid.TabIndex = 0;
			grid.CellMouseDoubleClick += OnGridCellMouseDoubleClick;
			// 
			// pnlTop
			// 
			pnlTop.Controls.Add(btnNew);
			pnlTop.Controls.Add(btnDelete);
			pnlTop.Controls.Add(btnEdit);
			pnlTop.Controls.Add(btnReload);
			pnlTop.Controls.Add(pnlSearch);
			pnlTop.Dock = DockStyle.Top;
			pnlTop.Name = "pnlTop";
			pnlTop.Size = new System.Drawing.Size(640, 32);
			pnlTop.TabIndex = 0;
			// 
			// btnNew
			// 
			btnNew.Image = Properties.Resources.New16;
			btnNew.IsLightweight = true;
			btnNew.Location = new System.Drawing.Point(6, 6);
			btnNew.Name = "btnNew";
			btnNew.Size = new System.Drawing.Size(23, 23);
			btnNew.TabIndex = 0;
			toolTip.SetToolTip(btnNew, "New");
			btnNew.Click += New;
			// 
			// btnEdit
			// 
			btnEdit.Image = Properties.Resources.Edit16;
			btnEdit.IsLightweight = true;
			btnEdit.Location = new System.Drawing.Point(29, 6);
			btnEdit.Name = "btnEdit";
			btnEdit.Size = new System.Drawing.Size(23, 23);
			btnEdit.TabIndex = 1;
			toolTip.SetToolTip(btnEdit, "Edit");
			btnEdit.Click += Edit;
			// 
			// btnDelete
			// 
			btnDelete.Image = Properties.Resources.Delete16;
			btnDelete.IsLightweight = true;
			btnDelete.Location = new System.Drawing.Point(52, 6);
			btnDelete.Name = "btnDelete";
			btnDelete.Size = new System.Drawing.Size(23, 23);
			btnDelete.TabIndex = 2;
			toolTip.SetToolTip(btnDelete, "Delete");
			btnDelete.Click += Delete;
			// 
			// btnReload
			// 
			btnReload.Image = Properties.Resources.Refresh16;
			btnReload.IsLightweight = true;
			btnReload.Location = new System.Drawing.Point(81, 6);
			btnReload.Name = "btnReload";
			btnReload.Size = new System.Drawing.Size(23, 23);
			btnReload.TabIndex = 3;
			toolTip.SetToolTip(btnReload, "Reload from database");
			btnReload.Click += Reload;
			// 
			// pnlSearch
			// 
			pnlSearch.Controls.Add(searchBox);
			pnlSearch.Dock = DockStyle.Right;
			pnlSearch.Name = "pnlSearch";
			pnlSearch.Size = new System.Drawing.Size(236, 32);
			pnlSearch.TabIndex = 1;
			// 
			// searchBox
			// 
			searchBox.Location = new System.Drawing.Point(0, 6);
			searchBox.MinimumSize = new System.Drawing.Size(100, 23);
			searchBox.Name = "searchBox";
			searchBox.Size = new System.Drawing.Size(230, 23);
			searchBox.TabIndex = 10;
			// 
			// bindList
			// 
			bindList.DataSource = typeof(ReportTemplateList);
			// 
			// CtlReportTemplateList
			// 
			AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
			AutoScaleMode = AutoScaleMode.Font;
			Controls.Add(pnlMain);
			Name = "CtlReportTemplateList";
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
