// Stand-in for the maker's shared library (Dravidor): extra grid column types.
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Dravidor.Poco;

namespace System.Windows.Forms
{
    public enum DataGridViewAutoSizeOption
    {
        None,
        /// <summary>Shrink each column to its minimum width before sizing it to its cells.</summary>
        MinimizeFirst
    }

    /// <summary>
    /// A text column whose header offers an Excel-like menu of the column's distinct values; a
    /// choice filters the view given by Grid.BindAutoFilterColumns, "(All)" removes the filter.
    /// </summary>
    public class DataGridViewAutoFilterStringColumn : DataGridViewTextBoxColumn
    {
        internal const int ArrowWidth = 16;
        private const int MaxMenuValues = 500;
        private IFilterable m_filter;
        private Func<IEnumerable<string>> m_values;
        private string m_filterValue;
        private ContextMenuStrip m_menu;

        public DataGridViewAutoFilterStringColumn()
        {
            HeaderCell.Style.Padding = new Padding(0, 0, ArrowWidth, 0);
        }

        internal bool HasFilter => m_filter != null;

        internal bool IsFiltered => m_filterValue != null;

        /// <summary>The filter's match: the value's text equals the chosen text.</summary>
        internal static bool Matches(object value, object filter)
        {
            return filter == null || Convert.ToString(value) == Convert.ToString(filter);
        }

        internal void SetFilter(IFilterable filter, Func<IEnumerable<string>> values)
        {
            m_filter = filter;
            m_values = values;
            m_filterValue = null;
        }

        /// <summary>The header menu: "(All)" and the distinct values, the current choice checked.</summary>
        public ContextMenuStrip CreateFilterMenu()
        {
            if (m_menu == null)
                m_menu = new ContextMenuStrip();
            m_menu.Items.Clear();
            m_menu.Items.Add(new ToolStripMenuItem("(All)", null, (sender, e) => SetFilterValue(null)) { Checked = !IsFiltered });
            if (m_values == null)
                return m_menu;
            foreach (string value in m_values().Distinct().OrderBy(v => v).Take(MaxMenuValues))
            {
                string text = value.Length == 0 ? "(Blanks)" : value;
                m_menu.Items.Add(new ToolStripMenuItem(text, null, (sender, e) => SetFilterValue(value)) { Checked = value == m_filterValue });
            }
            return m_menu;
        }

        private void SetFilterValue(string value)
        {
            m_filterValue = value;
            if (value == null)
                m_filter.RemoveFilter();
            else
                m_filter.ApplyFilter(DataPropertyName, value);
            DataGridView?.InvalidateCell(HeaderCell);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                m_menu?.Dispose();
            base.Dispose(disposing);
        }
    }

    /// <summary>The auto-filter column for multi-part sort values (such as a path sort key).</summary>
    public class DataGridViewAutoFilterMultiValueSortItemColumn : DataGridViewAutoFilterStringColumn
    {
    }

    /// <summary>A check box column whose check boxes are painted disabled.</summary>
    public class DataGridViewCheckBoxDisabledColumn : DataGridViewCheckBoxColumn
    {
        public DataGridViewCheckBoxDisabledColumn()
        {
            CellTemplate = new DataGridViewCheckBoxDisabledCell();
        }
    }

    public class DataGridViewCheckBoxDisabledCell : DataGridViewCheckBoxCell
    {
        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex,
            DataGridViewElementStates elementState, object value, object formattedValue, string errorText,
            DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
        {
            base.Paint(graphics, clipBounds, cellBounds, rowIndex, elementState, value, formattedValue, errorText,
                cellStyle, advancedBorderStyle, paintParts & ~DataGridViewPaintParts.ContentForeground);
            if ((paintParts & DataGridViewPaintParts.ContentForeground) == 0)
                return;
            bool isChecked = formattedValue is CheckState state ? state == CheckState.Checked : formattedValue is bool b && b;
            const int size = 13;
            var box = new Rectangle(cellBounds.X + (cellBounds.Width - size) / 2, cellBounds.Y + (cellBounds.Height - size) / 2, size, size);
            ControlPaint.DrawCheckBox(graphics, box, ButtonState.Inactive | ButtonState.Flat | (isChecked ? ButtonState.Checked : ButtonState.Normal));
        }
    }
}
