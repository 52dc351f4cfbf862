/*
 * Holds a report template's column list and its single field objects, built by merging stored rows
 * with the report type's field definitions. The fields are child objects loaded as old;
 * ReportTemplate.Write stores all of them each time. Reordering never moves items within the list.
 * MoveUp, MoveDown and MoveSelectedItemsToTop change only the SortOrder numbers, which the grid
 * sorts by.
 */
using System.Collections.Generic;
using System.Linq;
using Csla;
using Csla.Data;
using Dravidor.Business;

namespace Dravidor.Cooperative.Business
{
    /// <summary>
    /// The fields of a report template. The list keeps the type's fields (none are added or
    /// removed by the user); SortOrder is the 0-based row position the grid sorts by.
    /// </summary>
    public class ReportTemplateFields : BusinessBindingListBase<ReportTemplateFields, ReportTemplateField>
    {
        ReportTemplateFields()
        {
            // The list is a child of the template and is saved only through the template's Write.
            // AllowNew and AllowRemove stop a bound grid from adding or deleting rows.
            MarkAsChild();
            AllowNew = false;
            AllowRemove = false;
        }

        /// <summary>Stored fields keep their order; fields the type no longer has are dropped; the
        /// type's other fields follow (hidden when the template was stored).</summary>
        internal static ReportTemplateFields Merge(ReportTemplateType type, IEnumerable<ReportTemplateField> stored)
        {
            var list = new ReportTemplateFields();
            ReportFieldDefinition[] definitions = type.GetFieldDefinitions();
            var names = new HashSet<string>(definitions.Select(d => d.Name));
            // With definitions A, B, C, D and stored fields C (order 0), A (order 1) and X (order
            // 2), X is dropped and C, A are kept in that order. B and D are then appended hidden,
            // and the loop renumbers them as C0, A1, B2, D3, closing any gaps.
            List<ReportTemplateField> kept = stored.Where(f => names.Contains(f.Name)).OrderBy(f => f.SortOrder).ToList();
            // This test looks at all stored fields, including dropped ones. Only when nothing was
            // stored, as for a new template, does each definition's own IsVisible apply.
            bool isStored = stored.Any();
            var keptNames = new HashSet<string>(kept.Select(f => f.Name));
            foreach (ReportTemplateField field in kept.Concat(definitions.Where(d => !keptNames.Contains(d.Name))
                .Select(d => ReportTemplateField.NewField(d, d.IsVisible && !isStored))))
            {
                // LoadSortOrder sets the position without marking the field dirty, which keeps the
                // numbers at 0 to n-1 with no duplicates.
                field.LoadSortOrder(list.Count);
                list.Add(field);
            }
            return list;
        }

        internal ReportTemplateFields Copy()
        {
            var list = new ReportTemplateFields();
            foreach (ReportTemplateField field in this)
                list.Add(field.Copy());
            return list;
        }

        /// <summary>Swaps the field with the one above it.</summary>
        public void MoveUp(ReportTemplateField field)
        {
            // The method relies on the SortOrder numbers being consecutive and unique, as Merge
            // makes them. For the first field no neighbour is found, and nothing happens.
            Swap(field, this.FirstOrDefault(f => f.SortOrder == field.SortOrder - 1));
        }

        public void MoveDown(ReportTemplateField field)
        {
            Swap(field, this.FirstOrDefault(f => f.SortOrder == field.SortOrder + 1));
        }

        /// <summary>Puts the visible (selected) fields first, each group keeping its order.</summary>
        public void MoveSelectedItemsToTop()
        {
            int i = 0;
            // ToList finishes the sort before any number changes. For example, A0 hidden, B1
            // visible, C2 hidden, D3 visible becomes B0, D1, A2, C3.
            foreach (ReportTemplateField field in this.OrderBy(f => f.IsVisible ? 0 : 1).ThenBy(f => f.SortOrder).ToList())
                field.SortOrder = i++;
        }

