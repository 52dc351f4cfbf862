/*
 * Checks the selection dialogs for projects, project objects, projects with jobs, generic classes
 * and drawings against the test database. Data is inserted with raw SQL through helpers that
 * return the ids each test needs, and names come from TestDatabase.Unique so rows left by other
 * tests do not interfere. Double-clicks are simulated by calling the forms' non-public handlers by
 * name through reflection, with hand-built event arguments. Dialogs opened by menus or by
 * CoUIHelper are answered through AnswerDialog, armed before the call that shows them, and results
 * are read from form properties, DialogResult and the main window's status strip.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Dravidor.Cooperative.Business;
using Dravidor.Cooperative.WindowsUI;
using Dravidor.Windows;
using Xunit;

namespace Dravidor.Cooperative.Tests
{
    public class SelectionDialogTests : UiTest
    {
        public SelectionDialogTests(TestDatabase database) : base(database) { }

        /// <summary>
        /// Clicks whatever the form's AcceptButton is; the cast throws if that is not a Button.
        /// </summary>
        static void Ok(Form form) => ((Button)form.AcceptButton).PerformClick();

        /// <summary>Calls the form's handler of a left double-click on a grid row (-1: the header).</summary>
        static void DoubleClick(Form form, string handler, int row, MouseButtons button = MouseButtons.Left)
            => form.GetType().GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form,
                new object[] { form, new DataGridViewCellMouseEventArgs(0, row, 1, 1, new MouseEventArgs(button, 2, 1, 1, 0)) });

        /// <summary>A project with the given number of jobs (J1, J2, ...); returns the project id and the job ids.</summary>
        (Guid Project, Guid[] Jobs, string Number) NewProject(int jobs)
        {
            // Each job number is J plus its 1-based position, so jobs = 2 gives J1 and J2 with
            // their ids at jobIds[0] and [1]. The unique project number is returned so tests can
            // search for the project.
            Guid id = Guid.NewGuid();
            string number = TestDatabase.Unique("S");
            Database.Execute("insert into project (id, number, name) values (@id, @n, 'Selection')", "@id", id, "@n", number);
            Guid[] jobIds = Enumerable.Range(1, jobs).Select(i => Guid.NewGuid()).ToArray();
            for (int i = 0; i < jobs; i++)
                Database.Execute("insert into job (id, project_id, number, name) values (@id, @p, @n, 'Job')", "@id", jobIds[i], "@p", id, "@n", "J" + (i + 1));
            return (id, jobIds, number);
        }

        [Fact]
        public void ProjectSelectPreselectsAndADoubleClickOnARowConfirms()
        {
            // A project without jobs, preselected by id; the grid loads asynchronously, hence the
            // wait.
            var project = NewProject(0);
            FormProjectSelect form = Show(new FormProjectSelect(project.Project));
            WaitFor(() => form.Selected?.Id == project.Project);
            Assert.Equal(project.Number, Find<Grid>(form, "grid").CurrentRow.Cells[0].Value);

            // The header row (-1) and a right-button double-click both leave DialogResult at None;
            // only a left double-click on a data row confirms.
            DoubleClick(form, "OnGridCellMouseDoubleClick", -1);
            DoubleClick(form, "OnGridCellMouseDoubleClick", 0, MouseButtons.Right);
            Assert.Equal(DialogResult.None, form.DialogResult);
            DoubleClick(form, "OnGridCellMouseDoubleClick", 0);
            Assert.Equal(DialogResult.OK, form.DialogResult);
        }

        /// <summary>Project objects: the folder F holding A and B (class 1) and C (class 2) at the top.</summary>
        (Guid Project, Guid Class1, Guid A, Guid C) NewProjectObjects()
        {
            // B's id is generated by the database because no test refers to it, and only the ids
            // the tests need are returned.
            Guid project = NewProject(0).Project, class1 = Guid.NewGuid(), class2 = Guid.NewGuid(), folder = Guid.NewGuid(), a = Guid.NewGuid(), c = Guid.NewGuid();
            Database.Execute("insert into generic_class (id, name) values (@c1, @n1), (@c2, @n2)", "@c1", class1, "@n1", TestDatabase.Unique("One"), "@c2", class2, "@n2", TestDatabase.Unique("Two"));
            Database.Execute(@"insert into generic_object (id, object_type, project_id, parent_generic_object_id, generic_class_id, name) values
                (@f, 0, @p, null, 'f0a1de20-0000-4000-8000-000000000001', 'F'), (@a, 0, @p, @f, @c1, 'A'), (gen_random_uuid(), 0, @p, @f, @c1, 'B'), (@c, 0, @p, null, @c2, 'C')",
                "@f", folder, "@p", project, "@a", a, "@c1", class1, "@c", c, "@c2", class2);
            return (project, class1, a, c);
        }

        [Fact]
        public void ProjectObjectSelectGreysOtherClassesAndRemembersTheLastPick()
        {
            var data = NewProjectObjects();
            // Created without Show because ShowDialog below runs it modally. The checks run inside
            // the dialog through AnswerDialog and are stored in locals that are asserted after it
            // returns.
            var form = new FormProjectGenericObjectSelect(data.Project, data.Class1);
            string[] top = null;
            Color[] colours = null;
            // Starting at Abort means an unchanged value cannot be mistaken for the None the test
            // expects.
            DialogResult afterFolder = DialogResult.Abort, afterOtherClass = DialogResult.Abort;
            AnswerDialog<FormProjectGenericObjectSelect>(f =>
            {
                TreeView tree = Find<TreeView>(f, "tree");
                TreeNode folder = tree.Nodes.Cast<TreeNode>().Single(n => n.Text == "F");
                top = tree.Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray();
                // Colours are gathered for the top level first, then F's children, giving C, F, A,
                // B, which the assertion below maps to greyed, greyed, normal, normal.
                colours = tree.Nodes.Cast<TreeNode>().Concat(folder.Nodes.Cast<TreeNode>()).Select(n => n.ForeColor).ToArray();

                // A double-click on a folder only opens it; on a leaf it picks the leaf.
                MethodInfo doubleClick = f.GetType().GetMethod("OnTreeMouseDoubleClick", BindingFlags.Instance | BindingFlags.NonPublic);
                tree.SelectedNode = folder;
                doubleClick.Invoke(f, new object[] { tree, new MouseEventArgs(MouseButtons.Left, 2, 1, 1, 0) });
                afterFolder = f.DialogResult;
                // A double-click on a greyed object of another class picks nothing.
                tree.SelectedNode = tree.Nodes.Cast<TreeNode>().Single(n => n.Text == "C");
                doubleClick.Invoke(f, new object[] { tree, new MouseEventArgs(MouseButtons.Left, 2, 1, 1, 0) });
                afterOtherClass = f.DialogResult;
                tree.SelectedNode = folder.Nodes.Cast<TreeNode>().Single(n => n.Text == "A");
                // A is of the required class, so this double-click closes the dialog with OK.
                doubleClick.Invoke(f, new object[] { tree, new MouseEventArgs(MouseButtons.Left, 2, 1, 1, 0) });
            });
            Assert.Equal(DialogResult.OK, form.ShowDialog());
            Assert.Equal(data.A, form.Selected.Id);
            Assert.Equal(DialogResult.None, afterFolder);
            Assert.Equal(DialogResult.None, afterOtherClass);
            // Top-level nodes are listed by name: C before F.
            Assert.Equal(new[] { "C", "F" }, top);
            // C (another class) and F (a folder) are greyed; A and B (the required class) are not.
            Assert.Equal(new[] { true, true, false, false }, colours.Select(c => c == SystemColors.GrayText));

            // The next dialog for the project starts on the last pick.
            FormProjectGenericObjectSelect again = Show(new FormProjectGenericObjectSelect(data.Project, false));
            Assert.Equal(data.A, again.Selected.Id);
        }

        /// <summary>
        /// The third top-level menu of the main window. DropDownItems[1] and [2] are picked by
        /// position for the job and multi-object entries used below.
        /// </summary>
        static ToolStripMenuItem SelectMenu(FormMain main) => (ToolStripMenuItem)main.MainMenuStrip.Items[2];

        [Fact]
        public void ProjectObjectMultiSelectChecksAFoldersChildren()
        {
            var data = NewProjectObjects();
            FormMain main = MainOf(data.Project);
            string[] checkedWithFolder = null;
            AnswerDialog<FormProjectGenericObjectSelect>(form =>
            {
                TreeView tree = Find<TreeView>(form, "tree");
                // Checking F also checks its children, so MultiSelected holds A, B and F.
                // Unchecking F clears them again, so after C is checked only C is confirmed, which
                // the status strip reports as Objects: C.
                tree.Nodes.Cast<TreeNode>().Single(n => n.Text == "F").Checked = true;
                checkedWithFolder = form.MultiSelected.Select(i => i.Name).ToArray();
                tree.Nodes.Cast<TreeNode>().Single(n => n.Text == "F").Checked = false;
                tree.Nodes.Cast<TreeNode>().Single(n => n.Text == "C").Checked = true;
                Ok(form);
            });
            SelectMenu(main).DropDownItems[2].PerformClick();

            Assert.Equal(new[] { "A", "B", "F" }, checkedWithFolder);
            Assert.Equal("Objects: C", main.Controls.OfType<StatusStrip>().Single().Items[0].Text);
            main.Dispose();
        }

        [Fact]
        public void ProjectAndJobSelectShowsTheJobsOfTheCurrentProjectFromTheStart()
        {
            var two = NewProject(2);
            var one = NewProject(1);
            FormProjectAndJobSelect form = Show(new FormProjectAndJobSelect());
            Grid jobs = Find<Grid>(form, "gridJobs");
            // Cast to int so the boxed count compares equal to Rows.Count in Assert.Equal.
            object JobCount(Guid project) => Database.Execute("select count(*)::int from job where project_id = @p", "@p", project);

            // Without a preselection the jobs are those of the first project, not every job.
            Assert.Equal(JobCount(form.ProjectInfo.Id), jobs.Rows.Count);
            Assert.All(jobs.Rows.Cast<DataGridViewRow>(), r => Assert.Equal(form.ProjectInfo.Id, ((JobInfo)r.DataBoundItem).ProjectId));

            // Searching by the unique number makes the two-job project current, with its first job
            // J1 current.
            Find<SearchBox>(form, "searchBox").Text = two.Number;
            WaitFor(() => form.ProjectInfo?.Id == two.Project);
            Assert.Equal(2, jobs.Rows.Count);
            Assert.Equal(two.Jobs[0], form.JobInfo.Id);

            // A project with several jobs waits for a job; a job confirms.
            DoubleClick(form, "OnGridProjectsCellMouseDoubleClick", 0);
            Assert.Equal(DialogResult.None, form.DialogResult);
            DoubleClick(form, "OnGridJobsCellMouseDoubleClick", -1);
            Assert.Equal(DialogResult.None, form.DialogResult);
            // Row 1 is J2, which confirms the dialog.
            DoubleClick(form, "OnGridJobsCellMouseDoubleClick", 1);
            Assert.Equal(DialogResult.OK, form.DialogResult);

            // A project with one job confirms at once.
            form = Show(new FormProjectAndJobSelect());
            Find<SearchBox>(form, "searchBox").Text = one.Number;
            WaitFor(() => form.ProjectInfo?.Id == one.Project);
            DoubleClick(form, "OnGridProjectsCellMouseDoubleClick", 0);
            Assert.Equal(DialogResult.OK, form.DialogResult);
            Assert.Equal(one.Jobs[0], form.JobInfo.Id);
        }

        [Fact]
        public void SelectJobIdReturnsThePreselectedJobOrEmptyOnCancel()
        {
            var current = NewProject(1);
            var project = NewProject(2);
            // The main window preselects its project, then the job picked last and that job's project.
            FormMain main = MainOf(current.Project);
            // Records the project the first dialog preselects, which is expected to be the main
            // window's own project.
            Guid first = Guid.Empty;
            AnswerDialog<FormProjectAndJobSelect>(f =>
            {
                first = f.ProjectInfo.Id;
                Find<SearchBox>(f, "searchBox").Text = project.Number;
                WaitFor(() => f.ProjectInfo?.Id == project.Project);
                // Picks the second job, J2, which the next dialog must then preselect together
                // with its project.
                Find<Grid>(f, "gridJobs").CurrentCell = Find<Grid>(f, "gridJobs").Rows[1].Cells[0];
                Ok(f);
            });
            SelectMenu(main).DropDownItems[1].PerformClick();
            (Guid Project, Guid Job) preselected = default;
            AnswerDialog<FormProjectAndJobSelect>(f =>
            {
                preselected = (f.ProjectInfo.Id, f.JobInfo.Id);
                Ok(f);
            });
            SelectMenu(main).DropDownItems[1].PerformClick();
            main.Dispose();
            Assert.Equal(current.Project, first);
            Assert.Equal((project.Project, project.Jobs[1]), preselected);

            // SelectJobId shows the same dialog. After the search the project's first job is
            // current, so Jobs[0] is returned.
            AnswerDialog<FormProjectAndJobSelect>(f =>
            {
                Find<SearchBox>(f, "searchBox").Text = project.Number;
                WaitFor(() => f.ProjectInfo?.Id == project.Project);
                Ok(f);
            });
            Assert.Equal(project.Jobs[0], CoUIHelper.SelectJobId());

            // Cancel makes SelectJobId return Guid.Empty.
            AnswerDialog<FormProjectAndJobSelect>(f => ((Button)f.CancelButton).PerformClick());
            Assert.Equal(Guid.Empty, CoUIHelper.SelectJobId());
        }

        [Fact]
        public void GenericClassSelectionKeepsToTheGivenClassesAndLoadsTheChoice()
        {
            // Only the second class gets a property, so the class loaded later can be identified
            // by that single property.
            Guid property = Guid.NewGuid(), first = Guid.NewGuid(), second = Guid.NewGuid();
            Database.Execute("insert into property_type (id, name, data_type) values (@id, @n, 1)", "@id", property, "@n", TestDatabase.Unique("Text"));
            Database.Execute("insert into generic_class (id, name) values (@a, @an), (@b, @bn)", "@a", first, "@an", TestDatabase.Unique("First"), "@b", second, "@bn", TestDatabase.Unique("Second"));
            Database.Execute("insert into generic_class_property (id, generic_class_id, property_type_id, sort_order) values (gen_random_uuid(), @b, @p, 0)", "@b", second, "@p", property);
            string[] listed = null;
            void Pick(FormGenericClassSelect f, Guid id)
            {
                Grid grid = Find<Grid>(f, "grid");
                WaitFor(() => grid.Rows.Count > 0);
                listed = grid.Rows.Cast<DataGridViewRow>().Select(r => ((GenericClassInfo)r.DataBoundItem).Name).ToArray();
                var classes = (BindingSource)grid.DataSource;
                // Selects through the BindingSource position rather than a grid cell, using the
                // index of the wanted class in the bound list.
                classes.Position = classes.Cast<GenericClassInfo>().ToList().FindIndex(c => c.Id == id);
                Ok(f);
            }

            // Without the folder class and restricted to the given ids.
            AnswerDialog<FormGenericClassSelect>(f => Pick(f, first));
            // With false and a restricting id list, only first and second are listed; the folder
            // class is left out even though its id is passed.
            Assert.Equal(first, CoUIHelper.SelectGenericClass(false, null, new[] { first, second, GenericClass.FOLDER_ID }).Id);
            Assert.Equal(2, listed.Length);
            Assert.DoesNotContain("Folder", listed);

            // All classes with the folder class; the choice is loaded with its properties.
            AnswerDialog<FormGenericClassSelect>(f => Pick(f, second));
            // Without restrictions the list includes the folder class, and the chosen class is
            // loaded together with its properties.
            GenericClass loaded = CoUIHelper.SelectAndTryLoadGenericClass("Pick");
            Assert.Contains("Folder", listed);
            Assert.True(listed.Length > 2);
            Assert.Equal(second, loaded.Id);
            Assert.Equal(property, loaded.Properties.Single().PropertyTypeId);

            // Cancel gives null without an error, whereas loading a random id gives null and
            // reports an error.
            AnswerDialog<FormGenericClassSelect>(f => ((Button)f.CancelButton).PerformClick());
            Assert.Null(CoUIHelper.SelectAndTryLoadGenericClass());
            Assert.Empty(Errors);
            Assert.Null(CoUIHelper.TryLoadGenericClass(Guid.NewGuid()));
            Assert.NotEmpty(Errors);
        }

        [Fact]
        public void DrawingSelectListsTheJobsDrawingsAndSearchesByNumber()
        {
            var project = NewProject(2);
            // Three drawings belong to the first job and one to the second; D-99 must not be
            // listed.
            Database.Execute("insert into drawing (id, job_id, number) values (gen_random_uuid(), @j, 'D-10'), (gen_random_uuid(), @j, 'D-2'), (gen_random_uuid(), @j, 'E-1'), (gen_random_uuid(), @other, 'D-99')",
                "@j", project.Jobs[0], "@other", project.Jobs[1]);

            FormCoDrawingInfoSelect form = Show(new FormCoDrawingInfoSelect(project.Jobs[0]));
            Grid grid = Find<Grid>(form, "grid");
            WaitFor(() => grid.Rows.Count == 3);
            // Numbers are ordered with the numeric part compared as a number: D-2 comes before
            // D-10.
            Assert.Equal(new[] { "D-2", "D-10", "E-1" }, grid.Rows.Cast<DataGridViewRow>().Select(r => Convert.ToString(r.Cells[0].Value)));

            // The search narrows the list to E-1, which becomes current and sets DrawingNumber.
            Find<SearchBox>(form, "searchBox").Text = "E";
            WaitFor(() => grid.Rows.Count == 1);
            Assert.Equal("E-1", form.DrawingNumber);

            // With no match there is no current drawing, and DrawingNumber is an empty string
            // rather than null.
            Find<SearchBox>(form, "searchBox").Text = "X";
            WaitFor(() => grid.Rows.Count == 0);
            Assert.Null(form.CoDrawingInfo);
            Assert.Equal(string.Empty, form.DrawingNumber);
        }
    }
}
