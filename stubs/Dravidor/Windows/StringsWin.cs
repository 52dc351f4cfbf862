// Stand-in for the maker's library (Dravidor.Windows): shared UI strings.
namespace Dravidor.Windows
{
    public static class StringsWin
    {
        public static string SelectFile => "Select file";
        public static string SaveAs => "Save as";
        public static string SaveAsCaption => "Save as";
        public static string CollapseAll => "Collapse all";
        public static string ExpandAll => "Expand all";
        public static string Ok => "OK";
        public static string Cancel => "Cancel";
        public static string Error => "Error";
        public static string ConfirmDelete => "Confirm delete";
        public static string ConfirmDeleteOne => "Delete \"{0}\"?";
        public static string ConfirmDeleteMany => "Delete these {0} items?";
        public static string LoadFailed => "Could not load {0}.";
        public static string SelectConnection => "Database connection";
        public static string ConnectionString => "Connection string:";
    }
}
