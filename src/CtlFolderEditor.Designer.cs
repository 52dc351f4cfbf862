namespace Dravidor.Cooperative.WindowsUI
{

    partial class CtlFolderEditor
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Only errorProvider, bindObject and toolTip belong to the components container. The
            // child controls are disposed by the base call.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.pnlFolderType = new System.Windows.Forms.Panel();
            this.cboSiteFolderName = new System.Windows.Forms.CboComboBox();
            this.cboFolderType = new System.Windows.Forms.CboComboBox();
            this.pnlAbsolute = new System.Windows.Forms.Panel();
            this.ctlFolder = new Dravidor.Windows.CtlFileFolderBrowser();
            this.pnlRelative = new System.Windows.Forms.Panel();
            this.btnBrowse = new System.Windows.Forms.BtnButton();
            this.txtRelativeFolder = new System.Windows.Forms.TxtTextBox();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.bindObject = new System.Windows.Forms.BindingSource(this.components);
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.pnlFolderType.SuspendLayout();
            this.pnlAbsolute.SuspendLayout();
            this.pnlRelative.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindObject)).BeginInit();
            this.SuspendLayout();
            // 
            // pnlFolderType
            // 
            this.pnlFolderType.Controls.Add(this.cboSiteFolderName);
            this.pnlFolderType.Controls.Add(this.cboFolderType);
            this.pnlFolderType.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlFolderType.Location = new System.Drawing.Point(0, 0);
            this.pnlFolderType.Name = "pnlFolderType";
            this.pnlFolderType.Size = new System.Drawing.Size(520, 29);
            this.pnlFolderType.TabIndex = 0;
            // 
            // cboSiteFolderName
            // 
            this.cboSiteFolderName.DisplayMember = "Display";
            this.cboSiteFolderName.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboSiteFolderName.FormattingEnabled = true;
            this.cboSiteFolderName.ItemHeight = 15;
            this.cboSiteFolderName.Location = new System.Drawing.Point(236, 0);
            this.cboSiteFolderName.Name = "cboSiteFolderName";
            this.cboSiteFolderName.Size = new System.Drawing.Size(164, 23);
            this.cboSiteFolderName.TabIndex = 1;
            this.cboSiteFolderName.ValueMember = "Value";
            // 
            // cboFolderType
            // 
            this.cboFolderType.DisplayMember = "Display";
            this.cboFolderType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboFolderType.FormattingEnabled = true;
            this.cboFolderType.ItemHeight = 15;
            this.cboFolderType.Location = new System.Drawing.Point(0, 0);
            this.cboFolderType.Name = "cboFolderType";
            this.cboFolderType.Size = new System.Drawing.Size(230, 23);
            this.cboFolderType.TabIndex = 0;
            this.cboFolderType.ValueMember = "Value";
            this.cboFolderType.SelectionChangeCommitted += new System.EventHandler(this.OnFolderTypeSelectionChangeCommitted);
            // 
            // pnlAbsolute
            // 
            this.pnlAbsolute.Controls.Add(this.ctlFolder);
            this.pnlAbsolute.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlAbsolute.Location = new System.Drawing.Point(0, 29);
            this.pnlAbsolute.Name = "pnlAbsolute";
            this.pnlAbsolute.Size = new System.Drawing.Size(520, 38);
            this.pnlAbsolute.TabIndex = 1;
            // 
            // ctlFolder
            // 
            this.ctlFolder.ErrorProvider = null;
            this.ctlFolder.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.ctlFolder.Location = new System.Drawing.Point(0, 0);
            this.ctlFolder.Margin = new System.Windows.Forms.Padding(3, 3, 0, 3);
            this.ctlFolder.Name = "ctlFolder";
            this.ctlFolder.Size = new System.Drawing.Size(520, 38);
            this.ctlFolder.TabIndex = 0;
            this.ctlFolder.Type = Dravidor.Windows.CtlFileFolderBrowser.FileFolderBrowserType.Folder;
            // 
            // pnlRelative
            // 
            this.pnlRelative.Controls.Add(this.btnBrowse);
            this.pnlRelative.Controls.Add(this.txtRelativeFolder);
            this.pnlRelative.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlRelative.Location = new System.Drawing.Point(0, 67);
            this.pnlRelative.Name = "pnlRelative";
            this.pnlRelative.Size = new System.Drawing.Size(520, 23);
            this.pnlRelative.TabIndex = 2;
            // 
            // btnBrowse
            // 
            this.btnBrowse.Image = global::Dravidor.Cooperative.WindowsUI.Properties.Resources.Browse16;
            this.btnBrowse.IsLightweight = true;
            this.btnBrowse.Location = new System.Drawing.Point(400, 0);
            this.btnBrowse.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.Size = new System.Drawing.Size(23, 23);
            this.btnBrowse.TabIndex = 1;
            this.toolTip.SetToolTip(this.btnBrowse, "Select folder");
            this.btnBrowse.UseVisualStyleBackColor = true;
            this.btnBrowse.Click += new System.EventHandler(this.BrowseFolder);
            // 
            // txtRelativeFolder
            // 
            this.txtRelativeFolder.Editable = true;
            this.errorProvider.SetIconPadding(this.txtRelativeFolder, -16);
            this.txtRelativeFolder.Location = new System.Drawing.Point(0, 0);
            this.txtRelativeFolder.Margin = new System.Windows.Forms.Padding(3, 3, 0, 3);
            this.txtRelativeFolder.MaxLength = 255;
            this.txtRelativeFolder.Name = "txtRelativeFolder";
            this.txtRelativeFolder.Size = new System.Drawing.Size(400, 23);
            this.txtRelativeFolder.TabIndex = 0;
            // 
            // errorProvider
            // 
            this.errorProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
            this.errorProvider.ContainerControl = this;
            this.errorProvider.DataSource = this.bindObject;
            // 
            // bindObject
            // 
            this.bindObject.DataSource = typeof(Dravidor.Cooperative.Business.FolderEditor);
            // 
            // CtlFolderEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pnlRelative);
            this.Controls.Add(this.pnlAbsolute);
            this.Controls.Add(this.pnlFolderType);
            this.Name = "CtlFolderEditor";
            this.Size = new System.Drawing.Size(520, 90);
            this.pnlFolderType.ResumeLayout(false);
            this.pnlAbsolute.ResumeLayout(false);
            this.pnlRelative.ResumeLayout(false);
            this.pnlRelative.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindObject)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel pnlFolderType;
        private System.Windows.Forms.Panel pnlAbsolute;
        private System.Windows.Forms.CboComboBox cboFolderType;
        private System.Windows.Forms.Panel pnlRelative;
        private System.Windows.Forms.TxtTextBox txtRelativeFolder;
        private System.Windows.Forms.CboComboBox cboSiteFolderName;
        private System.Windows.Forms.ErrorProvider errorProvider;
        /// <summary>
        /// The error provider reads its errors through this binding source. So the DataSource
        /// assigned in BindUI also decides which object's errors are shown.
        /// </summary>
        public System.Windows.Forms.BindingSource bindObject;
        public Dravidor.Windows.CtlFileFolderBrowser ctlFolder;
        private System.Windows.Forms.BtnButton btnBrowse;
        private System.Windows.Forms.ToolTip toolTip;
    }
}
