using Dravidor.Windows.Csla;

namespace Dravidor.Cooperative.WindowsUI.Base
{
    /// <summary>
    /// A window of the program's own that edits one business object, with OK, Apply and Cancel.
    /// </summary>
    public class FormDockBaseEdit : FormBaseEdit
    {
        public FormDockBaseEdit()
        {
            ApplyVisible = true;
        }
    }
}
