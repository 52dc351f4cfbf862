/*
 * Holds the fixed English texts that the business layer shows, each as a read-only property
 * returning a constant string.
 */
namespace Dravidor.Cooperative.Business
{
    /// <summary>The business layer's strings that the user sees.</summary>
    public static class StringsScb
    {
        public static string GenericClass => "Generic class";
        public static string GenericClasses => "Generic classes";
        public static string GenericObject => "Generic object";
        public static string NotMapped => "(not mapped)";
        public static string NoArea => "(no area)";
        public static string ReportTemplate => "Report template";
        /// <summary>
        /// UnitTypeList uses this as the caption of its Guid.Empty entry.
        /// </summary>
        public static string None => "(none)";
        public static string Unknown => "(unknown)";
        /// <summary>
        /// This is a composite format string; {0} receives the argument passed to string.Format.
        /// </summary>
        public static string CopyOf0 => "{0} (copy)";
    }
}
