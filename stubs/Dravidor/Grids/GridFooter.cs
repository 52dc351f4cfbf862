// Stand-in for the maker's shared library (Dravidor): the count line under a grid.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Dravidor.Windows
{
    /// <summary>Shows how many rows the binding source shows out of <see cref="Total"/>, and how many are selected.</summary>
    public class GridFooter : UserControl
    {
        private readonly Label m_lblCount = new Label();
        private BindingSource m_bindingSource;
        private DataGridView m_dataGridView;
        private int m_total;

        public GridFooter()
        {
            m_lblCount.Dock = DockStyle.Fill;
            m_lblCount.TextAlign = ContentAlignment.MiddleLeft;
            m_lblCount.ForeColor = SystemColors.GrayText;
            Controls.Add(m_lblCount);
        }

        public BindingSource BindingSource
        {
            get { return m_bindingSource; }
            set
            {
                if (m_bindingSource != null)
                    m_bindingSource.ListChanged -= OnChanged;
                m_bindingSource = value;
                if (m_bindingSource != null)
                    m_bindingSource.ListChanged += OnChanged;
                UpdateCount();
            }
        }

        public DataGridView DataGridView
        {
            get { return m_dataGridView; }
            set
            {
                if (m_dataGridView != null)
                    m_dataGridView.SelectionChanged -= OnChanged;
                m_dataGridView = value;
                if (m_dataGridView != null)
                    m_dataGridView.SelectionChanged += OnChanged;
                UpdateCount();
            }
        }

        public int Total
        {
            get { return m_total; }
            set
            {
                m_total = value;
                UpdateCount();
            }
        }

        private void OnChanged(object sender, EventArgs e)
        {
            UpdateCount();
        }

        private void UpdateCount()
        {
            int count = m_bindingSource?.Count ?? 0;
            string text = count == m_total ? count + " items" : count + " of " + m_total + " items";
            int selected = m_dataGridView?.SelectedRows.Count ?? 0;
            if (selected > 1)
                text += ", " + selected + " selected";
            m_lblCount.Text = text;
        }
    }
}
