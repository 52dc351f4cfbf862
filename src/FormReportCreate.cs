/*
 * A report-creation form built on the template list form. It adds "Customise template" and "Create
 * report" buttons to the bottom panel and to the grid's context menu. Button clicks, grid
 * double-clicks and the Enter key all lead to one loop that fetches each selected template by id.
 * While the base class writes each report to the temp folder without a save dialog, the loop shows
 * a status spinner, and it clears the status at the end even on failure.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Csla.Validation;
using Dravidor.Business;
using Dravidor.Business.Csla;
using Dravidor.Poco;
using Dravidor.Poco.Impl;
using Dravidor.Windows;
using Dravidor.Windows.Base;
using Dravidor.Windows.Csla;
using Dravidor.Cooperative.Business;


namespace Dravidor.Cooperative.WindowsUI
{
	public class FormReportCreate : FormReportTemplateBase
	{
		private BtnButton btnCustomise;
		private LblLabel lblSpacerCustomise;
		private BtnButton btnCreateReport;
		private CtlStatus ctlStatus;
		private LblLabel lblSeparatorStatus;
		/// <summary>
		///Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		///Default Constructor.
		/// </summary>
		protected FormReportCreate()
		{
			InitializeComponent(); // Needed for Win Forms Designer support			

			SetUpContextMenu();
		}
		public FormReportCreate(ReportTemplateType type, ReportContext context)
					: base(type, context)
		{
			InitializeComponent(); // Needed for Win Forms Designer support
			SetUpContextMenu();
		}

		/// <summary>
		/// Appends to the menu that the base constructor placed on the grid; the separators set the
		/// two create actions apart from New, Edit and Delete.
		/// </summary>
		private void SetUpContextMenu()
		{
			var contextMenu = grid.ContextMenuStrip;
			var items = contextMenu.Items;
			items.Add("-");
			items.Add(btnCustomise, new EventHandler(Customise));
			items.Add("-");
			items.Add(btnCreateReport, new EventHandler(CreateReport));

		}

		/// <summary>
		/// The designer gives this form CenterScreen; it recenters after the base load has run.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			if (this.StartPosition == FormStartPosition.CenterScreen)
				CenterToScreen();
		}

		/// <summary>
		/// Opens the current template in the base editor with read-only set to true; no current row
		/// or a failed fetch (already reported by the base) does nothing.
		/// </summary>
		private async void Customise(object sender, EventArgs e)
		{
			var templateInfo = this.ReportTemplateInfo;							// from base class FormReportTemplateBase
			if (templateInfo == null)
				return;
			var reportTemplate = await TryGetReportTemplateAsync(templateInfo.Id);	// from base class FormReportTemplateBase
			if (reportTemplate != null)
				base.Edit(reportTemplate, true);									// from base class FormReportTemplateBase 
		}

		private void CreateReport(object sender, EventArgs e)
		{
			// The event handler must return void, so the task is discarded.
			_ = CreateReportAsync();
		}

		protected override void OnGridCellMouseDoubleClick()
		{
			_ = CreateReportAsync();
		}

		protected override void OnGridEnterKeyUp()
		{
			_ = CreateReportAsync();
		}

		/// <summary>
		/// Templates are created one after another, each awaited before the next, and the status
		/// text names the template in progress; the finally clears the spinner even if a creation
		/// throws.
		/// </summary>
		private async Task CreateReportAsync()
		{
			var selectedRows = grid.SelectedRows;
			if (selectedRows.Count == 0)
				return;

			try
			{
				var ids = grid.GetSelectedIds();
				foreach (var id in ids)
				{
					var reportTemplate = await TryGetReportTemplateAsync(id);
					if (reportTemplate != null)
					{
						var statusText = StringsScw.CreatingReport + " " + reportTemplate.Name;
						ctlStatus.SetStatusAndShowProgressSpinner(statusText, true);
						await CreateReportAsync(reportTemplate, false);
					}
				}
			}
			finally
			{
				ctlStatus.ClearStatusAndHideProgressSpinner();
			}
		}
		/// <summary>
		///Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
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
			this.btnCustomise = new System.Windows.Forms.BtnButton();
			this.lblSpacerCustomise = new System.Windows.Forms.LblLabel();
			this.btnCreateReport = new System.Windows.Forms.BtnButton();
			this.ctlStatus = new Dravidor.Windows.CtlStatus();
			this.lblSeparatorStatus = new System.Windows.Forms.LblLabel();
			this.pnlOKCancelApply.SuspendLayout();
			this.SuspendLayout();
			// 
			// pnlOKCancelApply
			// 
			this.pnlOKCancelApply.Controls.Add(this.ctlStatus);
			this.pnlOKCancelApply.Controls.Add(this.lblSeparatorStatus);
			this.pnlOKCancelApply.Controls.Add(this.btnCustomise);
			this.pnlOKCancelApply.Controls.Add(this.lblSpacerCustomise);
			this.pnlOKCancelApply.Controls.Add(this.btnCreateReport);
			this.pnlOKCancelApply.Padding = new System.Windows.Forms.Padding(12, 0, 12, 12);
			// 
			// btnCustomise
			// 
			this.btnCustomise.Dock = System.Windows.Forms.DockStyle.Right;
			this.btnCustomise.Location = new System.Drawing.Point(516, 0);
			this.btnCustomise.Name = "btnCustomise";
			this.btnCustomise.Size = new System.Drawing.Size(150, 23);
			this.btnCustomise.TabIndex = 3;
			this.btnCustomise.Text = "Customise &template...";
			this.btnCustomise.Click += new System.EventHandler(this.Customise);
			// 
			// lblSpacerCustomise
			// 
			this.lblSpacerCustomise.Dock = System.Windows.Forms.DockStyle.Right;
			this.lblSpacerCustomise.Location = new System.Drawing.Point(666, 0);
			this.lblSpacerCustomise.MaximumSize = new System.Drawing.Size(6, 0);
			this.lblSpacerCustomise.Name = "lblSpacerCustomise";
			this.lblSpacerCustomise.Size = new System.Drawing.Size(6, 23);
			this.lblSpacerCustomise.TabIndex = 4;
			// 
			// btnCreateReport
			// 
			this.btnCreateReport.Dock = System.Windows.Forms.DockStyle.Right;
			this.btnCreateReport.Location = new System.Drawing.Point(672, 0);
			this.btnCreateReport.MinimumSize = new System.Drawing.Size(75, 23);
			this.btnCreateReport.Name = "btnCreateReport";
			this.btnCreateReport.Size = new System.Drawing.Size(100, 23);
			this.btnCreateReport.TabIndex = 0;
			this.btnCreateReport.Text = "Create &report";
			this.btnCreateReport.Click += new System.EventHandler(this.CreateReport);
			// 
			// ctlStatus
			// 
			this.ctlStatus.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ctlStatus.Location = new System.Drawing.Point(12, 0);
			this.ctlStatus.Name = "ctlStatus";
			this.ctlStatus.Size = new System.Drawing.Size(498, 23);
			this.ctlStatus.Status = "";
			this.ctlStatus.TabIndex = 5;
			// 
			// lblSeparatorStatus
			// 
			this.lblSeparatorStatus.Dock = System.Windows.Forms.DockStyle.Right;
			this.lblSeparatorStatus.Location = new System.Drawing.Point(510, 0);
			this.lblSeparatorStatus.MaximumSize = new System.Drawing.Size(6, 0);
			this.lblSeparatorStatus.Name = "lblSeparatorStatus";
			this.lblSeparatorStatus.Size = new System.Drawing.Size(6, 23);
			this.lblSeparatorStatus.TabIndex = 6;
			// 
			// FormReportCreate
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(784, 561);
			this.Name = "FormReportCreate";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Create Report";
			this.pnlOKCancelApply.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

	}
}
