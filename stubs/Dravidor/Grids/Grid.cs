// Stand-in for the maker's shared library (Dravidor): the framework's data grid.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Dravidor.Business;
using IPropertyInfo = Csla.Core.IPropertyInfo;

namespace Dravidor.Windows
{
    /// <summary>
    /// A read-only, full-row-select grid with column builders for CSLA properties (header = friendly
    /// name, DataPropertyName = name), auto-filter headers and selection helpers. Saved layouts are
    /// not kept: every layout is a fresh one.
    /// </summary>
    public class Grid : DataGridView
    {
        private const int ColumnMargin = 8;
        private bool m_isLoading;
        private BindingSource m_bindingSource;

        public Grid()
        {
            AllowUserToAddRows = false;
            AllowUserToDeleteRows = false;
            AllowUserToResizeRows = false;
            MultiSelect = false;
            ReadOnly = true;
            RowHeadersVisible = false;
            SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            BackgroundColor = SystemColors.Window;
        }

        /// <summary>True shows "Loading..." over the grid.</summary>
        public bool IsLoading
        {
            get { return m_isLoading; }
            set
            {
                m_isLoading = value;
                Invalidate();
            }
        }

        public bool DoNotLoadSettings { get; set; }

        /// <summary>True leaves the Enter key to the form (the current row does not move).</summary>
        public bool SuppressEnterKey { get; set; }

        public void BeginInit()
        {
            ((ISupportInitialize)this).BeginInit();
        }

        public void EndInit()
        {
            ((ISupportInitialize)this).EndInit();
        }

        #region Columns

        private TColumn AddColumn<TColumn>(TColumn column, IPropertyInfo property, bool readOnly) where TColumn : DataGridViewColumn
        {
            column.Name = property.Name;
            column.DataPropertyName = property.Name;
            column.HeaderText = property.FriendlyName;
            column.ReadOnly = readOnly;
            Columns.Add(column);
            return column;
        }

        public DataGridViewTextBoxColumn AddTextBoxColumn(IPropertyInfo property, bool readOnly = true)
        {
            return AddColumn(new DataGridViewTextBoxColumn(), property, readOnly);
        }

        public DataGridViewImageColumn AddImageColumn(string headerText, string toolTipText, string name)
        {
            var column = new DataGridViewImageColumn { HeaderText = headerText, ToolTipText = toolTipText, Name = name, ReadOnly = true, Width = 24 };
            column.DefaultCellStyle.NullValue = null;
            Columns.Add(column);
            return column;
        }

        public DataGridViewAutoFilterMultiValueSortItemColumn AddAutoFilterMultiValueSortItemColumn(IPropertyInfo property, bool readOnly)
        {
            return AddColumn(new DataGridViewAutoFilterMultiValueSortItemColumn(), property, readOnly);
        }

        public DataGridViewAutoFilterStringColumn AddAutoFilterStringColumn(IPropertyInfo property)
        {
            return AddColumn(new DataGridViewAutoFilterStringColumn(), property, true);
        }

        /// <summary>An empty last column that fills the rest of the width.</summary>
        public DataGridViewColumn AddBlankFillColumn()
        {
            var column = new DataGridViewTextBoxColumn
            {
                Name = "colBlankFill",
                HeaderText = string.Empty,
                ReadOnly = true,
                SortMode = DataGridViewColumnSortMode.NotSortable,
                AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill
            };
            Columns.Add(column);
            return column;
        }

        public DataGridViewColumn AddDateTimeColumn(IPropertyInfo property, bool readOnly, string format)
        {
            DataGridViewTextBoxColumn column = AddColumn(new DataGridViewTextBoxColumn(), property, readOnly);
            column.DefaultCellStyle.Format = format;
            return column;
        }

        public DataGridViewColumn AddCheckBoxColumn(IPropertyInfo property, bool readOnly, bool threeState)
        {
            return AddColumn(new DataGridViewCheckBoxColumn { ThreeState = threeState }, property, readOnly);
        }

        public DataGridViewColumn AddComboBoxColumn(IPropertyInfo property, object dataSource, IPropertyInfo valueMember, IPropertyInfo displayMember, bool readOnly)
        {
            var column = new DataGridViewComboBoxColumn
            {
                DataSource = dataSource,
                ValueMember = valueMember.Name,
                DisplayMember = displayMember.Name,
                DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing
            };
            return AddColumn(column, property, readOnly);
        }

        public void DisableColumnSorting()
        {
            foreach (DataGridViewColumn column in Columns)
                column.SortMode = DataGridViewColumnSortMode.NotSortable;
        }

        /// <summary>No saved layout is ever loaded, so the columns are always sized to their cells.</summary>
        public void SetAutoSizeModeNotSetAndWidthPlusMarginIfNoSettingsLoaded()
        {
            AutoSizeColumns(false);
        }

