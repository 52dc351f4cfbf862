// Stand-in for the maker's library (Dravidor.Poco): a list view that can be filtered.
using System;

namespace Dravidor.Poco
{
    /// <summary>A list view filtered on one property; FilterChanging is raised before the view changes.</summary>
    public interface IFilterable
    {
        event EventHandler FilterChanging;
        void ApplyFilter(string property, object filter);
        void RemoveFilter();
    }
}
