/*
 * A user control that edits a file name held by a FileNameEditor business object through the
 * bindObject binding source. BindUI must be called to attach an editor; until then m_instance is
 * null, browsing does nothing and the absolute panel is shown by default. The folder type combo
 * decides which inputs are visible: the absolute file browser, the relative folder text box with
 * its browse button, or the site folder combo. The Type property picks between the open and save
 * dialogs, and the FileDialog property and SetFilters both follow that choice.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;

using Dravidor.Business;
using Dravidor.Cooperative.Business;
using Dravidor.Windows;
using Dravidor.Windows.Base;

namespace Dravidor.Cooperative.WindowsUI
{
    public partial class CtlFileNameEditor : UserControlSystemFont
    {
        /// <summary>
        /// Предопределеные опции диалогов CtlFileNameEditor
        /// </summary>
        public enum FileBrowserType { Open, Save }

        #region Constructor
        public CtlFileNameEditor()
        {
            InitializeComponent();

            // Sharing the control's error provider lets the embedded browser show the same
            // validation icons as the other inputs.
            ctlFileName.ErrorProvider = errorProvider;

            this.SetUpBindings();
        }
        #endregion

        #region Fields

        private Business.FileNameEditor m_instance = null;
        private FileBrowserType m_type = FileBrowserType.Open;
        #endregion

        #region Methods

        private void SetUpBindings()
        {
            this.cboFolderType.Bind(bindObject, Business.FileNameEditor.FolderTypeProperty);
            this.cboSiteFolderName.Bind(bindObject, Business.FileNameEditor.SiteFolderNameProperty);
            this.ctlFileName.Bind(bindObject, Business.FileNameEditor.FileNameProperty);
            // Both the absolute browser and the relative text box bind the same property, so
            // switching folder type keeps a single file name value.
            this.txtRelativeFolder.Bind(bindObject, Business.FileNameEditor.FileNameProperty);

            // This handler runs on any index change, including changes driven by binding, so panel
            // visibility follows the bound folder type and not only the user's picks.
            this.cboFolderType.SelectedIndexChanged += this.OnFolderTypeSelectedIndexChanged;
        }

        private void OnFolderTypeSelectedIndexChanged(object sender, EventArgs e)
        {
            // With no editor attached, the control falls back to the absolute layout.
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

        public void BindUI(Business.FileNameEditor fileNameEditor)
        {
            m_instance = fileNameEditor;

            // The folder type items are supplied before the binding source is pointed at the
            // editor.
            this.cboFolderType.SuspendBindingsAndSetDataSource(fileNameEditor.GetFolderTypeList());

            this.bindObject.DataSource = fileNameEditor;

            // Not awaited: the site folder list fills in later, and errors are reported inside the
            // method.
            _ = TryLoadFolderNamesAsync();
        }

        private async Task TryLoadFolderNamesAsync()
        {
            try
            {
                string[] folders = await SiteConfigurationFolder.GetFolderNamesAsync();

                DisplayValueItems list = new DisplayValueItems();
                // Each folder name serves as both display text and value.
                foreach (string folder in folders)
                    list.Add(folder, folder);

                this.cboSiteFolderName.SuspendBindingsAndSetDataSource(list);
            }
            catch (Exception ex) { FormMessage.ShowError(ex); }
        }

        [Category("Behavior")]
        [DefaultValue(typeof(FileBrowserType), "Open")]
        public FileBrowserType Type
        {
            get { return m_type; }
            set
            {
                // Changing Type keeps the inner browser's mode and the browse tooltip in step with
                // m_type.
                m_type = value;
                if (m_type == FileBrowserType.Open)
                {
                    ctlFileName.Type = CtlFileFolderBrowser.FileFolderBrowserType.Open;
                    this.toolTip.SetToolTip(btnBrowse, StringsWin.SelectFile);
                }
                else
                {
                    ctlFileName.Type = CtlFileFolderBrowser.FileFolderBrowserType.Save;
                    this.toolTip.SetToolTip(this.btnBrowse, StringsWin.SaveAs);
                }
            }
        }

        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public FileDialog FileDialog
        {
            get
            {
                if (m_type == FileBrowserType.Open) return dlgFileOpen;
                return dlgFileSave;
            }
        }

        /// <summary>
        /// Only the dialogs matching the current Type get the filter, so set Type first; otherwise
        /// the filter lands on the unused pair.
        /// </summary>
        public void SetFilters(string filter)
        {
            if (m_type == FileBrowserType.Open)
            {
                dlgFileOpen.Filter = filter;
                ctlFileName.dlgFileOpen.Filter = filter;
            }
            else
            {
                dlgFileSave.Filter = filter;
                ctlFileName.dlgFileSave.Filter = filter;
            }
        }

        #endregion

        private void BrowseFileName(object sender, EventArgs e)
        {
            this.BrowseFileName();
        }

        private void BrowseFileName()
        {
            if (m_instance == null) return;

            string fileName;

            // The path is chosen by whether owner-relative paths are allowed; the two GetFilePath
            // methods are used as named.
            if (m_instance.IsAllowedOwnerRelative)
                fileName = m_instance.GetFilePathAPF(); //Abs/Prop./Rel.
            else
                fileName = m_instance.GetFilePathAF(); //Абсолютный

            FileDialog dlgFile = this.FileDialog;
            // Update the dialog to present the right folder and file
            try
            {
                // An existing file presets both folder and name, and an existing directory presets
                // only the folder. A missing path presets nothing, an empty name falls back to the
                // editor's folder path, and any exception here is swallowed so the dialog still
                // opens.
                if (fileName != string.Empty)
                {
                    if (File.Exists(fileName))
                    {
                        dlgFile.InitialDirectory = Path.GetDirectoryName(fileName);
                        dlgFile.FileName = Path.GetFileName(fileName);
                    }
                    else if (System.IO.Directory.Exists(fileName))
                        dlgFile.InitialDirectory = fileName;
                }
                else
                {
                    string folderName = m_instance.GetFolderPath();
                    if (folderName != string.Empty)
                        dlgFile.InitialDirectory = folderName;
                }
            }
            catch { }

            // Cancelling leaves the file name unchanged.
            if (dlgFile.ShowDialog(this) != DialogResult.OK) return;

            // The editor receives the chosen path and may rewrite it against a relative folder;
            // the bound inputs then update.
            fileName = dlgFile.FileName;

            // Update the UI and cause databinding
            m_instance.SetFileNameAndTryScanForRelativeFolder(fileName);
        }

        /// <summary>
        /// Fires only on the user's own choice, not on binding changes.
        /// </summary>
        private void OnFolderTypeSelectionChangeCommitted(object sender, EventArgs e)
        {
            if (m_instance == null) return;

            DisplayValueItemBase<FolderTypeAPSJF> itemFolderType = this.cboFolderType.SelectedItem as DisplayValueItemBase<FolderTypeAPSJF>;
            if (itemFolderType == null) return;
            if (itemFolderType.Value == FolderTypeAPSJF.SiteFolderRelative)
            {
                // Choosing site-folder-relative with no site folder set yet opens the site folder
                // list to prompt for one.
                if (m_instance.SiteFolderName == string.Empty)
                    this.cboSiteFolderName.DroppedDown = true;
            }
        }

    }
}