        void Swap(ReportTemplateField field, ReportTemplateField neighbour)
        {
            // At the top or bottom there is no neighbour, so nothing is swapped.
            if (neighbour == null)
                return;
            int order = field.SortOrder;
            field.SortOrder = neighbour.SortOrder;
            neighbour.SortOrder = order;
        }
    }

    /// <summary>One column of a report: the type's field name and the template's header, visibility,
    /// alignment and position.</summary>
    public class ReportTemplateField : BusinessBase<ReportTemplateField>, ISortOrder
    {
        public static readonly PropertyInfo<string> NameProperty = RegisterProperty<string>(nameof(Name));
        public static readonly PropertyInfo<string> HeaderProperty = RegisterProperty<string>(nameof(Header));
        public static readonly PropertyInfo<bool> IsVisibleProperty = RegisterProperty<bool>(nameof(IsVisible));
        public static readonly PropertyInfo<AlignmentHorizontal> AlignmentHorizontalProperty = RegisterProperty<AlignmentHorizontal>(nameof(AlignmentHorizontal), "Horizontal alignment");
        public static readonly PropertyInfo<int> SortOrderProperty = RegisterProperty<int>(nameof(SortOrder));

        ReportTemplateField()
        {
        }

        public string Name => GetProperty(NameProperty);

        public string Header
        {
            get => GetProperty(HeaderProperty);
            set => SetProperty(HeaderProperty, value);
        }

        public bool IsVisible
        {
            get => GetProperty(IsVisibleProperty);
            set => SetProperty(IsVisibleProperty, value);
        }

        public AlignmentHorizontal AlignmentHorizontal
        {
            get => GetProperty(AlignmentHorizontalProperty);
            set => SetProperty(AlignmentHorizontalProperty, value);
        }

        /// <summary>
        /// This value is computed; OnPropertyChanged raises its change whenever AlignmentHorizontal
        /// changes, so bound views refresh it.
        /// </summary>
        public string AlignmentHorizontalDisplay => AlignmentHorizontal.GetDisplay();

        public int SortOrder
        {
            get => GetProperty(SortOrderProperty);
            // The setter is internal, so only the list's move methods change the order.
            // SetProperty marks the field dirty.
            internal set => SetProperty(SortOrderProperty, value);
        }

        public override string ToString() => Name;

        protected override void AddBusinessRules()
        {
            BusinessRules.AddMaxLength(HeaderProperty, 50);
        }

        protected override void OnPropertyChanged(string name)
        {
            base.OnPropertyChanged(name);
            if (name == nameof(AlignmentHorizontal))
                base.OnPropertyChanged(nameof(AlignmentHorizontalDisplay));
        }

        internal void LoadSortOrder(int sortOrder) => LoadProperty(SortOrderProperty, sortOrder);

        internal static ReportTemplateField NewField(ReportFieldDefinition definition, bool isVisible)
        {
            // The header starts as the definition's name. Sort order 0 is a placeholder that Merge
            // overwrites.
            return Create(definition.Name, definition.Name, isVisible, definition.Alignment, 0);
        }

        internal static ReportTemplateField GetField(SafeDataReader dr)
        {
            return Create(dr.GetString("name"), dr.GetString("header"), dr.GetBoolean("is_visible"),
                (AlignmentHorizontal)dr.GetInt32("alignment_horizontal"), dr.GetInt32("sort_order"));
        }

        internal ReportTemplateField Copy() => Create(Name, Header, IsVisible, AlignmentHorizontal, SortOrder);

        static ReportTemplateField Create(string name, string header, bool isVisible, AlignmentHorizontal alignment, int sortOrder)
        {
            var field = new ReportTemplateField();
            field.LoadProperty(NameProperty, name);
            field.LoadProperty(HeaderProperty, header);
            field.LoadProperty(IsVisibleProperty, isVisible);
            field.LoadProperty(AlignmentHorizontalProperty, alignment);
            field.LoadProperty(SortOrderProperty, sortOrder);
            field.MarkAsChild();
            // The field is marked old because it is never inserted on its own; the template's
            // Write re-inserts every field row.
            field.MarkOld();
            return field;
        }
    }
}
