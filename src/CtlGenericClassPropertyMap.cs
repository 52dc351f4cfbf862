/*
 * A one-row editor that maps a single property, shown by its type name, to one of the supplied
 * generic class property names in a drop-down list. SetProperty fills the combo, binds its
 * selected value to the map's mapped property type id, then hands the map to bindProperty, which
 * also feeds ewiProperty.
 */
using System.ComponentModel;
using System.Windows.Forms;
using Dravidor.Business;
using Dravidor.Cooperative.Business;
using Dravidor.Windows.Base;
using Dravidor.Windows.Csla;

namespace Dravidor.Cooperative.WindowsUI
{
	public class CtlGenericClassPropertyMap : UserControlBase
	{
		public System.Windows.Forms.BindingSource bindProperty;
		protected ErrorWarningInformationProvider ewiProperty;
		private LblLabel lblPropertyTypeName;
		private CboComboBox cboMapped;
		private System.ComponentModel.IContainer components = null;

		public CtlGenericClassPropertyMap()
		{
			InitializeComponent();
		}

		public void SetProperty(GenericClassPropertyMap property
			, DisplayValueItems genericClassPropertyNames)
		{
			// Items must expose Display and Value, matching the DisplayMember and ValueMember set
			// in InitializeComponent.
			cboMapped.DataSource = genericClassPropertyNames.ToArray();
			cboMapped.Bind(bindProperty, GenericClassPropertyMap.MappedPropertyTypeIdProperty);

			lblPropertyTypeName.Text = property.PropertyTypeName + ":";
			bindProperty.DataSource = property;
		}

		#region Auto-Generated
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
			components = new System.ComponentModel.Container();
			lblPropertyTypeName = new LblLabel();
			cboMapped = new CboComboBox();
			bindProperty = new System.Windows.Forms.BindingSource(components);
			ewiProperty = new ErrorWarningInformationProvider(components);
			((System.ComponentModel.ISupportInitialize)bindProperty).BeginInit();
			((System.ComponentModel.ISupportInitialize)ewiProperty).BeginInit();
			SuspendLayout();
			// 
			// lblPropertyTypeName
			// 
			lblPropertyTypeName.AutoEllipsis = true;
			lblPropertyTypeName.Location = new System.Drawing.Point(3, 6);
			lblPropertyTypeName.Name = "lblPropertyTypeName";
			lblPropertyTypeName.Size = new System.Drawing.Size(194, 18);
			lblPropertyTypeName.TabIndex = 0;
			lblPropertyTypeName.Text = "(Property)";
			// 
			// cboMapped
			// 
			cboMapped.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
			cboMapped.AutoCompleteSource = AutoCompleteSource.ListItems;
			cboMapped.DisplayMember = "Display";
			cboMapped.DropDownStyle = ComboBoxStyle.DropDownList;
			cboMapped.FormattingEnabled = true;
			cboMapped.Location = new System.Drawing.Point(200, 3);
			cboMapped.Margin = new Padding(3, 3, 0, 3);
			cboMapped.Name = "cboMapped";
			cboMapped.Size = new System.Drawing.Size(230, 23);
			cboMapped.TabIndex = 1;
			cboMapped.ValueMember = "Value";
			// 
			// bindProperty
			// 
			bindProperty.DataSource = typeof(GenericClassPropertyMap);
			// 
			// ewiProperty
			// 
			ewiProperty.ContainerControl = this;
			ewiProperty.DataSource = bindProperty;
			// 
			// CtlGenericClassPropertyMap
			// 
			AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
			AutoScaleMode = AutoScaleMode.Font;
			Controls.Add(cboMapped);
			Controls.Add(lblPropertyTypeName);
			Name = "CtlGenericClassPropertyMap";
			Size = new System.Drawing.Size(480, 29);
			((System.ComponentModel.ISupportInitialize)bindProperty).EndInit();
			((System.ComponentModel.ISupportInitialize)ewiProperty).EndInit();
			ResumeLayout(false);
		}
		#endregion
	}
}
