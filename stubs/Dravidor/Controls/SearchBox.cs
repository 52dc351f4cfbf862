// Stand-in for the maker's shared library (Dravidor): the search box above a grid.
using System.Linq;
using System.Windows.Forms;
using Dravidor.Poco;

namespace Dravidor.Windows
{
    /// <summary>
    /// Typing filters <see cref="Filter"/> on the property of the chosen grid column (prefix match
    /// by the filter's FilterMethod); empty text removes the filter. Text is the search text.
    /// </summary>
    public class SearchBox : UserControl
    {
        private readonly TxtCue m_txtSearch = new TxtCue();
        private readonly ComboBox m_cboColumn = new ComboBox();
        private IFilterable m_filter;

        public SearchBox()
        {
            m_cboColumn.DropDownStyle = ComboBoxStyle.DropDownList;
            m_cboColumn.DisplayMember = "HeaderText";
            m_cboColumn.Dock = DockStyle.Right;
            m_cboColumn.Width = 90;
            m_cboColumn.Visible = false;
            m_cboColumn.SelectedIndexChanged += (sender, e) => ApplyFilter();
            m_txtSearch.Dock = DockStyle.Fill;
            m_txtSearch.Cue = "Search";
            m_txtSearch.TextChanged += (sender, e) => ApplyFilter();
            Controls.Add(m_txtSearch);
            Controls.Add(m_cboColumn);
        }

        public IFilterable Filter
        {
            get { return m_filter; }
            set
            {
                m_filter = value;
                ApplyFilter();
            }
        }

        public override string Text
        {
            get { return m_txtSearch.Text; }
            set { m_txtSearch.Text = value; }
        }

        /// <summary>The property searched: the DataPropertyName of the chosen column.</summary>
        internal string SearchProperty
        {
            get { return (m_cboColumn.SelectedItem as DataGridViewColumn)?.DataPropertyName; }
            set
            {
                var column = m_cboColumn.Items.Cast<DataGridViewColumn>().FirstOrDefault(c => c.DataPropertyName == value);
                if (column != null)
                    m_cboColumn.SelectedItem = column;
            }
        }

        /// <summary>Offers the grid's visible bound text columns as search options.</summary>
        public void AddSearchOptions(DataGridView grid)
        {
            string previous = SearchProperty;
            m_cboColumn.Items.Clear();
            foreach (DataGridViewColumn column in grid.Columns.Cast<DataGridViewColumn>().OrderBy(c => c.DisplayIndex))
            {
                if (column.Visible && !string.IsNullOrEmpty(column.DataPropertyName)
                    && !(column is DataGridViewImageColumn) && !(column is DataGridViewCheckBoxColumn))
                    m_cboColumn.Items.Add(column);
            }
            m_cboColumn.Visible = m_cboColumn.Items.Count > 1;
            if (m_cboColumn.Items.Count > 0)
                m_cboColumn.SelectedIndex = 0;
            SearchProperty = previous;
        }

        private void ApplyFilter()
        {
            string property = SearchProperty;
            if (m_filter == null || property == null)
                return;
            if (m_txtSearch.TextLength == 0)
                m_filter.RemoveFilter();
            else
                m_filter.ApplyFilter(property, m_txtSearch.Text);
        }
    }
}
