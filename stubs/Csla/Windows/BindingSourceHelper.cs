// Stand-in for CSLA .NET (not the real library): detaching a BindingSource from a business object.
using System.ComponentModel;
using System.Windows.Forms;

namespace Csla.Windows
{
    public static class BindingSourceHelper
    {
        /// <summary>
        /// Ends (apply) or cancels the binding edit of the current item, so that no binding edit
        /// stays open for ApplyEdit, CancelEdit or SaveAsync, then detaches the source unless it
        /// is chained to another BindingSource.
        /// </summary>
        public static void Unbind(BindingSource source, bool apply)
        {
            if (source == null)
                return;

            object current = source.DataSource == null || source.DataSource is System.Type || source.Count == 0 || source.Position < 0
                ? null : source.Current;
            if (apply)
                source.EndEdit();
            else
                source.CancelEdit();

            if (current is IEditableObject editable)
            {
                if (apply)
                    editable.EndEdit();
                else
                    editable.CancelEdit();
            }

            if (!(source.DataSource is BindingSource))
                source.DataSource = null;
        }
    }
}
