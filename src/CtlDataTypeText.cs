/*
 * Reuses the string editor with no behaviour of its own beyond its designer setup.
 */
using Dravidor.Windows;
using System.Windows.Forms;

namespace Dravidor.Cooperative.WindowsUI
{
    public partial class CtlDataTypeText : CtlDataTypeString
    {
        public CtlDataTypeText()
        {
            InitializeComponent();
        }
    }
}
