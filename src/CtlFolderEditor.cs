/*
 * Edits a FolderEditor object through one BindingSource: a folder-type combo, a site-folder-name
 * combo, an absolute folder browser and a relative-folder text box. BindUI must be called to
 * supply the instance; until then the type-change handler shows only the absolute panel, and
 * browsing or committing a type does nothing. Site folder names load asynchronously after binding,
 * and any failure is shown in an error message box.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Forms;
using Dravidor.Business;
using Dravidor.Cooperative.Business;
using Dravidor.Windows;

namespace Dravidor.Cooperative.WindowsUI
{
    public partial class CtlFolderEditor : Dravidor.Windows.Base.UserControlSystemFont
    {
        /// <summary>
        /// Set only by BindUI; each handler checks it for null before reading the folder-type
        /// flags.
        /// </summary>
        FolderEditor m_instance;


        public CtlFolderEditor()
        {
            InitializeComponent();
            this.ctlFolder.ErrorProvider = this.errorProvider;
            SetUpBindings();
        }

        void SetUpBindings()
        {
            this.cboFolderType.Bind(this.bindObject, FolderEditor.FolderTypeProperty);
            this.cboSiteFolderName.Bind(this.bindObject, FolderEditor.SiteFolderNameProperty);
            // The browser and the text box both bind to FolderProperty, so panel visibility
            // decides which one the user edits.
            this.ctlFolder.Bind(this.bindObject, FolderEditor.FolderProperty);
            this.txtRelativeFolder.Bind(this.bindObject, FolderEditor.FolderProperty);
            // SelectedIndexChanged also fires when the binding or DataSource changes the value,
            // not only when the user picks an item.
            this.cboFolderType.SelectedIndexChanged += OnFolderTypeSelectedIndexChanged;
        }


        void OnFolderTypeSelectedIndexChanged(object sender, EventArgs e)
        {
            if (m_instance == null)
            {
                this.cboSiteFolderName.Visible = false;
                this.pnlAbsolute.Visible = true;
                this.pnlRelative.Visible = false;
            }
            else
            {
                this.cboSiteFolderName.Visible = m_instance.IsFolderTypeSiteFolderRelative;
                this.pnlAbsolute.Visible = m_instance.IsFolderTypeAbsolute;
                this.pnlRelative.Visible = m_instance.IsFolderTypeRelative;
            }
        }

        public void BindUI(FolderEditor folderEditor)
        {
            m_instance = folderEditor;
            // The type list is assigned before bindObject receives the instance, so the combo
            // already has items when the bound value arrives.
            this.cboFolderType.DataSource = folderEditor.GetFolderTypeList();
            this.bindObject.DataSource = folderEditor;

            // The task is discarded; TryLoadFolderNamesAsync catches its own exceptions.
            _ = this.TryLoadFolderNamesAsync();
        }

        async Task TryLoadFolderNamesAsync()
        {
            try
            {
                string[] folderNames = await SiteConfigurationFolder.GetFolderNamesAsync();

                DisplayValueItems list = new DisplayValueItems();

                // Each name is used as both display text and value.
                foreach (string folder in folderNames)
                    list.Add(folder, folder);

                this.cboSiteFolderName.SuspendBindingsAndSetDataSource(list);

            }
            catch (Exception ex)
            {
                FormMessage.ShowError(ex);
            }
        }

        void BrowseFolder(object sender, EventArgs e)
        {
            BrowseFolder();
        }

        void BrowseFolder()
        {
            if (m_instance == null)
                return;

            string initialPath;

            if(m_instance.IsAllowedProjectRelative)
                initialPath = m_instance.GetFolderPathAPF();
            else
                initialPath = m_instance.GetFolderPathAF();


            // initialPath also receives the chosen path through ref; a false return leaves the
            // instance unchanged.
            if (!UIHelper.SelectFolder(initialPath, this.ParentForm.Handle, ref initialPath))
                return;

            m_instance.SetFolderAndTryScanForRelativeFolder(initialPath);
        }



        private void OnFolderTypeSelectionChangeCommitted(object sender, EventArgs e)
        {
            
            if (m_instance == null)
                return;

            DisplayValueItemBase<FolderTypeAPSJF> itemFolderType = this.cboFolderType.SelectedItem as DisplayValueItemBase<FolderTypeAPSJF>;
            if (itemFolderType == null)
                return;

            // If the user picks a site-relative type while no site folder is chosen, the name list
            // opens at once.
            if (itemFolderType.Value == FolderTypeAPSJF.SiteFolderRelative)
            {
                if (m_instance.SiteFolderName == string.Empty)
                    this.cboSiteFolderName.DroppedDown = true;
            }

        }
    }
}
