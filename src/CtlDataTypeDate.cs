/*
 * Edits a date property with a date-time picker bound to DateTimeValue. It reports a change when
 * the drop-down calendar closes and again once the picker has validated, so one edit can be
 * reported twice.
 */
using System;

using Dravidor.Cooperative.Business;
using Dravidor.Windows;

using CtlDateTimePicker = System.Windows.Forms.CtlDateTimePicker;

namespace Dravidor.Cooperative.WindowsUI
{
	public class CtlDataTypeDate : CtlDataTypeBase
	{
		private System.ComponentModel.IContainer components = null;

		private CtlDateTimePicker ctlValue;

		public CtlDataTypeDate( )
			: base()
		{
			InitializeComponent();
		}

		#region Events

		private void OnValueCloseUp( object sender, EventArgs e )
		{
			// Closing the calendar counts as an edit even if the same date was picked again.
			OnPropertyValueChanged();
		}

		protected override void OnShowCopyButton( )
		{
			// Shifts the picker to make room for the copy button's icon.
			SetDefaultIconPaddingForCopyButton(ctlValue);
		}

		private void OnValueValidated( object sender, EventArgs e )
		{
			// Hide, then show the date time picker control so that it
			//  refreshes its displayed value before the change is reported.
            ctlValue.Visible = false;
            ctlValue.Visible = true;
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
            this.ctlValue = new System.Windows.Forms.CtlDateTimePicker();
            ((System.ComponentModel.ISupportInitialize)(this.bindProperty)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ewiProperty)).BeginInit();
            this.SuspendLayout();
            // 
            // ctlValue
            // 
            this.ctlValue.DataBindings.Add(new System.Windows.Forms.Binding("Value", this.bindProperty, "DateTimeValue", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.ctlValue.Location = new System.Drawing.Point(170, 3);
            this.ctlValue.Name = "ctlValue";
            this.ctlValue.Size = new System.Drawing.Size(230, 23);
            this.ctlValue.TabIndex = 1;
            this.ctlValue.CloseUp += new System.EventHandler(this.OnValueCloseUp);
            this.ctlValue.Validated += new System.EventHandler(this.OnValueValidated);
            // 
            // CtlDataTypeDate
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.ctlValue);
            this.Name = "CtlDataTypeDate";
            this.Size = new System.Drawing.Size(440, 29);
            this.Controls.SetChildIndex(this.btnCopyValue, 0);
            this.Controls.SetChildIndex(this.ctlValue, 0);
            this.Controls.SetChildIndex(this.lblProperty, 0);
            ((System.ComponentModel.ISupportInitialize)(this.bindProperty)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ewiProperty)).EndInit();
            this.ResumeLayout(false);

		}

		#endregion
	}
}
