// Stand-in for the maker's library (Dravidor.Poco): a list view that can be re-sorted.
using System;

namespace Dravidor.Poco
{
    /// <summary>A sorted list view; SortChanging is raised before the order changes.</summary>
    public interface ISortable
    {
        event EventHandler SortChanging;
        void RefreshSort();
    }
}
