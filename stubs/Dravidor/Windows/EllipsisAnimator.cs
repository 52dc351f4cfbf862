// Stand-in for the maker's library (Dravidor.Windows): animated dots in a control's text while busy.
using System;
using System.Windows.Forms;

namespace Dravidor.Windows
{
    /// <summary>Appends "." / ".." / "..." to the owner's Text until disposed, then restores it. The owner may be null.</summary>
    public sealed class EllipsisAnimator : IDisposable
    {
        private readonly Control m_owner;
        private readonly string m_text;
        private readonly Timer m_timer;
        private int m_dots;

        public EllipsisAnimator(Control owner)
        {
            if (owner == null || owner.IsDisposed)
                return;
            m_owner = owner;
            m_text = owner.Text;
            m_timer = new Timer { Interval = 400 };
            m_timer.Tick += (s, e) =>
            {
                if (m_owner.IsDisposed)
                    return;
                m_dots = m_dots % 3 + 1;
                m_owner.Text = m_text + new string('.', m_dots);
            };
            m_timer.Start();
        }

        public void Dispose()
        {
            if (m_timer == null)
                return;
            m_timer.Dispose();
            if (!m_owner.IsDisposed)
                m_owner.Text = m_text;
        }
    }
}
