/*
 * Drives the main window's object list against a project seeded with SQL in the constructor, then
 * checks the database after each action through small query helpers. ShowMain answers the project
 * dialog that FormMain opens and waits until that project is loaded, so every test starts from the
 * same tree. Private handlers such as TryMoveToNewParent, DeleteTreeNode and
 * ConvertToAnotherGenericClass are invoked by reflection through Call, standing in for drag and
 * drop and menu clicks. Dialogs are answered by handlers queued before the action that opens them,
 * and forms are waited on by pumping messages.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Dravidor.Cooperative.Business;
using Dravidor.Cooperative.WindowsUI;
using Dravidor.Windows;
using Xunit;

namespace Dravidor.Cooperative.Tests
{
    /// <summary>
    /// The project's objects in the main window (CtlGenericObjectList), with New and Edit going
    /// through the program's GenericDataUI, and the conversion of objects to another class.
    /// Data: a project with the folder Structure holding B1 (a Beam: Length 4.5 m, Colour red) and
    /// C1 (a Column) at the top; the class Girder (Span, Colour) to convert to.
    /// </summary>
    public class GenericObjectListTests : UiTest
    {
        /// <summary>
        /// Ids are fresh for each test instance and the project number is unique, so tests sharing
        /// the database never see each other's rows.
        /// </summary>
        readonly Guid m_projectId = Guid.NewGuid(), m_structure = Guid.NewGuid(), m_b1 = Guid.NewGuid(), m_c1 = Guid.NewGuid();
        readonly Guid m_beam = Guid.NewGuid(), m_column = Guid.NewGuid(), m_girder = Guid.NewGuid();
        readonly Guid m_length = Guid.NewGuid(), m_colour = Guid.NewGuid(), m_span = Guid.NewGuid();
        readonly string m_number = TestDatabase.Unique("L");

        public GenericObjectListTests(TestDatabase database) : base(database)
        {
            // The program's setup must succeed before its main window can be shown.
            Assert.True(Program.SetUp());
            // Length and Span get the same data type and unit type, so Length's decimal value can
            // be mapped onto Span in the conversion test. Colour has no unit.
            Database.Execute("insert into property_type (id, name, data_type, unit_type_id) values (@l, @ln, 12, 'c0000000-0000-4000-8000-000000000001'), (@c, @cn, 1, null), (@s, @sn, 12, 'c0000000-0000-4000-8000-000000000001')",
                "@l", m_length, "@ln", TestDatabase.Unique("Length"), "@c", m_colour, "@cn", TestDatabase.Unique("Colour"), "@s", m_span, "@sn", TestDatabase.Unique("Span"));
            Database.Execute("insert into generic_class (id, name) values (@b, @bn), (@c, @cn), (@g, @gn)",
                "@b", m_beam, "@bn", TestDatabase.Unique("Beam"), "@c", m_column, "@cn", TestDatabase.Unique("Column"), "@g", m_girder, "@gn", TestDatabase.Unique("Girder"));
            // Beam holds Length then Colour, and Girder holds Span then Colour. Colour is shared,
            // which is why conversion maps it by itself.
            Database.Execute(@"insert into generic_class_property (id, generic_class_id, property_type_id, sort_order) values
                (gen_random_uuid(), @b, @l, 0), (gen_random_uuid(), @b, @c, 1), (gen_random_uuid(), @g, @s, 0), (gen_random_uuid(), @g, @c, 1)",
                "@b", m_beam, "@g", m_girder, "@l", m_length, "@c", m_colour, "@s", m_span);
            Database.Execute("insert into project (id, number, name) values (@id, @n, 'Objects')", "@id", m_projectId, "@n", m_number);
            // Structure is a top-level folder with a fixed class id. B1 sits inside it, and C1 is
            // at the top.
            Database.Execute(@"insert into generic_object (id, object_type, project_id, parent_generic_object_id, generic_class_id, name) values
                (@s, 0, @p, null, 'f0a1de20-0000-4000-8000-000000000001', 'Structure'), (@b1, 0, @p, @s, @beam, 'B1'), (@c1, 0, @p, null, @column, 'C1')",
                "@s", m_structure, "@p", m_projectId, "@b1", m_b1, "@beam", m_beam, "@c1", m_c1, "@column", m_column);
            // One value row for each Beam property: the Length row gets 4.5 in decimal_value and
            // the Colour row gets red in string_value. Each case leaves the other column null.
            Database.Execute(@"insert into generic_object_value (generic_object_id, generic_class_property_id, decimal_value, string_value)
                select @b1, id, case when property_type_id = @l then 4.5 end, case when property_type_id = @c then 'red' end from generic_class_property where generic_class_id = @beam",
                "@b1", m_b1, "@l", m_length, "@c", m_colour, "@beam", m_beam);
        }

        /// <summary>
        /// Clicks the form's accept button, whatever its text.
        /// </summary>
        static void Ok(Form form) => ((Button)form.AcceptButton).PerformClick();

        static object Call(object target, string method, params object[] args)
            => target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic, null, args.Select(a => a.GetType()).ToArray(), null).Invoke(target, args);

        /// <summary>The main window, its project chosen in the project dialog it opens.</summary>
        CtlGenericObjectList ShowMain()
        {
            // FormMain opens the project dialog while it shows, so the answer is queued first.
            AnswerDialog<FormProjectSelect>(f =>
            {
                WaitFor(() => Find<Grid>(f, "grid").Rows.Count > 0);
                Find<SearchBox>(f, "searchBox").Text = m_number;
                // OK is clicked only once the search has selected exactly this project.
                WaitFor(() => f.Selected?.Id == m_projectId);
                Ok(f);
            });
            FormMain main = Show(new FormMain());
            CtlGenericObjectList list = main.GenericObjectList;
            // Loading finishes asynchronously. The list is ready only when the project id is set,
            // the list is bound and loading has stopped.
            WaitFor(() => main.ProjectId == m_projectId && list.GenericObjectList != null && !list.IsLoading);
            return list;
        }

        /// <summary>The tree node of that name, at any depth; null when there is none.</summary>
        static TreeNode Node(CtlGenericObjectList list, string name)
        {
            // Depth first: a node's own text is tested before its children, and the first match in
            // tree order wins.
            TreeNode Search(TreeNodeCollection nodes) => nodes.Cast<TreeNode>().Select(n => n.Text == name ? n : Search(n.Nodes)).FirstOrDefault(n => n != null);
            // The search starts below the single root node, so the root itself never matches.
            return Search(Find<TreeView>(list, "tree").Nodes[0].Nodes);
        }

        static string[] Rows(CtlGenericObjectList list)
            => Find<Grid>(list, "grid").Rows.Cast<DataGridViewRow>().Select(r => ((GenericObjectInfo)r.DataBoundItem).Name).OrderBy(n => n).ToArray();

        Guid? ParentOf(string name)
            => Database.Execute("select parent_generic_object_id from generic_object where project_id = @p and name = @n", "@p", m_projectId, "@n", name) as Guid?;

        bool Exists(string name)
            => (long)Database.Execute("select count(*) from generic_object where project_id = @p and name = @n", "@p", m_projectId, "@n", name) > 0;

        [Fact]
        public void TreeBreadcrumbsSearchAutoFilterAndPreviewFollowTheSelection()
        {
            CtlGenericObjectList list = ShowMain();
            TreeView tree = Find<TreeView>(list, "tree");
            // Only top-level objects are children of the root, while the grid starts with all
            // three.
            Assert.Equal(new[] { "C1", "Structure" }, tree.Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text).OrderBy(n => n));
            Assert.Equal(new[] { "B1", "C1", "Structure" }, Rows(list));

            // Selecting a folder narrows the grid to the folder and what it holds, and adds a
            // breadcrumb after All.
            tree.SelectedNode = Node(list, "Structure");
            Pump();
            Assert.Equal(new[] { "B1", "Structure" }, Rows(list));
            Control[] crumbs = Find<Control>(list, "pnlFlow").Controls.Cast<Control>().ToArray();
            Assert.Equal("All > Structure", string.Join(" ", crumbs.Select(c => c.Text)));

            // A breadcrumb selects its node again: the root shows everything.
            Call(crumbs[0], "OnClick", EventArgs.Empty);
            Assert.Same(tree.Nodes[0], tree.SelectedNode);
            Assert.Equal(3, Rows(list).Length);

            // The search box searches the path; the class column's filter menu filters by class.
            SearchBox searchBox = Find<SearchBox>(list, "searchBox");
            // "Struc" matches B1 through its path under Structure. Structure itself is not in the
            // result.
            searchBox.Text = "Struc";
            Assert.Equal(new[] { "B1" }, Rows(list));
            searchBox.Text = string.Empty;
            var classColumn = (DataGridViewAutoFilterStringColumn)Find<Grid>(list, "grid").Columns[GenericObjectInfo.GenericClassNameProperty.Name];
            // Menu items start with the class name, which carries a unique suffix.
            classColumn.CreateFilterMenu().Items.Cast<ToolStripItem>().Single(i => i.Text.StartsWith("Column")).PerformClick();
            Assert.Equal(new[] { "C1" }, Rows(list));
            // The first menu item undoes the class filter, so B1 is back in the list for the
            // preview step.
            classColumn.CreateFilterMenu().Items[0].PerformClick();

            // The preview pane shows the current row's values with their units.
            list.bindList.Position = list.bindList.IndexOf(list.GenericObjectList.GetItem(m_b1));
            CtlGenericObjectView view = Find<CtlGenericObjectView>(list, "ctlGenericObjectView");
            // The preview fills asynchronously. The Length value shows with its unit as text.
            WaitFor(() => view.Visible && view.Controls.Find("pnlValues", false).Single().Controls.Cast<Control>().Any(c => c.Text == "4.5 metre"));
            Assert.Contains(view.Controls[0].Controls.Cast<Control>(), c => c.Text == "red");
        }

        [Fact]
        public void AddFolderCopyDragAndDeleteChangeTheDatabaseAndTheTree()
        {
            CtlGenericObjectList list = ShowMain();
            TreeView tree = Find<TreeView>(list, "tree");

            tree.SelectedNode = Node(list, "Structure");
            // The folder name dialog is answered before Add folder is clicked. The new folder goes
            // under the selected node and becomes selected.
            AnswerDialog<FormStringEdit>(f => { Find<TextBox>(f, "txtValue").Text = "Drawings"; Ok(f); });
            Find<Button>(list, "btnAddFolder").PerformClick();
            WaitFor(() => ParentOf("Drawings") == m_structure && tree.SelectedNode?.Text == "Drawings");

            tree.SelectedNode = Node(list, "B1");
            Find<Button>(list, "btnCreateNewCopyAndSave").PerformClick();
            // Copy and save selects the stored copy, so the selection moving away from B1 marks
            // the end.
            WaitFor(() => tree.SelectedNode?.Text != "B1" && !list.IsLoading);
            string copy = tree.SelectedNode.Text;
            Assert.Equal("B1 (copy)", copy);
            Assert.Equal(m_structure, ParentOf(copy));
            // Both of B1's values are copied with it.
            Assert.Equal(2L, Database.Execute("select count(*) from generic_object_value v join generic_object o on o.id = v.generic_object_id where o.name = @n and o.project_id = @p", "@n", copy, "@p", m_projectId));
            // A second copy takes the next free name.
            tree.SelectedNode = Node(list, "B1");
            Find<Button>(list, "btnCreateNewCopyAndSave").PerformClick();
            WaitFor(() => tree.SelectedNode?.Text == "B1 (copy) (2)" && !list.IsLoading);

            // A node dropped onto a folder moves there, onto the root to the top; onto its own
            // descendant it stays.
            Guid drawings = (Guid)Database.Execute("select id from generic_object where name = 'Drawings' and project_id = @p", "@p", m_projectId);
            // B1 moves from Structure into Drawings, both in the database and in the tree.
            Call(list, "TryMoveToNewParent", Node(list, "B1"), Node(list, "Drawings"));
            Assert.Equal(drawings, ParentOf("B1"));
            Assert.Same(Node(list, "Drawings"), Node(list, "B1").Parent);
            // Structure now holds Drawings and, through it, B1. Dropping it onto B1 is refused, so
            // it stays at the top.
            Call(list, "TryMoveToNewParent", Node(list, "Structure"), Node(list, "B1"));
            Assert.Null(ParentOf("Structure"));
            // Dropping onto the root moves Drawings, with B1 inside it, to the top level.
            Call(list, "TryMoveToNewParent", Node(list, "Drawings"), tree.Nodes[0]);
            Assert.Null(ParentOf("Drawings"));
            Assert.Same(tree.Nodes[0], Node(list, "Drawings").Parent);

            // Delete asks first: No keeps the node, Yes deletes it and its descendants.
            tree.SelectedNode = Node(list, "Drawings");
            // The question box is closed by setting its result, here No.
            AnswerDialog<Form>(f => f.DialogResult = DialogResult.No);
            Call(list, "DeleteTreeNode", list, EventArgs.Empty);
            // Pumped for a while so that a delete, had one started, would have reached the
            // database before the check.
            Pump(300);
            Assert.True(Exists("Drawings"));
            AnswerDialog<Form>(f => f.DialogResult = DialogResult.Yes);
            Call(list, "DeleteTreeNode", list, EventArgs.Empty);
            // Deleting Drawings also removes B1 inside it. Four objects remain: Structure, C1 and
            // the two copies.
            WaitFor(() => !Exists("B1") && !list.IsLoading && list.GenericObjectList.Count == 4);
            Assert.False(Exists("Drawings"));
            Assert.Equal(new[] { "C1", copy, "B1 (copy) (2)", "Structure" }.OrderBy(n => n), Rows(list));

            // Delete on the grid deletes its selected rows.
            Grid grid = Find<Grid>(list, "grid");
            grid.ClearSelection();
            // Only C1 is selected, so the grid's Delete removes it alone once Yes is answered.
            grid.Rows.Cast<DataGridViewRow>().Single(r => ((GenericObjectInfo)r.DataBoundItem).Name == "C1").Selected = true;
            AnswerDialog<Form>(f => f.DialogResult = DialogResult.Yes);
            Find<Button>(list, "btnDelete").PerformClick();
            WaitFor(() => list.GenericObjectList.Count == 3);
            Assert.False(Exists("C1"));
        }

        [Fact]
        public void NewAndEditOpenTheProgramsEditorsAndTheListFollowsTheirSaves()
        {
            CtlGenericObjectList list = ShowMain();
            TreeView tree = Find<TreeView>(list, "tree");

            tree.SelectedNode = Node(list, "Structure");
            // The class picker is answered by moving its binding position to Beam before OK.
            AnswerDialog<FormGenericClassSelect>(f =>
            {
                BindingSource classes = Find<Grid>(f, "grid").DataSource as BindingSource;
                classes.Position = classes.Cast<GenericClassInfo>().ToList().FindIndex(c => c.Id == m_beam);
                Ok(f);
            });
            // New creates an object of the picked class in the selected folder and opens its
            // editor.
            Find<Button>(list, "btnNew").PerformClick();
            FormGenericObjectEdit editor = null;
            WaitFor(() => (editor = Application.OpenForms.OfType<FormGenericObjectEdit>().FirstOrDefault()) != null);
            // The editor fills in the class name after loading. It starts with Beam because of the
            // unique suffix.
            WaitFor(() => Find<TextBox>(editor, "txtGenericClassName").Text.StartsWith("Beam"));
            Find<TextBox>(editor, "txtName").Text = "B2";
            Ok(editor);
            // Saving places B2 under Structure and selects it in the tree.
            WaitFor(() => ParentOf("B2") == m_structure && tree.SelectedNode?.Text == "B2");
            Assert.Contains("B2", Rows(list));

            // Edit opens the current row's editor; its saved name shows in the grid and the tree.
            tree.SelectedNode = tree.Nodes[0];
            list.bindList.Position = list.bindList.IndexOf(list.GenericObjectList.GetItem(m_b1));
            Find<Button>(list, "btnEdit").PerformClick();
            WaitFor(() => (editor = Application.OpenForms.OfType<FormGenericObjectEdit>().FirstOrDefault(f => f.Visible)) != null);
            TextBox name = Find<TextBox>(editor, "txtName");
            WaitFor(() => name.Text == "B1");
            name.Text = "B1 renamed";
            Ok(editor);
            // The new name shows in both the tree and the grid, and the object keeps its parent.
            WaitFor(() => Node(list, "B1 renamed") != null && Rows(list).Contains("B1 renamed"));
            Assert.Equal(m_structure, ParentOf("B1 renamed"));
            Assert.Empty(Errors);
        }

        [Fact]
        public void AFailedLoadShowsTheErrorAndLeavesAnEmptyList()
        {
            // The control is put on a plain form rather than FormMain, so no project dialog opens
            // and BindUIAsync is called directly.
            var list = new CtlGenericObjectList();
            Show(new Form()).Controls.Add(list);
            // The other database is used only around the load. The finally block restores the test
            // connection for later queries.
            TestDatabase.Use(TestDatabase.GetConnectionString("cooperative_missing"));
            System.Threading.Tasks.Task task;
            try
            {
                task = list.BindUIAsync(m_projectId);
                WaitFor(() => task.IsCompleted);
            }
            finally
            {
                TestDatabase.Use(Database.ConnectionString);
            }
            // The failure is reported through Errors rather than by a faulted task. The control
            // stops loading and leaves the tree empty.
            Assert.Null(task.Exception);
            Assert.NotEmpty(Errors);
            Assert.False(list.IsLoading);
            Assert.Equal(0, Find<TreeView>(list, "tree").Nodes.Count);
        }

        [Fact]
        public void ConvertMapsThePropertiesAndTheConvertedObjectSavesFromItsEditor()
        {
            // Span is marked deprecated in Girder so the map's hiding of deprecated properties can
            // be checked.
            Database.Execute("update generic_class_property set is_deprecated = true where generic_class_id = @g and property_type_id = @s", "@g", m_girder, "@s", m_span);
            CtlGenericObjectList list = ShowMain();
            Grid grid = Find<Grid>(list, "grid");
            grid.ClearSelection();
            // Only B1 is selected, so the conversion acts on it alone.
            grid.Rows.Cast<DataGridViewRow>().Single(r => ((GenericObjectInfo)r.DataBoundItem).Id == m_b1).Selected = true;

            // Girder is picked as the target class. The map dialog that follows is answered by the
            // next handler.
            AnswerDialog<FormGenericClassSelect>(f =>
            {
                BindingSource classes = Find<Grid>(f, "grid").DataSource as BindingSource;
                classes.Position = classes.Cast<GenericClassInfo>().ToList().FindIndex(c => c.Id == m_girder);
                Ok(f);
            });
            bool[] visibleWithoutDeprecated = null;
            AnswerDialog<FormGenericClassMap>(f =>
            {
                // The map shows one combo per Girder property, two here, once it is built.
                WaitFor(() => f.Controls.Find("cboMapped", true).Length == 2);
                // Hiding the deprecated properties hides Span (deprecated in Girder) alone.
                var controls = (CtlGenericClassPropertyMapDictionary)typeof(FormGenericClassMap).GetField("m_controls", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(f);
                // Visibility is read with deprecated properties hidden, then shown again before
                // mapping.
                controls.SetDeprecatedPropertiesVisibility(false);
                // Indexed by property type id: Span first, then Colour, matching the expected
                // false, true.
                visibleWithoutDeprecated = new[] { m_span, m_colour }.Select(id => controls[id].Visible).ToArray();
                controls.SetDeprecatedPropertiesVisibility(true);
                ComboBox[] maps = f.Controls.Find("cboMapped", true).Cast<ComboBox>().ToArray();
                // Colour maps onto Colour by itself; Span is mapped onto Length by hand.
                Assert.Equal(m_colour, maps.Select(c => c.SelectedValue).OfType<Guid>().Single(v => v != Guid.Empty));
                // The one unmapped combo is Span's, and it is given the Length property type.
                maps.Single(c => (Guid)c.SelectedValue == Guid.Empty).SelectedValue = m_length;
                Ok(f);
            });
            // The first item of the More menu starts the conversion of the selected object.
            Find<BtnDropDown>(list, "btnMenuMore").DropDownMenu.Items[0].PerformClick();

            FormGenericObjectEdit editor = null;
            WaitFor(() => (editor = Application.OpenForms.OfType<FormGenericObjectEdit>().FirstOrDefault(f => f.Visible)) != null);
            WaitFor(() => Find<TextBox>(editor, "txtGenericClassName").Text.StartsWith("Girder"));
            // The converted object opens in its editor under Girder and keeps its name.
            Assert.Equal("B1", Find<TextBox>(editor, "txtName").Text);
            Assert.Equal(new[] { false, true }, visibleWithoutDeprecated);
            Ok(editor);
            // The list item changes class once the save completes.
            WaitFor(() => list.GenericObjectList.GetItem(m_b1).GenericClassId == m_girder);

            Assert.Equal(m_girder, Database.Execute("select generic_class_id from generic_object where id = @id", "@id", m_b1));
            // The values of the old class's properties are gone: one each for Span and Colour.
            Assert.Equal(2L, Database.Execute("select count(*) from generic_object_value where generic_object_id = @id", "@id", m_b1));
            // Length's 4.5 now belongs to Girder's Span property, and red to its Colour property.
            Assert.Equal(4.5m, Database.Execute("select v.decimal_value from generic_object_value v join generic_class_property p on p.id = v.generic_class_property_id where v.generic_object_id = @id and p.property_type_id = @s", "@id", m_b1, "@s", m_span));
            Assert.Equal("red", Database.Execute("select v.string_value from generic_object_value v join generic_class_property p on p.id = v.generic_class_property_id where v.generic_object_id = @id and p.property_type_id = @c", "@id", m_b1, "@c", m_colour));
            Assert.Empty(Errors);
        }

        [Fact]
        public void ConvertCancelledAtTheMapChangesNothing()
        {
            CtlGenericObjectList list = ShowMain();
            Grid grid = Find<Grid>(list, "grid");
            grid.ClearSelection();
            grid.Rows.Cast<DataGridViewRow>().Single(r => ((GenericObjectInfo)r.DataBoundItem).Id == m_b1).Selected = true;

            AnswerDialog<FormGenericClassSelect>(f =>
            {
                BindingSource classes = Find<Grid>(f, "grid").DataSource as BindingSource;
                classes.Position = classes.Cast<GenericClassInfo>().ToList().FindIndex(c => c.Id == m_girder);
                Ok(f);
            });
            // Cancel on the map is queued, and the conversion is started by calling its handler
            // directly.
            AnswerDialog<FormGenericClassMap>(f => ((Button)f.CancelButton).PerformClick());
            Call(list, "ConvertToAnotherGenericClass", list, EventArgs.Empty);
            // Pumped long enough that any editor the conversion opened would be visible.
            Pump(1000);

            Assert.DoesNotContain(Application.OpenForms.OfType<FormGenericObjectEdit>(), f => f.Visible);
            // B1 still belongs to Beam.
            Assert.Equal(m_beam, Database.Execute("select generic_class_id from generic_object where id = @id", "@id", m_b1));
        }
    }
}
