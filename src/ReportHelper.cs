/*
 * Attaches a create-report menu to a button. The report context and option come from the nearest
 * ancestor control that implements the matching interface. The menu is built once, can be appended
 * to a grid's context menu, and opens as a drop-down or on click. Picking an item opens
 * FormReportCreate for that item's template type.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Csla;
using Dravidor.Cooperative.Business;

namespace Dravidor.Cooperative.WindowsUI
{
    public class ReportHelper
    {
        private Button btnCreateReport;

        private ToolTip toolTip;

        public ReportHelper(Button btnCreateReport, ToolTip toolTip)
        {
            this.btnCreateReport = btnCreateReport;
            this.toolTip = toolTip;
        }

        /// <summary>
        /// Recomputed on every read, so it follows the button's current place in the control tree.
        /// </summary>
        public ReportContext ReportContext => GetReportContext(btnCreateReport.Parent);

        private ContextMenuStrip menuCreateReport = null;

        /// <summary>
        /// Example: a button in a panel inside an IHasReportContext control returns that control's
        /// context; with no implementer up to the root, the result is null.
        /// </summary>
        private static ReportContext GetReportContext(Control ctl)
        {
            if (ctl is null) return null;

            var ihrc = ctl as IHasReportContext;

            if (ihrc != null) return ihrc.ReportContext;

            Control parentCtl = ctl.Parent;

            if (parentCtl is null) return null;

            return GetReportContext(parentCtl);
        }

        public void SetUpMenuAndClickEvent(DataGridView grid = null)
        {
            // Once the menu exists, repeat calls do nothing. If no context or no items are found,
            // the menu stays null and a later call tries again.
            if (menuCreateReport != null) return;

            ReportContext reportContext = ReportContext;

            if (reportContext is null) return;

            ToolStripMenuItem[] tsmis = CoUIHelper.CreateReportMenuItems(reportContext, CreateReport);

            if (tsmis is null) return;
            if (tsmis.Length == 0) return;

            menuCreateReport = new ContextMenuStrip();
            menuCreateReport.Items.AddRange(tsmis);

            if (grid != null)
            {
                ContextMenuStrip gridCms = grid.ContextMenuStrip;

                if (gridCms != null)
                {
                    gridCms.Items.Add("-");
                    gridCms.Items.Add(btnCreateReport, toolTip, tsmis);
                }
            }

            btnCreateReport.Enabled = true;

            if (btnCreateReport is BtnDropDown)
                ((BtnDropDown) btnCreateReport).DropDownMenu = menuCreateReport;
            else
                btnCreateReport.Click += ShowMenu; // fallback
        }

        private void ShowMenu(object sender, EventArgs e)
        {
            if (menuCreateReport is null) return;

            menuCreateReport.Show(btnCreateReport, 0, btnCreateReport.Height);
        }

        private void CreateReport(object sender, EventArgs e)
        {
            // The sender must be a menu item whose Tag is a ReportLink; any other sender fails the
            // casts.
            ToolStripMenuItem tsmi = (ToolStripMenuItem) sender;
            ReportLink reportLink = (ReportLink) tsmi.Tag;
            ReportContext ctx = ReportContext;
            // The option is looked up per template type key on every click and written into the
            // context before the dialog opens.
            ctx.Option = GetReportOption(btnCreateReport, reportLink.TemplateType.Key);
            using FormReportCreate form = new FormReportCreate(reportLink.TemplateType, ctx);
            form.ShowDialog();
        }

        private static object GetReportOption(Control ctl, int reportTemplateTypeKey)
        {
            if (ctl is null) return null;

            var ihro = ctl as IHasReportOption;

            if (ihro != null) return ihro.GetReportOption(reportTemplateTypeKey);

            Control parentCtl = ctl.Parent;

            if (parentCtl is null) return null;

            return GetReportOption(parentCtl, reportTemplateTypeKey);
        }
    }
}