        public void SetAutoSizeModeNotSetAndWidthPlusMarginAllCells(DataGridViewAutoSizeOption option)
        {
            AutoSizeColumns(option == DataGridViewAutoSizeOption.MinimizeFirst);
        }

        /// <summary>Sizes each visible, non-fill column to its cells, then leaves it user-sizable with a margin.</summary>
        private void AutoSizeColumns(bool minimizeFirst)
        {
            foreach (DataGridViewColumn column in Columns)
            {
                if (!column.Visible || column.InheritedAutoSizeMode == DataGridViewAutoSizeColumnMode.Fill)
                    continue;
                if (minimizeFirst)
                    column.Width = column.MinimumWidth;
                AutoResizeColumn(column.Index, DataGridViewAutoSizeColumnMode.AllCells);
                column.AutoSizeMode = DataGridViewAutoSizeColumnMode.NotSet;
                column.Width += ColumnMargin;
            }
        }

        /// <summary>
        /// Wraps the list in one filter view per auto-filter column found for the given properties
        /// (each column's header menu filters its own view) and returns the outer view.
        /// </summary>
        public FilterableBindingList<T> BindAutoFilterColumns<T>(IList<T> list, params IPropertyInfo[] properties)
        {
            IList<T> view = list;
            PropertyDescriptorCollection descriptors = TypeDescriptor.GetProperties(typeof(T));
            foreach (IPropertyInfo property in properties)
            {
                var column = Columns.OfType<DataGridViewAutoFilterStringColumn>().FirstOrDefault(c => c.DataPropertyName == property.Name);
                PropertyDescriptor descriptor = descriptors.Find(property.Name, false);
                if (column == null || descriptor == null)
                    continue;
                var layer = new FilterableBindingList<T>(view);
                layer.FilterMethod = DataGridViewAutoFilterStringColumn.Matches;
                column.SetFilter(layer, () => list.Select(item => Convert.ToString(descriptor.GetValue(item))));
                view = layer;
            }
            return view as FilterableBindingList<T> ?? new FilterableBindingList<T>(view);
        }

        #endregion

        #region Selection and menus

        /// <summary>The bound items of the selected rows in row order; includeCurrentRow adds the current row when none is selected.</summary>
        public T[] GetSelectedDataBoundItems<T>(bool includeCurrentRow = false)
        {
            List<DataGridViewRow> rows = SelectedRows.Cast<DataGridViewRow>().ToList();
            if (rows.Count == 0 && includeCurrentRow && CurrentRow != null)
                rows.Add(CurrentRow);
            return rows.OrderBy(r => r.Index).Select(r => r.DataBoundItem).OfType<T>().ToArray();
        }

        /// <summary>The Id (Guid) property values of the selected items.</summary>
        public IEnumerable<Guid> GetSelectedIds()
        {
            return GetSelectedDataBoundItems<object>(true).Select(BindingSourceExtensions.GetId).Where(id => id != Guid.Empty).ToArray();
        }

        /// <summary>A context menu with one item per button (image and tool tip text), running the same handlers.</summary>
        public ContextMenuStrip SetUpContextMenu(ToolTip toolTip, Button button1, EventHandler handler1,
            Button button2 = null, EventHandler handler2 = null, Button button3 = null, EventHandler handler3 = null,
            Button button4 = null, EventHandler handler4 = null)
        {
            var menu = new ContextMenuStrip();
            Button[] buttons = { button1, button2, button3, button4 };
            EventHandler[] handlers = { handler1, handler2, handler3, handler4 };
            for (int i = 0; i < buttons.Length; i++)
            {
                if (buttons[i] != null)
                    menu.Items.Add(buttons[i], toolTip, handlers[i]);
            }
            ContextMenuStrip = menu;
            return menu;
        }

        /// <summary>Called by the form and control bases' SetGrid: gives a grid without a menu a default one.</summary>
        internal void SetUpDefaultContextMenu()
        {
            if (ContextMenuStrip != null)
                return;
            var menu = new ContextMenuStrip();
            menu.Items.Add("Auto-size columns", null, (sender, e) => AutoSizeColumns(true));
            ContextMenuStrip = menu;
        }

        #endregion

        #region Overrides

        protected override bool ProcessDialogKey(Keys keyData)
        {
            if (SuppressEnterKey && (keyData & Keys.KeyCode) == Keys.Enter)
                return true;
            return base.ProcessDialogKey(keyData);
        }

        protected override bool ProcessDataGridViewKey(KeyEventArgs e)
        {
            if (SuppressEnterKey && e.KeyCode == Keys.Enter)
                return true;
            return base.ProcessDataGridViewKey(e);
        }

        /// <summary>Bad cell values are refused without the default error dialog.</summary>
        protected override void OnDataError(bool displayErrorDialogIfNoHandler, DataGridViewDataErrorEventArgs e)
        {
            base.OnDataError(false, e);
        }

