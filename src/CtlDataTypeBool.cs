/*
 * Edits a boolean property with a toggle checkbox. The checkbox's CheckState is bound to the
 * property's BoolValue and writes back as soon as it changes. SetProperty runs the base setup
 * first, then picks which text pair the toggle shows from the property's data type.
 */
using System;

using Dravidor.Business;
using Dravidor.Windows;
using Dravidor.Cooperative.Business;

using System.Windows.Forms;

namespace Dravidor.Cooperative.WindowsUI
{
	public class CtlDataTypeBool : CtlDataTypeBase
	{
		private System.ComponentModel.IContainer components = null;

		private ChkToggle chkValue;

		public CtlDataTypeBool( )
			: base()
		{
			InitializeComponent();
		}

		public override void SetProperty( GenericObjectProperty property )
		{
			base.SetProperty(property);
			// Any other data type leaves the TextDisplay from the previous call, or the
			// designer's, unchanged.
			switch (property.PropertyTypeDataType)
			{
				case DataTypeEnum.Bool:
					chkValue.TextDisplay = BoolDisplay.TrueFalse;
					break;
				case DataTypeEnum.BoolYN:
					chkValue.TextDisplay = BoolDisplay.YesNo;
					break;
				case DataTypeEnum.BoolOnOff:
					chkValue.TextDisplay = BoolDisplay.OnOff;
					break;
			}
		}

		protected override void OnShowCopyButton( )
		{
			SetDefaultIconPaddingForCopyButton(chkValue);
		}

		#region Events

		private void OnValueClick( object sender, EventArgs e )
		{
			// The binding already writes BoolValue; this only tells the base control that the user
			// edited the value.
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
			this.chkValue = new System.Windows.Forms.ChkToggle();
			((System.ComponentModel.ISupportInitialize)(this.bindProperty)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ewiProperty)).BeginInit();
			this.SuspendLayout();
			// 
			// btnCopyValue
			// 
			this.btnCopyValue.Location = new System.Drawing.Point(245, 3);
			// 
			// chkValue
			// 
			this.chkValue.DataBindings.Add(new System.Windows.Forms.Binding("CheckState", this.bindProperty, "BoolValue", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
			this.chkValue.Location = new System.Drawing.Point(170, 3);
			this.chkValue.Margin = new System.Windows.Forms.Padding(3, 3, 0, 3);
			this.chkValue.Name = "chkValue";
			this.chkValue.Size = new System.Drawing.Size(75, 23);
			this.chkValue.TabIndex = 1;
			this.chkValue.Text = "False";
			this.chkValue.UseVisualStyleBackColor = true;
			this.chkValue.Click += new System.EventHandler(this.OnValueClick);
			// 
			// CtlDataTypeBool
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.chkValue);
			this.Name = "CtlDataTypeBool";
			this.Controls.SetChildIndex(this.btnCopyValue, 0);
			this.Controls.SetChildIndex(this.lblProperty, 0);
			this.Controls.SetChildIndex(this.chkValue, 0);
			((System.ComponentModel.ISupportInitialize)(this.bindProperty)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ewiProperty)).EndInit();
			this.ResumeLayout(false);

		}

		#endregion
	}
}
