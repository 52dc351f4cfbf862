// Stand-in for the maker's library (Dravidor.Windows): picks one string from a list.
using System.Windows.Forms;

namespace Dravidor.Windows
{
    /// <summary>A list of strings with OK and Cancel; the first one starts selected; double-click is OK.</summary>
    public class FormStringSelect : Form
    {
        private readonly ListBox m_list;
        private readonly Button m_cancel;

        public FormStringSelect(string[] items)
        {
            SimpleDialog.Setup(this, "", 320, 260);
            m_list = new ListBox { Name = "lstItems", Dock = DockStyle.Fill, IntegralHeight = false };
            m_list.Items.AddRange(items ?? new string[0]);
            if (m_list.Items.Count > 0)
                m_list.SelectedIndex = 0;
            m_list.DoubleClick += (s, e) =>
            {
                if (m_list.SelectedItem != null)
                    DialogResult = DialogResult.OK;
            };
            Controls.Add(m_list);
            SimpleDialog.AddButtons(this, true, out m_cancel);
        }

        /// <summary>The chosen string, null when none.</summary>
        public string Selected => m_list.SelectedItem as string;

        public void SetCancelButtonText(string text) => m_cancel.Text = text;
    }
}
