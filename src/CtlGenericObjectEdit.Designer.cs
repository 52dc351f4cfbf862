namespace Dravidor.Cooperative.WindowsUI
{
    partial class CtlGenericObjectEdit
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
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.pnlTop = new System.Windows.Forms.Panel();
            this.lnkCopyNameToFirstProperty = new System.Windows.Forms.LnkLabel();
            this.lnkCopyValuesFromAnotherObject = new System.Windows.Forms.LnkLabel();
            this.txtGenericClassName = new System.Windows.Forms.TxtTextBox();
            this.lblGenericClassName = new System.Windows.Forms.LblLabel();
            this.chkShowDeprecatedProperties = new System.Windows.Forms.ChkCheckBox();
            this.txtId = new System.Windows.Forms.TxtTextBox();
            this.txtName = new System.Windows.Forms.TxtTextBox();
            this.lblId = new System.Windows.Forms.LblLabel();
            this.lblName = new System.Windows.Forms.LblLabel();
            this.bindChild = new System.Windows.Forms.BindingSource(this.components);
            this.epChild = new System.Windows.Forms.ErrorProvider(this.components);
            this.pnlTop.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bindChild)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.epChild)).BeginInit();
            this.SuspendLayout();
            // 
            // bindChild
            // 
            this.bindChild.DataSource = typeof(Dravidor.Cooperative.Business.GenericObject);
            // 
            // pnlTop
            // 
            this.pnlTop.Controls.Add(this.lnkCopyNameToFirstProperty);
            this.pnlTop.Controls.Add(this.lnkCopyValuesFromAnotherObject);
            this.pnlTop.Controls.Add(this.txtGenericClassName);
            this.pnlTop.Controls.Add(this.lblGenericClassName);
            this.pnlTop.Controls.Add(this.chkShowDeprecatedProperties);
            this.pnlTop.Controls.Add(this.txtId);
            this.pnlTop.Controls.Add(this.txtName);
            this.pnlTop.Controls.Add(this.lblId);
            this.pnlTop.Controls.Add(this.lblName);
            this.pnlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlTop.Location = new System.Drawing.Point(0, 0);
            this.pnlTop.Name = "pnlTop";
            this.pnlTop.Size = new System.Drawing.Size(600, 87);
            this.pnlTop.TabIndex = 0;
            // 
            // lnkCopyNameToFirstProperty
            // 
            this.lnkCopyNameToFirstProperty.AutoSize = true;
            this.lnkCopyNameToFirstProperty.Location = new System.Drawing.Point(420, 64);
            this.lnkCopyNameToFirstProperty.Name = "lnkCopyNameToFirstProperty";
            this.lnkCopyNameToFirstProperty.Size = new System.Drawing.Size(99, 15);
            this.lnkCopyNameToFirstProperty.TabIndex = 106;
            this.lnkCopyNameToFirstProperty.TabStop = true;
            this.lnkCopyNameToFirstProperty.Text = "Copy name to {0}";
            this.lnkCopyNameToFirstProperty.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.CopyNameToFirstProperty);
            // 
            // lnkCopyValuesFromAnotherObject
            // 
            this.lnkCopyValuesFromAnotherObject.AutoSize = true;
            this.lnkCopyValuesFromAnotherObject.Location = new System.Drawing.Point(420, 35);
            this.lnkCopyValuesFromAnotherObject.Name = "lnkCopyValuesFromAnotherObject";
            this.lnkCopyValuesFromAnotherObject.Size = new System.Drawing.Size(180, 15);
            this.lnkCopyValuesFromAnotherObject.TabIndex = 105;
            this.lnkCopyValuesFromAnotherObject.TabStop = true;
            this.lnkCopyValuesFromAnotherObject.Text = "Copy values from another object";
            this.lnkCopyValuesFromAnotherObject.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.CopyValuesFromAnotherObject);
            // 
            // txtGenericClassName
            // 
            this.txtGenericClassName.Editable = false;
            this.txtGenericClassName.Location = new System.Drawing.Point(170, 32);
            this.txtGenericClassName.Name = "txtGenericClassName";
            this.txtGenericClassName.ReadOnly = true;
            this.txtGenericClassName.Size = new System.Drawing.Size(230, 23);
            this.txtGenericClassName.TabIndex = 104;
            this.txtGenericClassName.TabStop = false;
            // 
            // lblGenericClassName
            // 
            this.lblGenericClassName.AutoSize = true;
            this.lblGenericClassName.Location = new System.Drawing.Point(3, 35);
            this.lblGenericClassName.Name = "lblGenericClassName";
            this.lblGenericClassName.Size = new System.Drawing.Size(78, 15);
            this.lblGenericClassName.TabIndex = 103;
            this.lblGenericClassName.Text = "Generic class:";
            // 
            // chkShowDeprecatedProperties
            // 
            this.chkShowDeprecatedProperties.AutoSize = true;
            this.chkShowDeprecatedProperties.Location = new System.Drawing.Point(423, 5);
            this.chkShowDeprecatedProperties.Name = "chkShowDeprecatedProperties";
            this.chkShowDeprecatedProperties.Size = new System.Drawing.Size(173, 19);
            this.chkShowDeprecatedProperties.TabIndex = 102;
            this.chkShowDeprecatedProperties.TabStop = false;
            this.chkShowDeprecatedProperties.Text = "Show deprecated properties";
            this.chkShowDeprecatedProperties.UseVisualStyleBackColor = true;
            this.chkShowDeprecatedProperties.CheckedChanged += new System.EventHandler(this.OnShowDeprecatedPropertiesCheckedChanged);
            // 
            // txtId
            // 
            this.txtId.Editable = false;
            this.txtId.Location = new System.Drawing.Point(170, 3);
            this.txtId.Name = "txtId";
            this.txtId.ReadOnly = true;
            this.txtId.Size = new System.Drawing.Size(230, 23);
            this.txtId.TabIndex = 101;
            this.txtId.TabStop = false;
            // 
            // txtName
            // 
            this.txtName.Editable = true;
            this.txtName.Location = new System.Drawing.Point(170, 61);
            this.txtName.MaxLength = 255;
            this.txtName.Name = "txtName";
            this.txtName.Size = new System.Drawing.Size(230, 23);
            this.txtName.TabIndex = 1;
            // 
            // lblId
            // 
            this.lblId.AutoSize = true;
            this.lblId.Location = new System.Drawing.Point(3, 6);
            this.lblId.Name = "lblId";
            this.lblId.Size = new System.Drawing.Size(20, 15);
            this.lblId.TabIndex = 100;
            this.lblId.Text = "Id:";
            // 
            // lblName
            // 
            this.lblName.AutoSize = true;
            this.lblName.Location = new System.Drawing.Point(3, 64);
            this.lblName.Name = "lblName";
            this.lblName.Size = new System.Drawing.Size(42, 15);
            this.lblName.TabIndex = 0;
            this.lblName.Text = "Name:";
            // 
            // epChild
            // 
            this.epChild.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
            this.epChild.ContainerControl = this;
            this.epChild.DataSource = this.bindChild;
            // 
            // CtlGenericObjectEdit
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pnlTop);
            this.Name = "CtlGenericObjectEdit";
            this.Size = new System.Drawing.Size(600, 300);
            this.pnlTop.ResumeLayout(false);
            this.pnlTop.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bindChild)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.epChild)).EndInit();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.ToolTip toolTip;
        private System.Windows.Forms.Panel pnlTop;
        private System.Windows.Forms.TxtTextBox txtGenericClassName;
        private System.Windows.Forms.LblLabel lblGenericClassName;
        private System.Windows.Forms.ChkCheckBox chkShowDeprecatedProperties;
        private System.Windows.Forms.TxtTextBox txtId;
        private System.Windows.Forms.LblLabel lblId;
        private System.Windows.Forms.LblLabel lblName;
        private System.Windows.Forms.BindingSource bindChild;
        private System.Windows.Forms.LnkLabel lnkCopyValuesFromAnotherObject;
        private System.Windows.Forms.ErrorProvider epChild;
        private System.Windows.Forms.LnkLabel lnkCopyNameToFirstProperty;
        public System.Windows.Forms.TxtTextBox txtName;
    }
}
