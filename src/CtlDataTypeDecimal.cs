/*
 * Edits a decimal property in a numeric text box bound to DecimalValue. A grey units label beside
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
	public class CtlDataTypeDecimal : CtlDataTypeBase
	{
		private System.ComponentModel.IContainer components = null;

		private TxtNumeric txtValue;
		private LblLabel lblUnits;

		public CtlDataTypeDecimal( )
			: base()
		{
			InitializeComponent();
			// Set after InitializeComponent, so it replaces the designer's null. As a .NET custom
			// format it keeps up to nine fractional digits and drops trailing zeros, so 2.50 reads
			// 2.5.
			txtValue.CustomFormatString = "0.#########";
		}

		#region Set Property

		public override void SetProperty( GenericObjectProperty property )
		{
			base.SetProperty(property);
			SetUnitTypeName(property, lblUnits);
		}

		protected override void OnShowCopyButton( )
		{
			SetDefaultIconPaddingForCopyButton(txtValue);
			// Moves the label right by the icon width; for a 16-pixel icon, 423 becomes 439. Each
			// call adds the width again.
			lblUnits.Location = new System.Drawing.Point(lblUnits.Location.X + ewiProperty.Icon.Width, lblUnits.Location.Y);
		}

		#endregion

		private void OnValueKeyUp( object sender, KeyEventArgs e )
		{
			// Any key release, including navigation keys, reports a change.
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
			this.txtValue.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.bindProperty, "DecimalValue", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged, null, "0.##"));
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
			// CtlDataTypeDecimal
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.txtValue);
			this.Controls.Add(this.lblUnits);
			this.Name = "CtlDataTypeDecimal";
			this.Controls.SetChildIndex(this.lblUnits, 0);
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
