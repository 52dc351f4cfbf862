/*
 * Edits an integer property in a numeric text box bound to IntegerValue. A grey units label beside
 * the box takes its text from the property through SetUnitTypeName, and the label moves along when
 * the copy button is shown.
 */
using Dravidor.Cooperative.Business;
using Dravidor.Windows;

using KeyEventArgs = System.Windows.Forms.KeyEventArgs;
using LblLabel = System.Windows.Forms.LblLabel;

using TxtNumeric = System.Windows.Forms.TxtNumeric;

namespace Dravidor.Cooperative.WindowsUI
{
	public class CtlDataTypeInteger : CtlDataTypeBase
	{
		private System.ComponentModel.IContainer components = null;

		private TxtNumeric txtValue;
		private LblLabel lblUnits;

		public CtlDataTypeInteger( )
			: base()
		{
			InitializeComponent();
			// Replaces the designer's null with a format that shows no fractional digits; as a
			// .NET custom format, 12 reads 12 with no trailing point.
			txtValue.CustomFormatString = "0.";
		}

		public override void SetProperty( GenericObjectProperty property )
		{
			base.SetProperty(property);
			SetUnitTypeName(property, lblUnits);
		}

		protected override void OnShowCopyButton( )
		{
			SetDefaultIconPaddingForCopyButton(txtValue);
			// Each call moves the label right by the icon width again, for example from 423 to 439
			// for a 16-pixel icon.
			lblUnits.Location = new System.Drawing.Point(lblUnits.Location.X + ewiProperty.Icon.Width, lblUnits.Location.Y);
		}

		private void OnValueKeyUp( object sender, KeyEventArgs e )
		{
			// Any key release reports a change, even one that leaves the number as it was.
			OnPropertyValueChanged();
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
			this.txtValue = new System.Windows.Forms.TxtNumeric();
			this.lblUnits = new System.Windows.Forms.LblLabel();
			((System.ComponentModel.ISupportInitialize)(this.bindProperty)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ewiProperty)).BeginInit();
			this.SuspendLayout();
			// 
			// txtValue
			// 
			this.txtValue.AllowGroupSeparator = false;
			this.txtValue.CustomFormatString = null;
			this.txtValue.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.bindProperty, "IntegerValue", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged, null, "0.##"));
			this.txtValue.Editable = true;
			this.txtValue.Location = new System.Drawing.Point(170, 3);
			this.txtValue.Name = "txtValue";
			this.txtValue.Size = new System.Drawing.Size(230, 23);
			this.txtValue.TabIndex = 1;
			this.txtValue.KeyUp += new System.Windows.Forms.KeyEventHandler(this.OnValueKeyUp);
			// 
			// lblUnits
			// 
			this.lblUnits.AutoSize = true;
			this.lblUnits.ForeColor = System.Drawing.SystemColors.GrayText;
			this.lblUnits.Location = new System.Drawing.Point(423, 6);
			this.lblUnits.Name = "lblUnits";
			this.lblUnits.Size = new System.Drawing.Size(42, 15);
			this.lblUnits.TabIndex = 2;
			this.lblUnits.Text = "(Units)";
			// 
			// CtlDataTypeInteger
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.lblUnits);
			this.Controls.Add(this.txtValue);
			this.Name = "CtlDataTypeInteger";
			this.Controls.SetChildIndex(this.btnCopyValue, 0);
			this.Controls.SetChildIndex(this.txtValue, 0);
			this.Controls.SetChildIndex(this.lblProperty, 0);
			this.Controls.SetChildIndex(this.lblUnits, 0);
			((System.ComponentModel.ISupportInitialize)(this.bindProperty)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ewiProperty)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion
	}
}
