/*
 * Shared base for the single-property editors. SetProperty puts the GenericObjectProperty into
 * bindProperty, which also feeds ewiProperty, so the subclass editors bound to bindProperty and
 * the error icons follow the same object. SetProperty must run first: the value-changed and copy
 * paths do nothing while m_property is null. A copy click or a value change is passed on by
 * GenericClassPropertyId to the multiple-objects editor that
 * CtlGenericObjectEdit.GetIGenericObjectsEdit finds from Parent.
 */
using System;
using System.Windows.Forms;
using Dravidor.Cooperative.Business;
using Dravidor.Windows.Base;
using Dravidor.Windows.Csla;

namespace Dravidor.Cooperative.WindowsUI
{
    /// <summary>
    /// Base of the editors for one property of a generic object: the property's name on the
    /// left, the subclass's editor beside it and a hidden copy button at the right. The binding
    /// source holds the GenericObjectProperty itself.
    /// </summary>
    public class CtlDataTypeBase : UserControlBase
    {
        public System.Windows.Forms.BindingSource bindProperty;
        protected ErrorWarningInformationProvider ewiProperty;
        protected LblLabel lblProperty;
        public BtnLightweight btnCopyValue;
        protected System.Windows.Forms.ToolTip toolTip;
        private System.ComponentModel.IContainer components = null;

        GenericObjectProperty m_property;

        public CtlDataTypeBase()
        {
            InitializeComponent();
        }

        public virtual void SetProperty(GenericObjectProperty property)
        {
            m_property = property;
            // The label shows the type name plus a colon, e.g. "Length:"; AutoEllipsis, set in
            // InitializeComponent, cuts long names at the label's 164-pixel width.
            lblProperty.Text = property.PropertyTypeName + ":";
            bindProperty.DataSource = property;
        }

        public void ShowCopyButton()
        {
            btnCopyValue.Visible = true;
            OnShowCopyButton();
        }

        protected virtual void OnShowCopyButton()
        {
        }

        /// <summary>
        /// Moves the error icon of the editor past the copy button beside it.
        /// </summary>
        protected void SetDefaultIconPaddingForCopyButton(Control editor)
        {
            // The padding is the gap from the editor's right edge to the button's right edge, so
            // the icon is drawn beyond the button; an editor ending at 380, with the button ending
            // at 423 (400 + 23), gives 43 pixels.
            ewiProperty.SetIconPadding(editor, btnCopyValue.Right - editor.Right);
        }

        protected void SetUnitTypeName(GenericObjectProperty property, Label label)
        {
            label.Text = property.UnitTypeName;
        }

        /// <summary>
        /// Tells the multiple-objects editor that holds this control, if any, that the value
        /// changed.
        /// </summary>
        protected void OnPropertyValueChanged()
        {
            if (m_property != null)
                CtlGenericObjectEdit.GetIGenericObjectsEdit(Parent)?.OnPropertyValueChanged(m_property.GenericClassPropertyId);
        }

        void OnCopyValueClick(object sender, EventArgs e)
        {
            if (m_property != null)
                CtlGenericObjectEdit.GetIGenericObjectsEdit(Parent)?.CopyValue(m_property.GenericClassPropertyId);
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
            lblProperty = new LblLabel();
            btnCopyValue = new BtnLightweight();
            bindProperty = new System.Windows.Forms.BindingSource(components);
            ewiProperty = new ErrorWarningInformationProvider(components);
            toolTip = new System.Windows.Forms.ToolTip(components);
            ((System.ComponentModel.ISupportInitialize)bindProperty).BeginInit();
            ((System.ComponentModel.ISupportInitialize)ewiProperty).BeginInit();
            SuspendLayout();
            // 
            // lblProperty
            // 
            lblProperty.AutoEllipsis = true;
            lblProperty.Location = new System.Drawing.Point(3, 6);
            lblProperty.Name = "lblProperty";
            lblProperty.Size = new System.Drawing.Size(164, 18);
            lblProperty.TabIndex = 0;
            lblProperty.Text = "(Property)";
            // 
            // btnCopyValue
            // 
            btnCopyValue.Image = Properties.Resources.Copy16;
            btnCopyValue.IsLightweight = true;
            btnCopyValue.Location = new System.Drawing.Point(400, 3);
            btnCopyValue.Margin = new Padding(0, 3, 0, 3);
            btnCopyValue.Name = "btnCopyValue";
            btnCopyValue.Size = new System.Drawing.Size(23, 23);
            btnCopyValue.TabIndex = 2;
            btnCopyValue.TabStop = false;
            toolTip.SetToolTip(btnCopyValue, "Copy the value to the selected rows");
            btnCopyValue.Visible = false;
            btnCopyValue.Click += OnCopyValueClick;
            // 
            // bindProperty
            // 
            bindProperty.DataSource = typeof(GenericObjectProperty);
            // 
            // ewiProperty
            // 
            ewiProperty.ContainerControl = this;
            ewiProperty.DataSource = bindProperty;
            // 
            // CtlDataTypeBase
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(btnCopyValue);
            Controls.Add(lblProperty);
            Name = "CtlDataTypeBase";
            Size = new System.Drawing.Size(440, 29);
            ((System.ComponentModel.ISupportInitialize)bindProperty).EndInit();
            ((System.ComponentModel.ISupportInitialize)ewiProperty).EndInit();
            ResumeLayout(false);
        }
        #endregion
    }
}
