/*
 * Drives the property type and unit type editors on the shared test database: rows are inserted
 * directly, the form's controls are changed, and the saved result is read back with SQL. Each form
 * is shown through ShowLoaded, which waits until the grid has loaded. Select moves the grid's
 * current row by name, and Pump lets the form react before the next step. Validation and database
 * refusals appear as text in Errors while the form stays open. Only OK writes to the database, and
 * Cancel drops every pending change.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Dravidor.Business;
using Dravidor.Cooperative.WindowsUI;
using Dravidor.Windows;
using Xunit;

namespace Dravidor.Cooperative.Tests
{
    /// <summary>The property type and unit type editors (FormPropertyTypesEdit, FormUnitTypesEdit).</summary>
    public class TypeUiTests : UiTest
    {
        /// <summary>
        /// The id of a unit that the tests expect to exist already, with the name "metre". The last
        /// test checks that it is neither editable nor deleted.
        /// </summary>
        static readonly Guid MetreId = new Guid("c0000000-0000-4000-8000-000000000001");

        public TypeUiTests(TestDatabase database) : base(database) { }

        /// <summary>
        /// First throws when no row matches, so a missing name fails the test at the selection
        /// step.
        /// </summary>
        static void Select(Grid grid, Func<DataGridViewRow, bool> row)
        {
            grid.CurrentCell = grid.Rows.Cast<DataGridViewRow>().First(row).Cells[0];
            Pump(50);
        }

        /// <summary>
        /// A null name is read as an empty string, so Named(r, "") finds a row just added with New.
        /// </summary>
        static bool Named(DataGridViewRow row, string name) => ((string)row.Cells["colName"].Value ?? "") == name;

        object Scalar(string sql, params object[] nameValuePairs) => Database.Execute(sql, nameValuePairs);

        Guid InsertCategoricalDataType(string name)
        {
            Guid id = Guid.NewGuid();
            Database.Execute("insert into categorical_data_type (id, name) values (@id, @name)", "@id", id, "@name", name);
            return id;
        }

        /// <summary>
        /// Waits until the form no longer shows the wait cursor and its grid has at least one row.
        /// A test that shows an empty table would therefore wait here.
        /// </summary>
        T ShowLoaded<T>(T form) where T : Form
        {
            Show(form);
            WaitFor(() => !form.UseWaitCursor && Find<Grid>(form, "grid").Rows.Count > 0);
            return form;
        }

        [Fact]
        public void PropertyTypesEditCreatesACategoricalTypeWithAUnit()
        {
            // The existing property type makes sure the grid gets a row, so ShowLoaded can finish.
            Guid categoricalId = InsertCategoricalDataType(TestDatabase.Unique("Colours"));
            Database.InsertPropertyType(TestDatabase.Unique("Existing"), (int)DataTypeEnum.TextualShort);
            string name = TestDatabase.Unique("Colour");

            FormPropertyTypesEdit form = ShowLoaded(new FormPropertyTypesEdit());
            Button(form, "New").PerformClick();
            Pump(50);
            Find<TextBox>(form, "txtName").Text = name;
            ComboBox categorical = Find<ComboBox>(form, "cboCategoricalDataType");
            // The categorical type list is enabled only while the data type is
            // CategoricalDataType.
            Assert.False(categorical.Enabled);
            Find<ComboBox>(form, "cboDataType").SelectedValue = DataTypeEnum.CategoricalDataType;
            Assert.True(categorical.Enabled);
            categorical.SelectedValue = categoricalId;
            // Another data type drops the categorical type.
            Find<ComboBox>(form, "cboDataType").SelectedValue = DataTypeEnum.Integer;
            Find<ComboBox>(form, "cboDataType").SelectedValue = DataTypeEnum.CategoricalDataType;
            // Switching back to CategoricalDataType leaves the categorical type at Guid.Empty, so
            // the test has to pick it again.
            Assert.Equal(Guid.Empty, categorical.SelectedValue);
            categorical.SelectedValue = categoricalId;
            Find<ComboBox>(form, "cboUnitType").SelectedValue = MetreId;
            Button(form, "OK").PerformClick();
            WaitFor(() => !form.Visible);

            Assert.Equal("", Errors);
            // The data type is stored as its integer value. The categorical type and unit are
            // stored as ids.
            Assert.Equal((int)DataTypeEnum.CategoricalDataType, Scalar("select data_type from property_type where name = @name", "@name", name));
            Assert.Equal(categoricalId, Scalar("select categorical_data_type_id from property_type where name = @name", "@name", name));
            Assert.Equal(MetreId, Scalar("select unit_type_id from property_type where name = @name", "@name", name));
        }

        [Fact]
        public void PropertyTypesEditBlocksABrokenRuleAndCancelDiscardsEverything()
        {
            string kept = TestDatabase.Unique("Kept");
            Database.InsertPropertyType(kept, (int)DataTypeEnum.Integer);
            string added = TestDatabase.Unique("Categorical without type");

            FormPropertyTypesEdit form = ShowLoaded(new FormPropertyTypesEdit());
            Grid grid = Find<Grid>(form, "grid");
            Select(grid, r => Named(r, kept));
            // The deletion and the new row are both pending. A broken rule on the new row blocks
            // OK for all of them.
            Button(form, "Delete").PerformClick();
            Button(form, "New").PerformClick();
            Pump(50);
            Find<TextBox>(form, "txtName").Text = added;
            Find<ComboBox>(form, "cboDataType").SelectedValue = DataTypeEnum.CategoricalDataType;
            Button(form, "OK").PerformClick();
            WaitFor(() => Errors.Contains("A categorical data type is required."));
            Assert.True(form.Visible);

            Button(form, "Cancel").PerformClick();
            WaitFor(() => !form.Visible);
            // After Cancel, the deleted row still exists and the invalid new row was never
            // written.
            Assert.Equal(1L, Scalar("select count(*) from property_type where name = @name", "@name", kept));
            Assert.Equal(0L, Scalar("select count(*) from property_type where name = @name", "@name", added));
        }

        [Fact]
        public void PropertyTypeInUseIsNotDeleted()
        {
            string used = TestDatabase.Unique("Used");
            Guid usedId = Database.InsertPropertyType(used, (int)DataTypeEnum.Date);
            Guid classId = Guid.NewGuid();
            Database.Execute("insert into generic_class (id, name) values (@id, @name)", "@id", classId, "@name", TestDatabase.Unique("Class"));
            // Linking the property type to a class property puts it in use.
            Database.Execute("insert into generic_class_property (id, generic_class_id, property_type_id, sort_order) values (@id, @classId, @typeId, 0)",
                "@id", Guid.NewGuid(), "@classId", classId, "@typeId", usedId);

            FormPropertyTypesEdit form = ShowLoaded(new FormPropertyTypesEdit());
            Select(Find<Grid>(form, "grid"), r => Named(r, used));
            Button(form, "Delete").PerformClick();
            Button(form, "OK").PerformClick();
            // The database refuses the deletion. The form stays open and the row remains.
            WaitFor(() => Errors.Contains("is in use and can not be deleted"));
            Assert.True(form.Visible);
            Assert.Equal(1L, Scalar("select count(*) from property_type where id = @id", "@id", usedId));
        }

        [Fact]
        public void UnitTypesEditCreatesAUnitWithItsOwnId()
        {
            Guid id = Guid.NewGuid();
            string name = TestDatabase.Unique("litre");

            FormUnitTypesEdit form = ShowLoaded(new FormUnitTypesEdit());
            TxtTextBox txtId = Find<TxtTextBox>(form, "txtId");
            // The id box is read-only for loaded rows and becomes editable only on a new row.
            Assert.False(txtId.Editable);
            Button(form, "New").PerformClick();
            Pump(50);
            Assert.True(txtId.Editable);
            // The id is typed first in part and then in full. The saved row must carry the full
            // id, as the assertion after OK checks by id.
            txtId.Text = id.ToString().Substring(0, 8);
            txtId.Text = id.ToString();
            Find<TextBox>(form, "txtName").Text = name;
            Find<TextBox>(form, "txtSymbol").Text = "l";
            Button(form, "OK").PerformClick();
            WaitFor(() => !form.Visible);

            Assert.Equal("", Errors);
            Assert.Equal(name, Scalar("select name from unit_type where id = @id and symbol = 'l'", "@id", id));
        }

        [Fact]
        public void UnitTypesEditDeletesOnlyWhereCanEditAndRequiresAName()
        {
            // Own units in sort order; the third is in use, so only its symbol can change.
            string own = TestDatabase.Unique("own unit");
            // Four own units named with the shared prefix plus 0 to 3, so each can be found by
            // name. The unit at index 2 is given to a property type with data type 12.
            Guid[] ownIds = { Guid.NewGuid(), Guid.NewGuid(), Guid.NewGuid(), Guid.NewGuid() };
            for (int i = 0; i < ownIds.Length; i++)
                Database.Execute("insert into unit_type (id, name) values (@id, @name)", "@id", ownIds[i], "@name", own + i);
            Database.InsertPropertyType(TestDatabase.Unique("Length"), 12, ownIds[2]);

            FormUnitTypesEdit form = ShowLoaded(new FormUnitTypesEdit());
            Grid grid = Find<Grid>(form, "grid");
            Button delete = Button(form, "Delete");
            Select(grid, r => Named(r, "metre"));
            // Delete is disabled on metre, and its name can't be edited.
            Assert.False(delete.Enabled);
            Assert.False(Find<TxtTextBox>(form, "txtName").Editable);

            // The database refuses a new name for a unit that came into use after loading.
            Database.InsertPropertyType(TestDatabase.Unique("Depth"), 12, ownIds[3]);
            Select(grid, r => Named(r, own + 3));
            Find<TextBox>(form, "txtName").Text = own + "renamed";
            Button(form, "OK").PerformClick();
            // After the failed rename, the grid shows the new name. Typing the old name back lets
            // the later OK succeed.
            WaitFor(() => Errors.Contains("can not be renamed"));
            Select(grid, r => Named(r, own + "renamed"));
            Find<TextBox>(form, "txtName").Text = own + 3;

            Button(form, "New").PerformClick();
            Pump(50);
            Button(form, "OK").PerformClick();
            // A new row with no name is refused on OK, and the form stays open.
            WaitFor(() => Errors.Contains("Name is required"));
            Assert.True(form.Visible);

            Select(grid, r => Named(r, ""));
            // Removes the nameless new row so it does not block the final OK.
            delete.PerformClick();
            // A second Delete acts on the row that the first one brought up.
            Select(grid, r => Named(r, own + 0));
            delete.PerformClick();
            Pump(50);
            // Deleting the first own unit moves the current row to the next unit, which the
            // following Delete removes.
            Assert.True(Named(grid.CurrentRow, own + 1));
            delete.PerformClick();
            Pump(50);
            Select(grid, r => Named(r, own + 2));
            // Delete is disabled on the unit in use, but its symbol can still be changed.
            Assert.False(delete.Enabled);
            Find<TextBox>(form, "txtSymbol").Text = "u2";
            Button(form, "OK").PerformClick();
            WaitFor(() => !form.Visible);
            // The final OK writes both deletions and the symbol change. Metre is untouched.
            Assert.Equal(0L, Scalar("select count(*) from unit_type where id in (@id0, @id1)", "@id0", ownIds[0], "@id1", ownIds[1]));
            Assert.Equal("u2", Scalar("select symbol from unit_type where id = @id", "@id", ownIds[2]));
            Assert.Equal(1L, Scalar("select count(*) from unit_type where id = @id", "@id", MetreId));
        }
    }
}
