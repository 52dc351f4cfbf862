namespace Dravidor.Cooperative.WindowsUI
{
    partial class FormGenericObjectEdit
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

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.ctlGenericObjectEdit = new Dravidor.Cooperative.WindowsUI.CtlGenericObjectEdit();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.bindObject)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ewiProvider)).BeginInit();
            this.pnlMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // bindObject
            // 
            this.bindObject.DataSource = typeof(Dravidor.Cooperative.Business.IGenericObject);
            // 
            // pnlMain
            // 
            this.pnlMain.AutoScroll = true;
            this.pnlMain.Controls.Add(this.ctlGenericObjectEdit);
            this.pnlMain.Padding = new System.Windows.Forms.Padding(0, 0, 0, 6);
            this.pnlMain.Size = new System.Drawing.Size(584, 326);
            // 
            // pnlBottomBaseDialog
            // 
            this.pnlBottomBaseDialog.Location = new System.Drawing.Point(0, 326);
            this.pnlBottomBaseDialog.Size = new System.Drawing.Size(584, 35);
            // 
            // ctlGenericObjectEdit
            // 
            this.ctlGenericObjectEdit.AutoScroll = true;
            this.ctlGenericObjectEdit.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ctlGenericObjectEdit.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.ctlGenericObjectEdit.Location = new System.Drawing.Point(0, 0);
            this.ctlGenericObjectEdit.Name = "ctlGenericObjectEdit";
            this.ctlGenericObjectEdit.Padding = new System.Windows.Forms.Padding(6, 9, 12, 6);
            this.ctlGenericObjectEdit.Size = new System.Drawing.Size(584, 320);
            this.ctlGenericObjectEdit.TabIndex = 3;
            // 
            // FormGenericObjectEdit
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(584, 361);
            this.Name = "FormGenericObjectEdit";
            this.Text = "Edit generic object";
            ((System.ComponentModel.ISupportInitialize)(this.bindObject)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ewiProvider)).EndInit();
            this.pnlMain.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.ToolTip toolTip;
        private CtlGenericObjectEdit ctlGenericObjectEdit;
    }
}
