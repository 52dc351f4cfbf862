// Stand-in for the maker's shared library (Dravidor): the error provider for CSLA objects.
using System.ComponentModel;
using System.Windows.Forms;

namespace Dravidor.Windows.Csla
{
    /// <summary>Shows the IDataErrorInfo messages (CSLA broken rules) of its DataSource's current item.</summary>
    public class ErrorWarningInformationProvider : ErrorProvider
    {
        public ErrorWarningInformationProvider()
        {
            BlinkStyle = ErrorBlinkStyle.NeverBlink;
        }

        public ErrorWarningInformationProvider(IContainer container)
            : base(container)
        {
            BlinkStyle = ErrorBlinkStyle.NeverBlink;
        }
    }
}
