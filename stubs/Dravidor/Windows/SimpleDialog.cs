// Stand-in for the maker's library (Dravidor.Windows): layout shared by the small dialogs.
using System.Drawing;
using System.Windows.Forms;

namespace Dravidor.Windows
{
    internal static class SimpleDialog
    {
        /// <summary>Caption, size and the usual dialog look.</summary>
        public static void Setup(Form form, string caption, int width, int height)
        {
            form.Text = caption;
            form.ClientSize = new Size(width, height);
            form.StartPosition = FormStartPosition.CenterParent;
            form.MinimizeBox = false;
            form.MaximizeBox = false;
            form.ShowInTaskbar = false;
            form.Padding = new Padding(8, 8, 8, 0);
        }

        /// <summary>Adds the bottom OK (and Cancel) buttons; add the filling controls first.</summary>
        public static Button AddButtons(Form form, bool withCancel, out Button cancel)
        {
            var panel = new FlowLayoutPanel
            {
                Dock = DockStyle.Bottom,
                FlowDirection = FlowDirection.RightToLeft,
                Height = 40,
                Padding = new Padding(0, 6, 0, 0),
            };
            cancel = null;
            if (withCancel)
            {
                cancel = new Button { Name = "btnCancel", Text = StringsWin.Cancel, DialogResult = DialogResult.Cancel, AutoSize = true };
                panel.Controls.Add(cancel);
                form.CancelButton = cancel;
            }
            var ok = new Button { Name = "btnOK", Text = StringsWin.Ok, DialogResult = DialogResult.OK, AutoSize = true };
            panel.Controls.Add(ok);
            form.AcceptButton = ok;
            if (!withCancel)
                form.CancelButton = ok;
            form.Controls.Add(panel);
            return ok;
        }
    }
}
