// Stand-in for the maker's library (Dravidor.Business.Csla.Core): the prefix filter method.
using System;

namespace Dravidor.Business.Csla.Core
{
    public static class PrefixFilter
    {
        /// <summary>True when the value's text starts with the filter's text, ignoring case; an empty filter matches all.</summary>
        public static bool Filter(object value, object filter)
        {
            string f = filter?.ToString();
            if (string.IsNullOrEmpty(f))
                return true;
            return value != null && value.ToString().StartsWith(f, StringComparison.CurrentCultureIgnoreCase);
        }
    }
}
