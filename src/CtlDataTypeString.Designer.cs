using Dravidor.Cooperative.Business;

namespace Dravidor.Cooperative.WindowsUI
{
    partial class CtlDataTypeString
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
            this.txtValue = new System.Windows.Forms.TxtTextBox();
            ((System.ComponentModel.ISupportInitialize)(this.bindProperty)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ewiProperty)).BeginInit();
            this.SuspendLayout();
            // 
            // txtValue
            // 
            this.txtValue.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.bindProperty, "StringValue", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.txtValue.Editable = true;
            this.txtValue.Location = new System.Drawing.Point(170, 3);
            this.txtValue.Name = "txtValue";
            this.txtValue.Size = new System.Drawing.Size(230, 23);
            this.txtValue.TabIndex = 1;
            this.txtValue.KeyUp += new System.Windows.Forms.KeyEventHandler(this.OnValueKeyUp);
            // 
            // CtlDataTypeString
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.txtValue);
            this.Name = "CtlDataTypeString";
            this.Controls.SetChildIndex(this.btnCopyValue, 0);
            this.Controls.SetChildIndex(this.lblProperty, 0);
            this.Controls.SetChildIndex(this.txtValue, 0);
            ((System.ComponentModel.ISupportInitialize)(this.bindProperty)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ewiProperty)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        protected System.Windows.Forms.TxtTextBox txtValue;
    }
}
