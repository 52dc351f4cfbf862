// Stand-in for the maker's library (Dravidor.Business.Csla): makes list views.
using System.Collections.Generic;

namespace Dravidor.Business.Csla
{
    public static class FilterFactory
    {
        /// <summary>A filterable, sortable live view over list (unsorted until ApplySort).</summary>
        public static FilterableBindingList<T> GetSortedFilter<T>(IList<T> list) => new FilterableBindingList<T>(list);
    }
}
