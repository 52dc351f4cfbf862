/*
 * Static helpers that open selection dialogs or call business objects, and return null (or
 * Guid.Empty) when the user cancels or a call fails. Exceptions are shown with
 * FormMessage.ShowError instead of being rethrown, so callers must treat null as both "cancelled"
 * and "failed". The selection methods pass through to each other: the short overloads supply
 * defaults to the longer ones, and the "select and load" method chains a dialog selection into a
 * guarded load.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

using Dravidor.Cooperative.Business;
using Dravidor.SqlClient.Csla;
using Dravidor.SqlClient.WindowsForms;
using Dravidor.Windows;

namespace Dravidor.Cooperative.WindowsUI
{
    public static class CoUIHelper
    {
        public static ToolStripMenuItem[] CreateReportMenuItems(ReportContext context, EventHandler onClick)
        {
            try
            {
                List<ToolStripMenuItem> list = new List<ToolStripMenuItem>();

                ReportLinks reportLinks = ReportInterfaceConsumer.Instance.GetReportLinks(context);
                // An empty link set gives null rather than an empty array, so callers must
                // null-check before adding the items to a menu.
                if (reportLinks.Count == 0) return null;

                foreach (ReportLink item in reportLinks)
                {
                    // All items share the one onClick handler, and the ReportLink is kept in Tag
                    // so the handler can tell which report was clicked.
                    ToolStripMenuItem tsmi = new ToolStripMenuItem(item.TemplateType.NameAndExtension, null, onClick);
                    tsmi.Tag = item;
                    list.Add(tsmi);
                }

                // Sorting is by the displayed text, so items appear alphabetically by template
                // name and extension.
                return list.OrderBy(i => i.Text).ToArray();
            }
            catch (Exception ex) { FormMessage.ShowError(ex); }

            // Reached only when an exception was caught above.
            return null;
        }

        public static ConnectionStringInfo SelectConnectionString(string productName, bool save = false)
        {
            using FormConnectionStringSelect form = new FormConnectionStringSelect("Dravidor", "Cooperative", ConnectionStringHelper.CurrentConnectionStringInstance.Id);
            form.RegisteredProductName = productName;
            // Cancelling leaves the current connection string unchanged.
            if (form.ShowDialog() != DialogResult.OK) return null;

            ConnectionStringInfo si = form.Selected;
            // OK with nothing selected also returns null without changing the current connection
            // string.
            if (si == null) return null;

            // With save true the choice goes through SaveCurrentConnectionString; otherwise only
            // SetCurrentConnectionString is called.
            if (save) ConnectionStringHelper.CurrentConnectionStringInstance.SaveCurrentConnectionString(si);
            else ConnectionStringHelper.CurrentConnectionStringInstance.SetCurrentConnectionString(si);

            return si;
        }

        public static GenericClassInfo SelectGenericClass()
        {
            // Defaults are folders included and no owner form, so the dialog gets no centring.
            return SelectGenericClass(true, null);
        }

        public static GenericClassInfo SelectGenericClass(bool includeFolder, Form owner, Guid[] genericClassIds = null, string formCaption = null)
        {
            using FormGenericClassSelect form = new FormGenericClassSelect(includeFolder, genericClassIds);
            // The owner is used only to centre and size the dialog against it.
            if (owner != null) form.SetAsCentredSmallerDialog(owner);
            if (formCaption != null) form.Text = formCaption;
            if (form.ShowDialog() != DialogResult.OK) return null;

            return form.GenericClassInfo;
        }

        public static GenericClass SelectAndTryLoadGenericClass(string formCaption = null)
        {
            return SelectAndTryLoadGenericClass(true, null, formCaption);
        }

        public static GenericClass SelectAndTryLoadGenericClass(bool includeFolder, Form owner, string formCaption = null)
        {
            // No id filter is passed, so every generic class the dialog offers can be chosen.
            GenericClassInfo gci = SelectGenericClass(includeFolder, owner, null, formCaption);
            if (gci == null) return null;

            // A load failure has already been shown to the user, so null here means either cancel
            // or failure.
            return TryLoadGenericClass(gci.Id);
        }

        public static GenericClass TryLoadGenericClass(Guid id)
        {
            try { return GenericClass.GetGenericClass(id); }
            catch (Exception ex) { FormMessage.ShowError(ex); }

            return null;
        }

        public static JobInfo SelectJobInfo()
        {
            using FormProjectAndJobSelect form = new FormProjectAndJobSelect();
            if (form.ShowDialog() != DialogResult.OK) return null;
            return form.JobInfo;
        }

        public static Guid SelectJobId()
        {
            JobInfo ji = SelectJobInfo();
            if (ji != null) return ji.Id;
            // Guid.Empty signals cancellation.
            return Guid.Empty;
        }

        public static async Task TryDeleteReportTemplateAsync(ReportTemplateInfo[] items)
        {
            // One confirmation covers the whole array.
            if (!UIHelper.ShowConfirmDeleteMessageBox(items)) return;

            try
            {
                // Deletes run one at a time in array order; the first failure stops the loop and
                // leaves earlier deletions in place.
                foreach (ReportTemplateInfo item in items)
                    await ReportTemplate.DeleteReportTemplateAsync(item.Id);
            }
            catch (Exception ex) { FormMessage.ShowError(ex); }
        }

        /// <summary>
        /// The type-load case is caught first so that every loader exception can be listed in the
        /// message; any other error gets the generic display.
        /// </summary>
        public static ReportInterfaceConsumer TryGetReportInterfaceConsumer()
        {
            try { return ReportInterfaceConsumer.Instance; }
            catch (System.Reflection.ReflectionTypeLoadException ex)
            {
                string text = ex.LoaderExceptions.ToStringMultilineMessages();
                string message = string.Format(StringsScw.LoaderExceptionsText, text);
                FormMessage.ShowError(message, ex);
            }
            catch (Exception ex) { FormMessage.ShowError(ex); }

            return null;
        }
    }
}
