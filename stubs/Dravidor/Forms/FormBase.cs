// Stand-in for the maker's shared library (Dravidor): the base of every window.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace Dravidor.Windows.Base
{
    /// <summary>
    /// The base window: sets its icon and the product suffix of its caption on load, and previews
    /// keys (KeyPreview) so that forms can react to Enter and Escape.
    /// </summary>
    public class FormBase : Form
    {
        public FormBase()
        {
            KeyPreview = true;
            // The windows are designed in Segoe UI 9 (AutoScaleDimensions 7x15). Mono's smaller
            // default font scales their 23-pixel buttons down to 21, too low for Mono to draw the text.
            Font = new Font("Segoe UI", 9F);
        }

        /// <summary>True in the designer, also inside constructors.</summary>
        protected bool IsDesignMode => LicenseManager.UsageMode == LicenseUsageMode.Designtime || DesignMode;

        /// <summary>The window's help topic (no help ships with the program).</summary>
        public virtual string HelpKeyword => string.Empty;

        /// <summary>True appends " - &lt;product&gt;" to the caption.</summary>
        public virtual bool UseFormTextSuffix => true;

        public void BeforeLoading(bool disableControls = false)
        {
            FormExtensions.BeforeLoading(this, disableControls);
        }

        public void AfterLoading(bool disableControls = false)
        {
            FormExtensions.AfterLoading(this, disableControls);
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
                this.EnableBindingFormatting();
                SetIcon();
                string product = Assembly.GetEntryAssembly()?.GetCustomAttribute<AssemblyProductAttribute>()?.Product;
                if (UseFormTextSuffix && !string.IsNullOrEmpty(product))
                    Text += " - " + product;
            }
            base.OnLoad(e);
            if (!IsDesignMode)
                BindingSourceExtensions.RaiseCurrentItemChangedOnItemChange(this);
        }
    }
}
