// Stand-in for the maker's shared library (Dravidor): combo box, date picker and containers.

namespace System.Windows.Forms
{
    public class CboComboBox : ComboBox
    {
        private bool m_clearingSelection;

        /// <summary>
        /// Mono passes a cleared selection (a bound value not in the list) on to the list's
        /// CurrencyManager, whose position can not go below 0, and then selects the first item,
        /// which a SelectedValue binding writes back. Keep the selection cleared, as .NET does.
        /// </summary>
        public override int SelectedIndex
        {
            get { return base.SelectedIndex; }
            set
            {
                if (m_clearingSelection && value != -1)
                    return;
                base.SelectedIndex = value;
            }
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            m_clearingSelection = SelectedIndex == -1 && DataManager != null;
            try
            {
                base.OnSelectedIndexChanged(e);
            }
            finally
            {
                m_clearingSelection = false;
            }
        }
    }

    /// <summary>
    /// A date picker that tolerates an empty value: Value is a nullable date (so a binding to a
    /// nullable date property works); null, or a date out of range, blanks the display until a
    /// date is picked.
    /// </summary>
    public class CtlDateTimePicker : DateTimePicker
    {
        private bool m_isNull;

        public new DateTime? Value
        {
            get { return m_isNull ? (DateTime?)null : base.Value; }
            set
            {
                bool isNull = value == null || value.Value < MinDate || value.Value > MaxDate;
                if (!isNull)
                    base.Value = value.Value;
                SetNull(isNull);
            }
        }

        private void SetNull(bool isNull)
        {
            m_isNull = isNull;
            Format = isNull ? DateTimePickerFormat.Custom : DateTimePickerFormat.Short;
            CustomFormat = isNull ? " " : null;
        }

        /// <summary>A picked date ends the empty state; the display changes after the binding has taken the date.</summary>
        protected override void OnValueChanged(EventArgs eventargs)
        {
            bool wasNull = m_isNull;
            m_isNull = false;
            base.OnValueChanged(eventargs);
            if (wasNull)
                SetNull(false);
        }

        /// <summary>Closing the calendar on the date already shown still picks it when the value was empty.</summary>
        protected override void OnCloseUp(EventArgs eventargs)
        {
            if (m_isNull)
                OnValueChanged(EventArgs.Empty);
            base.OnCloseUp(eventargs);
        }
    }

    public class SpltContainer : SplitContainer
    {
    }

    public class PnlFlow : FlowLayoutPanel
    {
    }
}
