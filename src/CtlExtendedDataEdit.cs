/*
 * Hosts generated property editors for one generic object below a top panel holding a
 * deprecated-properties checkbox. BindUI either clears everything when given null, or binds the
 * object and has CtlGenericObjectEdit build editors into this control's Controls while recording
 * them in m_controls. The remaining public methods and the checkbox handler forward to that
 * collection, so they act on whichever editors the latest bind created.
 */
using Dravidor.Business;
using Dravidor.Cooperative.Business;
using Dravidor.Windows;
using Dravidor.Windows.Base;
using System;
using System.Windows.Forms;

namespace Dravidor.Cooperative.WindowsUI
{
    public partial class CtlExtendedDataEdit : UserControlBase
    {
        /// <summary>
        /// Source of the bound object; null means nothing is bound and GenericObject returns null.
        /// </summary>
        private IGenericObject m_iGenericObject;

        public CtlExtendedDataEdit()
        {
            InitializeComponent();
        }

        private Dravidor.Cooperative.Business.GenericObject GenericObject
        {
            get
            {
                if (m_iGenericObject == null)
                    return null;
                return m_iGenericObject.GenericObject;
            }
        }

        public void BindUI(IGenericObject iGenericObject, EventHandler onCurrentItemChanged)
        {
            m_iGenericObject = iGenericObject;
            if (m_iGenericObject == null)
            {
                // Resetting to the type keeps the item type on the binding source without holding
                // an instance.
                bindObject.DataSource = typeof(Dravidor.Cooperative.Business.GenericObject);

                // Remove controls
                for (int i = Controls.Count - 1; i >= 0; i--)
                {
                    // Walking backwards keeps the remaining indexes valid while removing; only
                    // pnlTop survives.
                    if (Controls[i] != pnlTop)
                        Controls.RemoveAt(i);
                }
                // The removed editors are dropped too, so the next object gets new ones.
                m_controls.Clear();

                pnlTop.Visible = false;

                return;
            }

            pnlTop.Visible = true;
            bindObject.DataSource = m_iGenericObject;

            CreateControls(onCurrentItemChanged);

        }

        private void CreateControls(EventHandler onCurrentItemChanged)
        {
            // The checkbox state at bind time decides whether deprecated properties start out
            // visible.
            CtlGenericObjectEdit.CreateControls(m_iGenericObject.GenericObject, Controls, m_controls, chkShowDeprecatedProperties.Checked, onCurrentItemChanged, false);
        }

        public void SetRaiseListChangedEvents(bool value)
        {
            m_controls.SetControlsRaiseListChangedEvents(value);
        }

        public void UnbindBindingSources(bool apply)
        {
            m_controls.UnbindControlBindingSources(apply);
        }

        public void ResetBindingSources()
        {
            m_controls.ResetControlBindings();
        }

        private void OnShowDeprecatedPropertiesCheckedChanged(object sender, EventArgs e)
        {
            // Toggles the existing editors rather than rebuilding them.
            m_controls.SetDeprecatedPropertiesVisibility(chkShowDeprecatedProperties.Checked);
        }
    }
}
