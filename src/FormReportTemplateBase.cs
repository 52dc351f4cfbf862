/*
 * A form that lists report templates of one type in a searchable grid, with New, Edit and Delete
 * buttons mirrored in the grid's context menu. OnLoad fetches the list for m_reportTemplateType
 * and closes the form if that fails. Edits go through a modal editor; when the editor hands back a
 * different object, the list is reloaded and the row with that id is selected. Grid double-click
 * and Enter become empty virtual hooks for subclasses. The static CreateReportAsync asks for an
 * area, picks a folder, builds a time-stamped name, runs the reporter off the UI thread and opens
 * the file.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.IO;
using System.ComponentModel;
using Csla.Validation;
using Dravidor.Business;
using Dravidor.Business.Csla;
using Dravidor.Poco;
using Dravidor.Poco.Impl;
using Dravidor.Windows;
using Dravidor.Windows.Base;
using Dravidor.Windows.Csla;
using Dravidor.Cooperative.Business;
using Dravidor.Cooperative.WindowsUI.Properties;


namespace Dravidor.Cooperative.WindowsUI
{
	public class FormReportTemplateBase : FormBase
	{
		protected ReportTemplateType m_reportTemplateType;
		/// <summary>
		/// Passed to the reporter; CreateReportAsync sets its Area in place, so the choice stays on
		/// this form's context for later reports.
		/// </summary>
		protected ReportContext m_context;
		
		private DataGridViewTextBoxColumn colName;
		private DataGridViewTextBoxColumn colTitle;
		private DataGridViewTextBoxColumn colPaperSizeDisplay;
		private DataGridViewTextBoxColumn colPageOrientationDisplay;
		protected Panel pnlMain;
		protected Panel pnlOKCancelApply;
		private Panel pnlTop;
		private Panel pnlGrid;
		protected BtnLightweight btnNew;
		private BtnLightweight btnDelete;
		private BtnLightweight btnEdit;
		private BindingSource bindList;
		private Panel pnlSearch;
		private SearchBox searchBox;
		private System.Windows.Forms.ToolTip toolTip;
		protected Grid grid;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// The default constructor.
		/// </summary>
		protected FormReportTemplateBase()
		{
			// In design mode the grid columns, menu and grid registration are skipped.
			InitializeComponent(); // Needed for Windows Form Designer support
			
			if (IsDesignMode)
				return;

			SetUpGridColumns();
			SetUpContextMenu();
			
			SetGrid(grid);
		}
		/// <summary>
		/// Chaining runs the setup in this() before the type is stored; the type is first read in
		/// OnLoad.
		/// </summary>
		protected FormReportTemplateBase(ReportTemplateType type)
			: this()
		{
			m_reportTemplateType = type;
		}
		public FormReportTemplateBase(ReportTemplateType type, ReportContext context)
					: this(type)
		{
			m_context = context;
		}

		public override string HelpKeyword
		{
			get { return "create-report"; }
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			if (DesignMode)
				return;
			if (!TryLoad())
				this.Close();
		}
		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);
			this.grid.Focus();
		}
		public override bool UseFormTextSuffix
		{
			get { return false; }
		}

		protected override void SetIcon()
		{
			base.SetIcon(Resources.Report16);
		}

		/// <summary>
		/// Returns false after showing the error; OnLoad then closes the form, Edit skips
		/// reselection and Delete ignores the result.
		/// </summary>
		private bool TryLoad()
		{
			ReportTemplateList list;
			try
			{
				list = ReportTemplateList.GetList(m_reportTemplateType);
			}
			catch (Exception ex)
			{
				FormMessage.ShowError(ex);
				return false;
			}
			bindList.BindUI(list, ReportTemplate.NameProperty, this.grid, this.searchBox);
			return true;
		}
		/// <summary>
		/// Any exception is shown and null returned, so callers treat null as "skip".
		/// </summary>
		protected async Task<ReportTemplate> TryGetReportTemplateAsync(Guid id)
		{
			try
			{
				return await ReportTemplate.GetReportTemplateAsync(id, m_reportTemplateType);
			}
			catch (Exception ex)
			{
				FormMessage.ShowError(ex);
			}
			return null;
		}
		public ReportTemplateInfo ReportTemplateInfo
		{
			// Null when there is no current row or it isn't a ReportTemplateInfo.
			get { return bindList.Current as ReportTemplateInfo; }
		}

		private void New(object sender, EventArgs e)
		{
			var reportTemplate = ReportTemplate.NewReportTemplate(m_reportTemplateType);
			Edit(reportTemplate);
		}

		private void Edit(object sender, EventArgs e)
		{
			_ = EditAsync();
		}

		private void OnGridCellMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
		{
			OnGridCellMouseDoubleClick();
		}

		protected virtual void OnGridCellMouseDoubleClick()
		{
		}

		private async Task EditAsync()
		{
			var templateInfo = this.ReportTemplateInfo;
			if (templateInfo == null)
				return;
			var reportTemplate = await TryGetReportTemplateAsync(templateInfo.Id);
			if (reportTemplate != null)
				Edit(reportTemplate);
		}
		protected void Edit(ReportTemplate reportTemplate)
		{
			Edit(reportTemplate, false);
		}

		protected void Edit(ReportTemplate reportTemplate, bool isReadOnly)
		{
			using var form = new FormReportTemplateEdit(this, reportTemplate, isReadOnly);
			form.ShowDialog(this);
			// When the editor returns the same object, no reload happens; otherwise the list is
			// rebuilt and the cursor moved to the returned template's id.
			if (!ReferenceEquals(reportTemplate, form.ReportTemplate))
			{
				var id = form.ReportTemplate.Id;
				if (!TryLoad())
					return;
				bindList.SetPosition(id);
			}
		}

		/// <summary>
		/// The list is reloaded whether or not the delete went through.
		/// </summary>
		private async void Delete(object sender, EventArgs e)
		{
			var items = grid.GetSelectedDataBoundItems<ReportTemplateInfo>(true);
			await CoUIHelper.TryDeleteReportTemplateAsync(items);
			TryLoad();
		}

		/// <summary>
		/// Creates a report of this type.
		/// </summary>
		/// <param name="reportTemplate">The report template.</param>
		/// <param name="showSaveFileDialog">Whether to ask the user where to save the report.</param>
		public async Task<bool> CreateReportAsync(ReportTemplate reportTemplate, bool showSaveFileDialog)
		{
			return await CreateReportAsync(reportTemplate, m_context, showSaveFileDialog);
		}
		/// <summary>
		/// Creates a report of this type.
		/// </summary>
		/// <param name="reportTemplate">The report template.</param>
		/// <param name="context">The context.</param>
		/// <param name="showSaveFileDialog">Whether to ask the user where to save the report.</param>
		public static async Task<bool> CreateReportAsync(ReportTemplate reportTemplate, ReportContext context, bool showSaveFileDialog)
		{
			if (reportTemplate == null)
				return false;

			if (reportTemplate.Areas != string.Empty)
			{
				// Splits on CR and LF alike and drops empty entries, so "North\r\nSouth" gives two
				// areas.
				string[] areas = reportTemplate.Areas.Split(Environment.NewLine.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
				using var form = new FormStringSelect(areas);
				form.Text = Dravidor.Business.StringsBiz.Select + " " + Dravidor.Business.StringsBiz.Area;
				form.SetCancelButtonText(StringsScb.NoArea);
				// OK with a non-empty choice sets the area, OK with an empty choice leaves it
				// unchanged, and any other result (the cancel button reads "No area") clears it.
				if (form.ShowDialog() == DialogResult.OK)
				{
					string area = form.Selected;
					if (!string.IsNullOrEmpty(area))
						context.Area = area;
				}
				else
					context.Area = string.Empty;
			}

			CoProjectInfo project = null;
			string folder = string.Empty;
			// A failed project lookup is swallowed, leaving the folder empty.
			if (context.ProjectId.IsNotEmpty())
			{
				try
				{
					project = await CoProjectInfo.GetCoProjectInfoAsync(context.ProjectId);
					folder = project.FolderPath;
				}
				catch
				{ }
			}
			try
			{
				if (showSaveFileDialog)
				{
					// A missing project folder is created on a best-effort basis before the dialog
					// opens.
					if (!string.IsNullOrEmpty(folder) && !Directory.Exists(folder))
					{
						try
						{
							Directory.CreateDirectory(folder);
						}
						catch
						{ }
					}
				}
				else
					folder = Path.GetTempPath();

				var type = reportTemplate.ReportTemplateType;

				string fileName = string.Empty;

				// The project prefix is added only when the lookup succeeded.
				if (project != null)
				{
					fileName = project.ToString() + " - ";
					fileName = PathHelper.ReplaceIllegalChar(fileName, false, false);
				}

				// The name reads "<project> - <template> - yyyy-MM-dd HH.mm.ss". Dots stand in for
				// colons, which Windows does not allow in file names; the template name is cleaned
				// like the project prefix.
				fileName += string.Format("{0} - {1}", PathHelper.ReplaceIllegalChar(reportTemplate.Name, false, false), DateTime.Now.ToString("yyyy-MM-dd HH.mm.ss"));

				if (showSaveFileDialog)
				{
					using var dlgSave = new System.Windows.Forms.SaveFileDialog();
					dlgSave.DefaultExt = type.Extension.ToLower();
					dlgSave.FileName = fileName;
					dlgSave.Filter = type.FileFilter;
					dlgSave.OverwritePrompt = true;
					dlgSave.InitialDirectory = folder;
					// Cancelling returns false before any file is written.
					if (dlgSave.ShowDialog() != DialogResult.OK)
						return false;
					fileName = dlgSave.FileName;
				}
				else
				{
					// Lowercased extension, e.g. "XLSX" becomes ".xlsx", appended before joining
					// with the folder.
					fileName = fileName + "." + type.Extension.ToLower();
					fileName = Path.Combine(folder, fileName);
				}

				var reporter = ReportInterfaceConsumer.Instance.GetReporter(type.Key);
				// The reporter runs on a worker thread so the form stays responsive; afterwards
				// the finished file is opened.
				await Task.Run(() =>
				{
                    reporter.CreateReport(context, fileName, reportTemplate);
				});
				ProcessHelper.TryOpen(fileName);
			}
			catch (Exception ex)
			{
				FormMessage.ShowError(ex);
				return false;
			}
			return true;
		}

		protected override void OnKeyUp(KeyEventArgs e)
		{
			// Enter counts only while the grid has focus; marking it handled keeps the base from
			// also processing it.
			if (e.KeyData == Keys.Return && grid.Focused)
			{
				e.Handled = true;
				OnGridEnterKeyUp();
			}
			else
				base.OnKeyUp(e);
		}

		protected virtual void OnGridEnterKeyUp()
		{
		}

		#region Setup

		private void SetUpGridColumns()
		{
			grid.BeginInit();

			colName = grid.AddTextBoxColumn(ReportTemplateInfo.NameProperty);
			colTitle = grid.AddTextBoxColumn(ReportTemplateInfo.TitleProperty);
			colPaperSizeDisplay = grid.AddTextBoxColumn(ReportTemplateInfo.PaperSizeDisplayProperty);
			colPageOrientationDisplay = grid.AddTextBoxColumn(ReportTemplateInfo.PageOrientationDisplayProperty);

			// With auto-generation off, only these four columns appear; bindList is the source
			// that TryLoad later binds the list to.
			grid.AutoGenerateColumns = false;
			grid.DataSource = bindList;

			grid.EndInit();
		}

		private void SetUpContextMenu()
		{
			var contextMenu = new ContextMenuStrip();
			var items = contextMenu.Items;
			items.Add(btnNew, toolTip, new EventHandler(New));
			items.Add(btnEdit, toolTip, new EventHandler(Edit));
			items.Add(btnDelete, toolTip, new EventHandler(Delete));
			// FormReportCreate appends to this menu, so it must be assigned here, before the
			// derived constructor runs.
			grid.ContextMenuStrip = contextMenu;
		}

		#endregion

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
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
		///Required method for Designer support - do not modify
		///the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.pnlMain = new System.Windows.Forms.Panel();
			this.pnlGrid = new System.Windows.Forms.Panel();
			this.grid = new Dravidor.Windows.Grid();
			this.bindList = new System.Windows.Forms.BindingSource(this.components);
			this.pnlTop = new System.Windows.Forms.Panel();
			this.pnlSearch = new System.Windows.Forms.Panel();
			this.searchBox = new Dravidor.Windows.SearchBox();
			this.btnNew = new System.Windows.Forms.BtnLightweight();
			this.btnDelete = new System.Windows.Forms.BtnLightweight();
			this.btnEdit = new System.Windows.Forms.BtnLightweight();
			this.pnlOKCancelApply = new System.Windows.Forms.Panel();
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.pnlMain.SuspendLayout();
			this.pnlGrid.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.grid)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.bindList)).BeginInit();
			this.pnlTop.SuspendLayout();
			this.pnlSearch.SuspendLayout();
			this.SuspendLayout();
			// 
			// pnlMain
			// 
			this.pnlMain.Controls.Add(this.pnlGrid);
			this.pnlMain.Controls.Add(this.pnlTop);
			this.pnlMain.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pnlMain.Location = new System.Drawing.Point(0, 0);
			this.pnlMain.Name = "pnlMain";
			this.pnlMain.Size = new System.Drawing.Size(784, 526);
			this.pnlMain.TabIndex = 101;
			// 
			// pnlGrid
			// 
			this.pnlGrid.Controls.Add(this.grid);
			this.pnlGrid.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pnlGrid.Location = new System.Drawing.Point(0, 38);
			this.pnlGrid.Name = "pnlGrid";
			this.pnlGrid.Padding = new System.Windows.Forms.Padding(12, 0, 12, 6);
			this.pnlGrid.Size = new System.Drawing.Size(784, 488);
			this.pnlGrid.TabIndex = 1;
			// 
			// grid
			// 
			this.grid.Dock = System.Windows.Forms.DockStyle.Fill;
			this.grid.Location = new System.Drawing.Point(12, 0);
			this.grid.MultiSelect = true;
			this.grid.Name = "grid";
			this.grid.Size = new System.Drawing.Size(760, 482);
			this.grid.SuppressEnterKey = true;
			this.grid.TabIndex = 0;
			this.grid.CellMouseDoubleClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.OnGridCellMouseDoubleClick);
			// 
			// bindList
			// 
			this.bindList.DataSource = typeof(Dravidor.Cooperative.Business.ReportTemplateList);
			// 
			// pnlTop
			// 
			this.pnlTop.Controls.Add(this.pnlSearch);
			this.pnlTop.Controls.Add(this.btnNew);
			this.pnlTop.Controls.Add(this.btnDelete);
			this.pnlTop.Controls.Add(this.btnEdit);
			this.pnlTop.Dock = System.Windows.Forms.DockStyle.Top;
			this.pnlTop.Location = new System.Drawing.Point(0, 0);
			this.pnlTop.Name = "pnlTop";
			this.pnlTop.Size = new System.Drawing.Size(784, 38);
			this.pnlTop.TabIndex = 0;
			// 
			// pnlSearch
			// 
			this.pnlSearch.Controls.Add(this.searchBox);
			this.pnlSearch.Dock = System.Windows.Forms.DockStyle.Right;
			this.pnlSearch.Location = new System.Drawing.Point(542, 0);
			this.pnlSearch.Name = "pnlSearch";
			this.pnlSearch.Size = new System.Drawing.Size(242, 38);
			this.pnlSearch.TabIndex = 3;
			// 
			// searchBox
			// 
			this.searchBox.BackColor = System.Drawing.Color.Transparent;
			this.searchBox.Location = new System.Drawing.Point(0, 12);
			this.searchBox.MinimumSize = new System.Drawing.Size(230, 23);
			this.searchBox.Name = "searchBox";
			this.searchBox.Size = new System.Drawing.Size(230, 23);
			this.searchBox.TabIndex = 0;
			// 
			// btnNew
			// 
			this.btnNew.Image = global::Dravidor.Cooperative.WindowsUI.Properties.Resources.New16;
			this.btnNew.IsLightweight = true;
			this.btnNew.Location = new System.Drawing.Point(12, 12);
			this.btnNew.Margin = new System.Windows.Forms.Padding(3, 3, 0, 3);
			this.btnNew.Name = "btnNew";
			this.btnNew.Size = new System.Drawing.Size(23, 23);
			this.btnNew.TabIndex = 0;
			this.toolTip.SetToolTip(this.btnNew, "New template");
			this.btnNew.Click += new System.EventHandler(this.New);
			// 
			// btnDelete
			// 
			this.btnDelete.Image = global::Dravidor.Cooperative.WindowsUI.Properties.Resources.Delete16;
			this.btnDelete.IsLightweight = true;
			this.btnDelete.Location = new System.Drawing.Point(58, 12);
			this.btnDelete.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
			this.btnDelete.Name = "btnDelete";
			this.btnDelete.Size = new System.Drawing.Size(23, 23);
			this.btnDelete.TabIndex = 2;
			this.toolTip.SetToolTip(this.btnDelete, "Delete template");
			this.btnDelete.Click += new System.EventHandler(this.Delete);
			// 
			// btnEdit
			// 
			this.btnEdit.Image = global::Dravidor.Cooperative.WindowsUI.Properties.Resources.Edit16;
			this.btnEdit.IsLightweight = true;
			this.btnEdit.Location = new System.Drawing.Point(35, 12);
			this.btnEdit.Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
			this.btnEdit.Name = "btnEdit";
			this.btnEdit.Size = new System.Drawing.Size(23, 23);
			this.btnEdit.TabIndex = 1;
			this.toolTip.SetToolTip(this.btnEdit, "Edit template");
			this.btnEdit.Click += new System.EventHandler(this.Edit);
			// 
			// pnlOKCancelApply
			// 
			this.pnlOKCancelApply.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.pnlOKCancelApply.Location = new System.Drawing.Point(0, 526);
			this.pnlOKCancelApply.Name = "pnlOKCancelApply";
			this.pnlOKCancelApply.Padding = new System.Windows.Forms.Padding(0, 0, 12, 12);
			this.pnlOKCancelApply.Size = new System.Drawing.Size(784, 35);
			this.pnlOKCancelApply.TabIndex = 100;
			// 
			// FormReportTemplateBase
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(784, 561);
			this.Controls.Add(this.pnlMain);
			this.Controls.Add(this.pnlOKCancelApply);
			this.MinimumSize = new System.Drawing.Size(640, 480);
			this.Name = "FormReportTemplateBase";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Report Template";
			this.pnlMain.ResumeLayout(false);
			this.pnlGrid.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.grid)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.bindList)).EndInit();
			this.pnlTop.ResumeLayout(false);
			this.pnlSearch.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
