// Stand-in for the maker's shared library (Dravidor): the error provider for CSLA objects.
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace Dravidor.Windows.Csla
{
    /// <summary>Shows the IDataErrorInfo messages (CSLA broken rules) of its DataSource's current item.</summary>
    public class ErrorWarningInformationProvider : ErrorProvider
    {
        private BindingSource m_bindingSource;

        public ErrorWarningInformationProvider(IContainer container)
            : base(container)
        {
            BlinkStyle = ErrorBlinkStyle.NeverBlink;
        }

        /// <summary>
        /// Mono's ErrorProvider does not read the errors of its data source, so this one does: after
        /// each change of a BindingSource's list or current item it sets the message of the bound
        /// property beside each control bound to that source.
        /// </summary>
        public new object DataSource
        {
            get { return base.DataSource; }
            set
            {
                if (m_bindingSource != null)
                {
                    m_bindingSource.ListChanged -= OnBindingSourceChanged;
                    m_bindingSource.CurrentChanged -= OnBindingSourceChanged;
                }
                base.DataSource = value;
                m_bindingSource = value as BindingSource;
                if (m_bindingSource != null)
                {
                    m_bindingSource.ListChanged += OnBindingSourceChanged;
                    m_bindingSource.CurrentChanged += OnBindingSourceChanged;
                }
            }
        }

        private void OnBindingSourceChanged(object sender, System.EventArgs e)
        {
            // Position, not Current: while the list changes, Mono's Current throws until the position follows.
            int position = m_bindingSource.Position;
            if (ContainerControl != null)
                UpdateErrors(ContainerControl, position >= 0 && position < m_bindingSource.Count ? m_bindingSource[position] as IDataErrorInfo : null);
        }

        private void UpdateErrors(Control parent, IDataErrorInfo info)
        {
            foreach (Control control in parent.Controls)
            {
                string[] messages = control.DataBindings.Cast<Binding>().Where(b => b.DataSource == m_bindingSource)
                    .Select(b => info?[b.BindingMemberInfo.BindingField] ?? string.Empty).ToArray();
                if (messages.Length > 0)
                    SetError(control, string.Join(" ", messages.Where(m => m.Length > 0)));
                UpdateErrors(control, info);
            }
        }
    }
}
