// Stand-in for the maker's shared library (Dravidor): a small button that changes a text box's case.
using System;
using System.Globalization;
using System.Windows.Forms;

namespace Dravidor.Windows
{
    /// <summary>Each click turns the text of <see cref="TextBox"/> lower case, then Title Case, then UPPER CASE.</summary>
    public class CtlTextBoxCaseChanger : BtnLightweight
    {
        public CtlTextBoxCaseChanger()
        {
            Text = "Aa";
        }

        public TextBox TextBox { get; set; }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            if (TextBox == null || TextBox.ReadOnly)
                return;
            TextInfo textInfo = CultureInfo.CurrentCulture.TextInfo;
            string text = TextBox.Text;
            string lower = textInfo.ToLower(text);
            string upper = textInfo.ToUpper(text);
            if (text == upper && text != lower)
                TextBox.Text = lower;
            else if (text == lower)
                TextBox.Text = textInfo.ToTitleCase(lower);
            else
                TextBox.Text = upper;
        }
    }
}
