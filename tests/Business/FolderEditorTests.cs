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
        static readonly string JobFolder = Path.Combine(ProjectFolder, "job");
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

        [Fact]
        public void ScanPicksTheDeepestBaseThatHoldsThePath()
        {
            string siteName = InsertSiteFolder(Path.Combine(Root, "site"));
            FileNameEditor editor = FileNameEditor.NewFileNameEditor(ProjectFolder, JobFolder, null);
            editor.FolderType = FolderTypeAPSJF.JobRelative;
            Assert.Equal(("", JobFolder), (editor.GetFilePathAPF(), editor.GetFolderPath()));

            editor.SetFileNameAndTryScanForRelativeFolder(Path.Combine(JobFolder, "x", "a.txt"));
            Assert.Equal((FolderTypeAPSJF.JobRelative, Path.Combine("x", "a.txt")), (editor.FolderType, editor.FileName));
            Assert.Equal(Path.Combine(JobFolder, "x", "a.txt"), editor.GetFilePathAPF());
            Assert.Equal(Path.Combine(JobFolder, "x"), editor.GetFolderPath());

            editor.SetFileNameAndTryScanForRelativeFolder(Path.Combine(ProjectFolder, "b.txt"));
            Assert.Equal((FolderTypeAPSJF.ProjectRelative, "b.txt"), (editor.FolderType, editor.FileName));

            editor.SetFileNameAndTryScanForRelativeFolder(Path.Combine(Root, "site", "c.txt"));
            Assert.Equal((FolderTypeAPSJF.SiteFolderRelative, siteName, "c.txt"), (editor.FolderType, editor.SiteFolderName, editor.FileName));

            string elsewhere = Path.Combine(Root, "projectX", "d.txt");
            editor.SetFileNameAndTryScanForRelativeFolder(elsewhere);
            Assert.Equal((FolderTypeAPSJF.Absolute, elsewhere), (editor.FolderType, editor.FileName));
            Assert.True(editor.IsValid);
        }
    }
}
