// Stand-in for the maker's shared library (Dravidor): the bases of user controls.
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Dravidor.Windows.Base
{
    public class UserControlBase : UserControl
    {
        /// <summary>True in the designer, also inside constructors.</summary>
        protected bool IsDesignMode => LicenseManager.UsageMode == LicenseUsageMode.Designtime || DesignMode;

        /// <summary>The help topic of the control; a hosting window returns it as its own.</summary>
        public virtual string HelpKeyword => string.Empty;

        protected void SetGrid(Grid grid)
        {
            grid.SetUpDefaultContextMenu();
        }

        protected override void OnLoad(System.EventArgs e)
        {
            this.EnableBindingFormatting();
            base.OnLoad(e);
        }

        /// <summary>Called by the host after it has been shown: focuses the first control unless focus is already inside.</summary>
        public virtual void OnShown()
        {
            if (!ContainsFocus)
                SelectNextControl(null, true, true, true, false);
        }
    }

    /// <summary>A control that follows saves: <see cref="OnObjectSaved"/> runs on the UI thread for each object saved anywhere.</summary>
    public abstract class UserControlBaseOnObjectXyz : UserControlBase
    {
        protected UserControlBaseOnObjectXyz()
        {
            if (!IsDesignMode)
                ObjectEventHelper.Instance.ObjectSaved += OnObjectEventHelperObjectSaved;
        }

        public abstract void OnObjectSaved(object saved);

        private void OnObjectEventHelperObjectSaved(object sender, ObjectSavedEventArgs e)
        {
            if (IsDisposed)
                return;
            if (InvokeRequired)
                BeginInvoke(new System.Action(() => OnObjectSaved(e.Saved)));
            else
                OnObjectSaved(e.Saved);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                ObjectEventHelper.Instance.ObjectSaved -= OnObjectEventHelperObjectSaved;
            base.Dispose(disposing);
        }
    }

    /// <summary>A user control in the system's message font.</summary>
    public class UserControlSystemFont : UserControl
    {
        public UserControlSystemFont()
        {
            Font = SystemFonts.MessageBoxFont ?? SystemFonts.DefaultFont;
        }
    }
}
