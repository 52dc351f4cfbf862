/*
 * A dialog that lists generic classes in a searchable grid so the user can pick one. The
 * constructor's folder flag and optional id array are passed to GenericClassList.GetList on load.
 * The result is wrapped in a sorted filter and bound through bindList to the grid and search box
 * by Name. The choice is read back through GenericClassInfo, and a double-click confirms the
 * dialog.
 */
using System;
using System.Windows.Forms;
using Dravidor.Windows;
using Dravidor.Windows.Base;
using Dravidor.Cooperative.Business;
using Dravidor.Cooperative.WindowsUI.Properties;
using Dravidor;
using Dravidor.Business;
using Dravidor.Business.Csla;
using Dravidor.Windows.Csla;

namespace Dravidor.Cooperative.WindowsUI
{
    public partial class FormGenericClassSelect : FormBaseDialog
    {
        /// <summary>
        /// True is the default when the parameterless constructor is used.
        /// </summary>
        private bool m_includeFolder = true;
        /// <summary>
        /// Passed to GetList as given, including null.
        /// </summary>
        private Guid[] m_genericClassIds = null;

        public FormGenericClassSelect()
        {
            InitializeComponent();
            SetGrid(grid);
        }

        public FormGenericClassSelect(bool includeFolder, Guid[] genericClassIds = null)
            : this()
        {
            m_includeFolder = includeFolder;
            m_genericClassIds = genericClassIds;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            try
            {
                // Loads synchronously during OnLoad; any failure shows the error and closes the
                // dialog.
                GenericClassList genericClassList = GenericClassList.GetList(m_includeFolder, m_genericClassIds);
                var items = FilterFactory.GetSortedFilter(genericClassList);
                bindList.BindUI(items, GenericClassInfo.NameProperty, grid, searchBox, null, null, null);
            }
            catch (Exception ex)
            {
                FormMessage.ShowError(ex);
                Close();
                return;
            }
        }

        public override bool UseFormTextSuffix
        {
            get { return false; }
        }

        /// <summary>
        /// Overrides this method to set an icon for your Form.
        /// </summary>
        protected override void SetIcon()
        {
            base.SetIcon(Resources.GenericObject16);
        }

        public GenericClassInfo GenericClassInfo
        {
            // Null when bindList has no current item or that item is not a GenericClassInfo.
            get { return bindList.Current as GenericClassInfo; }
        }

        private void OnGridCellMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            // Confirms through OKAsync; the caller then reads the chosen row from
            // GenericClassInfo.
            OKAsync();
        }

    }
}
