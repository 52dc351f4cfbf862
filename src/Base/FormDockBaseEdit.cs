using Dravidor.Windows.Csla;

namespace Dravidor.Cooperative.WindowsUI.Base
{
    /// <summary>
    /// A window of the program's own that edits one business object.
    /// </summary>
    public class FormDockBaseEdit : FormBaseEdit
    {
    }
}
