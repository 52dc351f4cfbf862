using Dravidor.Cooperative.Business;

namespace Dravidor.Cooperative.WindowsUI
{
    partial class CtlDataTypeText
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            ((System.ComponentModel.ISupportInitialize)(this.bindProperty)).BeginInit();
            this.SuspendLayout();
            // 
            // CtlDataTypeText
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "CtlDataTypeText";
            ((System.ComponentModel.ISupportInitialize)(this.bindProperty)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
