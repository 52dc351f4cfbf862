/*
 * Hosts the report template list control in a docked window. It binds the list asynchronously once
 * the form is shown, bracketed by the base loading hooks, and forwards the control's help keyword.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Dravidor.Cooperative.WindowsUI.Base;
using Dravidor.Windows;

namespace Dravidor.Cooperative.WindowsUI
{
    public class FormReportTemplateList : FormDockBase
    {
        private CtlReportTemplateList ctlReportTemplateList;

        private System.ComponentModel.IContainer components = null;

        public FormReportTemplateList()
        {
            InitializeComponent();
        }

        protected override async void OnShown(EventArgs e)
        {
            base.OnShown(e);

            this.BeforeLoading();

            // BeforeLoading and AfterLoading wrap the await, so they span the whole bind.
            await ctlReportTemplateList.BindUIAsync();

            this.AfterLoading();

            ctlReportTemplateList.OnShown();
        }

        public override string HelpKeyword => ctlReportTemplateList.HelpKeyword;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ctlReportTemplateList = new CtlReportTemplateList();
            SuspendLayout();
            // 
            // ctlReportTemplateList
            // 
            ctlReportTemplateList.Dock = DockStyle.Fill;
            ctlReportTemplateList.Font = new Font("Segoe UI", 9F);
            ctlReportTemplateList.Location = new Point(0, 0);
            ctlReportTemplateList.Name = "ctlReportTemplateList";
            ctlReportTemplateList.Padding = new Padding(6);
            ctlReportTemplateList.Size = new Size(384, 301);
            ctlReportTemplateList.TabIndex = 0;
            // 
            // FormReportTemplateList
            // 
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(384, 301);
            Controls.Add(ctlReportTemplateList);
            MinimumSize = new Size(400, 240);
            Name = "FormReportTemplateList";
            ShowIcon = false;
            Text = "Report templates";
            ResumeLayout(false);
        }
    }
}
