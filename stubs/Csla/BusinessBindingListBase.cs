// Stand-in for CSLA .NET (not the real library): an editable list of child objects with a
// deleted list, n-level undo over the list and its children, and saving as a root.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Csla.Core;
using Csla.Validation;

namespace Csla
{
    public abstract class BusinessBindingListBase<T, C> : BindingList<C>, IEditableCollection, IUndoableObject
        where T : BusinessBindingListBase<T, C>
        where C : Core.BusinessBase
    {
        #region Fields
        class Snapshot
        {
            public List<C> Items;
            public List<C> Deleted;
        }

        Stack<Snapshot> m_undo = new Stack<Snapshot>();
        bool m_isChild;
        bool m_restoring;
        #endregion

        protected BusinessBindingListBase()
        {
            AllowNew = true;
        }

        public List<C> DeletedList { get; private set; } = new List<C>();

        #region Status
        public bool IsChild => m_isChild;
        public bool IsDirty => DeletedList.Count > 0 || this.Any(c => c.IsDirty);
        public bool IsValid => this.All(c => c.IsValid);
        public int EditLevel => m_undo.Count;

        protected void MarkAsChild() { m_isChild = true; }
        #endregion

        #region Items
        /// <summary>The item AddNew appends; the default calls the child's non-public constructor.</summary>
        protected virtual C NewChild()
        {
            return (C)Activator.CreateInstance(typeof(C), true);
        }

        protected override object AddNewCore()
        {
            C item = NewChild();
            Add(item);
            return item;
        }

        /// <summary>Called after a user or business removal, not while undoing or copying.</summary>
        protected virtual void OnChildRemoved(C item) { }

        protected override void InsertItem(int index, C item)
        {
            item.MarkAsChildInternal();
            base.InsertItem(index, item);
        }

        protected override void RemoveItem(int index)
        {
            C item = this[index];
            if (!m_restoring && !item.IsNew)
            {
                item.MarkDeletedInternal();
                DeletedList.Add(item);
            }
            base.RemoveItem(index);
            if (!m_restoring)
                OnChildRemoved(item);
        }

        void Fill(IEnumerable<C> items)
        {
            bool raise = RaiseListChangedEvents;
            m_restoring = true;
            RaiseListChangedEvents = false;
            try
            {
                ClearItems();
                foreach (C item in items)
                    Add(item);
            }
            finally
            {
                m_restoring = false;
                RaiseListChangedEvents = raise;
            }
            if (raise)
                ResetBindings();
        }
        #endregion

        #region Undo
        public void BeginEdit() { ((IUndoableObject)this).CopyState(); }
        public void CancelEdit() { ((IUndoableObject)this).UndoChanges(); }
        public void ApplyEdit() { ((IUndoableObject)this).AcceptChanges(); }

        void IUndoableObject.CopyState()
        {
            m_undo.Push(new Snapshot { Items = this.ToList(), Deleted = DeletedList.ToList() });
            foreach (IUndoableObject child in this.Concat(DeletedList))
                child.CopyState();
        }

        void IUndoableObject.UndoChanges()
        {
            if (m_undo.Count == 0)
                return;
            // Items added after the snapshot are dropped; removed ones come back.
            Snapshot snapshot = m_undo.Pop();
            DeletedList = snapshot.Deleted;
            foreach (IUndoableObject child in snapshot.Items.Concat(snapshot.Deleted))
                child.UndoChanges();
            Fill(snapshot.Items);
        }

        void IUndoableObject.AcceptChanges()
        {
            if (m_undo.Count == 0)
                return;
            m_undo.Pop();
            foreach (IUndoableObject child in this.Concat(DeletedList))
                child.AcceptChanges();
        }
        #endregion

        #region Save
        void IUndoableObject.MarkSaved()
        {
            DeletedList.Clear();
            foreach (IUndoableObject child in this)
                child.MarkSaved();
        }

        object IUndoableObject.CloneDeep()
        {
            T clone = (T)Activator.CreateInstance(typeof(T), true);
            clone.m_isChild = m_isChild;
            clone.Fill(this.Select(c => (C)((IUndoableObject)c).CloneDeep()));
            clone.DeletedList = DeletedList.Select(c => (C)((IUndoableObject)c).CloneDeep()).ToList();
            clone.OnCloned((T)this);
            return clone;
        }

        /// <summary>Runs on a fresh copy after its items were copied.</summary>
        protected virtual void OnCloned(T original) { }

        /// <summary>Writes the list's changes: the deleted items and the new and dirty ones.</summary>
        protected virtual void DataPortal_Update() { throw new NotSupportedException("Update is not supported."); }

        /// <summary>Saves a copy on a pool thread and returns that copy: the caller keeps it.</summary>
        public async Task<T> SaveAsync()
        {
            // Unlike CSLA .NET, whose save checks IsDirty and returns the same object untouched
            // when nothing changed, this stub always clones the list, runs DataPortal_Update and
            // returns a new copy; it also raises no Saved event.
            if (IsChild)
                throw new InvalidOperationException("A child list can not be saved on its own.");
            if (EditLevel > 0)
                throw new InvalidOperationException("The list is still being edited and can not be saved.");
            if (!IsValid)
                throw new ValidationException("The list is not valid and can not be saved:" + Environment.NewLine
                    + string.Join(Environment.NewLine, this.Where(c => !c.IsValid).Select(c => c.BrokenRulesCollection.ToString())));

            T copy = (T)((IUndoableObject)this).CloneDeep();
            await Task.Run(() => copy.DataPortal_Update());
            ((IUndoableObject)copy).MarkSaved();
            return copy;
        }

        async Task<object> ISavable.SaveAsync() => await SaveAsync();
        #endregion
    }
}
