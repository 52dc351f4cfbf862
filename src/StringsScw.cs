/*
 * Keeps the user-facing texts as constants. LoaderExceptionsText and UpdatingDatabase0 hold a {0}
 * placeholder and need one argument through string.Format; UpdatingDatabase0 with "project" reads
 * "Updating the project database...".
 */
namespace Dravidor.Cooperative.WindowsUI
{
    /// <summary>
    /// The strings that the windows of this program show.
    /// </summary>
    internal static class StringsScw
    {
        public const string LoaderExceptionsText = "Some report interfaces could not be loaded:\r\n{0}";
        public const string AddFolderCaption = "Add folder";
        public const string Convert = "Convert";
        public const string UpdatingDatabase0 = "Updating the {0} database...";
        public const string CancellingPleaseWaitCaption = "Cancelling, please wait...";
        public const string SelectProjectGenericObjectsCaption = "Select project objects";
        public const string CreatingReport = "Creating report";
    }
}
