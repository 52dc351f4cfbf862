// Stand-in for the maker's library (Dravidor.SqlClient.WindowsForms): chooses the database connection.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Dravidor.SqlClient.Csla;
using Dravidor.Windows;

namespace Dravidor.SqlClient.WindowsForms
{
    /// <summary>
    /// Lists the saved connection strings and the one in use, the current one preselected. The
    /// text box shows the chosen string and may be edited: an edited string gives a new
    /// ConnectionStringInfo. Selected is set on OK (null when nothing was chosen).
    /// </summary>
    public class FormConnectionStringSelect : Form
    {
        private readonly ListBox m_list;
        private readonly TextBox m_text;
        private string m_productName;

        public FormConnectionStringSelect(string company, string product, Guid currentId)
        {
            SimpleDialog.Setup(this, StringsWin.SelectConnection, 560, 260);
            m_list = new ListBox { Name = "lstConnections", Dock = DockStyle.Fill, IntegralHeight = false };
            m_text = new TextBox { Name = "txtConnectionString", Dock = DockStyle.Bottom };
            var label = new Label { Text = StringsWin.ConnectionString, Dock = DockStyle.Bottom, Height = 22, TextAlign = System.Drawing.ContentAlignment.BottomLeft };
            Controls.Add(m_list);
            Controls.Add(label);
            Controls.Add(m_text);
            SimpleDialog.AddButtons(this, true, out _);

            var items = new List<ConnectionStringInfo>();
            try
            {
                items = ConnectionStringStore.Load(company, product);
            }
            catch (Exception ex)
            {
                FormMessage.ShowError(ex);
            }
            var current = ConnectionStringStore.Current;
            if (current != null && !items.Any(i => i.Id == current.Id))
                items.Add(current);
            m_list.Items.AddRange(items.ToArray());
            m_list.SelectedIndexChanged += (s, e) =>
            {
                if (m_list.SelectedItem is ConnectionStringInfo info)
                    m_text.Text = info.ConnectionString;
            };
            m_list.DoubleClick += (s, e) => DialogResult = DialogResult.OK;
            m_list.SelectedItem = items.FirstOrDefault(i => i.Id == currentId);
        }

        public string RegisteredProductName
        {
            get => m_productName;
            set
            {
                m_productName = value;
                Text = string.IsNullOrEmpty(value) ? StringsWin.SelectConnection : StringsWin.SelectConnection + " - " + value;
            }
        }

        public ConnectionStringInfo Selected { get; private set; }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            Selected = null;
            string text = m_text.Text.Trim();
            if (DialogResult == DialogResult.OK && text.Length > 0)
            {
                var info = m_list.SelectedItem as ConnectionStringInfo;
                Selected = info != null && info.ConnectionString == text
                    ? info
                    : new ConnectionStringInfo { Id = Guid.NewGuid(), Name = "", ConnectionString = text };
            }
            base.OnFormClosed(e);
        }
    }
}
