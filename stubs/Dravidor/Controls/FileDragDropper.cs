// Stand-in for the maker's shared library (Dravidor): accepts files or folders dropped from the shell.
using System.ComponentModel;
using System.IO;
using System.Linq;

namespace System.Windows.Forms
{
    /// <summary>
    /// Accepts shell drops of files or folders onto <see cref="Control"/>. AllowedFileTypes lists
    /// "\\" for folders, "*" for any file, or extensions such as ".pdf". With DropOnText the first
    /// accepted path goes into Control.Text.
    /// </summary>
    public class FileDragDropper : Component
    {
        private Control m_control;

        public string[] AllowedFileTypes { get; set; } = new string[0];

        public bool DropOnText { get; set; }

        public Control Control
        {
            get { return m_control; }
            set
            {
                if (m_control != null)
                {
                    m_control.DragEnter -= OnDragEnter;
                    m_control.DragDrop -= OnDragDrop;
                }
                m_control = value;
                if (m_control == null)
                    return;
                m_control.AllowDrop = true;
                m_control.DragEnter += OnDragEnter;
                m_control.DragDrop += OnDragDrop;
            }
        }

        private bool IsAllowed(string path)
        {
            if (Directory.Exists(path))
                return AllowedFileTypes.Contains("\\");
            return AllowedFileTypes.Any(t => t == "*"
                || string.Equals(Path.GetExtension(path), t, StringComparison.OrdinalIgnoreCase));
        }

        private string[] GetAllowedPaths(IDataObject data)
        {
            var paths = data.GetDataPresent(DataFormats.FileDrop) ? data.GetData(DataFormats.FileDrop) as string[] : null;
            return paths == null ? new string[0] : paths.Where(IsAllowed).ToArray();
        }

        private void OnDragEnter(object sender, DragEventArgs e)
        {
            e.Effect = GetAllowedPaths(e.Data).Length > 0 ? DragDropEffects.Copy : DragDropEffects.None;
        }

        private void OnDragDrop(object sender, DragEventArgs e)
        {
            string[] paths = GetAllowedPaths(e.Data);
            if (paths.Length == 0)
                return;
            if (DropOnText)
                m_control.Text = paths[0];
        }
    }
}