        /// <summary>A right click on an auto-filter header, or a click on its arrow, opens the filter menu.</summary>
        protected override void OnColumnHeaderMouseClick(DataGridViewCellMouseEventArgs e)
        {
            var column = e.ColumnIndex >= 0 ? Columns[e.ColumnIndex] as DataGridViewAutoFilterStringColumn : null;
            if (column != null && column.HasFilter)
            {
                Rectangle header = GetCellDisplayRectangle(e.ColumnIndex, -1, false);
                bool onArrow = e.Button == MouseButtons.Left && e.X >= header.Width - DataGridViewAutoFilterStringColumn.ArrowWidth;
                if (e.Button == MouseButtons.Right || onArrow)
                {
                    column.CreateFilterMenu().Show(this, new Point(header.Left, header.Bottom));
                    return;
                }
            }
            base.OnColumnHeaderMouseClick(e);
        }

        protected override void OnCellPainting(DataGridViewCellPaintingEventArgs e)
        {
            base.OnCellPainting(e);
            var column = e.RowIndex == -1 && e.ColumnIndex >= 0 ? Columns[e.ColumnIndex] as DataGridViewAutoFilterStringColumn : null;
            if (e.Handled || column == null || !column.HasFilter)
                return;
            e.Paint(e.ClipBounds, DataGridViewPaintParts.All);
            Rectangle r = e.CellBounds;
            int x = r.Right - DataGridViewAutoFilterStringColumn.ArrowWidth + 4, y = r.Top + r.Height / 2 - 2;
            using (var brush = new SolidBrush(column.IsFiltered ? SystemColors.Highlight : SystemColors.ControlDarkDark))
                e.Graphics.FillPolygon(brush, new[] { new Point(x, y), new Point(x + 8, y), new Point(x + 4, y + 4) });
            e.Handled = true;
        }

        /// <summary>
        /// Mono's grid maps its columns to the item properties only when its own DataSource is set,
        /// so a BindingSource that later gets another list (typeof(X) in the designer, the real list
        /// on load) would leave every cell empty: the grid is bound to it afresh.
        /// </summary>
        protected override void OnDataSourceChanged(EventArgs e)
        {
            if (m_bindingSource != null)
                m_bindingSource.DataSourceChanged -= OnBindingSourceDataSourceChanged;
            m_bindingSource = DataSource as BindingSource;
            if (m_bindingSource != null)
                m_bindingSource.DataSourceChanged += OnBindingSourceDataSourceChanged;
            base.OnDataSourceChanged(e);
        }

        private void OnBindingSourceDataSourceChanged(object sender, EventArgs e)
        {
            BindingSource bindingSource = m_bindingSource;
            DataSource = null;
            DataSource = bindingSource;
        }

        /// <summary>Mono shows the value of a combo box cell itself: show its item's DisplayMember instead.</summary>
        protected override void OnCellFormatting(DataGridViewCellFormattingEventArgs e)
        {
            base.OnCellFormatting(e);
            var column = e.ColumnIndex >= 0 ? Columns[e.ColumnIndex] as DataGridViewComboBoxColumn : null;
            if (e.FormattingApplied || column == null || e.Value == null || string.IsNullOrEmpty(column.ValueMember) || string.IsNullOrEmpty(column.DisplayMember))
                return;
            var items = column.DataSource != null ? ListBindingHelper.GetList(column.DataSource) as System.Collections.IEnumerable : column.Items;
            foreach (object item in items ?? new object[0])
            {
                PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(item);
                if (Equals(properties[column.ValueMember]?.GetValue(item), e.Value))
                {
                    e.Value = Convert.ToString(properties[column.DisplayMember]?.GetValue(item));
                    e.FormattingApplied = true;
                    return;
                }
            }
        }

        /// <summary>
        /// Mono raises a row's selection change before SelectedRows holds it, and with the row's whole
        /// state as StateChanged: the change is raised as Selected once SelectedRows holds it.
        /// </summary>
        protected override void OnRowStateChanged(int rowIndex, DataGridViewRowStateChangedEventArgs e)
        {
            if (!IsHandleCreated || e.Row.Index < 0 || SelectedRows.Contains(e.Row) == e.Row.Selected)
            {
                base.OnRowStateChanged(rowIndex, e);
                return;
            }
            var selectionChanged = new DataGridViewRowStateChangedEventArgs(e.Row, DataGridViewElementStates.Selected);
            BeginInvoke((Action)(() => base.OnRowStateChanged(rowIndex, selectionChanged)));
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (m_isLoading)
                TextRenderer.DrawText(e.Graphics, "Loading...", Font, ClientRectangle, SystemColors.GrayText,
                    TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
        }

        #endregion
    }
}
