// Stand-in for the maker's shared library (Dravidor): the base of every window.
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace Dravidor.Windows.Base
{
    /// <summary>
    /// The base window: sets its icon and the product suffix of its caption on load, opens the
    /// help topic of <see cref="HelpKeyword"/> on F1, and previews keys (KeyPreview) so that
    /// forms can react to Enter and Escape.
    /// </summary>
    public class FormBase : Form
    {
        public FormBase()
        {
            KeyPreview = true;
            // The font the designer files were laid out in (AutoScaleDimensions 7x15): with Mono's
            // smaller default font the forms shrink and their 23-pixel buttons lose their text.
            Font = new Font("Segoe UI", 9F);
        }

        /// <summary>True in the designer, also inside constructors.</summary>
        protected bool IsDesignMode => LicenseManager.UsageMode == LicenseUsageMode.Designtime || DesignMode;

        /// <summary>The help topic opened by F1 (Help/&lt;keyword&gt;.html beside the program).</summary>
        public virtual string HelpKeyword => string.Empty;

        /// <summary>True appends " - &lt;product&gt;" to the caption.</summary>
        public virtual bool UseFormTextSuffix => true;

        public void BeforeLoading(bool flag = false)
        {
            FormExtensions.BeforeLoading(this, flag);
        }

        public void AfterLoading(bool flag = false)
        {
            FormExtensions.AfterLoading(this, flag);
        }

        /// <summary>Sets the icon on load: by default that of the application's first window.</summary>
        protected virtual void SetIcon()
        {
            Form main = Application.OpenForms.Count > 0 ? Application.OpenForms[0] : null;
            if (main != null && main != this && main.Icon != null)
                Icon = main.Icon;
        }

        protected void SetIcon(Image image)
        {
            if (image == null)
                return;
            try
            {
                using (var bitmap = new Bitmap(image, 16, 16))
                    Icon = Icon.FromHandle(bitmap.GetHicon());
            }
            catch (Exception ex)
            {
                ex.Dump();
            }
        }

        protected void SetGrid(Grid grid)
        {
            grid.SetUpDefaultContextMenu();
        }

        protected override void OnLoad(EventArgs e)
        {
            if (!IsDesignMode)
            {
                SetIcon();
                string product = Assembly.GetEntryAssembly()?.GetCustomAttribute<AssemblyProductAttribute>()?.Product;
                if (UseFormTextSuffix && !string.IsNullOrEmpty(product))
                    Text += " - " + product;
            }
            base.OnLoad(e);
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData == Keys.F1 && !string.IsNullOrEmpty(HelpKeyword))
            {
                ProcessHelper.TryOpen(Path.Combine(Application.StartupPath, "Help", HelpKeyword + ".html"));
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }
    }
}
