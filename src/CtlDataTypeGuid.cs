/*
 * Edits a Guid property as text in a masked box bound to GuidValue, and reports a change on each
 * key release.
 */
using Dravidor.Windows;
using Dravidor.Cooperative.Business;

using MaskedTextBox = System.Windows.Forms.MaskedTextBox;

using KeyEventArgs = System.Windows.Forms.KeyEventArgs;

namespace Dravidor.Cooperative.WindowsUI
{
	public class CtlDataTypeGuid : CtlDataTypeBase
	{
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// The mask lays out 8-4-4-4-12 required alphanumeric slots in the hyphenated Guid form.
		/// Consolas keeps every slot the same width.
		/// </summary>
		private MaskedTextBox txtValue;

		public CtlDataTypeGuid( )
			: base()
		{
			InitializeComponent();
		}

		protected override void OnShowCopyButton( )
		{
			SetDefaultIconPaddingForCopyButton(txtValue);
		}

		#region Events

		private void OnValueKeyUp( object sender, KeyEventArgs e )
		{
			OnPropertyValueChanged();
		}

		#endregion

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
            this.txtValue = new System.Windows.Forms.MaskedTextBox();
            ((System.ComponentModel.ISupportInitialize)(this.bindProperty)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ewiProperty)).BeginInit();
            this.SuspendLayout();
            // 
            // btnCopyValue
            // 
            this.btnCopyValue.Location = new System.Drawing.Point(570, 3);
            // 
            // txtValue
            // 
            this.txtValue.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.bindProperty, "GuidValue", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.txtValue.Font = new System.Drawing.Font("Consolas", 9F);
            this.txtValue.Location = new System.Drawing.Point(170, 3);
            this.txtValue.Mask = "AAAAAAAA-AAAA-AAAA-AAAA-AAAAAAAAAAAA";
            this.txtValue.Name = "txtValue";
            this.txtValue.Size = new System.Drawing.Size(400, 22);
            this.txtValue.TabIndex = 1;
            this.txtValue.KeyUp += new System.Windows.Forms.KeyEventHandler(this.OnValueKeyUp);
            // 
            // CtlDataTypeGuid
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.txtValue);
            this.Name = "CtlDataTypeGuid";
            this.Size = new System.Drawing.Size(610, 29);
            this.Controls.SetChildIndex(this.btnCopyValue, 0);
            this.Controls.SetChildIndex(this.lblProperty, 0);
            this.Controls.SetChildIndex(this.txtValue, 0);
            ((System.ComponentModel.ISupportInitialize)(this.bindProperty)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ewiProperty)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}

		#endregion
	}
}
