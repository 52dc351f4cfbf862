using System;
using System.Drawing;
using System.Windows.Forms;
using Dravidor.Cooperative.Business;
using Dravidor.Cooperative.WindowsUI;
using Dravidor.Windows;

namespace Dravidor.Cooperative
{
    /// <summary>
    /// Plain windows that show the controls nothing else hosts, bound to their business objects.
    /// </summary>
    public static class ControlForms
    {
        /// <summary>A window with the control on top and a row of buttons below it.</summary>
        static Form NewForm(Form owner, string text, Control control, params (string Text, EventHandler OnClick)[] buttons)
        {
            // The control may have scaled to a wider system font (under Mono); the window fits it.
            Form form = new Form { Text = text, Owner = owner, Size = new Size(Math.Max(560, control.Width + 40), 400), Font = owner?.Font ?? Control.DefaultFont };
            FlowLayoutPanel pnlButtons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 34, Padding = new Padding(3) };
            foreach (var button in buttons)
            {
                Button btn = new Button { Text = button.Text, AutoSize = true };
                btn.Click += button.OnClick;
                pnlButtons.Controls.Add(btn);
            }
            control.Dock = DockStyle.Fill;
            form.Controls.Add(control);
            form.Controls.Add(pnlButtons);
            return form;
        }

        /// <summary>
        /// Edits the values of a chosen project object in CtlExtendedDataEdit: Save applies and
        /// saves them, Clear drops the edit and unbinds.
        /// </summary>
        public static Form ShowExtendedDataEdit(Form owner, CoProjectInfo project)
        {
            CtlExtendedDataEdit ctl = new CtlExtendedDataEdit();
            IGenericObject current = null;
            Form form = null;

            void Clear(object sender, EventArgs e)
            {
                if (current == null)
                    return;
                ctl.UnbindBindingSources(false);
                current.CancelEdit();
                current = null;
                ctl.BindUI(null, null);
            }

            void Choose(object sender, EventArgs e)
            {
                if (project == null)
                    return;
                FormProjectGenericObjectSelect select = new FormProjectGenericObjectSelect(project.Id, false);
                if (select.ShowDialog(form) != DialogResult.OK || select.Selected == null)
                    return;
                Clear(sender, e);
                try
                {
                    current = GenericObjectBase.GetGenericObject(select.Selected.Id, select.Selected.Type);
                    current.BeginEdit();
                    ctl.BindUI(current, null);
                }
                catch (Exception ex)
                {
                    FormMessage.ShowError(ex);
                }
            }

            async void Save(object sender, EventArgs e)
            {
                if (current == null)
                    return;
                ctl.UnbindBindingSources(true);
                current.ApplyEdit();
                try
                {
                    current = (IGenericObject)await current.SaveAsync();
                }
                catch (Exception ex)
                {
                    FormMessage.ShowError(ex);
                }
                current.BeginEdit();
                ctl.BindUI(current, null);
            }

            form = NewForm(owner, "Extended data", ctl, ("Choose object...", Choose), ("Save", Save), ("Clear", Clear));
            form.Show();
            return form;
        }

        /// <summary>The file types that the file name setting's dialogs offer.</summary>
        public const string FileNameFilter = "HTML files (*.html)|*.html|All files (*.*)|*.*";

        /// <summary>A file name setting relative to the project's folder, browsing to open or to save a file.</summary>
        public static Form ShowFileNameEditor(Form owner, CoProjectInfo project, CtlFileNameEditor.FileBrowserType type)
        {
            FileNameEditor editor = FileNameEditor.NewFileNameEditor(project?.FolderPath ?? string.Empty, string.Empty, string.Empty);
            CtlFileNameEditor ctl = new CtlFileNameEditor();
            // The filter goes to the dialogs of the current type, so the type comes first.
            ctl.Type = type;
            ctl.SetFilters(FileNameFilter);
            ctl.BindUI(editor);
            Form form = NewForm(owner, "File name", ctl, ("Show path", (s, e) => MessageBox.Show(editor.GetFilePathAPF(), "File name")));
            form.Show();
            return form;
        }

        /// <summary>A folder setting relative to the project's folder.</summary>
        public static Form ShowFolderEditor(Form owner, CoProjectInfo project)
        {
            FolderEditor editor = FolderEditor.NewFolderEditor(project?.FolderPath ?? string.Empty, string.Empty, string.Empty);
            CtlFolderEditor ctl = new CtlFolderEditor();
            ctl.BindUI(editor);
            Form form = NewForm(owner, "Folder", ctl, ("Show path", (s, e) => MessageBox.Show(editor.GetFolderPathAPF(), "Folder")));
            form.Show();
            return form;
        }
    }
}
