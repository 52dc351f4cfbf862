// Stand-in for the maker's library (Dravidor.Windows): asks for one line of text.
using System.Windows.Forms;

namespace Dravidor.Windows
{
    /// <summary>A one-line input with OK (enabled once the text is not blank) and Cancel.</summary>
    public class FormStringEdit : Form
    {
        private readonly TextBox m_text;

        public FormStringEdit(string caption, string value, int maxLength = 0)
        {
            SimpleDialog.Setup(this, caption, 380, 80);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            m_text = new TextBox { Name = "txtValue", Dock = DockStyle.Top, Text = value ?? "" };
            if (maxLength > 0)
                m_text.MaxLength = maxLength;
            Controls.Add(m_text);
            var ok = SimpleDialog.AddButtons(this, true, out _);
            m_text.TextChanged += (s, e) => ok.Enabled = m_text.Text.Trim().Length > 0;
            ok.Enabled = m_text.Text.Trim().Length > 0;
        }

        public string Value => m_text.Text.Trim();
    }
}
