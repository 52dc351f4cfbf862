/*
 * Drives the report template windows end to end against the test database. Rows go straight into
 * report_template and report_template_field, forms are shown and their controls found by name, and
 * results are checked on screen and by reloading templates through ReportTemplate. A dialog or
 * message box that a click opens is answered by a timer armed before that click, because the click
 * does not return until the dialog closes. Created reports are written to the temp folder as HTML
 * files named after the project number, project name and template, and the tests read them and
 * then delete them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Dravidor.Cooperative.Business;
using Dravidor.Cooperative.WindowsUI;
using Dravidor.Windows;
using Xunit;

namespace Dravidor.Cooperative.Tests
{
    /// <summary>Report templates: the list window, the template editor and report creation from the main window.</summary>
    public class ReportUiTests : UiTest
    {
        /// <summary>
        /// Template type with key 1, shared by every test. InsertTemplate hard-codes
        /// report_template_type_key 1, so rows it inserts load as this type.
        /// </summary>
        static readonly ReportTemplateType s_type = ReportInterfaceConsumer.Instance.ReportTemplateTypes.GetReportTemplateType(1);

        public ReportUiTests(TestDatabase database) : base(database)
        {
            // Set for each test before any form is shown. Because the property is static, the
            // value stays set for later tests as well.
            ReportTemplateUI.Instance = new ProgramReportTemplateUI();
        }

        /// <summary>
        /// Inserts a bare template row with only a name and areas, bypassing the business layer. A
        /// template made this way loads with an empty title, which the cancel and save-as tests
        /// compare against.
        /// </summary>
        Guid InsertTemplate(string name, string areas = "")
        {
            Guid id = Guid.NewGuid();
            Database.Execute("INSERT INTO report_template (id, report_template_type_key, name, areas) VALUES (@id, 1, @name, @areas)",
                "@id", id, "@name", name, "@areas", areas);
            return id;
        }

        /// <summary>
        /// count(*) comes back boxed as a long, hence the cast. The result is true when at least
        /// one template has exactly this name.
        /// </summary>
        bool Exists(string name) => (long)Database.Execute("SELECT count(*) FROM report_template WHERE name = @name", "@name", name) > 0;

        /// <summary>
        /// Blocks on the async load so assertions can compare what was stored after a form has
        /// closed.
        /// </summary>
        static ReportTemplate Load(Guid id) => ReportTemplate.GetReportTemplateAsync(id, s_type).Result;

        /// <summary>
        /// Reads rows through DataBoundItem.ToString(), so the array holds whatever the bound
        /// objects print (template or field names), in display order.
        /// </summary>
        static string[] Names(DataGridView grid) => grid.Rows.Cast<DataGridViewRow>().Select(r => r.DataBoundItem.ToString()).ToArray();

        /// <summary>
        /// Single throws unless exactly one row matches, so a duplicated or missing name fails the
        /// test at once; the tests use TestDatabase.Unique names to avoid clashes.
        /// </summary>
        static DataGridViewRow Row(DataGridView grid, string name) => grid.Rows.Cast<DataGridViewRow>().Single(r => r.DataBoundItem.ToString() == name);

        /// <summary>Like AnswerDialog, for the newest visible modal form that matches (a message box over a dialog).</summary>
        static void Answer(Func<Form, bool> match, Action<Form> answer)
        {
            // Ticks every 50 ms on the UI thread and keeps ticking until a matching form appears,
            // so it can be armed before the click that opens the dialog.
            var timer = new Timer { Interval = 50 };
            timer.Tick += (sender, e) =>
            {
                // LastOrDefault takes the most recently opened match, which is the message box
                // when one sits over a dialog.
                Form form = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && f.Modal && match(f));
                if (form == null)
                    return;
                // Disposed before answering so no later tick answers the same form again;
                // Pump(200) runs before the answer is given.
                timer.Dispose();
                Pump(200);
                answer(form);
            };
            timer.Start();
        }

        /// <summary>
        /// Matches any modal form whose type name contains MessageBox and clicks the button with
        /// the given text.
        /// </summary>
        static void AnswerMessageBox(string button) => Answer(f => f.GetType().Name.Contains("MessageBox"), f => Click(f, button));

        [Fact]
        public void TemplateListSearchesOpensEditorsDeletesAndReloads()
        {
            // The list test runs search, edit, new, delete and reload in order on one open list
            // window.
            string first = TestDatabase.Unique("List"), second = TestDatabase.Unique("List"), added = TestDatabase.Unique("New");
            Guid firstId = InsertTemplate(first);
            InsertTemplate(second);
            FormReportTemplateList form = Show(new FormReportTemplateList());
            Grid grid = Find<Grid>(form, "grid");
            WaitFor(() => Names(grid).Contains(first) && Names(grid).Contains(second));

            // Typing the unique name filters the list down to the first template, so btnEdit acts
            // on that single row.
            Find<SearchBox>(form, "searchBox").Text = first;
            WaitFor(() => grid.Rows.Count == 1);
            Find<Button>(form, "btnEdit").PerformClick();
            // The editor loads its template after it opens, so ReportTemplate is null until the
            // wait below succeeds.
            FormReportTemplateEdit edit = Application.OpenForms.OfType<FormReportTemplateEdit>().Single();
            WaitFor(() => edit.ReportTemplate != null);
            Assert.Equal(firstId, edit.ReportTemplate.Id);
            edit.Close();

            // New opens the editor on a new template; its save reaches the list.
            Find<SearchBox>(form, "searchBox").Text = string.Empty;
            Find<Button>(form, "btnNew").PerformClick();
            // Skips the editor closed above in case it is still listed in OpenForms.
            edit = Application.OpenForms.OfType<FormReportTemplateEdit>().Single(f => !f.IsDisposed);
            WaitFor(() => edit.Visible);
            Find<TextBox>(edit, "txtName").Text = added;
            Click(edit, "OK");
            WaitFor(() => Names(grid).Contains(added));

            // Clears the selection so only the second template is selected; the Yes answer to the
            // confirmation is armed before Delete is clicked.
            grid.ClearSelection();
            Row(grid, second).Selected = true;
            AnswerMessageBox("Yes");
            Find<Button>(form, "btnDelete").PerformClick();
            WaitFor(() => !Names(grid).Contains(second));
            // Checks the database as well as the grid.
            Assert.False(Exists(second));

            // A row inserted directly into the database shows in the list only after Reload.
            string inserted = TestDatabase.Unique("Sql");
            InsertTemplate(inserted);
            Find<Button>(form, "btnReload").PerformClick();
            WaitFor(() => Names(grid).Contains(inserted));
            Assert.Empty(Errors);
        }

        [Fact]
        public void EditorOfAMissingTemplateReportsTheLoadFailure()
        {
            // Opens the editor on a random id that has no row; the load failure is reported
            // through Errors and ReportTemplate stays null, yet Cancel still closes the form.
            FormReportTemplateEdit form = Show(new FormReportTemplateEdit(Guid.NewGuid(), s_type.Key));
            WaitFor(() => Errors.Contains("does not exist"));
            Assert.Null(form.ReportTemplate);
            Click(form, "Cancel");
            WaitFor(() => !form.Visible);
        }

        [Fact]
        public void EditorSavesTheHeaderFieldsAndOptions()
        {
            string name = TestDatabase.Unique("Edited");
            // A new, unsaved template already has its Id, which is kept to reload what OK saves.
            FormReportTemplateEdit form = Show(new FormReportTemplateEdit(ReportTemplate.NewReportTemplate(s_type)));
            Guid id = form.ReportTemplate.Id;
            Find<TextBox>(form, "txtName").Text = name;
            Find<TextBox>(form, "txtTitle").Text = "Beams";
            // Areas are multi-line text with one area per line, compared back verbatim after the
            // save.
            Find<TextBox>(form, "txtAreas").Text = "North" + Environment.NewLine + "South";
            Find<ComboBox>(form, "cboPaperSize").SelectedValue = PaperSize.A3;
            Find<ComboBox>(form, "cboPageOrientation").SelectedValue = PageOrientation.Landscape;

            GridSelectable grid = Find<GridSelectable>(form, "grid");
            DataGridViewCell visible = Row(grid, "Class").Cells["colIsVisible"];
            // Makes the visibility cell current before setting its value, as a user edit would.
            // The current cell then moves to Folder path, so the header, alignment and Move up
            // changes apply to that field.
            grid.CurrentCell = visible;
            visible.Value = false;
            grid.CurrentCell = Row(grid, "Folder path").Cells["colName"];
            Find<TextBox>(form, "txtHeader").Text = "Path";
            Find<ComboBox>(form, "cboAlignmentHorizontal").SelectedValue = AlignmentHorizontal.Right;
            // The default order starts Name, Class, Folder path, so moving Folder path up swaps it
            // with Class.
            Find<Button>(form, "btnMoveUp").PerformClick();
            Assert.Equal(new[] { "Name", "Folder path", "Class" }, Names(grid).Take(3));

            // Option controls are taken in control order; the first two get values that are
            // compared, in the same order, against saved.Options.
            TextBox[] options = All(form).OfType<CtlReportTemplateOption>().Select(o => Find<TextBox>(o, "txtValue")).ToArray();
            options[0].Text = "12";
            options[1].Text = "Made here";
            Click(form, "OK");
            WaitFor(() => !form.Visible);

            ReportTemplate saved = Load(id);
            Assert.Equal(new object[] { name, "Beams", "North" + Environment.NewLine + "South", PaperSize.A3, PageOrientation.Landscape },
                new object[] { saved.Name, saved.Title, saved.Areas, saved.PaperSize, saved.PageOrientation });
            // Sorted by SortOrder, because the move changes the stored order and the list order
            // alone would not show that.
            ReportTemplateField[] fields = saved.Fields.OrderBy(f => f.SortOrder).ToArray();
            Assert.Equal(new[] { "Name", "Folder path", "Class" }, fields.Take(3).Select(f => f.Name));
            Assert.Equal(("Path", AlignmentHorizontal.Right, true), (fields[1].Header, fields[1].AlignmentHorizontal, fields[1].IsVisible));
            Assert.False(fields[2].IsVisible);
            Assert.Equal(new[] { "12", "Made here" }, saved.Options.Select(o => o.Value));
            Assert.Empty(Errors);
        }

        [Fact]
        public void ShowSelectedOnlyHidesUncheckedFieldsAndAMoveSortsThemBelow()
        {
            FormReportTemplateEdit form = Show(new FormReportTemplateEdit(ReportTemplate.NewReportTemplate(s_type)));
            GridSelectable grid = Find<GridSelectable>(form, "grid");
            Button moveUp = Find<Button>(form, "btnMoveUp");
            // With nothing selected, Move up does nothing and the default order stays as it is.
            grid.ClearSelection();
            moveUp.PerformClick();
            Assert.Equal(new[] { "Name", "Class", "Folder path" }, Names(grid).Take(3));
            // Moving Name down swaps it with Class.
            grid.CurrentCell = Row(grid, "Name").Cells["colName"];
            Find<Button>(form, "btnMoveDown").PerformClick();
            Assert.Equal(new[] { "Class", "Name", "Folder path" }, Names(grid).Take(3));

            DataGridViewCell nameVisible = Row(grid, "Name").Cells["colIsVisible"];
            grid.CurrentCell = nameVisible;
            // Unchecking Name and then showing selected items only hides it. The check box text
            // counts shown fields against all fields, e.g. 7 of 8 when one of eight fields is
            // hidden.
            nameVisible.Value = false;
            CheckBox showSelectedOnly = Find<CheckBox>(form, "chkShowSelectedItemsOnly");
            showSelectedOnly.Checked = true;
            Assert.DoesNotContain("Name", Names(grid));
            Assert.StartsWith((grid.Rows.Count) + " of " + (grid.Rows.Count + 1), showSelectedOnly.Text);

            // The first shown row cannot move up, but the move puts every shown field above the hidden one.
            grid.CurrentCell = grid.Rows[0].Cells["colName"];
            moveUp.PerformClick();
            // Read from the form's template rather than the grid, because the hidden field is not
            // in the filtered grid.
            ReportTemplateField[] fields = form.ReportTemplate.Fields.OrderBy(f => f.SortOrder).ToArray();
            Assert.Equal("Name", fields.Last().Name);
            Assert.Equal("Class", fields[0].Name);
            showSelectedOnly.Checked = false;
            // Once unfiltered, the grid again follows SortOrder exactly.
            Assert.Equal(fields.Select(f => f.Name), Names(grid));
        }

        [Fact]
        public void BrokenNameBlocksOkAndCancelRestoresTheTemplate()
        {
            FormReportTemplateEdit form = Show(new FormReportTemplateEdit(ReportTemplate.NewReportTemplate(s_type)));
            // OK on a new template with no name is refused: the error is reported, the form stays
            // open and nothing is saved, so IsNew stays true.
            Click(form, "OK");
            WaitFor(() => Errors.Contains("Name is required"));
            Assert.True(form.Visible);
            Assert.True(form.ReportTemplate.IsNew);
            Click(form, "Cancel");

            // The title text box writes through to the loaded template at once, as the Changed
            // check shows. Cancel then reverts it both in memory and in the database.
            string name = TestDatabase.Unique("Kept");
            Guid id = InsertTemplate(name);
            form = Show(new FormReportTemplateEdit(id, s_type.Key));
            WaitFor(() => form.ReportTemplate != null);
            Find<TextBox>(form, "txtTitle").Text = "Changed";
            Assert.Equal("Changed", form.ReportTemplate.Title);
            Click(form, "Cancel");
            WaitFor(() => !form.Visible);
            Assert.Equal(string.Empty, form.ReportTemplate.Title);
            Assert.Equal(string.Empty, Load(id).Title);
        }

        /// <summary>
        /// A helper whose setup adds one item to the editor's More menu; the test below checks that
        /// the item appears and that the More button is shown.
        /// </summary>
        sealed class MenuHelper : IReportTemplateHelper
        {
            public void SetUpFormReportTemplateEdit(FormReportTemplateEdit form) => form.MenuMore.Items.Add("From the helper");
        }

        [Fact]
        public void SaveAsAndCreateReportWorkOnTheCopyAndAHelperAddsItsMenuItem()
        {
            // Registered before the editor is created, so the helper's setup runs for this form.
            FormReportTemplateEdit.RegisterReportTemplateHelper(new MenuHelper());
            string name = TestDatabase.Unique("Original"), copy = TestDatabase.Unique("Copy");
            Guid id = InsertTemplate(name);
            // The project context supplies R-1 and Reports, which lead the report file name. This
            // object is disposed at the end of the test.
            var templates = new FormReportTemplateBase(s_type, new ReportContext { ProjectId = Database.InsertProject("R-1", "Reports") });
            FormReportTemplateEdit form = Show(new FormReportTemplateEdit(templates, Load(id)));
            Assert.True(Find<Control>(form, "btnMenuMore").Visible);
            Assert.Contains("From the helper", form.MenuMore.Items.Cast<ToolStripItem>().Select(i => i.Text));

            Find<TextBox>(form, "txtTitle").Text = "Copied title";
            // Save as asks for the new name in a FormStringEdit; the answer is armed before the
            // click.
            Answer(f => f is FormStringEdit, f =>
            {
                Find<TextBox>(f, "txtValue").Text = copy;
                Click(f, "OK");
            });
            Click(form, "Save as...");
            WaitFor(() => Exists(copy));
            // After Save as the editor works on the copy: it has a new id and the edited title is
            // stored with it, while the original keeps its empty title.
            Assert.NotEqual(id, form.ReportTemplate.Id);
            Assert.Equal("Copied title", Load(form.ReportTemplate.Id).Title);
            Assert.Equal(string.Empty, Load(id).Title);

            Click(form, "Create report");
            // Exactly one matching file is expected, so the file is deleted afterwards to keep
            // later runs from seeing it.
            WaitFor(() => Directory.GetFiles(Path.GetTempPath(), "R-1 Reports - " + copy + " - *.html").Length == 1);
            File.Delete(Directory.GetFiles(Path.GetTempPath(), "R-1 Reports - " + copy + " - *.html").Single());
            templates.Dispose();
        }

        [Fact]
        public void CreateReportButtonOfTheMainWindowWritesTheReportForThePickedArea()
        {
            // Builds a project whose object B-101 sits in folder Level 1, plus a second project
            // whose object must not appear in the report.
            Guid projectId = Database.InsertProject("R-1", "Reports"), classId = Guid.NewGuid();
            Database.Execute("INSERT INTO generic_class (id, name) VALUES (@id, @name)", "@id", classId, "@name", TestDatabase.Unique("Beam"));
            // An integer with a unit, a decimal and an on/off value, stored as the object editor stores them.
            string[] types = { TestDatabase.Unique("Count"), TestDatabase.Unique("Weight"), TestDatabase.Unique("Painted") };
            Guid[] typeIds = { Database.InsertPropertyType(types[0], 11, new Guid("c0000000-0000-4000-8000-000000000001")),
                Database.InsertPropertyType(types[1], 12), Database.InsertPropertyType(types[2], 8) };
            // Links each property type with sort_order equal to its index, so Properties[0], [1]
            // and [2] line up with types[0], [1] and [2] below.
            for (int i = 0; i < typeIds.Length; i++)
                Database.Execute("INSERT INTO generic_class_property (id, generic_class_id, property_type_id, sort_order) VALUES (@id, @classId, @typeId, @i)",
                    "@id", Guid.NewGuid(), "@classId", classId, "@typeId", typeIds[i], "@i", i);
            // InsertObject takes the project, parent, class and name: the folder Level 1 is
            // created at the top, and B-101 inside it.
            Guid beamId = Database.InsertObject(projectId, Database.InsertObject(projectId, null, GenericClass.FOLDER_ID, "Level 1"), classId, "B-101");
            IGenericObject beam = GenericObjectBase.GetGenericObject(beamId, GenericObjectType.Project);
            beam.GenericObject.Properties[0].IntegerValue = 12;
            beam.GenericObject.Properties[1].DecimalValue = 2.5m;
            beam.GenericObject.Properties[2].BoolValue = true;
            // Values are set through the object and saved, and the test waits for the save task to
            // complete before going on.
            var saved = beam.SaveAsync();
            WaitFor(() => saved.IsCompleted);
            Database.InsertObject(Database.InsertProject("R-2", "Elsewhere"), null, classId, "Not in the report");
            string name = TestDatabase.Unique("Areas");
            // The template gets two areas; the area picker offers North and South, and the report
            // heads the chosen area with an h2.
            Guid templateId = InsertTemplate(name, "North" + Environment.NewLine + "South");
            // The stored fields show in their order; the type's other fields (Class) stay hidden.
            string[] fields = { types[0], "Name", "Folder path", types[1], types[2] };
            for (int i = 0; i < fields.Length; i++)
                Database.Execute("INSERT INTO report_template_field (report_template_id, name, header, is_visible, sort_order) VALUES (@id, @name, @header, true, @i)",
                    "@id", templateId, "@name", fields[i], "@header", i == 1 ? "Object" : "", "@i", i);
            string pattern = "R-1 Reports - " + name + " - *.html";

            // The menu click below does not return until the report window closes, so the whole
            // dialog chain is answered from timers armed beforehand.
            using (FormMain main = MainOf(projectId))
            {
                BtnDropDown button = All(main).OfType<BtnDropDown>().Single(b => b.Text == "Create report");
                Assert.True(button.Enabled);
                // Nested answers: the report window picks the template, arms the area picker
                // before Create report, waits for the file and then closes itself so that the menu
                // click returns.
                Answer(f => f is FormReportCreate, f =>
                {
                    Grid grid = Find<Grid>(f, "grid");
                    grid.CurrentCell = Row(grid, name).Cells[0];
                    Answer(s => s is FormStringSelect, s =>
                    {
                        Find<ListBox>(s, "lstItems").SelectedItem = "South";
                        Click(s, "OK");
                    });
                    Find<Button>(f, "btnCreateReport").PerformClick();
                    WaitFor(() => Directory.GetFiles(Path.GetTempPath(), pattern).Length == 1);
                    f.Close();
                });
                // The drop-down item for the type is found by its NameAndExtension text.
                button.DropDownMenu.Items.Cast<ToolStripItem>().Single(i => i.Text == s_type.NameAndExtension).PerformClick();
            }

            string file = Directory.GetFiles(Path.GetTempPath(), pattern).Single();
            string html = File.ReadAllText(file);
            File.Delete(file);
            // Collects the inner text of every tag that has attributes, e.g. <th
            // class="x">Object</th> gives Object. The regex needs a space after the tag name, so a
            // bare <h2> is not matched and is checked separately.
            string[] Cells(string tag) => Regex.Matches(html, "<" + tag + " [^>]*>(.*?)</" + tag + ">").Cast<Match>().Select(m => m.Groups[1].Value).ToArray();
            Assert.Contains("<h2>South</h2>", html);
            Assert.Equal(new[] { types[0], "Object", "Folder path", types[1], types[2] }, Cells("th"));
            // Cells follow the field order: the count with its unit, the object name, its folder,
            // the decimal formatted in the current culture, and the on/off value shown as On.
            Assert.Equal(new[] { "12 m", "B-101", "Level 1", 2.5m.ToString(System.Globalization.CultureInfo.CurrentCulture), "On" }, Cells("td"));
        }

        [Fact]
        public void ReportWindowAddsCustomisesReadOnlyAndDeletesTemplates()
        {
            string added = TestDatabase.Unique("Added");
            // The report window is opened directly with a project context instead of through the
            // main window.
            FormReportCreate form = Show(new FormReportCreate(s_type, new ReportContext { ProjectId = Database.InsertProject("R-1", "Reports") }));
            Grid grid = Find<Grid>(form, "grid");
            // New opens the editor modally; the answer names the template and confirms, and the
            // window then has the new template as its current one.
            Answer(f => f is FormReportTemplateEdit, f =>
            {
                Find<TextBox>(f, "txtName").Text = added;
                Click(f, "OK");
            });
            Find<Button>(form, "btnNew").PerformClick();
            Assert.Equal(added, form.ReportTemplateInfo.Name);

            // Customise opens the editor read-only. Only the visible buttons that have text are
            // recorded: Close and Create report are present, while OK and Apply are not.
            string[] buttons = null;
            Answer(f => f is FormReportTemplateEdit, f =>
            {
                buttons = All(f).OfType<Button>().Where(b => b.Visible && b.Text.Length > 0).Select(b => b.Text).ToArray();
                Click(f, "Close");
            });
            Find<Button>(form, "btnCustomise").PerformClick();
            WaitFor(() => buttons != null);
            Assert.Equal(new[] { true, false, false, true }, new[] { "Close", "OK", "Apply", "Create report" }.Select(buttons.Contains));

            // Delete asks for confirmation, which is answered Yes.
            AnswerMessageBox("Yes");
            Find<Button>(form, "btnDelete").PerformClick();
            WaitFor(() => !Names(grid).Contains(added));
            Assert.False(Exists(added));
            Assert.Empty(Errors);
        }
    }
}
