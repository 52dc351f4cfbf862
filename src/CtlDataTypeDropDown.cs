/*
 * Edits a string property in an auto-completing combo box whose Text is bound to StringValue. Its
 * suggestions come only from TryLoadStringValues, which a caller invokes with the class property
 * id. Typing and picking a list item both report a change.
 */
using System;

using Dravidor.Windows;
using Dravidor.Cooperative.Business;

using KeyEventArgs = System.Windows.Forms.KeyEventArgs;

using CboComboBox = System.Windows.Forms.CboComboBox;

namespace Dravidor.Cooperative.WindowsUI
{
	public class CtlDataTypeDropDown : CtlDataTypeBase
	{
		private System.ComponentModel.IContainer components = null;

		private CboComboBox cboDropDown;

		public CtlDataTypeDropDown( )
			: base()
		{
			InitializeComponent();
		}

		public override void SetProperty( GenericObjectProperty property )
		{
			base.SetProperty(property);
			// Caps typed text at the property's maximum string length.
			cboDropDown.MaxLength = property.MaxStringLength;
		}

		protected override void OnShowCopyButton( )
		{
			SetDefaultIconPaddingForCopyButton(cboDropDown);
		}

		/// <summary>
		/// Fills the drop-down with the stored values known for this class property.
		/// </summary>
		public void TryLoadStringValues( Guid genericClassPropertyId )
		{
			try
			{
				string[] values
					= GenericObjectProperty.GetStringValues(genericClassPropertyId);
				cboDropDown.SuspendBindingsAndSetDataSource(values);
			}
			catch (Exception x)
			{
				// The failure is dumped rather than shown to the user, and the list keeps whatever
				// items it already had.
				x.Dump();
			}
		}

		#region Events

		private void OnDropDownKeyUp( object sender, KeyEventArgs e )
		{
			OnPropertyValueChanged();
		}

		private void OnDropDownSelectionChangeCommitted( object sender, EventArgs e )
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
			this.cboDropDown = new System.Windows.Forms.CboComboBox();
			((System.ComponentModel.ISupportInitialize)(this.bindProperty)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ewiProperty)).BeginInit();
			this.SuspendLayout();
			// 
			// cboDropDown
			// 
            this.cboDropDown.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.cboDropDown.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
			this.cboDropDown.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.bindProperty, "StringValue", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
			this.cboDropDown.FormattingEnabled = true;
			this.cboDropDown.Location = new System.Drawing.Point(170, 3);
			this.cboDropDown.Margin = new System.Windows.Forms.Padding(3, 3, 0, 3);
			this.cboDropDown.Name = "cboDropDown";
			this.cboDropDown.Size = new System.Drawing.Size(230, 23);
			this.cboDropDown.TabIndex = 1;
			this.cboDropDown.SelectionChangeCommitted += new System.EventHandler(this.OnDropDownSelectionChangeCommitted);
			this.cboDropDown.KeyUp += new System.Windows.Forms.KeyEventHandler(this.OnDropDownKeyUp);
			// 
			// CtlDataTypeDropDown
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.cboDropDown);
			this.Name = "CtlDataTypeDropDown";
			this.Controls.SetChildIndex(this.btnCopyValue, 0);
			this.Controls.SetChildIndex(this.lblProperty, 0);
			this.Controls.SetChildIndex(this.cboDropDown, 0);
			((System.ComponentModel.ISupportInitialize)(this.bindProperty)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ewiProperty)).EndInit();
			this.ResumeLayout(false);

		}

		#endregion
	}
}
