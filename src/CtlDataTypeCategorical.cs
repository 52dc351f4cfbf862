/*
 * Edits an integer-coded categorical property in one of two ways. Normally it shows a drop-down
 * list whose SelectedValue (a value's Code) is bound to IntegerValue. For a flags type, the combo
 * box is swapped for a column of checkboxes whose codes are ORed into IntegerValue. The data type
 * is loaded on the first SetProperty and kept in m_categoricalDataType, and every call then
 * resyncs the checkbox states from the property.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Dravidor.Windows;
using Dravidor.Cooperative.Business;

namespace Dravidor.Cooperative.WindowsUI
{
	public class CtlDataTypeCategorical : CtlDataTypeBase
	{
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Stays null if the cached lookup throws, so the next SetProperty tries the load again.
		/// </summary>
		private CategoricalDataType m_categoricalDataType;

		/// <summary>
		/// Stays empty for non-flag types, so SetCheckBoxCheckedStates does nothing for them.
		/// </summary>
		private List<System.Windows.Forms.ChkCheckBox> m_checkBoxes = new List<System.Windows.Forms.ChkCheckBox>();

		private System.Windows.Forms.CboComboBox cboValue;
		private System.Windows.Forms.BindingSource bindValues;

		public CtlDataTypeCategorical( )
			: base()
		{
			InitializeComponent();
		}

		public override void SetProperty( GenericObjectProperty property )
		{
			// The load runs first so the value list or checkboxes are in place before
			// base.SetProperty runs.
			TryLoadCategoricalDataType(property);
			base.SetProperty(property);
		}

		protected override void OnShowCopyButton( )
		{
			SetDefaultIconPaddingForCopyButton(cboValue);
		}

		private void TryLoadCategoricalDataType( GenericObjectProperty property )
		{
			if (m_categoricalDataType == null)
			{
				try
				{
					// Load the categorical data type, then either create the flag checkboxes or set the value source
					m_categoricalDataType
						= Cooperative.Business.CategoricalDataType.GetCachedCategoricalDataType(property.CategoricalDataTypeId);
					// A flags type gets one checkbox per value. Otherwise the values become combo
					// items, with Code as the value and Value as the text.
					if (m_categoricalDataType.IsFlags)
						CreateCheckBoxes(property.IntegerValue);
					else
						cboValue.SuspendBindingsAndSetDataSource
							(bindValues, m_categoricalDataType.Values);
				}
				catch (Exception x)
				{
					Dravidor.Windows.FormMessage.ShowError(x);
				}
			}

			// Runs on every call, not just the first, so reused checkboxes follow the newly set
			// property's value.
			SetCheckBoxCheckedStates(property);
		}

		private void CreateCheckBoxes( long integerValue )
		{
			// Add the flow layout panel
			FlowLayoutPanel panel = new FlowLayoutPanel();
			panel.AutoSize = true;
			panel.FlowDirection = FlowDirection.TopDown;
			panel.Location = cboValue.Location;
			// The height of 3 is only a start, because AutoSize grows the panel to fit its
			// checkboxes.
			panel.Size = new System.Drawing.Size(cboValue.Width, 3);
			Controls.Add(panel);

			// Instantiate the checkboxes
			foreach (CategoricalDataTypeValue item in m_categoricalDataType.Values)
			{
				ChkCheckBox checkBox = new ChkCheckBox();
				checkBox.Margin = new System.Windows.Forms.Padding(0, 0, 3, 6);
				// OnClick and SetCheckBoxCheckedStates unbox this with (long), so Code must arrive
				// as a boxed long.
				checkBox.Tag = item.Code;
				checkBox.Text = item.Value;
				panel.Controls.Add(checkBox);
				// No Click handler is attached here; SetCheckBoxCheckedStates wires them when
				// TryLoadCategoricalDataType calls it right after.
				m_checkBoxes.Add(checkBox);
			}

			// Remove the value combobox
			Controls.Remove(cboValue);

			// Set the control height
			int heightDelta = panel.Height - cboValue.Height;
			// For example, if the panel grows to 80 pixels and the combo box is 23, the control
			// grows by 57.
			Height += heightDelta;
		}

		#region Events

		private void OnClick( object sender, EventArgs e )
		{
			CheckBox checkBox = (CheckBox)sender;
			// Checking ORs the code in, and unchecking clears its bits. For example, a value of 5
			// with code 4 unchecked becomes 1.
			long flagValue = (long)checkBox.Tag;
			// With no GenericObjectProperty bound, the click changes nothing and no change is
			// reported.
			GenericObjectProperty objectProperty = bindProperty.DataSource as GenericObjectProperty;
			if (objectProperty == null)
				return;

			// Set the IntegerValue property
			if (checkBox.Checked)
				objectProperty.IntegerValue |= flagValue;
			else
				objectProperty.IntegerValue &= ~flagValue;
			OnPropertyValueChanged();
		}

		private void SetCheckBoxCheckedStates( GenericObjectProperty property )
		{
			long value = property.IntegerValue;
			// Removing an absent handler does nothing, so each pass ends with exactly one OnClick
			// subscription per checkbox, including the first pass after creation.
			foreach (ChkCheckBox checkBox in m_checkBoxes)
			{
				// Remove the event handler while setting the state
				checkBox.Click -= OnClick;

				long flagValue = (long)checkBox.Tag;
				checkBox.Checked = value.IsFlagged(flagValue);

				// Reinstate the event handler
				checkBox.Click += OnClick;
			}
		}

		private void OnValueSelectionChangeCommitted( object sender, EventArgs e )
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
			if( disposing && (components != null) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            this.cboValue = new System.Windows.Forms.CboComboBox();
            this.bindValues = new System.Windows.Forms.BindingSource(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.bindProperty)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ewiProperty)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindValues)).BeginInit();
            this.SuspendLayout();
            // 
            // btnCopyValue
            // 
            this.btnCopyValue.Location = new System.Drawing.Point(400, 3);
            // 
            // cboValue
            // 
            this.cboValue.DataBindings.Add(new System.Windows.Forms.Binding("SelectedValue", this.bindProperty, "IntegerValue", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.cboValue.DataSource = this.bindValues;
            this.cboValue.DisplayMember = "Value";
            this.cboValue.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboValue.FormattingEnabled = true;
            this.cboValue.Location = new System.Drawing.Point(170, 3);
            this.cboValue.Name = "cboValue";
            this.cboValue.Size = new System.Drawing.Size(230, 23);
            this.cboValue.TabIndex = 1;
            this.cboValue.ValueMember = "Code";
            this.cboValue.SelectionChangeCommitted += new System.EventHandler(this.OnValueSelectionChangeCommitted);
            // 
            // bindValues
            // 
            this.bindValues.DataSource = typeof(Dravidor.Cooperative.Business.CategoricalDataTypeValues);
            // 
            // CtlDataTypeCategorical
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.cboValue);
            this.Name = "CtlDataTypeCategorical";
            this.Controls.SetChildIndex(this.btnCopyValue, 0);
            this.Controls.SetChildIndex(this.lblProperty, 0);
            this.Controls.SetChildIndex(this.cboValue, 0);
            ((System.ComponentModel.ISupportInitialize)(this.bindProperty)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ewiProperty)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindValues)).EndInit();
            this.ResumeLayout(false);

		}

		#endregion
	}
}
