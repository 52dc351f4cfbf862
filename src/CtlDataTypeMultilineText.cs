/*
 * Reuses CtlDataTypeString's text box and makes it multiline, 71 pixels tall in a 610 by 77
 * control, with the copy button at x 570, to the right of the 400-wide box.
 */
using Dravidor.Windows;
using Dravidor.Cooperative.Business;

namespace Dravidor.Cooperative.WindowsUI
{
	public class CtlDataTypeMultilineText : CtlDataTypeString
	{
		private System.ComponentModel.IContainer components = null;

		public CtlDataTypeMultilineText( )
			: base()
		{
			InitializeComponent();
		}

		#region Component Designer Code

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
            ((System.ComponentModel.ISupportInitialize)(this.bindProperty)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ewiProperty)).BeginInit();
            this.SuspendLayout();
            // 
            // txtValue
            // 
            this.txtValue.Multiline = true;
            this.txtValue.Size = new System.Drawing.Size(400, 71);
            // 
            // btnCopyValue
            // 
            this.btnCopyValue.Location = new System.Drawing.Point(570, 3);
            // 
            // CtlDataTypeMultilineText
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "CtlDataTypeMultilineText";
            this.Size = new System.Drawing.Size(610, 77);
            ((System.ComponentModel.ISupportInitialize)(this.bindProperty)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ewiProperty)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}

		#endregion
	}
}
