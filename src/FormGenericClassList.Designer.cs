namespace Dravidor.Cooperative.WindowsUI
{
    partial class FormGenericClassList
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
            this.pnlMain = new System.Windows.Forms.Panel();
            this.ctlGenericClassList = new Dravidor.Cooperative.WindowsUI.CtlGenericClassList();
            this.pnlMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlMain
            // 
            this.pnlMain.Controls.Add(this.ctlGenericClassList);
            this.pnlMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlMain.Location = new System.Drawing.Point(0, 0);
            this.pnlMain.Name = "pnlMain";
            this.pnlMain.Padding = new System.Windows.Forms.Padding(6);
            this.pnlMain.Size = new System.Drawing.Size(384, 201);
            this.pnlMain.TabIndex = 0;
            // 
            // ctlGenericClassList
            // 
            this.ctlGenericClassList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ctlGenericClassList.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.ctlGenericClassList.Location = new System.Drawing.Point(6, 6);
            this.ctlGenericClassList.Name = "ctlGenericClassList";
            this.ctlGenericClassList.Size = new System.Drawing.Size(372, 189);
            this.ctlGenericClassList.TabIndex = 0;
            // 
            // FormGenericClassList
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(384, 201);
            this.Controls.Add(this.pnlMain);
            this.MinimumSize = new System.Drawing.Size(400, 240);
            this.Name = "FormGenericClassList";
            this.ShowIcon = false;
            this.Text = "Generic classes";
            this.pnlMain.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Panel pnlMain;
        private CtlGenericClassList ctlGenericClassList;
    }
}
