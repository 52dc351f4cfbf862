// Stand-in for the maker's library: WinForms extension methods that callers expect in namespace System.Windows.Forms.
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using Csla.Core;

namespace System.Windows.Forms
{
    /// <summary>How ChkToggle shows its state.</summary>
    public enum BoolDisplay
    {
        TrueFalse,
        YesNo,
        OnOff,
    }

    public static class ControlExtensions
    {
        /// <summary>
        /// Binds the control's value to property p of the binding source's current item, formatted,
        /// written back on every change. The value is SelectedValue for a combo box with a value
        /// list (DropDownList or a ValueMember), else the control's DefaultBindingProperty, else Text.
        /// </summary>
        public static void Bind(this Control control, BindingSource source, IPropertyInfo p)
        {
            string property = "Text";
            if (control is ComboBox combo)
            {
                if (combo.DropDownStyle == ComboBoxStyle.DropDownList || !string.IsNullOrEmpty(combo.ValueMember))
                    property = "SelectedValue";
            }
            else if (TypeDescriptor.GetAttributes(control)[typeof(DefaultBindingPropertyAttribute)] is DefaultBindingPropertyAttribute a
                && !string.IsNullOrEmpty(a.Name))
                property = a.Name;
            var old = control.DataBindings[property];
            if (old != null)
                control.DataBindings.Remove(old);
            var binding = new Binding(property, source, p.Name, true, DataSourceUpdateMode.OnPropertyChanged);
            // Mono's constructor drops formattingEnabled; without it a value that cannot be written
            // back (the source's item lacks the property while a BindingSource is rebound) throws
            // out of the control's TextChanged instead of ending the binding's update.
            binding.FormattingEnabled = true;
            control.DataBindings.Add(binding);
        }

        /// <summary>Display/value list: DisplayMember "Display", ValueMember "Value".</summary>
        public static void SetDataSource(this ComboBox comboBox, object list)
        {
            comboBox.DisplayMember = "Display";
            comboBox.ValueMember = "Value";
            comboBox.DataSource = list;
        }

        public static void SetDoubleBuffered(this Control control, bool value)
            => typeof(Control).GetProperty("DoubleBuffered", BindingFlags.Instance | BindingFlags.NonPublic)
                .SetValue(control, value, null);

        /// <summary>Disables the direct children (while loading).</summary>
        public static void DisableFirstGenerationControls(this Control control) => SetChildrenEnabled(control, false);

        public static void EnableFirstGenerationControls(this Control control) => SetChildrenEnabled(control, true);

        private static void SetChildrenEnabled(Control control, bool enabled)
        {
            foreach (Control child in control.Controls)
                child.Enabled = enabled;
        }

        /// <summary>Selects the node whose FullPath is fullPath; false when there is none (also for "").</summary>
        public static bool SelectNode(this TreeView tree, string fullPath)
        {
            if (string.IsNullOrEmpty(fullPath))
                return false;
            var node = Find(tree.Nodes, fullPath);
            if (node == null)
                return false;
            tree.SelectedNode = node;
            return true;
        }

        private static TreeNode Find(TreeNodeCollection nodes, string fullPath)
        {
            foreach (TreeNode node in nodes)
            {
                if (node.FullPath == fullPath)
                    return node;
                var found = Find(node.Nodes, fullPath);
                if (found != null)
                    return found;
            }
            return null;
        }

        public static bool IsMouseButtonLeftAndRowIndexData(this DataGridViewCellMouseEventArgs e)
            => e.Button == MouseButtons.Left && e.RowIndex >= 0;
    }

    public static class ToolStripItemCollectionExtensions
    {
        /// <summary>A menu item for a button: its tool tip as text, its image, the handler; enabled with the button.</summary>
        public static ToolStripMenuItem Add(this ToolStripItemCollection items, Button button, ToolTip toolTip, EventHandler onClick)
            => AddFor(items, button, toolTip?.GetToolTip(button), onClick);

        /// <summary>As above, with the button's Text as text.</summary>
        public static ToolStripMenuItem Add(this ToolStripItemCollection items, Button button, EventHandler onClick)
            => AddFor(items, button, button.Text, onClick);

        /// <summary>A submenu item for a button holding the given items.</summary>
        public static ToolStripMenuItem Add(this ToolStripItemCollection items, Button button, ToolTip toolTip, ToolStripItem[] subItems)
        {
            var item = AddFor(items, button, toolTip?.GetToolTip(button), null);
            item.DropDownItems.AddRange(subItems);
            return item;
        }

        public static ToolStripMenuItem Add(this ToolStripItemCollection items, string text, EventHandler onClick)
        {
            var item = new ToolStripMenuItem(text, null, onClick);
            items.Add(item);
            return item;
        }

        /// <summary>Adds copies of source's items (an item has one owner); a copy's click clicks the original.</summary>
        public static void AddRangeClone(this ToolStripItemCollection items, ToolStripItemCollection source)
        {
            foreach (ToolStripItem original in source)
            {
                if (original is ToolStripSeparator)
                {
                    items.Add(new ToolStripSeparator());
                    continue;
                }
                var clone = new ToolStripMenuItem(original.Text, original.Image, (s, e) => original.PerformClick())
                {
                    ToolTipText = original.ToolTipText,
                    Enabled = original.Enabled,
                };
                original.EnabledChanged += (s, e) => clone.Enabled = original.Enabled;
                if (original is ToolStripMenuItem menu && menu.DropDownItems.Count > 0)
                    clone.DropDownItems.AddRangeClone(menu.DropDownItems);
                items.Add(clone);
            }
        }

        private static ToolStripMenuItem AddFor(ToolStripItemCollection items, Button button, string text, EventHandler onClick)
        {
            var item = new ToolStripMenuItem(string.IsNullOrEmpty(text) ? button.Text : text, button.Image, onClick)
            {
                Enabled = button.Enabled,
            };
            button.EnabledChanged += (s, e) => item.Enabled = button.Enabled;
            items.Add(item);
            return item;
        }
    }

    public static class FormExtensions
    {
        /// <summary>Shows the wait cursor while loading; disableControls also disables the direct children until AfterLoading.</summary>
        public static void BeforeLoading(this Form form, bool disableControls = false)
        {
            form.UseWaitCursor = true;
            if (disableControls)
                form.DisableFirstGenerationControls();
        }

        /// <summary>Ends BeforeLoading (pass the same flag).</summary>
        public static void AfterLoading(this Form form, bool disableControls = false)
        {
            if (disableControls)
                form.EnableFirstGenerationControls();
            form.UseWaitCursor = false;
        }

        /// <summary>Sizes the dialog a little smaller than owner and centres it on owner.</summary>
        public static void SetAsCentredSmallerDialog(this Form dialog, Form owner)
        {
            if (owner == null)
                return;
            var size = new Size(Math.Max(dialog.MinimumSize.Width, owner.Width * 4 / 5),
                Math.Max(dialog.MinimumSize.Height, owner.Height * 4 / 5));
            dialog.StartPosition = FormStartPosition.Manual;
            dialog.Size = size;
            dialog.Location = new Point(owner.Left + (owner.Width - size.Width) / 2, owner.Top + (owner.Height - size.Height) / 2);
        }
    }
}
