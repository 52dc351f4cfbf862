/*
 * Tests the folder and file name setting controls against a real folder tree. The constructor
 * builds project/site/inner/a.txt under a unique temporary folder and registers the site folder by
 * a unique name. Each test then drives the folder type combo, the relative text box and the browse
 * button, and answers the file or folder dialog by typing a name and clicking its button. It
 * checks the stored folder type, base name and relative part on the editor bound to the control.
 * Dispose deletes the temporary tree.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Dravidor.Business;
using Dravidor.Cooperative.Business;
using Dravidor.Cooperative.WindowsUI;
using Xunit;

namespace Dravidor.Cooperative.Tests
{
    /// <summary>The folder and file name settings in the program's windows (Controls menu).</summary>
    public class PathEditorUiTests : UiTest
    {
        /// <summary>
        /// The project folder lies one level below a unique "coop-paths-…" folder, so Dispose can
        /// delete that parent and everything under it.
        /// </summary>
        readonly string m_projectFolder = Path.Combine(Path.GetTempPath(), "coop-paths-" + Guid.NewGuid().ToString("N"), "project");
        readonly string m_siteFolder;
        readonly string m_siteName = TestDatabase.Unique("Site");

        public PathEditorUiTests(TestDatabase database) : base(database)
        {
            m_siteFolder = Path.Combine(m_projectFolder, "site");
            Directory.CreateDirectory(Path.Combine(m_siteFolder, "inner"));
            File.WriteAllText(Path.Combine(m_siteFolder, "inner", "a.txt"), "a");
            // Registering the site folder makes it a second base inside the project folder. A path
            // under it can then be stored relative to either base.
            Database.Execute("INSERT INTO site_configuration_folder (name, path) VALUES (@name, @path)", "@name", m_siteName, "@path", m_siteFolder);
        }

        public override void Dispose()
        {
            base.Dispose();
            // Runs after base.Dispose and removes the whole temporary tree, including folders that
            // the dialogs may have created.
            Directory.Delete(Path.GetDirectoryName(m_projectFolder), true);
        }

        CoProjectInfo InsertProject()
        {
            Guid id = Guid.NewGuid();
            // The project's folder_path is the temporary project folder, which is the base for
            // ProjectRelative settings.
            Database.Execute("INSERT INTO project (id, number, name, internal_name, folder_path) VALUES (@id, 'F-1', 'Paths', 'p', @path)",
                "@id", id, "@path", m_projectFolder);
            return CoProjectInfo.GetCoProjectInfoAsync(id).Result;
        }

        /// <summary>Answers Mono's folder or file dialog: types the file name (if any) and clicks the button.</summary>
        static void AnswerFileDialog(string button, string fileName = null)
        {
            AnswerDialog<Form>(form =>
            {
                if (fileName != null)
                    form.Controls.OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = fileName;
                form.Controls.OfType<Button>().Single(b => b.Text == button).PerformClick();
            });
        }

        [Fact]
        public void FolderFollowsItsTypeAndBrowsesToTheDeepestBase()
        {
            CtlFolderEditor ctl = ControlForms.ShowFolderEditor(null, InsertProject()).Controls.OfType<CtlFolderEditor>().Single();
            Pump();
            var editor = (FolderEditor)ctl.bindObject.DataSource;
            ComboBox cboSiteFolderName = Find<ComboBox>(ctl, "cboSiteFolderName");
            Assert.True(Find<Panel>(ctl, "pnlAbsolute").Visible);
            Assert.False(Find<Panel>(ctl, "pnlRelative").Visible || cboSiteFolderName.Visible);

            // Project relative with site/inner resolves to the project folder plus site/inner,
            // which is the same as the site folder plus inner.
            Find<ComboBox>(ctl, "cboFolderType").SelectedValue = FolderTypeAPSJF.ProjectRelative;
            Find<TextBox>(ctl, "txtRelativeFolder").Text = Path.Combine("site", "inner");
            Assert.True(Find<Panel>(ctl, "pnlRelative").Visible);
            Assert.False(Find<Panel>(ctl, "pnlAbsolute").Visible);
            Assert.Equal(Path.Combine(m_siteFolder, "inner"), editor.GetFolderPathAPF());

            // Cancel leaves the setting; OK takes the folder the dialog opened on, which lies deepest in the site folder.
            AnswerFileDialog("Cancel");
            Find<Button>(ctl, "btnBrowse").PerformClick();
            Assert.Equal(FolderTypeAPSJF.ProjectRelative, editor.FolderType);
            AnswerFileDialog("OK");
            Find<Button>(ctl, "btnBrowse").PerformClick();
            Pump();
            Assert.Equal(FolderTypeAPSJF.SiteFolderRelative, editor.FolderType);
            Assert.Equal(m_siteName, editor.SiteFolderName);
            Assert.Equal("inner", Find<TextBox>(ctl, "txtRelativeFolder").Text);
            Assert.True(cboSiteFolderName.Visible);
            WaitFor(() => m_siteName.Equals(cboSiteFolderName.SelectedValue));
            // A folder that no base holds stays absolute.
            string elsewhere = Path.Combine(Path.GetDirectoryName(m_projectFolder), "elsewhere");
            editor.SetFolderAndTryScanForRelativeFolder(elsewhere);
            Assert.Equal((FolderTypeAPSJF.Absolute, elsewhere), (editor.FolderType, editor.Folder));
            Assert.Empty(Errors);
        }

        [Fact]
        public void FailedSiteFolderLoadIsReported()
        {
            // Points the program at a database name that does not exist, so loading the site
            // folder list fails. The finally block restores the test database even when the wait
            // times out.
            TestDatabase.Use(TestDatabase.GetConnectionString("coop_missing_" + Guid.NewGuid().ToString("N")));
            try
            {
                ControlForms.ShowFolderEditor(null, null);
                WaitFor(() => Errors.Length > 0);
            }
            finally
            {
                TestDatabase.Use(Database.ConnectionString);
            }
            Assert.Contains("does not exist", Errors);
        }

        [Fact]
        public void FileNameSavesAndOpensThroughItsFilteredDialog()
        {
            CoProjectInfo project = InsertProject();
            CtlFileNameEditor ctl = null;
            FileNameEditor editor = null;
            // Builds a new control for the given dialog kind and sets it to project relative
            // before each browse.
            void Open(CtlFileNameEditor.FileBrowserType type)
            {
                ctl = ControlForms.ShowFileNameEditor(null, project, type).Controls.OfType<CtlFileNameEditor>().Single();
                Pump();
                editor = (FileNameEditor)ctl.bindObject.DataSource;
                Find<ComboBox>(ctl, "cboFolderType").SelectedValue = FolderTypeAPSJF.ProjectRelative;
            }

            Open(CtlFileNameEditor.FileBrowserType.Save);

            Assert.Equal(ControlForms.FileNameFilter, Assert.IsType<SaveFileDialog>(ctl.FileDialog).Filter);
            // Typing "list" and clicking Save stores list.html in the project folder.
            AnswerFileDialog("Save", "list");
            Find<Button>(ctl, "btnBrowse").PerformClick();
            Assert.Equal(Path.Combine(m_projectFolder, "list.html"), editor.GetFilePathAPF());

            Open(CtlFileNameEditor.FileBrowserType.Open);
            Assert.Equal(ControlForms.FileNameFilter, Assert.IsType<OpenFileDialog>(ctl.FileDialog).Filter);
            // Opening a file under site/inner gives the same deepest-base result as folders:
            // relative to the site, with the name inner/a.txt.
            AnswerFileDialog("Open", Path.Combine(m_siteFolder, "inner", "a.txt"));
            Find<Button>(ctl, "btnBrowse").PerformClick();
            Assert.Equal(FolderTypeAPSJF.SiteFolderRelative, editor.FolderType);
            Assert.Equal(Path.Combine("inner", "a.txt"), editor.FileName);
            Assert.Empty(Errors);
        }
    }
}
