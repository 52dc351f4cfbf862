using Dravidor.Windows.Base;

namespace Dravidor.Cooperative.WindowsUI.Base
{
    /// <summary>
    /// A window of the program's own, opened on its own (not as a dialog).
    /// </summary>
    public class FormDockBase : FormBase
    {
    }
}
