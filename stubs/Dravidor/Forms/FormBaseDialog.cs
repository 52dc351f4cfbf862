// Stand-in for the maker's shared library (Dravidor): the base of dialogs with OK and Cancel.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Dravidor.Windows.Base
{
    /// <summary>
    /// A dialog: pnlMain (fill) over pnlBottomBaseDialog with OK and Cancel on the right. OK runs
    /// <see cref="OKAsync"/>; with <see cref="OKOnEnterKeyUp"/> releasing Enter does too.
    /// </summary>
    public class FormBaseDialog : FormBase
    {
        protected Panel pnlMain;
        protected Panel pnlBottomBaseDialog;
        internal readonly BtnButton m_btnOK = new BtnButton();
        internal readonly BtnButton m_btnCancel = new BtnButton();
        // OK, Cancel (and Apply) right to left, 23 pixels high with the 12-pixel margin below
        // them; a subclass's own panel in pnlBottomBaseDialog docks beside it at full height.
        private readonly FlowLayoutPanel m_pnlButtons = new FlowLayoutPanel { Dock = DockStyle.Right, AutoSize = true,
            AutoSizeMode = AutoSizeMode.GrowAndShrink, FlowDirection = FlowDirection.RightToLeft, WrapContents = false };

        public FormBaseDialog()
        {
            pnlMain = new Panel { Name = "pnlMain", Dock = DockStyle.Fill };
            pnlBottomBaseDialog = new Panel { Name = "pnlBottomBaseDialog", Dock = DockStyle.Bottom, Height = 35, Padding = new Padding(12, 0, 12, 0) };
            pnlBottomBaseDialog.Controls.Add(m_pnlButtons);
            AddBottomButton(m_btnOK, "OK");
            AddBottomButton(m_btnCancel, "Cancel");
            m_btnOK.Click += OnOKClick;
            m_btnCancel.Click += OnCancelClick;
            Controls.Add(pnlMain);
            Controls.Add(pnlBottomBaseDialog);
            AcceptButton = m_btnOK;
            CancelButton = m_btnCancel;
        }

        /// <summary>True: releasing Enter runs OK (used with grids whose SuppressEnterKey is set).</summary>
        public bool OKOnEnterKeyUp { get; set; }

        /// <summary>Adds a button right of the bottom panel's buttons, after a 6-pixel spacer.</summary>
        internal void AddBottomButton(Button button, string text)
        {
            button.Text = text;
            button.Size = new System.Drawing.Size(75, 23);
            button.Margin = new Padding(6, 0, 0, 0);
            m_pnlButtons.Controls.Add(button);
            m_pnlButtons.Controls.SetChildIndex(button, 0);
        }

        /// <summary>Validates the controls (pushing pending binding values), then closes the dialog with OK.</summary>
        protected virtual Task OKAsync()
        {
            if (ValidateChildren())
                CloseWith(DialogResult.OK);
            return Task.CompletedTask;
        }

        /// <summary>Closes the dialog with Cancel.</summary>
        internal virtual Task CancelAsync()
        {
            CloseWith(DialogResult.Cancel);
            return Task.CompletedTask;
        }

        /// <summary>Sets the result, which ends a modal dialog; a modeless one is closed.</summary>
        internal void CloseWith(DialogResult result)
        {
            DialogResult = result;
            if (!Modal)
                Close();
        }

        private async void OnOKClick(object sender, EventArgs e)
        {
            try
            {
                await OKAsync();
            }
            catch (Exception ex)
            {
                FormMessage.ShowError(ex);
            }
        }

        private async void OnCancelClick(object sender, EventArgs e)
        {
            try
            {
                await CancelAsync();
            }
            catch (Exception ex)
            {
                FormMessage.ShowError(ex);
            }
        }

        /// <summary>
        /// Mono destroys a dialog's handles when ShowDialog returns, and its TreeView forgets the
        /// selected node with its handle (.NET's keeps it): keep the selections for the caller.
        /// </summary>
        protected override void DestroyHandle()
        {
            var selections = new List<KeyValuePair<TreeView, TreeNode>>();
            CollectTreeSelections(this, selections);
            base.DestroyHandle();
            foreach (var selection in selections)
                selection.Key.SelectedNode = selection.Value;
        }

        private static void CollectTreeSelections(Control control, List<KeyValuePair<TreeView, TreeNode>> selections)
        {
            if (control is TreeView tree && tree.SelectedNode != null)
                selections.Add(new KeyValuePair<TreeView, TreeNode>(tree, tree.SelectedNode));
            foreach (Control child in control.Controls)
                CollectTreeSelections(child, selections);
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            if (OKOnEnterKeyUp && e.KeyCode == Keys.Enter && DialogResult == DialogResult.None && Visible)
            {
                e.Handled = true;
                OnOKClick(this, EventArgs.Empty);
                return;
            }
            base.OnKeyUp(e);
        }
    }
}
