/*
 * Drives the object editors against a test database through their real forms. The Data helpers
 * write a class, its properties, objects and stored values straight into the tables. The UI
 * helpers then find each property's editor by its label, reach private click and key handlers by
 * reflection, and wait for asynchronous loads. Each test fills in or clicks the controls, closes
 * the form with OK or Cancel, and reads the stored values back through Value. The tests also check
 * that no error was reported along the way.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Dravidor.Business;
using Dravidor.Cooperative.WindowsUI;
using Dravidor.Windows;
using Xunit;

namespace Dravidor.Cooperative.Tests
{
    /// <summary>
    /// The object editor (FormGenericObjectEdit with CtlGenericObjectEdit and the CtlDataType*
    /// editors), the grid editor of many objects (FormGenericObjectsEdit) and the embedded editors
    /// (CtlExtendedDataEdit in the program's host form).
    /// </summary>
    public class GenericObjectUiTests : UiTest
    {
        /// <summary>
        /// Unit type ids passed to AddProperty; the first test expects the editors to label them
        /// "kilogram" and "metre".
        /// </summary>
        static readonly Guid MetreId = new Guid("c0000000-0000-4000-8000-000000000001");
        static readonly Guid KilogramId = new Guid("c0000000-0000-4000-8000-000000000004");

        /// <summary>
        /// A space and six hex characters, new for each test instance. They are appended to the
        /// class and property type names so that these names are unique in a shared database.
        /// Editor and Cell look names up with this suffix added.
        /// </summary>
        readonly string m_suffix = " " + Guid.NewGuid().ToString("N").Substring(0, 6);
        /// <summary>
        /// Maps each property name as the tests write it (without m_suffix) to its
        /// generic_class_property id, for SetValue and Value. Its count also gives the next
        /// sort_order.
        /// </summary>
        readonly Dictionary<string, Guid> m_properties = new Dictionary<string, Guid>();
        /// <summary>
        /// Stays Guid.Empty until AddProperty creates the class, or until a test sets it itself;
        /// NewObject and the grid editor use it.
        /// </summary>
        Guid m_classId;
        Guid m_projectId;

        public GenericObjectUiTests(TestDatabase database) : base(database) { }

        #region Data
        Guid NewProject() => Database.InsertProject(TestDatabase.Unique("O"), "Objects");

        /// <summary>
        /// Stores a categorical type whose value codes are powers of two in the order given: 1, 2,
        /// 4 and so on. For ("Wifi", "Parking", "Garden"), a flags value with Wifi and Garden set
        /// is 1 + 4 = 5. A non-flags value picks one code, so Green in ("Red", "Green", "Blue") is
        /// 2.
        /// </summary>
        Guid NewCategorical(bool isFlags, params string[] values)
        {
            Guid id = Guid.NewGuid();
            Database.Execute("insert into categorical_data_type (id, name, is_flags) values (@id, @name, @isFlags)",
                "@id", id, "@name", TestDatabase.Unique("Categorical"), "@isFlags", isFlags);
            for (int i = 0; i < values.Length; i++)
                Database.Execute("insert into categorical_data_type_value (categorical_data_type_id, code, value, sort_order) values (@id, @code, @value, @i)",
                    "@id", id, "@code", 1L << i, "@value", values[i], "@i", i);
            return id;
        }

        /// <summary>Adds a property to the test's class (made on first use); the name is the key of m_properties.</summary>
        void AddProperty(string name, DataTypeEnum dataType, Guid? unitTypeId = null, Guid? categoricalId = null, bool isDeprecated = false, long? maxInteger = null)
        {
            // Creates the class on the first call only, so every property of a test belongs to one
            // class.
            if (m_classId == Guid.Empty)
            {
                m_classId = Guid.NewGuid();
                Database.Execute("insert into generic_class (id, name) values (@id, @name)", "@id", m_classId, "@name", "Class" + m_suffix);
            }
            Guid typeId = Guid.NewGuid();
            Database.Execute("insert into property_type (id, name, data_type, unit_type_id, categorical_data_type_id) values (@id, @name, @dataType, @unit, @categorical)",
                "@id", typeId, "@name", name + m_suffix, "@dataType", (int)dataType, "@unit", unitTypeId, "@categorical", categoricalId);
            Guid propertyId = Guid.NewGuid();
            // sort_order is the number of properties added so far: 0 for the first, 1 for the
            // next. That makes the first added property the "first property" that
            // CopyNameToFirstProperty fills.
            Database.Execute("insert into generic_class_property (id, generic_class_id, property_type_id, sort_order, is_deprecated, max_integer_value) " +
                "values (@id, @classId, @typeId, @order, @deprecated, @max)", "@id", propertyId, "@classId", m_classId, "@typeId", typeId,
                "@order", m_properties.Count, "@deprecated", isDeprecated, "@max", maxInteger);
            // Dictionary.Add throws on a repeated name, but only after both rows have been
            // inserted.
            m_properties.Add(name, propertyId);
        }

        Guid NewObject(Guid projectId, string name)
        {
            Guid id = Guid.NewGuid();
            Database.Execute("insert into generic_object (id, object_type, project_id, generic_class_id, name) values (@id, 0, @projectId, @classId, @name)",
                "@id", id, "@projectId", projectId, "@classId", m_classId, "@name", name);
            return id;
        }

        /// <summary>
        /// column names the typed value column to fill, such as "string_value" or "integer_value".
        /// Each call inserts one new row for the object and property.
        /// </summary>
        void SetValue(Guid objectId, string property, string column, object value)
        {
            Database.Execute("insert into generic_object_value (generic_object_id, generic_class_property_id, " + column + ") values (@o, @p, @v)",
                "@o", objectId, "@p", m_properties[property], "@v", value);
        }

        /// <summary>
        /// Reads the same typed column back. Tests compare the result with Assert.Null where
        /// nothing was stored for that object and property.
        /// </summary>
        object Value(Guid objectId, string property, string column)
        {
            return Database.Execute("select " + column + " from generic_object_value where generic_object_id = @o and generic_class_property_id = @p",
                "@o", objectId, "@p", m_properties[property]);
        }
        #endregion

        #region UI helpers
        /// <summary>The editor of the property with that name.</summary>
        CtlDataTypeBase Editor(Control root, string property)
        {
            // Matches the editor whose lblProperty reads the name, the suffix and a colon, e.g.
            // "Title" becomes "Title" + m_suffix + ":". Single throws when no editor or more than
            // one editor matches.
            return All(root).OfType<CtlDataTypeBase>().Single(c => Find<Label>(c, "lblProperty").Text == property + m_suffix + ":");
        }

        /// <summary>
        /// Takes the first control of type T in All's order under the editor, such as its TextBox
        /// or ComboBox.
        /// </summary>
        static T Inner<T>(CtlDataTypeBase editor) where T : Control => All(editor).OfType<T>().First();

        /// <summary>Runs the private handler that a click on the control runs.</summary>
        static void Invoke(object target, string handler, params object[] arguments)
        {
            // Walks from the runtime type up through its base types. It takes the first non-public
            // instance method declared there with the handler's name and the same number of
            // parameters. Exceptions thrown by the handler reach the caller wrapped by
            // MethodInfo.Invoke.
            for (Type type = target.GetType(); ; type = type.BaseType)
            {
                MethodInfo method = type.GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (method != null && method.GetParameters().Length == arguments.Length)
                {
                    method.Invoke(target, arguments);
                    return;
                }
            }
        }

        FormGenericObjectEdit ShowEditor(Guid objectId)
        {
            // The constructor is given only the id, so the values load after the form shows. The
            // wait ends once the wait cursor is off and at least one data-type editor exists.
            FormGenericObjectEdit form = Show(new FormGenericObjectEdit(objectId, 0));
            WaitFor(() => !form.UseWaitCursor && All(form).OfType<CtlDataTypeBase>().Any());
            return form;
        }
        #endregion

        [Fact]
        public void ObjectEditorShowsAndWritesEveryKindOfValue()
        {
            // Every data type gets one property. Units, the two categorical types and a deprecated
            // property check the labels and hidden editors before any value is typed.
            Guid colours = NewCategorical(false, "Red", "Green", "Blue");
            Guid features = NewCategorical(true, "Wifi", "Parking", "Garden");
            AddProperty("Title", DataTypeEnum.TextualShort);
            AddProperty("Notes", DataTypeEnum.TextualLong);
            AddProperty("Kind", DataTypeEnum.TextualOpen);
            AddProperty("Website", DataTypeEnum.Uri);
            AddProperty("Approved", DataTypeEnum.CheckBox);
            AddProperty("Count", DataTypeEnum.Integer, KilogramId);
            AddProperty("Length", DataTypeEnum.Decimal, MetreId);
            AddProperty("Built", DataTypeEnum.Date);
            AddProperty("Ref", DataTypeEnum.GUID);
            AddProperty("Colour", DataTypeEnum.CategoricalDataType, categoricalId: colours);
            AddProperty("Features", DataTypeEnum.CategoricalDataType, categoricalId: features);
            AddProperty("Old", DataTypeEnum.TextualShort, isDeprecated: true);
            m_projectId = NewProject();
            // A second object in the same project stores "Hydraulic" for the open text property.
            // The Kind combo is expected to list it among its choices.
            SetValue(NewObject(m_projectId, "Other"), "Kind", "string_value", "Hydraulic");
            Guid objectId = NewObject(m_projectId, "Press");
            SetValue(objectId, "Count", "integer_value", 3L);
            Guid reference = Guid.NewGuid();

            FormGenericObjectEdit form = ShowEditor(objectId);
            Assert.Equal("3", Inner<TextBox>(Editor(form, "Count")).Text);
            Assert.Equal("kilogram", Find<Label>(Editor(form, "Count"), "lblUnits").Text);
            Assert.Equal("metre", Find<Label>(Editor(form, "Length"), "lblUnits").Text);
            Assert.Contains("Hydraulic", Inner<ComboBox>(Editor(form, "Kind")).Items.Cast<string>());
            Assert.False(Editor(form, "Old").Visible);
            // The deprecated property's editor is hidden until this box is checked.
            Find<CheckBox>(form, "chkShowDeprecatedProperties").Checked = true;
            Assert.True(Editor(form, "Old").Visible);

            Inner<TextBox>(Editor(form, "Title")).Text = "Big press";
            Inner<TextBox>(Editor(form, "Notes")).Text = "line one\r\nline two";
            Inner<ComboBox>(Editor(form, "Kind")).Text = "Pneumatic";
            Inner<TextBox>(Editor(form, "Website")).Text = "http://example.com/press";
            Inner<CheckBox>(Editor(form, "Approved")).CheckState = CheckState.Checked;
            Inner<TextBox>(Editor(form, "Count")).Text = "42";
            Inner<TextBox>(Editor(form, "Length")).Text = "12.5";
            Inner<CtlDateTimePicker>(Editor(form, "Built")).Value = new DateTime(2020, 5, 6);
            Inner<MaskedTextBox>(Editor(form, "Ref")).Text = reference.ToString();
            // Code 2 is "Green", the second of the colours.
            Inner<ComboBox>(Editor(form, "Colour")).SelectedValue = 2L;
            CtlDataTypeBase flags = Editor(form, "Features");
            // Setting Checked in code does not raise Click, so the editor's OnClick handler is run
            // for each box. Ticking Wifi (1) and Garden (4) but not Parking (2) should store 1 + 4
            // = 5.
            foreach (CheckBox box in All(flags).OfType<CheckBox>().Where(b => b.Text != "Parking"))
            {
                box.Checked = true;
                Invoke(flags, "OnClick", box, EventArgs.Empty);
            }
            Button(form, "OK").PerformClick();
            // Errors must still be empty once the form has closed, so the save raised no error.
            WaitFor(() => !form.Visible);

            Assert.Equal("", Errors);
            Assert.Equal("Big press", Value(objectId, "Title", "string_value"));
            Assert.Equal("line one\r\nline two", Value(objectId, "Notes", "string_value"));
            Assert.Equal("Pneumatic", Value(objectId, "Kind", "string_value"));
            Assert.Equal("http://example.com/press", Value(objectId, "Website", "string_value"));
            Assert.Equal(true, Value(objectId, "Approved", "bool_value"));
            Assert.Equal(42L, Value(objectId, "Count", "integer_value"));
            Assert.Equal(12.5m, Value(objectId, "Length", "decimal_value"));
            Assert.Equal(new DateTime(2020, 5, 6), Value(objectId, "Built", "date_value"));
            Assert.Equal(reference, Value(objectId, "Ref", "guid_value"));
            Assert.Equal(2L, Value(objectId, "Colour", "integer_value"));
            Assert.Equal(5L, Value(objectId, "Features", "integer_value"));
        }

        [Fact]
        public void ObjectEditorCopiesTheNameAndTheValuesOfAnotherObject()
        {
            // Title, added first, is the first property, so it receives the object's name.
            AddProperty("Title", DataTypeEnum.TextualShort);
            AddProperty("Count", DataTypeEnum.Integer);
            m_projectId = NewProject();
            Guid otherProjectId = NewProject();
            Guid sourceId = NewObject(otherProjectId, "Source");
            SetValue(sourceId, "Count", "integer_value", 7L);
            Guid objectId = NewObject(m_projectId, "Press");

            FormGenericObjectEdit form = ShowEditor(objectId);
            CtlGenericObjectEdit edit = Find<CtlGenericObjectEdit>(form, "ctlGenericObjectEdit");
            // Copies "Press" into Title; no dialog is involved.
            Invoke(edit, "CopyNameToFirstProperty", null, null);
            Assert.Equal("Press", Inner<TextBox>(Editor(form, "Title")).Text);

            // A search that hides every project picks none: nothing is copied.
            AnswerDialog<FormProjectSelect>(dialog =>
            {
                Find<SearchBox>(dialog, "searchBox").Text = "no such project";
                WaitFor(() => Find<Grid>(dialog, "grid").Rows.Count == 0);
                Button(dialog, "OK").PerformClick();
            });
            Invoke(edit, "CopyValuesFromAnotherObject", null, null);

            // Waits for the list to fill before searching by the other project's number, then
            // waits until only that project is left.
            AnswerDialog<FormProjectSelect>(dialog =>
            {
                Grid grid = Find<Grid>(dialog, "grid");
                WaitFor(() => grid.Rows.Count > 0);
                Find<SearchBox>(dialog, "searchBox").Text = (string)Database.Execute("select number from project where id = @id", "@id", otherProjectId);
                WaitFor(() => grid.Rows.Count == 1);
                Button(dialog, "OK").PerformClick();
            });
            // The object dialog is answered with OK on its default choice, the only object of the
            // other project. Its Count of 7 is then copied into the editor.
            AnswerDialog<FormProjectGenericObjectSelect>(dialog => Button(dialog, "OK").PerformClick());
            Invoke(edit, "CopyValuesFromAnotherObject", null, null);
            Assert.Equal("7", Inner<TextBox>(Editor(form, "Count")).Text);

            Button(form, "OK").PerformClick();
            WaitFor(() => !form.Visible);
            Assert.Equal("", Errors);
            Assert.Equal(7L, Value(objectId, "Count", "integer_value"));
        }

        [Fact]
        public void ObjectEditorBlocksABrokenRuleAndCancelKeepsTheSavedValues()
        {
            AddProperty("Title", DataTypeEnum.TextualShort);
            AddProperty("Count", DataTypeEnum.Integer, maxInteger: 100);
            AddProperty("Length", DataTypeEnum.Decimal);
            // Sets the string and decimal limits directly, because AddProperty only sets the
            // integer limit. "too long" has 8 characters against 5, 500 is above 100, and 2.6 is
            // above 2.5.
            Database.Execute("update generic_class_property set max_string_length = 5 where id = @t; update generic_class_property set max_decimal_value = 2.5 where id = @l",
                "@t", m_properties["Title"], "@l", m_properties["Length"]);
            m_projectId = NewProject();
            Guid objectId = NewObject(m_projectId, "Press");
            SetValue(objectId, "Count", "integer_value", 3L);

            FormGenericObjectEdit form = ShowEditor(objectId);
            Inner<TextBox>(Editor(form, "Title")).Text = "too long";
            Inner<TextBox>(Editor(form, "Count")).Text = "500";
            Inner<TextBox>(Editor(form, "Length")).Text = "2.6";
            Button(form, "OK").PerformClick();
            // The form stays open and reports all three broken limits together.
            WaitFor(() => Errors.Length > 0);
            Assert.True(form.Visible);
            Assert.Contains("can not be longer than 5 characters", Errors);
            Assert.Contains("can not be greater than 100", Errors);
            Assert.Contains("can not be greater than 2.5", Errors);

            Button(form, "Cancel").PerformClick();
            WaitFor(() => !form.Visible);
            // Cancel leaves the stored 3 in place, even after the failed save.
            Assert.Equal(3L, Value(objectId, "Count", "integer_value"));
        }

        [Fact]
        public void ObjectEditorWithoutPropertiesHidesTheNameLinkAndAReplacedObjectEndsItsEdit()
        {
            // Creates a class by hand with no properties, so the editor has nothing to copy the
            // name into.
            m_classId = Guid.NewGuid();
            Database.Execute("insert into generic_class (id, name) values (@id, @name)", "@id", m_classId, "@name", "Bare" + m_suffix);
            m_projectId = NewProject();
            var first = Dravidor.Cooperative.Business.GenericObjectBase.GetGenericObject(NewObject(m_projectId, "First"), 0);
            var second = Dravidor.Cooperative.Business.GenericObjectBase.GetGenericObject(NewObject(m_projectId, "Second"), 0);

            // This constructor takes a loaded business object instead of an id.
            FormGenericObjectEdit form = Show(new FormGenericObjectEdit(first));
            Assert.False(Find<LinkLabel>(form, "lnkCopyNameToFirstProperty").Visible);
            // Assigning a different object must end the editing of the first one, so its CSLA
            // EditLevel is back to 0. The form then shows the second object's name.
            form.IGenericObject = second;
            Assert.Equal(0, ((Csla.Core.BusinessBase)first).EditLevel);
            Assert.Equal("Second", Find<TextBox>(form, "txtName").Text);
            Assert.Equal("", Errors);
        }

        [Fact]
        public void ObjectEditorShowsAFailedLoad()
        {
            // No object has a new random id, so the load fails. The failure is reported and no
            // property editor is built.
            FormGenericObjectEdit form = Show(new FormGenericObjectEdit(Guid.NewGuid(), 0));
            WaitFor(() => Errors.Length > 0);
            Assert.Empty(All(form).OfType<CtlDataTypeBase>());
        }
    
        /// <summary>Opens the grid editor the way the object list's button does, answering the class dialog.</summary>
        FormGenericObjectsEdit ShowGridEditor()
        {
            // The class dialog is answered in advance. The wait is on the returned task, and then
            // on the form's editors, because the grid and the editors below it fill later.
            AnswerDialog<FormGenericClassSelect>(dialog => Button(dialog, "OK").PerformClick());
            var task = new ProgramGenericDataUI().ShowMultipleGenericObjectsEditorAsync(m_projectId, new[] { m_classId });
            WaitFor(() => task.IsCompleted);
            FormGenericObjectsEdit form = Application.OpenForms.OfType<FormGenericObjectsEdit>().Single();
            WaitFor(() => All(form).OfType<CtlDataTypeBase>().Any());
            return form;
        }

        void SelectRows(Grid grid, params string[] names)
        {
            // Column 1 holds the object's name in each row; both SelectRows and Cell use it to
            // match rows.
            DataGridViewRow[] rows = grid.Rows.Cast<DataGridViewRow>().ToArray();
            // Setting the current cell moves the selection, so it comes first and ClearSelection
            // follows. Then exactly the named rows are selected, and Pump lets the form react to
            // the change.
            grid.CurrentCell = rows.First(r => (string)r.Cells[1].Value == names[0]).Cells[1];
            grid.ClearSelection();
            foreach (DataGridViewRow row in rows)
                row.Selected = names.Contains((string)row.Cells[1].Value);
            Pump(50);
        }

        string Cell(Grid grid, string row, string property)
        {
            // Single throws when the property has no visible header in the grid or when two rows
            // share the name.
            int column = grid.Columns.Cast<DataGridViewColumn>().Single(c => c.HeaderText == property + m_suffix).Index;
            return (string)grid.Rows.Cast<DataGridViewRow>().Single(r => (string)r.Cells[1].Value == row).Cells[column].FormattedValue;
        }

        /// <summary>
        /// Adds four properties of which one is deprecated and Count is capped at 100, then creates
        /// the project. It creates no objects.
        /// </summary>
        void ThreeObjectsOfAClass()
        {
            AddProperty("Title", DataTypeEnum.TextualShort);
            AddProperty("Code", DataTypeEnum.TextualFixed);
            AddProperty("Old", DataTypeEnum.TextualShort, isDeprecated: true);
            AddProperty("Count", DataTypeEnum.Integer, maxInteger: 100);
            m_projectId = NewProject();
        }

        [Fact]
        public void GridEditorEditsTheCurrentRowAndCopiesValuesToTheSelectedRows()
        {
            ThreeObjectsOfAClass();
            Guid a = NewObject(m_projectId, "A"), b = NewObject(m_projectId, "B"), c = NewObject(m_projectId, "C");

            FormGenericObjectsEdit form = ShowGridEditor();
            Grid grid = Find<Grid>(form, "grid");
            // One row per object; Count has no column because integers are edited only below the
            // grid.
            Assert.Equal(3, grid.Rows.Count);
            // An integer is edited below the grid only.
            Assert.DoesNotContain(grid.Columns.Cast<DataGridViewColumn>(), col => col.HeaderText == "Count" + m_suffix);
            DataGridViewColumn old = grid.Columns.Cast<DataGridViewColumn>().Single(col => col.HeaderText == "Old" + m_suffix);
            Assert.False(old.Visible);
            Find<CheckBox>(form, "chkShowDeprecatedProperties").Checked = true;
            Assert.True(old.Visible);
            // The search box filters the rows; clearing it brings all three back.
            Find<SearchBox>(form, "searchBox").Text = "B";
            WaitFor(() => grid.Rows.Count == 1);
            Find<SearchBox>(form, "searchBox").Text = "";
            WaitFor(() => grid.Rows.Count == 3);

            // One row, then a second as a Ctrl+click adds it: the copy buttons follow the count.
            SelectRows(grid, "A");
            // Selecting B on top of A is how a Ctrl+click adds a row. With two rows selected, the
            // copy buttons are enabled.
            grid.Rows.Cast<DataGridViewRow>().Single(r => (string)r.Cells[1].Value == "B").Selected = true;
            Pump(50);
            CtlDataTypeBase code = Editor(form, "Code");
            Assert.True(code.btnCopyValue.Enabled);
            Inner<TextBox>(code).Text = "K1";
            // For the fixed text property, the key-up handler copies the typed value into the
            // other selected row, B.
            Invoke(code, "OnValueKeyUp", null, null);
            WaitFor(() => Cell(grid, "B", "Code") == "K1");
            CtlDataTypeBase title = Editor(form, "Title");
            Inner<TextBox>(title).Text = "Alpha";
            Assert.True(title.btnCopyValue.Visible && title.btnCopyValue.Enabled);
            title.btnCopyValue.PerformClick();
            Assert.Equal("Alpha", Cell(grid, "B", "Title"));
            Assert.Equal("", Errors);
            // A save that a broken rule fails leaves the rows bound, so the mended value saves.
            Inner<TextBox>(Editor(form, "Count")).Text = "500";
            Button(form, "OK").PerformClick();
            WaitFor(() => Errors.Contains("not valid"));
            string failedSave = Errors;
            Assert.True(form.Visible);
            Inner<TextBox>(Editor(form, "Count")).Text = "5";
            Button(form, "OK").PerformClick();
            WaitFor(() => !form.Visible);

            Assert.Equal(failedSave, Errors);
            Assert.Equal(5L, Value(a, "Count", "integer_value"));
            Assert.Equal("Alpha", Value(a, "Title", "string_value"));
            Assert.Equal("Alpha", Value(b, "Title", "string_value"));
            Assert.Equal("K1", Value(a, "Code", "string_value"));
            Assert.Equal("K1", Value(b, "Code", "string_value"));
            // C was never selected, so neither copy reached it.
            Assert.Null(Value(c, "Code", "string_value"));
        }

        [Fact]
        public void GridEditorCopiesNothingWithoutOtherRowsAndCancelDiscards()
        {
            ThreeObjectsOfAClass();
            // A class with no objects in the project opens an empty editor.
            AnswerDialog<FormGenericClassSelect>(dialog => Button(dialog, "OK").PerformClick());
            var empty = new ProgramGenericDataUI().ShowMultipleGenericObjectsEditorAsync(m_projectId, new[] { m_classId });
            WaitFor(() => empty.IsCompleted);
            Assert.Equal("", Errors);
            Application.OpenForms.OfType<FormGenericObjectsEdit>().Single().Dispose();
            Guid a = NewObject(m_projectId, "A"), b = NewObject(m_projectId, "B");
            SetValue(a, "Title", "string_value", "Saved");

            FormGenericObjectsEdit form = ShowGridEditor();
            Grid grid = Find<Grid>(form, "grid");
            SelectRows(grid, "A");
            CtlDataTypeBase title = Editor(form, "Title");
            // With only A selected there is no other row to copy to, so the button is disabled and
            // its click does nothing. Pump(600) gives any delayed copy time to show before B's
            // cell is checked.
            Assert.False(title.btnCopyValue.Enabled);
            Inner<TextBox>(title).Text = "Changed";
            title.btnCopyValue.PerformClick();
            Pump(600);
            Assert.Equal("", Cell(grid, "B", "Title"));

            // Cancel discards "Changed": A keeps "Saved" and B still has no stored value.
            Button(form, "Cancel").PerformClick();
            WaitFor(() => !form.Visible);
            Assert.Equal("Saved", Value(a, "Title", "string_value"));
            Assert.Null(Value(b, "Title", "string_value"));
        }
    
        /// <summary>Picks the object of that name in the project object dialog.</summary>
        static void AnswerObjectSelect(string name)
        {
            AnswerDialog<FormProjectGenericObjectSelect>(dialog =>
            {
                TreeView tree = Find<TreeView>(dialog, "tree");
                // Only top-level nodes are searched; Single throws unless exactly one has that
                // text.
                tree.SelectedNode = tree.Nodes.Cast<TreeNode>().Single(n => n.Text == name);
                Button(dialog, "OK").PerformClick();
            });
        }

        [Fact]
        public void EmbeddedEditorsBindSaveUnbindAndBindAnother()
        {
            AddProperty("Title", DataTypeEnum.TextualShort);
            m_projectId = NewProject();
            Guid a = NewObject(m_projectId, "A"), b = NewObject(m_projectId, "B");
            SetValue(b, "Title", "string_value", "Bravo");
            var project = Dravidor.Cooperative.Business.CoProjectInfo.GetCoProjectInfoAsync(m_projectId).Result;

            Form form = ControlForms.ShowExtendedDataEdit(null, project);
            CtlExtendedDataEdit edit = All(form).OfType<CtlExtendedDataEdit>().Single();
            // The object dialog is answered before the button that opens it is clicked.
            AnswerObjectSelect("A");
            Button(form, "Choose object...").PerformClick();
            Inner<TextBox>(Editor(edit, "Title")).Text = "Alpha";
            Button(form, "Save").PerformClick();
            // Compares with "Alpha".Equals so that a null result, while the save is still running,
            // gives false instead of throwing.
            WaitFor(() => "Alpha".Equals(Value(a, "Title", "string_value")));

            // Clear unbinds the object: its editors are removed and the top panel is hidden.
            Button(form, "Clear").PerformClick();
            Assert.Empty(All(edit).OfType<CtlDataTypeBase>());
            Assert.False(Find<Panel>(edit, "pnlTop").Visible);

            AnswerObjectSelect("B");
            Button(form, "Choose object...").PerformClick();
            Pump(100);
            // Choosing B rebuilds the editors, which show B's stored "Bravo" and are visible
            // again.
            Assert.Equal("Bravo", Inner<TextBox>(Editor(edit, "Title")).Text);
            Assert.True(Editor(edit, "Title").Visible);
            Assert.Equal("", Errors);
        }
    }
}
