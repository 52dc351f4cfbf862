// Stand-in for the maker's library (Dravidor.Business): a sorted live view over a list.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Dravidor.Poco;

namespace Dravidor.Business
{
    /// <summary>
    /// A sorted view over a source list. The source keeps its own order; adds and removes made
    /// through the view go to the source, and changes of an IBindingList source show in the view
    /// (an edited item stays where it is until the next sort or rebuild).
    /// </summary>
    public class SortableBindingList<T> : BindingList<T>, ISortable
    {
        private static readonly Comparer<object> s_comparer = Comparer<object>.Create(CompareValues);
        private readonly IList<T> m_source;
        private PropertyDescriptor m_sortProperty;
        private ListSortDirection m_sortDirection;
        private bool m_passing;

        public event EventHandler SortChanging;

        public SortableBindingList(IList<T> source)
        {
            m_source = source ?? throw new ArgumentNullException(nameof(source));
            if (source is IBindingList b)
            {
                AllowNew = b.AllowNew;
                AllowEdit = b.AllowEdit;
                AllowRemove = b.AllowRemove;
                b.ListChanged += OnSourceListChanged;
            }
            if (source is ISortable s)
                s.SortChanging += (sender, e) => OnSortChanging();
            Fill();
        }

        /// <summary>Sorts the view by the named property of T.</summary>
        public void ApplySort(string property, ListSortDirection direction)
        {
            var p = FindProperty(property)
                ?? throw new ArgumentException("No property " + property + " on " + typeof(T).Name, nameof(property));
            ApplySortCore(p, direction);
        }

        /// <summary>Sorts again, after the sort keys of items changed.</summary>
        public void RefreshSort()
        {
            if (m_source is ISortable s && m_source is IBindingList)
                s.RefreshSort(); // raises SortChanging (forwarded) and a Reset that rebuilds this view
            else
            {
                OnSortChanging();
                Rebuild();
            }
        }

        protected void OnSortChanging() => SortChanging?.Invoke(this, EventArgs.Empty);

        /// <summary>False leaves the item out of the view.</summary>
        protected virtual bool Include(T item) => true;

        protected PropertyDescriptor FindProperty(string name)
        {
            if (string.IsNullOrEmpty(name))
                return null;
            return TypeDescriptor.GetProperties(typeof(T)).Find(name, true)
                ?? (Count > 0 ? TypeDescriptor.GetProperties(this[0]).Find(name, true) : null);
        }

        /// <summary>Rebuilds the view from the source and tells the bindings.</summary>
        protected void Rebuild()
        {
            Fill();
            OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, -1));
        }

        private void Fill()
        {
            IEnumerable<T> items = m_source;
            var p = m_sortProperty;
            if (p != null)
                items = m_sortDirection == ListSortDirection.Ascending
                    ? items.OrderBy(x => p.GetValue(x), s_comparer)
                    : items.OrderByDescending(x => p.GetValue(x), s_comparer);
            var view = items.Where(Include).ToList();
            var list = (List<T>)Items;
            list.Clear();
            list.AddRange(view);
        }

        private static int CompareValues(object a, object b)
        {
            if (a == null || a is DBNull)
                return b == null || b is DBNull ? 0 : -1;
            if (b == null || b is DBNull)
                return 1;
            if (a is string sa && b is string sb)
                return string.Compare(sa, sb, StringComparison.CurrentCultureIgnoreCase);
            if (a is IComparable c && a.GetType() == b.GetType())
                return c.CompareTo(b);
            return string.Compare(a.ToString(), b.ToString(), StringComparison.CurrentCultureIgnoreCase);
        }

        private void OnSourceListChanged(object sender, ListChangedEventArgs e)
        {
            if (m_passing)
                return;
            if (e.ListChangedType == ListChangedType.ItemChanged)
            {
                if (e.NewIndex < 0 || e.NewIndex >= m_source.Count)
                    return;
                int i = IndexOf(m_source[e.NewIndex]);
                if (i >= 0)
                    OnListChanged(new ListChangedEventArgs(ListChangedType.ItemChanged, i, e.PropertyDescriptor));
                return;
            }
            Rebuild();
        }

        private void Pass(Action action)
        {
            m_passing = true;
            try
            {
                action();
            }
            finally
            {
                m_passing = false;
            }
        }

        #region Sorting and searching (IBindingList)

        protected override bool SupportsSortingCore => true;
        protected override bool SupportsSearchingCore => true;
        protected override bool IsSortedCore => m_sortProperty != null;
        protected override PropertyDescriptor SortPropertyCore => m_sortProperty;
        protected override ListSortDirection SortDirectionCore => m_sortDirection;

        protected override void ApplySortCore(PropertyDescriptor prop, ListSortDirection direction)
        {
            OnSortChanging();
            m_sortProperty = prop;
            m_sortDirection = direction;
            Rebuild();
        }

        protected override void RemoveSortCore()
        {
            if (m_sortProperty == null)
                return;
            OnSortChanging();
            m_sortProperty = null;
            Rebuild();
        }

        protected override int FindCore(PropertyDescriptor prop, object key)
        {
            for (int i = 0; i < Count; i++)
                if (Equals(prop.GetValue(this[i]), key))
                    return i;
            return -1;
        }

        #endregion

        #region Changes made through the view go to the source

        protected override object AddNewCore()
        {
            if (!(m_source is IBindingList b))
                return base.AddNewCore();
            object item = null;
            Pass(() => item = b.AddNew());
            Items.Add((T)item);
            OnListChanged(new ListChangedEventArgs(ListChangedType.ItemAdded, Count - 1));
            return item;
        }

        protected override void InsertItem(int index, T item)
        {
            Pass(() => m_source.Add(item));
            Items.Insert(index, item);
            OnListChanged(new ListChangedEventArgs(ListChangedType.ItemAdded, index));
        }

        protected override void RemoveItem(int index)
        {
            T item = this[index];
            Pass(() => m_source.Remove(item));
            Items.RemoveAt(index);
            OnListChanged(new ListChangedEventArgs(ListChangedType.ItemDeleted, index));
        }

        protected override void SetItem(int index, T item)
        {
            T old = this[index];
            Pass(() => m_source[m_source.IndexOf(old)] = item);
            Items[index] = item;
            OnListChanged(new ListChangedEventArgs(ListChangedType.ItemChanged, index));
        }

        protected override void ClearItems()
        {
            Pass(() =>
            {
                foreach (T item in Items)
                    m_source.Remove(item);
            });
            Items.Clear();
            OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, -1));
        }

        #endregion
    }
}
