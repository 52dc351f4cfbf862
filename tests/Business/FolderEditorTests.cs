using System.IO;
using System.Linq;
using Dravidor.Business;
using Dravidor.Cooperative.Business;
using Xunit;

namespace Dravidor.Cooperative.Tests.Business
{
    /// <summary>The file name and folder editors: folder types, path rules and the relative-folder scan.</summary>
    [Collection(DatabaseCollection.Name)]
    public class FolderEditorTests
    {
        static readonly string Root = Path.Combine(Path.GetTempPath(), "editors");
        static readonly string ProjectFolder = Path.Combine(Root, "project");
        readonly TestDatabase m_database;

        public FolderEditorTests(TestDatabase database)
        {
            m_database = database;
        }

        string InsertSiteFolder(string path)
        {
            string name = TestDatabase.Unique("Site");
            m_database.Execute("insert into site_configuration_folder (name, path) values (@name, @path)", "@name", name, "@path", path);
            return name;
        }

        [Fact]
        public void EachFolderTypeResolvesAgainstItsBaseAndChecksItsPath()
        {
            string siteName = InsertSiteFolder(Path.Combine(Root, "site"));
            FolderEditor editor = FolderEditor.NewFolderEditor(ProjectFolder, null, null);
            Assert.True(editor.IsAllowedProjectRelative && editor.IsAllowedOwnerRelative);
            Assert.False(editor.IsAllowedJobRelative || editor.IsAllowedFolderRelative);
            Assert.Equal(new[] { "Absolute", "Project relative", "Site folder relative" },
                editor.GetFolderTypeList().Cast<DisplayValueItemBase<FolderTypeAPSJF>>().Select(i => i.Display));

            editor.Folder = Path.Combine(Root, "abs");
            Assert.True(editor.IsValid && editor.IsFolderTypeAbsolute && !editor.IsFolderTypeRelative);
            Assert.Equal(Path.Combine(Root, "abs"), editor.GetFolderPathAPF());

            editor.FolderType = FolderTypeAPSJF.ProjectRelative;
            Assert.False(editor.IsValid);
            editor.Folder = Path.Combine("a", "b");
            Assert.True(editor.IsValid && editor.IsFolderTypeRelative);
            Assert.Equal(Path.Combine(ProjectFolder, "a", "b"), editor.GetFolderPathAPF());
            Assert.Equal("", editor.GetFolderPathAF());

            editor.FolderType = FolderTypeAPSJF.SiteFolderRelative;
            Assert.False(editor.IsValid);
            editor.SiteFolderName = siteName;
            Assert.True(editor.IsValid && editor.IsFolderTypeSiteFolderRelative);
            Assert.Equal(Path.Combine(Root, "site", "a", "b"), editor.GetFolderPathAF());

            editor.FolderType = FolderTypeAPSJF.JobRelative;
            Assert.False(editor.IsValid);
            editor.FolderType = FolderTypeAPSJF.Absolute;
            Assert.False(editor.IsValid);
        }
    }
}
