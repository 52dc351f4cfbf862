// Stand-in for the maker's shared library (Dravidor): check box controls.
using System.Drawing;

namespace System.Windows.Forms
{
    public class ChkCheckBox : CheckBox
    {
    }

    /// <summary>A check box whose text follows its state: True/False, Yes/No or On/Off.</summary>
    public class ChkToggle : ChkCheckBox
    {
        private BoolDisplay m_textDisplay = BoolDisplay.TrueFalse;

        public BoolDisplay TextDisplay
        {
            get { return m_textDisplay; }
            set
            {
                m_textDisplay = value;
                UpdateText();
            }
        }

        protected override void OnCheckedChanged(EventArgs e)
        {
            UpdateText();
            base.OnCheckedChanged(e);
        }

        protected override void OnCheckStateChanged(EventArgs e)
        {
            UpdateText();
            base.OnCheckStateChanged(e);
        }

        private void UpdateText()
        {
            if (CheckState == CheckState.Indeterminate)
            {
                Text = string.Empty;
                return;
            }
            bool on = Checked;
            switch (m_textDisplay)
            {
                case BoolDisplay.YesNo:
                    Text = on ? "Yes" : "No";
                    break;
                case BoolDisplay.OnOff:
                    Text = on ? "On" : "Off";
                    break;
                default:
                    Text = on ? "True" : "False";
                    break;
            }
        }
    }

    /// <summary>A flat toggle button (Appearance.Button) that shows its checked state by its back colour.</summary>
    public class ChkLightweight : ChkCheckBox
    {
        public ChkLightweight()
        {
            Appearance = Appearance.Button;
            FlatStyle = FlatStyle.Flat;
            FlatAppearance.BorderSize = 0;
            FlatAppearance.CheckedBackColor = SystemColors.GradientActiveCaption;
            FlatAppearance.MouseOverBackColor = SystemColors.GradientInactiveCaption;
        }
    }
}
