// Stand-in for the maker's library: general extension methods that callers expect in namespace System.
using System.Diagnostics;
using System.Linq;

namespace System
{
    public static class GuidExtensions
    {
        public static bool IsEmpty(this Guid value) => value == Guid.Empty;
        public static bool IsNotEmpty(this Guid value) => value != Guid.Empty;
    }

    public static class FlagExtensions
    {
        /// <summary>True when every bit of flag is set in value (a zero flag always is).</summary>
        public static bool IsFlagged(this long value, long flag) => (value & flag) == flag;

        public static bool IsFlagged(this Enum value, Enum flag) => value.HasFlag(flag);
    }

    public static class ExceptionExtensions
    {
        /// <summary>Writes the exception to the trace log only (no UI, never throws).</summary>
        public static void Dump(this Exception ex)
        {
            try
            {
                Trace.WriteLine(ex?.ToString());
            }
            catch
            {
            }
        }

        /// <summary>One message per line, nulls skipped.</summary>
        public static string ToStringMultilineMessages(this Exception[] list)
            => list == null ? "" : string.Join(Environment.NewLine, list.Where(e => e != null).Select(e => e.Message));
    }
}
