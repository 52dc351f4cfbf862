/*
 * Drives the generic class list, the class editor and the property type picker through their
 * controls, answering each dialog with a handler queued before the click that opens it. Data is
 * prepared through the business layer or a GenericClassTests helper. Each check reads the saved
 * class back with GenericClass.GetGenericClass and compares it with what the UI did. Asynchronous
 * loads and saves are awaited by pumping messages in WaitFor instead of blocking, so the forms
 * keep running. Errors collects what the program reported, and tests that expect success end by
 * asserting it is empty.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using Dravidor.Business;
using Dravidor.Cooperative.Business;
using Dravidor.Cooperative.Tests.Business;
using Dravidor.Cooperative.WindowsUI;
using Dravidor.Windows;
using Xunit;

namespace Dravidor.Cooperative.Tests
{
    /// <summary>The class list, the class editor and the property type dialog, opened as the program opens them.</summary>
    public class GenericClassUiTests : UiTest
    {
        public GenericClassUiTests(TestDatabase database) : base(database)
        {
            // Installs the program's own UI as the generic data UI, so editors open the way they
            // do in the program.
            GenericDataUI.Instance = new ProgramGenericDataUI();
        }

        static T Await<T>(Task<T> task)
        {
            // Pumps messages until the task finishes, so continuations posted to the UI thread can
            // run. Result then returns without blocking.
            WaitFor(() => task.IsCompleted);
            return task.Result;
        }

        static T OpenedForm<T>() where T : Form
        {
            T form = null;
            // Takes the last visible form of that type, then pumps for a while longer so its
            // loading can start before the caller touches its controls.
            WaitFor(() => (form = Application.OpenForms.OfType<T>().LastOrDefault(f => f.Visible)) != null);
            Pump(300);
            return form;
        }

        /// <summary>Answers the next delete question (a message box) with Yes.</summary>
        static void AnswerYes() => AnswerDialog<Form>(form => Click(form, All(form).OfType<Button>().Any(b => b.Text == "&Yes") ? "&Yes" : "Yes"));

        /// <summary>Adds a property as the user does: New, then the type picked by its name in the dialog.</summary>
        static void AddProperty(FormGenericClassEdit edit, string propertyType)
        {
            // The handler is queued before btnNew is clicked, so it is in place when the picker
            // shows.
            AnswerDialog<FormPropertyTypeSelect>(form =>
            {
                Find<SearchBox>(form, "searchBox").Text = propertyType;
                // OK is clicked only once the search has narrowed the picker's selection to the
                // typed name.
                WaitFor(() => form.PropertyTypeInfo?.Name == propertyType);
                Click(form, "OK");
            });
            Find<BtnLightweight>(edit, "btnNew").PerformClick();
        }

        /// <summary>
        /// Property type names of the stored class in sort order, read from the database rather
        /// than from a form.
        /// </summary>
        static string[] PropertiesInDatabase(Guid classId) => GenericClass.GetGenericClass(classId).Properties
            .OrderBy(p => p.SortOrder).Select(p => p.PropertyTypeName).ToArray();

        [Fact]
        public void ListCreatesEditsCopiesAndDeletesClassesAndFollowsTheSaves()
        {
            // Two fresh property types, one Decimal and one Integer, with unique names the picker
            // can search for.
            PropertyTypeInfo[] types = Await(GenericClassTests.NewPropertyTypesAsync(DataTypeEnum.Decimal, DataTypeEnum.Integer));
            string name = TestDatabase.Unique("Pump");
            FormGenericClassList list = Show(new FormGenericClassList());
            Grid grid = Find<Grid>(list, "grid");
            // The list loads asynchronously, so New is clicked only after the first rows appear.
            WaitFor(() => grid.Rows.Count > 0);

            Find<BtnButton>(list, "btnNew").PerformClick();
            FormGenericClassEdit edit = OpenedForm<FormGenericClassEdit>();
            Find<TxtTextBox>(edit, "txtName").Text = name;
            AddProperty(edit, types[0].Name);
            AddProperty(edit, types[1].Name);
            // After the two adds, both edits reach the Integer property: its maximum becomes 100,
            // and moving it up puts it ahead of the Decimal one. The checks after saving expect
            // both results.
            Find<TxtNumeric>(edit, "txtMaxIntegerValue").Text = "100";
            Find<BtnLightweight>(edit, "btnMoveUp").PerformClick();
            Click(edit, "OK");
            WaitFor(() => !edit.Visible);

            // The class is found by its unique name in the list, then read in full.
            GenericClass saved = GenericClass.GetGenericClass(Await(GenericClassList.GetListAsync()).Single(i => i.Name == name).Id);
            Assert.Equal(new[] { types[1].Name, types[0].Name }, PropertiesInDatabase(saved.Id));
            Assert.Equal(100, saved.Properties.Single(p => p.DataType == DataTypeEnum.Integer).MaxIntegerValue);

            Find<SearchBox>(list, "searchBox").Text = name;
            // Searching narrows the grid to this one class, so Create new copy acts on it.
            WaitFor(() => grid.Rows.Count == 1 && ((GenericClassInfo)grid.Rows[0].DataBoundItem).Name == name);
            Find<BtnButton>(list, "btnCreateNewCopy").PerformClick();
            FormGenericClassEdit copy = OpenedForm<FormGenericClassEdit>();
            // The copy opens in a new editor. OK saves it under the original name with " (copy)"
            // appended, which the wait below looks for.
            Assert.NotSame(edit, copy);
            Click(copy, "OK");
            DataGridViewRow copyRow = null;
            WaitFor(() => (copyRow = grid.Rows.Cast<DataGridViewRow>().FirstOrDefault(r => ((GenericClassInfo)r.DataBoundItem).Name == name + " (copy)")) != null);
            GenericClassInfo copied = (GenericClassInfo)copyRow.DataBoundItem;
            Assert.Equal(PropertiesInDatabase(saved.Id), PropertiesInDatabase(copied.Id));

            // Only the copy is selected, so Delete removes it alone. The Yes answer is queued
            // before the click that asks.
            grid.ClearSelection();
            copyRow.Selected = true;
            AnswerYes();
            Find<BtnButton>(list, "btnDelete").PerformClick();
            WaitFor(() => grid.Rows.Cast<DataGridViewRow>().All(r => ((GenericClassInfo)r.DataBoundItem).Id != copied.Id));
            Assert.DoesNotContain(Await(GenericClassList.GetListAsync()), i => i.Id == copied.Id);
            // No error reached the user during the whole run.
            Assert.Empty(Errors);
        }

        [Fact]
        public void CancelRestoresTheClassAndAnEmptyNameShowsItsRuleAndBlocksSaving()
        {
            string name = TestDatabase.Unique("Fan");
            GenericClass genericClass = GenericClass.NewGenericClass();
            genericClass.Name = name;
            // Saved first so the editor can open an existing class by id.
            Guid id = Await(genericClass.SaveAsync()).Id;

            FormGenericClassEdit cancelled = Show(new FormGenericClassEdit(id));
            // The editor loads the class asynchronously, and GenericClass stays null until then.
            WaitFor(() => cancelled.GenericClass != null);
            Find<TxtTextBox>(cancelled, "txtName").Text = "Other";
            Click(cancelled, "Cancel");
            WaitFor(() => !cancelled.Visible);
            // Cancel undoes the edit on the form's own object, so its name reads as the saved one
            // again.
            Assert.Equal(name, cancelled.GenericClass.Name);

            FormGenericClassEdit edit = Show(new FormGenericClassEdit(id));
            WaitFor(() => edit.GenericClass != null);
            TxtTextBox txtName = Find<TxtTextBox>(edit, "txtName");
            // The error provider is a private field of the edit base form. Reflection reaches it
            // so the test can read the message shown beside the text box.
            ErrorProvider provider = (ErrorProvider)typeof(Dravidor.Windows.Csla.FormBaseEdit)
                .GetField("ewiProvider", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(edit);
            Assert.Equal("", provider.GetError(txtName));
            txtName.Text = "";
            // The rule runs as the text changes, before any save is tried.
            Assert.Equal("Name is required.", provider.GetError(txtName));
            Click(edit, "OK");
            // OK with a broken rule reports the rule's message. The editor stays open and the
            // database keeps the old name.
            WaitFor(() => Errors.Contains("Name is required."));
            Pump();
            Assert.True(edit.Visible);
            Assert.Equal(name, GenericClass.GetGenericClass(id).Name);
        }

        [Fact]
        public void ApplySavesTheEditsAndKeepsTheEditorOpen()
        {
            // A short text type and a date type, both added to a saved class so there are two rows
            // to edit and delete.
            PropertyTypeInfo[] types = Await(GenericClassTests.NewPropertyTypesAsync(DataTypeEnum.TextualShort, DataTypeEnum.Date));
            GenericClass genericClass = GenericClass.NewGenericClass();
            genericClass.Name = TestDatabase.Unique("Door");
            foreach (PropertyTypeInfo type in types)
                genericClass.Properties.AddNew(type);
            Guid id = Await(genericClass.SaveAsync()).Id;
            FormGenericClassEdit edit = Show(new FormGenericClassEdit(id));
            WaitFor(() => edit.GenericClass != null);
            Button apply = All(edit).OfType<Button>().Single(b => b.Text == "Apply");
            // Apply starts disabled because nothing has changed yet.
            Assert.False(apply.Enabled);

            // These edits go to the current row, the first property, because the grid has not
            // moved yet.
            Find<CheckBox>(edit, "chkIsDeprecated").CheckState = CheckState.Checked;
            Find<TxtNumeric>(edit, "txtMaxStringLength").Text = "40";
            // Any change enables Apply.
            Assert.True(apply.Enabled);
            // Making the second row current puts the Date property under the delete, leaving only
            // the first.
            Find<Grid>(edit, "grid").CurrentCell = Find<Grid>(edit, "grid").Rows[1].Cells[0];
            AnswerYes();
            Find<BtnLightweight>(edit, "btnDelete").PerformClick();
            apply.PerformClick();
            // Apply saves in place: the class is clean again and Apply is disabled, while the form
            // stays visible.
            WaitFor(() => !edit.GenericClass.IsDirty && apply.Enabled == false);

            Assert.True(edit.Visible);
            GenericClass saved = GenericClass.GetGenericClass(id);
            GenericClassProperty property = saved.Properties.Single();
            Assert.Equal(types[0].Name, property.PropertyTypeName);
            Assert.True(property.IsDeprecated);
            Assert.Equal(40, property.MaxStringLength);
            Assert.Empty(Errors);
        }

        [Fact]
        public void PropertyTypeSelectFiltersByColumnAndSearchAndConfirmsOnDoubleClick()
        {
            // Two Decimal types and one Integer type, so the data type filter must keep at least
            // two rows that share a type.
            PropertyTypeInfo[] types = Await(GenericClassTests.NewPropertyTypesAsync(DataTypeEnum.Decimal, DataTypeEnum.Decimal, DataTypeEnum.Integer));
            // The dialog is shown modally at the end. Everything in the handler runs while it is
            // open, and the results are copied out to be checked after it closes.
            FormPropertyTypeSelect form = new FormPropertyTypeSelect();
            DataTypeEnum[] filtered = null;
            DialogResult afterHeader = DialogResult.Abort;
            AnswerDialog<FormPropertyTypeSelect>(dialog =>
            {
                Grid grid = Find<Grid>(dialog, "grid");
                DataGridViewAutoFilterStringColumn column = grid.Columns.OfType<DataGridViewAutoFilterStringColumn>()
                    .Single(c => c.DataPropertyName == nameof(PropertyTypeInfo.DataTypeOrCategoricalDataTypeName));
                // Clicking the menu item carrying the Decimal types' name filters the column to
                // that name.
                column.CreateFilterMenu().Items.Cast<ToolStripItem>().Single(i => i.Text == types[0].DataTypeOrCategoricalDataTypeName).PerformClick();
                filtered = grid.Rows.Cast<DataGridViewRow>().Select(r => ((PropertyTypeInfo)r.DataBoundItem).DataType).ToArray();

                Find<SearchBox>(dialog, "searchBox").Text = types[1].Name;
                // Searching for the second type's name leaves a single row.
                WaitFor(() => grid.Rows.Count == 1);
                // A double-click on the column header (row -1) confirms nothing; one on a row does.
                typeof(FormPropertyTypeSelect).GetMethod("OnGridCellMouseDoubleClick", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(dialog, new object[] { grid, new DataGridViewCellMouseEventArgs(0, -1, 1, 1, new MouseEventArgs(MouseButtons.Left, 2, 1, 1, 0)) });
                afterHeader = dialog.DialogResult;
                // The grid's own protected handler is called for row 0. It raises the event the
                // form handles, which confirms that row and closes the dialog with OK.
                typeof(DataGridView).GetMethod("OnCellMouseDoubleClick", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(grid, new object[] { new DataGridViewCellMouseEventArgs(0, 0, 1, 1, new MouseEventArgs(MouseButtons.Left, 2, 1, 1, 0)) });
            });

            Assert.Equal(DialogResult.OK, form.ShowDialog());
            Assert.Equal(types[1].Id, form.PropertyTypeInfo.Id);
            // The header double-click left the result at None.
            Assert.Equal(DialogResult.None, afterHeader);
            Assert.True(filtered.Length >= 2);
            Assert.All(filtered, t => Assert.Equal(DataTypeEnum.Decimal, t));
        }

        [Fact]
        public void ListShowsAFailedLoad()
        {
            // Points the business layer at another database so the list's load fails. The finally
            // block restores the test connection for later tests.
            TestDatabase.Use(TestDatabase.GetConnectionString("cooperative_missing_database"));
            try
            {
                FormGenericClassList list = Show(new FormGenericClassList());
                // The reported error names the list that failed to load, and the grid stays empty.
                WaitFor(() => Errors.Contains("Generic classes"));
                Assert.Equal(0, Find<Grid>(list, "grid").Rows.Count);
            }
            finally
            {
                TestDatabase.Use(Database.ConnectionString);
            }
        }
    }
}
