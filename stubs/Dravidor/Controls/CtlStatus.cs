// Stand-in for the maker's shared library (Dravidor): a status line with a progress spinner.
using System.Drawing;
using System.Windows.Forms;

namespace Dravidor.Windows
{
    public class CtlStatus : UserControl
    {
        private readonly Label m_lblStatus = new Label();
        private readonly ProgressBar m_spinner = new ProgressBar();

        public CtlStatus()
        {
            m_spinner.Style = ProgressBarStyle.Marquee;
            m_spinner.Dock = DockStyle.Left;
            m_spinner.Width = 60;
            m_spinner.Visible = false;
            m_lblStatus.Dock = DockStyle.Fill;
            m_lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            m_lblStatus.AutoEllipsis = true;
            Controls.Add(m_lblStatus);
            Controls.Add(m_spinner);
        }

        public string Status
        {
            get { return m_lblStatus.Text; }
            set { m_lblStatus.Text = value; }
        }

        public void SetStatusAndShowProgressSpinner(string text, bool showProgressSpinner)
        {
            Status = text;
            m_spinner.Visible = showProgressSpinner;
        }

        public void ClearStatusAndHideProgressSpinner()
        {
            SetStatusAndShowProgressSpinner(string.Empty, false);
        }
    }
}
