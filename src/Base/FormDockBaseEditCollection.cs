using Dravidor.Windows.Csla;

namespace Dravidor.Cooperative.WindowsUI.Base
{
    /// <summary>
    /// A window of the program's own that edits a collection of business objects.
    /// </summary>
    public class FormDockBaseEditCollection : FormBaseEditCollection
    {
    }
}
