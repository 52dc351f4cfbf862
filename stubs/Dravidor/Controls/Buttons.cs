// Stand-in for the maker's shared library (Dravidor): button controls.
using System.Drawing;

namespace System.Windows.Forms
{
    /// <summary>A button that is either standard or lightweight (flat image button with hover highlight).</summary>
    public class BtnButton : Button
    {
        private bool m_isLightweight;

        public bool IsLightweight
        {
            get { return m_isLightweight; }
            set
            {
                m_isLightweight = value;
                FlatStyle = value ? FlatStyle.Flat : FlatStyle.Standard;
                FlatAppearance.BorderSize = value ? 0 : 1;
                FlatAppearance.MouseOverBackColor = value ? SystemColors.GradientInactiveCaption : Color.Empty;
            }
        }
    }

    /// <summary>A lightweight 23×23 image button.</summary>
    public class BtnLightweight : BtnButton
    {
        public BtnLightweight()
        {
            IsLightweight = true;
            Size = new Size(23, 23);
        }
    }

    /// <summary>A button that drops its menu down under itself when clicked.</summary>
    public class BtnDropDown : BtnButton
    {
        public ContextMenuStrip DropDownMenu { get; set; }

        /// <summary>True: the menu's right edge lines up with the button's right edge.</summary>
        public bool DropDownMenuAlignRight { get; set; }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            if (DropDownMenu == null || DropDownMenu.Items.Count == 0)
                return;
            if (DropDownMenuAlignRight)
                DropDownMenu.Show(this, new Point(Width, Height), ToolStripDropDownDirection.BelowLeft);
            else
                DropDownMenu.Show(this, new Point(0, Height), ToolStripDropDownDirection.BelowRight);
        }
    }
}
