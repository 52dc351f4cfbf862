// Stand-in for the maker's library (Dravidor.Business): how a folder path is anchored.
namespace Dravidor.Business
{
    /// <summary>A: absolute, P: project relative, S: site folder relative, J: job relative, F: folder relative.</summary>
    public enum FolderTypeAPSJF
    {
        Absolute,
        ProjectRelative,
        SiteFolderRelative,
        JobRelative,
        FolderRelative,
    }
}
