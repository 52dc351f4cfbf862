/*
 * Shows the property-type list in a grid with three auto-filter columns and a search box, and
 * exposes the chosen row through PropertyTypeInfo. The list loads in OnLoad. If loading fails, the
 * error is shown and the dialog closes. Double-clicking a data row calls OKAsync.
 */
using System;
using System.Windows.Forms;
using Csla;
using Csla.Core;
using Dravidor.Windows;
using Dravidor.Windows.Base;
using Dravidor.Business;
using Dravidor.Cooperative.Business;

namespace Dravidor.Cooperative.WindowsUI
{
    public partial class FormPropertyTypeSelect : FormBaseDialog
    {
        #region Constructors

        public FormPropertyTypeSelect()
        {
            InitializeComponent();
            SetGrid(grid);
        }

        #endregion

        #region Protected Methods

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            try
            {
                // The list is fetched synchronously on the UI thread, so any failure lands in the
                // catch below.
                var source = PropertyTypeList.GetList();
                var bindingList = grid.BindAutoFilterColumns(source,
                    PropertyTypeInfo.NameProperty, PropertyTypeInfo.DataTypeOrCategoricalDataTypeNameProperty,
                    PropertyTypeInfo.UnitTypeNameProperty);
                bindList.BindUI(bindingList, PropertyTypeInfo.NameProperty, grid, searchBox);
            }
            catch (Exception exception)
            {
                FormMessage.ShowError(exception);
                Close();
            }
        }

        #endregion

        #region Properties

        public override bool UseFormTextSuffix
        {
            get { return false; }
        }

        public PropertyTypeInfo PropertyTypeInfo
        {
            // The as-cast yields null when no row is current or the current item is another type,
            // so callers must check for null.
            get { return bindList.Current as PropertyTypeInfo; }
        }

        #endregion

        #region Private Methods

        private void OnGridCellMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            // Row -1 is the column header, so a double-click there confirms nothing.
            if (e.RowIndex < 0)
                return;

            OKAsync();
        }
        #endregion
    }
}
