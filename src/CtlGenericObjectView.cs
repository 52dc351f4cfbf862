/*
 * Fills a two-column table with name and value labels: first the object's name and class name in
 * bold, then each data row's property type name and its value. SetGenericObject clears the table
 * and resets RowCount before refilling, so a second call replaces the previous object. AddRow uses
 * RowCount as the row index for both cells and then raises it.
 */
using System.Drawing;
using System.Windows.Forms;
using Dravidor.Cooperative.Business;
using Dravidor.Windows.Base;

namespace Dravidor.Cooperative.WindowsUI
{
    /// <summary>
    /// Read-only preview of one generic object: its name and class, then each property's name
    /// and value with its unit.
    /// </summary>
    public class CtlGenericObjectView : UserControlBase
    {
        private TableLayoutPanel pnlValues;

        public CtlGenericObjectView()
        {
            pnlValues = new TableLayoutPanel
            {
                AutoSize = true,
                ColumnCount = 2,
                Dock = DockStyle.Top,
                Padding = new Padding(3),
                Name = "pnlValues"
            };
            Controls.Add(pnlValues);
        }

        public void SetGenericObject(ProjectGenericObjectData data)
        {
            pnlValues.SuspendLayout();
            pnlValues.Controls.Clear();
            pnlValues.RowCount = 0;
            AddRow(data.Name, data.GenericClassName, true);
            foreach (ProjectGenericObjectDataRow row in data.Rows)
                AddRow(row.PropertyTypeName + ":", string.IsNullOrEmpty(row.UnitTypeName) ? row.Value : row.Value + " " + row.UnitTypeName, false);
            pnlValues.ResumeLayout();
        }

        void AddRow(string name, string value, bool bold)
        {
            Font font = bold ? new Font(Font, FontStyle.Bold) : Font;
            pnlValues.Controls.Add(new LblLabel { Text = name, AutoSize = true, Font = font, ForeColor = SystemColors.GrayText }, 0, pnlValues.RowCount);
            pnlValues.Controls.Add(new LblLabel { Text = value, AutoSize = true, Font = font }, 1, pnlValues.RowCount);
            pnlValues.RowCount++;
        }
    }
}
