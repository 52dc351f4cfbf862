// Stand-in for the maker's shared library (Dravidor): text box controls.
using System.ComponentModel;
using System.Drawing;
using System.Globalization;

namespace System.Windows.Forms
{
    /// <summary>A text box with an Editable flag: false gives the read-only look and behaviour.</summary>
    public class TxtTextBox : TextBox
    {
        private bool m_editable = true;

        public bool Editable
        {
            get { return m_editable; }
            set
            {
                m_editable = value;
                ReadOnly = !value;
            }
        }
    }

    /// <summary>
    /// A text box that accepts numeric input only. Its Text binding is formatted with
    /// CustomFormatString when set, else with the binding's FormatString.
    /// </summary>
    public class TxtNumeric : TxtTextBox
    {
        private string m_customFormatString;

        public TxtNumeric()
        {
            DataBindings.CollectionChanged += OnDataBindingsChanged;
        }

        public bool AllowGroupSeparator { get; set; }

        /// <summary>When set, replaces the format string of the Text binding and shows the value again.</summary>
        public string CustomFormatString
        {
            get { return m_customFormatString; }
            set
            {
                m_customFormatString = value;
                Binding binding = DataBindings["Text"];
                if (binding != null && binding.IsBinding)
                    binding.ReadValue();
            }
        }

        private void OnDataBindingsChanged(object sender, CollectionChangeEventArgs e)
        {
            if (e.Action == CollectionChangeAction.Add && e.Element is Binding binding && binding.PropertyName == "Text")
                binding.Format += OnFormat;
        }

        private void OnFormat(object sender, ConvertEventArgs e)
        {
            string format = string.IsNullOrEmpty(m_customFormatString) ? ((Binding)sender).FormatString : m_customFormatString;
            if (e.DesiredType == typeof(string) && e.Value is IFormattable value && !string.IsNullOrEmpty(format))
                e.Value = value.ToString(format, CultureInfo.CurrentCulture);
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            NumberFormatInfo format = CultureInfo.CurrentCulture.NumberFormat;
            string c = e.KeyChar.ToString();
            bool accepted = char.IsControl(e.KeyChar) || char.IsDigit(e.KeyChar)
                || c == format.NegativeSign || c == format.NumberDecimalSeparator
                || (AllowGroupSeparator && c == format.NumberGroupSeparator);
            if (!accepted)
                e.Handled = true;
            base.OnKeyPress(e);
        }
    }

    /// <summary>A text box that shows a grey cue while it is empty and not focused.</summary>
    public class TxtCue : TxtTextBox
    {
        private readonly Label m_lblCue = new Label();

        public TxtCue()
        {
            m_lblCue.AutoSize = true;
            m_lblCue.Location = new Point(1, 1);
            m_lblCue.ForeColor = SystemColors.GrayText;
            m_lblCue.BackColor = SystemColors.Window;
            m_lblCue.Cursor = Cursors.IBeam;
            m_lblCue.Click += (sender, e) => Focus();
            Controls.Add(m_lblCue);
        }

        public string Cue
        {
            get { return m_lblCue.Text; }
            set
            {
                m_lblCue.Text = value;
                UpdateCue();
            }
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            UpdateCue();
        }

        protected override void OnEnter(EventArgs e)
        {
            base.OnEnter(e);
            UpdateCue();
        }

        protected override void OnLeave(EventArgs e)
        {
            base.OnLeave(e);
            UpdateCue();
        }

        private void UpdateCue()
        {
            m_lblCue.Visible = TextLength == 0 && !ContainsFocus && !string.IsNullOrEmpty(m_lblCue.Text);
        }
    }
}
