// Stand-in for the maker's library (Dravidor.Business): a filtered (and sortable) live view over a list.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Dravidor.Poco;

namespace Dravidor.Business
{
    /// <summary>
    /// A filtered view over a source list (often a SortableBindingList, whose order it follows).
    /// The filter compares one property's value with a filter value through FilterMethod; the
    /// default matches when the value's text contains the filter's text, ignoring case; a null or
    /// empty filter matches everything. FilterChanging and SortChanging come before the view changes.
    /// </summary>
    public class FilterableBindingList<T> : SortableBindingList<T>, IFilterable
    {
        private PropertyDescriptor m_filterProperty;
        private object m_filter;

        public event EventHandler FilterChanging;

        /// <summary>Decides whether a value (of the filter property) matches the filter: (value, filter) => bool.</summary>
        public Func<object, object, bool> FilterMethod { get; set; }

        public FilterableBindingList(IList<T> source) : base(source)
        {
            if (source is IFilterable f)
                f.FilterChanging += (sender, e) => OnFilterChanging();
        }

        /// <summary>Shows only the items whose property matches filter (an unknown or empty property
        /// compares the item itself).</summary>
        public void ApplyFilter(string property, object filter)
        {
            OnFilterChanging();
            m_filterProperty = FindProperty(property);
            m_filter = filter;
            Rebuild();
        }

        public void RemoveFilter()
        {
            OnFilterChanging();
            m_filterProperty = null;
            m_filter = null;
            Rebuild();
        }

        protected void OnFilterChanging() => FilterChanging?.Invoke(this, EventArgs.Empty);

        protected override bool Include(T item)
        {
            if (m_filter == null)
                return true;
            object value = m_filterProperty != null ? m_filterProperty.GetValue(item) : item;
            return (FilterMethod ?? Contains)(value, m_filter);
        }

        private static bool Contains(object value, object filter)
        {
            string f = filter.ToString();
            return f.Length == 0
                || (value != null && value.ToString().IndexOf(f, StringComparison.CurrentCultureIgnoreCase) >= 0);
        }
    }
}
