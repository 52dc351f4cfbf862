/*
 * Edits a string property in one text box bound to the property's StringValue, with input length
 * capped by the property and a value-changed notification raised whenever a key is released.
 */
using Dravidor.Business;
using Dravidor.Cooperative.Business;
using Dravidor.Windows;
using System.Windows.Forms;

namespace Dravidor.Cooperative.WindowsUI
{
    public partial class CtlDataTypeString : CtlDataTypeBase
    {
        public CtlDataTypeString()
        {
            InitializeComponent();
        }

        public override void SetProperty(GenericObjectProperty property)
        {
            base.SetProperty(property);
            txtValue.MaxLength = property.MaxStringLength;
        }

        protected override void OnShowCopyButton()
        {
            SetDefaultIconPaddingForCopyButton(txtValue);
        }

        /// <summary>
        /// Fires on every key release, including keys such as arrows that leave the text unchanged.
        /// </summary>
        private void OnValueKeyUp(object sender, KeyEventArgs e)
        {
            OnPropertyValueChanged();
        }
    }
}
