/*
 * Extends the string editor for a file or folder path, adding a multiline text box, Browse and
 * Open buttons, and a drag-dropper that drops onto the text. Browse seeds a file dialog from the
 * current text and writes the chosen file back. Open launches the path, or opens the location when
 * the path is a directory. Errors in either path are shown to the user rather than thrown.
 */
using Dravidor.Business;
using Dravidor.Cooperative.Business;
using Dravidor.Windows;
using System;
using System.Windows.Forms;
using System.IO;

namespace Dravidor.Cooperative.WindowsUI
{
    public partial class CtlDataTypeUrl : CtlDataTypeString
    {
        public CtlDataTypeUrl()
        {
            InitializeComponent();
        }

        private void Browse(object sender, EventArgs e)
        {
            // Any exception from the path checks is reported, and the dialog still opens
            // afterwards with default placement.
            try
            {
                string fileName = txtValue.Text;
                if (fileName != string.Empty)
                {
                    string directory = Path.GetDirectoryName(fileName);
                    // An existing file preselects both folder and name; otherwise only an existing
                    // parent folder is used.
                    if (File.Exists(fileName))
                    {
                        dlgOpen.InitialDirectory = directory;
                        dlgOpen.FileName = Path.GetFileName(fileName);
                    }
                    else if (Directory.Exists(directory))
                        dlgOpen.InitialDirectory = directory;
                }
            }
            catch (Exception ex)
            {
                FormMessage.ShowError(ex);
            }

            dlgOpen.Filter = "Drawings (*.dwg)|*.dwg|Excel workbooks (*.xlsx)|*.xlsx|PDF (*.pdf)|*.pdf|Word documents (*.docx)|*.docx" +
                "|All files (*.*)|*.*";
            dlgOpen.FilterIndex = int.MaxValue;
            if (dlgOpen.ShowDialog() != DialogResult.OK)
                return;
            txtValue.Text = dlgOpen.FileName;
            // Setting Text in code raises no KeyUp, so the change must be signalled here.
            OnPropertyValueChanged();
        }

        private void Open(object sender, EventArgs e)
        {
            string fileName = txtValue.Text.Trim();
            if (fileName == string.Empty)
                return;
            try
            {
                // An existing directory opens its location; anything else, such as a file or other
                // text, goes to TryOpen.
                if (Directory.Exists(fileName))
                    ProcessHelper.TryOpenFileLocation(fileName);
                else
                    ProcessHelper.TryOpen(fileName);
            }
            catch (Exception ex)
            {
                FormMessage.ShowError(ex);
            }
        }
    }
}
