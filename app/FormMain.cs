/*
 * Builds the main window: a menu whose items open editor windows, selection dialogs and control
 * demos, a top panel that holds the report button, the object list of the bound project filling
 * the rest, and a status line that shows the last selection. When the window is first shown, and
 * after a new connection, the project dialog runs. Choosing a project calls BindProjectAsync,
 * which stores the project, titles the window, loads the object list and only then sets up the
 * report button. ReportContext always carries the project id that is bound at the moment it is
 * read.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Dravidor.Cooperative.Business;
using Dravidor.Cooperative.WindowsUI;
using Dravidor.Windows;

namespace Dravidor.Cooperative
{
    /// <summary>
    /// The main window: a menu that opens the windows and dialogs, and the objects of the chosen
    /// project. It is the report context of that project.
    /// </summary>
    public class FormMain : Form, IHasReportContext
    {
        #region Fields
        /// <summary>
        /// Guid.Empty until a project has been bound; it is also the preselection handed to the
        /// project dialog.
        /// </summary>
        Guid m_projectId;
        /// <summary>
        /// The job from the last project-and-job pick, kept apart from the bound project and used
        /// only to preselect that dialog again.
        /// </summary>
        JobInfo m_job;
        /// <summary>
        /// Null until a project has been bound, and the Controls menu items pass it on as it is.
        /// </summary>
        CoProjectInfo m_project;
        MenuStrip m_menu;
        Panel m_pnlTop;
        BtnDropDown m_btnCreateReport;
        ToolTip m_toolTip;
        StatusStrip m_status;
        ToolStripStatusLabel m_lblStatus;
        CtlGenericObjectList m_ctlGenericObjectList;
        #endregion

        public FormMain()
        {
            Text = Program.ProductName;
            Size = new Size(1000, 700);
            Font = new Font("Segoe UI", 9F);

            m_ctlGenericObjectList = new CtlGenericObjectList { Dock = DockStyle.Fill };
            m_toolTip = new ToolTip();
            // Starts disabled; this form only hands the button to ReportHelper after a project's
            // objects have loaded.
            m_btnCreateReport = new BtnDropDown { Text = "Create report", Image = null, Width = 120, Dock = DockStyle.Left, Enabled = false };
            m_toolTip.SetToolTip(m_btnCreateReport, "Create report");
            m_pnlTop = new Panel { Dock = DockStyle.Top, Height = 30, Padding = new Padding(3) };
            m_pnlTop.Controls.Add(m_btnCreateReport);
            m_lblStatus = new ToolStripStatusLabel();
            m_status = new StatusStrip();
            m_status.Items.Add(m_lblStatus);

            m_menu = new MenuStrip();
            AddMenu("&File", Item("&Connection...", SelectConnection), Item("E&xit", (s, e) => Close()));
            AddMenu("&Windows",
                Item("&Generic classes", (s, e) => new FormGenericClassList().Show()),
                Item("&Property types", (s, e) => new FormPropertyTypesEdit().Show()),
                Item("&Unit types", (s, e) => new FormUnitTypesEdit().Show()),
                Item("&Report templates", (s, e) => new FormReportTemplateList().Show()));
            AddMenu("&Select",
                Item("&Project...", (s, e) => SelectProject()),
                Item("Project and &job...", SelectProjectAndJob),
                Item("Project &objects...", SelectProjectObjects),
                Item("&Drawing...", SelectDrawing));
            AddMenu("&Controls",
                Item("&Extended data...", (s, e) => ControlForms.ShowExtendedDataEdit(this, m_project)),
                Item("&File name (open)...", (s, e) => ControlForms.ShowFileNameEditor(this, m_project, CtlFileNameEditor.FileBrowserType.Open)),
                Item("File &name (save)...", (s, e) => ControlForms.ShowFileNameEditor(this, m_project, CtlFileNameEditor.FileBrowserType.Save)),
                Item("F&older...", (s, e) => ControlForms.ShowFolderEditor(this, m_project)));

            // Docking is laid out from the last added control back to the first. So the status
            // strip takes the bottom, the menu takes the top, the panel takes the strip below the
            // menu, and the list, added first, fills what is left. Reordering these calls changes
            // that layout.
            Controls.Add(m_ctlGenericObjectList);
            Controls.Add(m_pnlTop);
            Controls.Add(m_menu);
            Controls.Add(m_status);
            MainMenuStrip = m_menu;
        }

        public Guid ProjectId => m_projectId;

        public CtlGenericObjectList GenericObjectList => m_ctlGenericObjectList;

        /// <summary>
        /// A new object on every read, carrying only the bound project id, which is Guid.Empty
        /// before any binding.
        /// </summary>
        public ReportContext ReportContext => new ReportContext { ProjectId = m_projectId };

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // Asks for a project as soon as the window is visible; cancelling leaves m_projectId
            // at Guid.Empty and the list unbound.
            SelectProject();
        }

        #region Menu
        static ToolStripMenuItem Item(string text, EventHandler onClick) => new ToolStripMenuItem(text, null, onClick);

        void AddMenu(string text, params ToolStripMenuItem[] items)
        {
            ToolStripMenuItem menu = new ToolStripMenuItem(text);
            menu.DropDownItems.AddRange(items);
            m_menu.Items.Add(menu);
        }

        void SelectConnection(object sender, EventArgs e)
        {
            // On a null result nothing changes here; after a successful update the project is
            // chosen again, with the previous project id as the preselection.
            if (CoUIHelper.SelectConnectionString(Program.ProductName) == null)
                return;
            // Cancelling the update disconnects, as at the start.
            if (!Program.UpdateDatabase(false))
                Close();
            else
                SelectProject();
        }

        /// <summary>Shows the objects of the project chosen in FormProjectSelect.</summary>
        public void SelectProject()
        {
            FormProjectSelect form = new FormProjectSelect(m_projectId);
            if (form.ShowDialog(this) != DialogResult.OK || form.Selected == null)
                return;
            // The binding task is not awaited, so the menu handler returns at once while the list
            // loads.
            _ = BindProjectAsync(form.Selected);
        }

        public async Task BindProjectAsync(CoProjectInfo project)
        {
            // Fields and title are set before the await, so ProjectId and ReportContext already
            // give the new project while its objects load. The title uses the project's ToString,
            // e.g. number P-12 and name Bridge give "P-12 Bridge".
            m_project = project;
            m_projectId = project.Id;
            Text = Program.ProductName + " - " + project;
            await m_ctlGenericObjectList.BindUIAsync(m_projectId);
            // Runs after the list is bound, and again each time a project is bound.
            new ReportHelper(m_btnCreateReport, m_toolTip).SetUpMenuAndClickEvent();
        }

        /// <summary>Preselects the job picked last and its project, before any pick the current project.</summary>
        void SelectProjectAndJob(object sender, EventArgs e)
        {
            // Example: before any pick this passes (m_projectId, Guid.Empty); after a job of
            // project X was picked, it passes X and that job, even when another project is bound
            // now.
            FormProjectAndJobSelect form = new FormProjectAndJobSelect(m_job?.ProjectId ?? m_projectId, m_job?.Id ?? Guid.Empty);
            if (form.ShowDialog(this) != DialogResult.OK || form.JobInfo == null)
                return;
            // Only the status line and later preselection use the picked job; the bound project
            // and the list stay unchanged.
            m_job = form.JobInfo;
            m_lblStatus.Text = "Job: " + form.JobInfo.Number + " " + form.JobInfo.Name;
        }

        /// <summary>Checks objects of the current project (a folder checks its children).</summary>
        void SelectProjectObjects(object sender, EventArgs e)
        {
            FormProjectGenericObjectSelect form = new FormProjectGenericObjectSelect(m_projectId, true);
            // The status joins the checked names, e.g. "Objects: Pump, Valve"; with nothing
            // checked it reads "Objects: ".
            if (form.ShowDialog(this) == DialogResult.OK)
                m_lblStatus.Text = "Objects: " + string.Join(", ", form.MultiSelected.Select(o => o.Name));
        }

        void SelectDrawing(object sender, EventArgs e)
        {
            Guid jobId = CoUIHelper.SelectJobId();
            // Guid.Empty means no job was chosen, and then no drawing dialog opens.
            if (jobId == Guid.Empty)
                return;
            FormCoDrawingInfoSelect form = new FormCoDrawingInfoSelect(jobId);
            if (form.ShowDialog(this) == DialogResult.OK)
                m_lblStatus.Text = "Drawing: " + form.DrawingNumber;
        }
        #endregion
    }
}
