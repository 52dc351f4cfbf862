/*
 * Hosts a generic class list control in a dockable form. When the form is shown, it binds the list
 * asynchronously between BeforeLoading and AfterLoading, and it takes its help keyword from the
 * hosted control.
 */
using System;
using System.Windows.Forms;
using Dravidor.Windows;
using Dravidor.Cooperative.Business;
using Dravidor.Cooperative.WindowsUI.Properties;
using Dravidor.Cooperative.WindowsUI.Base;
using Dravidor.Business;

namespace Dravidor.Cooperative.WindowsUI
{
    public partial class FormGenericClassList : FormDockBase
    {
        public FormGenericClassList()
        {
            InitializeComponent();
        }

        protected async override void OnShown(System.EventArgs e)
        {
            base.OnShown(e);
            this.BeforeLoading(true);

            // The await hands control back to the message loop, so AfterLoading runs only after
            // the list control has finished binding.
            await ctlGenericClassList.BindUIAsync();

            this.AfterLoading(true);
        }

        public override string HelpKeyword
        {
            get { return ctlGenericClassList.HelpKeyword; }
        }
    }
}
