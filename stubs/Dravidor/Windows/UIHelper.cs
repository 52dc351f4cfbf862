// Stand-in for the maker's library (Dravidor.Windows): common message boxes and the folder picker.
using System;
using System.Windows.Forms;

namespace Dravidor.Windows
{
    public static class UIHelper
    {
        /// <summary>Asks Yes/No before deleting the items (named when one); false for none.</summary>
        public static bool ShowConfirmDeleteMessageBox<T>(this T[] items)
        {
            if (items == null || items.Length == 0)
                return false;
            string text = items.Length == 1
                ? string.Format(StringsWin.ConfirmDeleteOne, items[0])
                : string.Format(StringsWin.ConfirmDeleteMany, items.Length);
            return MessageBox.Show(Form.ActiveForm, text, StringsWin.ConfirmDelete, MessageBoxButtons.YesNo,
                MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes;
        }

        /// <summary>Reports that objectName could not be loaded; never throws.</summary>
        public static void ShowLoadFailedMessage(string objectName, Exception ex)
            => FormMessage.ShowError(string.Format(StringsWin.LoadFailed, objectName), ex);

        /// <summary>Folder dialog owned by the window owner; false (selected unchanged) on cancel.</summary>
        public static bool SelectFolder(string initialPath, IntPtr owner, ref string selected)
        {
            using (var dialog = new FolderBrowserDialog())
            {
                if (!string.IsNullOrEmpty(initialPath) && System.IO.Directory.Exists(initialPath))
                    dialog.SelectedPath = initialPath;
                if (dialog.ShowDialog(Control.FromHandle(owner)) != DialogResult.OK)
                    return false;
                selected = dialog.SelectedPath;
                return true;
            }
        }
    }
}
