// Stand-in for the maker's shared library (Dravidor): BindingSource extension methods.
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Dravidor.Business;
using Dravidor.Business.Csla.Core;
using Dravidor.Poco;
using Dravidor.Windows;
using IPropertyInfo = Csla.Core.IPropertyInfo;

namespace System.Windows.Forms
{
    public static class BindingSourceExtensions
    {
        /// <summary>
        /// Binds the list to the binding source and the grid through a new sorted, filterable view
        /// (prefix filter), sorted by sortProperty, which is also the search box's default search
        /// property. The search box filters the view. Returns the view.
        /// </summary>
        public static IFilterable BindUI<T>(this BindingSource bs, IList<T> list, IPropertyInfo sortProperty, Grid grid,
            SearchBox searchBox, object reserved1 = null, object reserved2 = null, object reserved3 = null)
        {
            var view = new FilterableBindingList<T>(list) { FilterMethod = PrefixFilter.Filter };
            Bind(bs, view, grid);
            PropertyDescriptor sortDescriptor = TypeDescriptor.GetProperties(typeof(T)).Find(sortProperty.Name, false);
            IBindingList bindingList = view;
            if (sortDescriptor != null && bindingList.SupportsSorting)
                bindingList.ApplySort(sortDescriptor, ListSortDirection.Ascending);
            if (searchBox != null)
            {
                searchBox.AddSearchOptions(grid);
                searchBox.SearchProperty = sortProperty.Name;
                searchBox.Filter = view;
            }
            return view;
        }

        /// <summary>Binds the list (already a view) to the binding source and the grid; returns it as a filter.</summary>
        public static IFilterable BindUI<T>(this BindingSource bs, IList<T> list, Grid grid,
            object reserved1, object reserved2, object reserved3, object reserved4)
        {
            Bind(bs, list, grid);
            return list as IFilterable;
        }

        private static void Bind(BindingSource bs, object list, DataGridView grid)
        {
            // Mono's grid throws when the new list ends above the current row; the first row is safe.
            if (bs.Count > 0)
                bs.Position = 0;
            bs.DataSource = list;
            if (grid != null && grid.DataSource != bs)
                grid.DataSource = bs;
        }

        private static readonly Reflection.MethodInfo s_onCurrentItemChanged = typeof(BindingSource).GetMethod("OnCurrentItemChanged",
            Reflection.BindingFlags.Instance | Reflection.BindingFlags.NonPublic);

        /// <summary>
        /// .NET's BindingSource raises CurrentItemChanged when a value of its current item changes;
        /// Mono's only when the item itself changes, so the dirty indicators stay off. Under Mono, each
        /// BindingSource field of owner (a window, on load) gets that event.
        /// </summary>
        internal static void RaiseCurrentItemChangedOnItemChange(object owner)
        {
            if (Type.GetType("Mono.Runtime") == null)
                return;
            for (Type type = owner.GetType(); type != typeof(object); type = type.BaseType)
                foreach (Reflection.FieldInfo field in type.GetFields(Reflection.BindingFlags.Instance | Reflection.BindingFlags.Public
                    | Reflection.BindingFlags.NonPublic | Reflection.BindingFlags.DeclaredOnly))
                    if (field.GetValue(owner) is BindingSource bs)
                        bs.ListChanged += (sender, e) =>
                        {
                            if (e.ListChangedType == ListChangedType.ItemChanged && e.NewIndex == bs.Position)
                                s_onCurrentItemChanged.Invoke(bs, new object[] { EventArgs.Empty });
                        };
        }

        /// <summary>Ends (apply) or cancels the binding edit and detaches, CSLA style.</summary>
        public static void Unbind(this BindingSource bs, bool apply)
        {
            global::Csla.Windows.BindingSourceHelper.Unbind(bs, apply);
        }

        /// <summary>Moves to the item whose Id is id; does nothing when there is none.</summary>
        public static void SetPosition(this BindingSource bs, Guid id)
        {
            for (int i = 0; i < bs.Count; i++)
            {
                if (GetId(bs[i]) == id)
                {
                    bs.Position = i;
                    return;
                }
            }
        }

        /// <summary>Binds the items sorted by SortOrder; RefreshSort on the result re-sorts after a move.</summary>
        public static ISortable BindUISortOrderList<T>(this BindingSource bs, IList<T> items)
        {
            var view = new SortableBindingList<T>(items);
            view.ApplySort(nameof(ISortOrder.SortOrder), ListSortDirection.Ascending);
            bs.DataSource = view;
            return view;
        }

        /// <summary>Removes the items of the grid's selected rows (or the current item), after a Yes when confirm.</summary>
        public static void RemoveSelectedRows(this BindingSource bs, DataGridView grid, bool confirm)
        {
            object[] items = grid.SelectedRows.Cast<DataGridViewRow>().Select(r => r.DataBoundItem).Where(i => i != null).ToArray();
            if (items.Length == 0 && bs.Current != null)
                items = new[] { bs.Current };
            if (items.Length == 0 || (confirm && !UIHelper.ShowConfirmDeleteMessageBox(items)))
                return;
            foreach (object item in items)
                bs.Remove(item);
        }

        /// <summary>The item's Id property when it is a Guid, else Guid.Empty.</summary>
        internal static Guid GetId(object item)
        {
            return item?.GetType().GetProperty("Id")?.GetValue(item) is Guid id ? id : Guid.Empty;
        }
    }
}
