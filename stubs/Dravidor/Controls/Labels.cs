// Stand-in for the maker's shared library (Dravidor): label controls.
using System.Drawing;

namespace System.Windows.Forms
{
    /// <summary>The standard label of the framework.</summary>
    public class LblLabel : Label
    {
    }

    /// <summary>A medium heading (12 pt).</summary>
    public class LblHeadingMed : LblLabel
    {
        public LblHeadingMed()
        {
            Font = new Font(SystemFonts.DefaultFont.FontFamily, 12F);
        }
    }

    /// <summary>A small heading (bold 9 pt).</summary>
    public class LblHeadingSml : LblLabel
    {
        public LblHeadingSml()
        {
            Font = new Font(SystemFonts.DefaultFont.FontFamily, 9F, FontStyle.Bold);
        }
    }

    /// <summary>A flat clickable label (breadcrumb): hand cursor, highlighted while the mouse is over it.</summary>
    public class LblButton : LblLabel
    {
        public LblButton()
        {
            Cursor = Cursors.Hand;
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            BackColor = SystemColors.GradientInactiveCaption;
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            BackColor = Color.Transparent;
        }
    }

    public class LnkLabel : LinkLabel
    {
    }
}
