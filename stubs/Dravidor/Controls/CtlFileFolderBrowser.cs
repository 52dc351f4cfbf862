// Stand-in for the maker's shared library (Dravidor): a path text box with a browse button.
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Dravidor.Windows
{
    /// <summary>
    /// A path box with a browse button that opens the dialog for <see cref="Type"/>. Text is the
    /// path, so a Text binding binds the path. A rooted path that does not exist shows an error
    /// through <see cref="ErrorProvider"/> when it is set.
    /// </summary>
    [DefaultBindingProperty("Text")]
    public class CtlFileFolderBrowser : UserControl
    {
        public enum FileFolderBrowserType { Open, Save, Folder }

        public OpenFileDialog dlgFileOpen = new OpenFileDialog();
        public SaveFileDialog dlgFileSave = new SaveFileDialog();
        private readonly TxtTextBox m_txtPath = new TxtTextBox();
        private readonly BtnButton m_btnBrowse = new BtnButton();

        public CtlFileFolderBrowser()
        {
            Size = new Size(300, 23);
            m_txtPath.Location = new Point(0, 0);
            m_txtPath.Width = Width - 50;
            m_txtPath.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;
            m_txtPath.TextChanged += (sender, e) => OnTextChanged(e);
            m_txtPath.Validating += OnPathValidating;
            m_btnBrowse.Text = "...";
            m_btnBrowse.Bounds = new Rectangle(Width - 26, 0, 26, 23);
            m_btnBrowse.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            m_btnBrowse.Click += Browse;
            Controls.Add(m_txtPath);
            Controls.Add(m_btnBrowse);
        }

        public FileFolderBrowserType Type { get; set; }

        public ErrorProvider ErrorProvider { get; set; }

        [Browsable(true), Bindable(true)]
        public override string Text
        {
            get { return m_txtPath.Text; }
            set { m_txtPath.Text = value; }
        }

        private void Browse(object sender, EventArgs e)
        {
            string path = Text.Trim();
            if (Type == FileFolderBrowserType.Folder)
            {
                using (var dialog = new FolderBrowserDialog())
                {
                    dialog.SelectedPath = path;
                    if (dialog.ShowDialog(this) == DialogResult.OK)
                        Text = dialog.SelectedPath;
                }
                return;
            }
            FileDialog fileDialog = Type == FileFolderBrowserType.Open ? (FileDialog)dlgFileOpen : dlgFileSave;
            if (Directory.Exists(path))
                fileDialog.InitialDirectory = path;
            else if (path.Length > 0 && Path.IsPathRooted(path))
            {
                fileDialog.InitialDirectory = Path.GetDirectoryName(path);
                fileDialog.FileName = Path.GetFileName(path);
            }
            if (fileDialog.ShowDialog(this) == DialogResult.OK)
                Text = fileDialog.FileName;
        }

        private void OnPathValidating(object sender, CancelEventArgs e)
        {
            if (ErrorProvider == null)
                return;
            string path = Text.Trim();
            string error = string.Empty;
            if (path.Length > 0 && Path.IsPathRooted(path))
            {
                if (Type == FileFolderBrowserType.Folder && !Directory.Exists(path))
                    error = "The folder does not exist.";
                else if (Type == FileFolderBrowserType.Open && !File.Exists(path))
                    error = "The file does not exist.";
                else if (Type == FileFolderBrowserType.Save && !Directory.Exists(Path.GetDirectoryName(path)))
                    error = "The folder of the file does not exist.";
            }
            ErrorProvider.SetIconPadding(m_txtPath, 2);
            ErrorProvider.SetError(m_txtPath, error);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                dlgFileOpen.Dispose();
                dlgFileSave.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
