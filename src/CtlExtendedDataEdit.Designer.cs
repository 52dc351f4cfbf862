using System.Windows.Forms;
using Dravidor.Cooperative.Business;

namespace Dravidor.Cooperative.WindowsUI
{
    partial class CtlExtendedDataEdit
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
            this.bindObject = new System.Windows.Forms.BindingSource(this.components);
            this.pnlTop = new System.Windows.Forms.Panel();
            this.chkShowDeprecatedProperties = new System.Windows.Forms.ChkCheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.bindObject)).BeginInit();
            this.pnlTop.SuspendLayout();
            this.SuspendLayout();
            // 
            // bindObject
            // 
            this.bindObject.DataSource = typeof(Dravidor.Cooperative.Business.GenericObject);
            // 
            // pnlTop
            // 
            this.pnlTop.Controls.Add(this.chkShowDeprecatedProperties);
            this.pnlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlTop.Location = new System.Drawing.Point(0, 0);
            this.pnlTop.Name = "pnlTop";
            this.pnlTop.Size = new System.Drawing.Size(400, 32);
            this.pnlTop.TabIndex = 0;
            // 
            // chkShowDeprecatedProperties
            // 
            this.chkShowDeprecatedProperties.AutoSize = true;
            this.chkShowDeprecatedProperties.Location = new System.Drawing.Point(6, 6);
            this.chkShowDeprecatedProperties.Name = "chkShowDeprecatedProperties";
            this.chkShowDeprecatedProperties.Size = new System.Drawing.Size(173, 19);
            this.chkShowDeprecatedProperties.TabIndex = 102;
            this.chkShowDeprecatedProperties.TabStop = false;
            this.chkShowDeprecatedProperties.Text = "Show deprecated properties";
            this.chkShowDeprecatedProperties.UseVisualStyleBackColor = true;
            this.chkShowDeprecatedProperties.CheckedChanged += new System.EventHandler(this.OnShowDeprecatedPropertiesCheckedChanged);
            // 
            // CtlExtendedDataEdit
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pnlTop);
            this.Name = "CtlExtendedDataEdit";
            this.Size = new System.Drawing.Size(400, 400);
            ((System.ComponentModel.ISupportInitialize)(this.bindObject)).EndInit();
            this.pnlTop.ResumeLayout(false);
            this.pnlTop.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        public System.Windows.Forms.BindingSource bindObject;

        private CtlDataTypeDictionary m_controls = new CtlDataTypeDictionary();
        private Panel pnlTop;
        private ChkCheckBox chkShowDeprecatedProperties;



    }
}
