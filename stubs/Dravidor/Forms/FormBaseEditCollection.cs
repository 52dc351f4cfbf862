// Stand-in for the maker's shared library (Dravidor): the base of forms that edit a CSLA collection.
using System.Windows.Forms;
using IEditableCollection = Csla.Core.IEditableCollection;
using IPropertyInfo = Csla.Core.IPropertyInfo;

namespace Dravidor.Windows.Csla
{
    /// <summary>
    /// Edits <see cref="Collection"/> as one undo level, with New and Delete buttons in the
    /// toolbar pnlButtons0 (they sit in pnlButtons1) at the top of pnlMain.
    /// </summary>
    public class FormBaseEditCollection : FormBaseEdit
    {
        protected Panel pnlButtons0;
        protected Panel pnlButtons1;
        private readonly BtnButton m_btnNew = new BtnButton { Text = "New", Bounds = new System.Drawing.Rectangle(0, 0, 75, 23) };
        private readonly BtnButton m_btnDelete = new BtnButton { Text = "Delete", Bounds = new System.Drawing.Rectangle(81, 0, 75, 23) };

        public FormBaseEditCollection()
        {
            pnlButtons1 = new Panel { Name = "pnlButtons1", Dock = DockStyle.Left, Width = 200 };
            pnlButtons1.Controls.Add(m_btnNew);
            pnlButtons1.Controls.Add(m_btnDelete);
            pnlButtons0 = new Panel { Name = "pnlButtons0", Dock = DockStyle.Top, Height = 38, Padding = new Padding(12, 8, 12, 6) };
            pnlButtons0.Controls.Add(pnlButtons1);
            pnlMain.Controls.Add(pnlButtons0);
            m_btnNew.Click += (sender, e) => New();
            m_btnDelete.Click += (sender, e) => Delete();
        }

        public IEditableCollection Collection { get; set; }

        internal override object Edited
        {
            get { return Collection; }
            set { Collection = (IEditableCollection)value; }
        }

        /// <summary>Opens the collection's undo level (closed by ApplyEdit or CancelEdit) and binds it.</summary>
        protected virtual void BindUI()
        {
            if (Collection == null)
                return;
            Collection.BeginEdit();
            bindObject.DataSource = Collection;
        }

        /// <summary>Adds a new item and makes it current.</summary>
        protected virtual void New()
        {
            bool wasEmpty = bindObject.Count == 0;
            object item = bindObject.AddNew();
            bindObject.Position = bindObject.IndexOf(item);
            // Mono raises no CurrentChanged when AddNew fills an empty list; a reset does.
            if (wasEmpty)
                bindObject.ResetBindings(false);
        }

        private void Delete()
        {
            if (bindObject.Current != null)
            {
                int position = bindObject.Position;
                bindObject.RemoveCurrent();
                // Mono's grid moves the position one row past the row that takes the removed one's
                // place; that row is the one it shows as current.
                bindObject.Position = System.Math.Min(position, bindObject.Count - 1);
            }
        }

        /// <summary>The Delete button is enabled by that bool property of the current item.</summary>
        protected void BindDeleteEnabled(IPropertyInfo property)
        {
            m_btnDelete.DataBindings.Add("Enabled", bindObject, property.Name, true);
        }
    }
}
