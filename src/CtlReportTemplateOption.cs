/*
 * Shows one report template option as a caption and a text box. BindUI sets the caption with a
 * trailing colon and makes the option the data source of bindOption, whose Value the text box
 * edits. The binding updates on property change, so each keystroke writes the text back to the
 * option's Value.
 */
using System.Windows.Forms;
using Dravidor.Cooperative.Business;
using Dravidor.Windows.Base;

namespace Dravidor.Cooperative.WindowsUI
{
    /// <summary>
    /// The caption and editor of one report template option, stacked top-down in the template
    /// editor's options panel.
    /// </summary>
    public class CtlReportTemplateOption : UserControlBase
    {
        public System.Windows.Forms.BindingSource bindOption;
        private LblLabel lblCaption;
        private TxtTextBox txtValue;
        private System.ComponentModel.IContainer components = null;

        public CtlReportTemplateOption()
        {
            InitializeComponent();
        }

        public void BindUI(ReportTemplateOption option)
        {
            lblCaption.Text = option.Caption + ":";
            bindOption.DataSource = option;
        }

        #region Component Designer Code
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            lblCaption = new LblLabel();
            txtValue = new TxtTextBox();
            bindOption = new System.Windows.Forms.BindingSource(components);
            ((System.ComponentModel.ISupportInitialize)bindOption).BeginInit();
            SuspendLayout();
            // 
            // lblCaption
            // 
            lblCaption.AutoEllipsis = true;
            lblCaption.Location = new System.Drawing.Point(3, 6);
            lblCaption.Name = "lblCaption";
            lblCaption.Size = new System.Drawing.Size(164, 18);
            lblCaption.TabIndex = 0;
            // 
            // txtValue
            // 
            txtValue.DataBindings.Add(new System.Windows.Forms.Binding("Text", bindOption, "Value", true, DataSourceUpdateMode.OnPropertyChanged));
            txtValue.Editable = true;
            txtValue.Location = new System.Drawing.Point(170, 3);
            txtValue.Name = "txtValue";
            txtValue.Size = new System.Drawing.Size(230, 23);
            txtValue.TabIndex = 1;
            // 
            // bindOption
            // 
            bindOption.DataSource = typeof(ReportTemplateOption);
            // 
            // CtlReportTemplateOption
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(txtValue);
            Controls.Add(lblCaption);
            Margin = new Padding(0);
            Name = "CtlReportTemplateOption";
            Size = new System.Drawing.Size(440, 29);
            ((System.ComponentModel.ISupportInitialize)bindOption).EndInit();
            ResumeLayout(false);
        }
        #endregion
    }
}
