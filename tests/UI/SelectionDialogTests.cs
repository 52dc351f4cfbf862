using System;
using System.Windows.Forms;
using Dravidor.Cooperative.WindowsUI;
using Dravidor.Windows;
using Xunit;

namespace Dravidor.Cooperative.Tests
{
    public class SelectionDialogTests : UiTest
    {
        public SelectionDialogTests(TestDatabase database) : base(database) { }

        [Fact]
        public void ProjectSelectSearchesAndConfirmsTheCurrentProject()
        {
            Guid second = Guid.NewGuid();
            Database.Execute("INSERT INTO project (id, number, name, internal_name, folder_path) VALUES (@a, 'S-001', 'Alpha', 'a', ''), (@b, 'S-002', 'Beta', 'b', '')",
                "@a", Guid.NewGuid(), "@b", second);

            FormProjectSelect form = Show(new FormProjectSelect());
            Grid grid = Find<Grid>(form, "grid");
            WaitFor(() => grid.Rows.Count >= 2);

            Find<SearchBox>(form, "searchBox").Text = "S-002";
            WaitFor(() => grid.Rows.Count == 1);
            Assert.Equal(second, form.Selected.Id);
        }
    }
}
