// Stand-in for CSLA .NET (not the real library): the editable business object core with
// registered properties, dirty/new/deleted tracking, validation rules and n-level undo.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Csla.Validation;

namespace Csla.Core
{
    public abstract class BusinessBase : IEditableBusinessObject, IUndoableObject, INotifyPropertyChanged, IEditableObject, IDataErrorInfo
    {
        #region Fields
        class Snapshot
        {
            public Dictionary<string, object> Fields;
            public bool IsNew, IsDirty, IsDeleted;
        }

        Dictionary<string, object> m_fields = new Dictionary<string, object>();
        Stack<Snapshot> m_undo = new Stack<Snapshot>();
        Snapshot m_bindingSnapshot;
        bool m_isNew = true;
        bool m_isDirty = true;
        bool m_isDeleted;
        bool m_isChild;
        BusinessRules m_rules;
        #endregion

        public event PropertyChangedEventHandler PropertyChanged;

        #region Properties
        protected P GetProperty<P>(PropertyInfo<P> property)
        {
            return m_fields.TryGetValue(property.Name, out object value) ? (P)value : property.DefaultValue;
        }

        internal object ReadValue(IPropertyInfo property)
        {
            return m_fields.TryGetValue(property.Name, out object value) ? value : property.DefaultValue;
        }

        protected void SetProperty<P>(PropertyInfo<P> property, P value)
        {
            if (value == null && typeof(P) == typeof(string))
                value = (P)(object)string.Empty;
            if (Equals(GetProperty(property), value))
                return;

            m_fields[property.Name] = value;
            m_isDirty = true;
            // Every rule of the object runs again here, not only the rules of the changed
            // property; CSLA checks just that property's rules and its dependents on a set.
            CheckRules();
            OnPropertyChanged(property.Name);
        }

        /// <summary>Sets a value while loading: no dirty flag, no rules, no event.</summary>
        protected void LoadProperty<P>(PropertyInfo<P> property, P value)
        {
            m_fields[property.Name] = value;
        }

        protected virtual void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        IEnumerable<IUndoableObject> Children => m_fields.Values.OfType<IUndoableObject>();
        #endregion

        #region Status
        public bool IsNew => m_isNew;
        public bool IsSelfDirty => m_isDirty;
        public virtual bool IsDirty => m_isDirty || Children.OfType<ITrackStatus>().Any(c => c.IsDirty);
        public bool IsDeleted => m_isDeleted;
        public bool IsChild => m_isChild;
        /// <summary>
        /// Any broken rule makes the object invalid here, while CSLA counts only broken rules of
        /// Error severity.
        /// </summary>
        public bool IsSelfValid => BusinessRules.BrokenRules.Count == 0;
        public virtual bool IsValid => IsSelfValid && Children.OfType<ITrackStatus>().All(c => c.IsValid);
        public int EditLevel => m_undo.Count;

        protected void MarkOld() { m_isNew = false; m_isDirty = false; }
        protected void MarkAsChild() { m_isChild = true; }
        internal void MarkAsChildInternal() { m_isChild = true; }
        internal void MarkDeletedInternal() { m_isDeleted = true; m_isDirty = true; }
        #endregion

        #region Rules
        protected BusinessRules BusinessRules
        {
            get
            {
                if (m_rules == null)
                {
                    // Here the rules are built for each instance on first use and checked at once,
                    // so a new object shows broken rules without a call to CheckRules. CSLA adds
                    // rules once per type and checks them only when asked.
                    m_rules = new BusinessRules(() => this);
                    AddBusinessRules();
                    m_rules.CheckRules();
                }
                return m_rules;
            }
        }

        protected virtual void AddBusinessRules() { }

        public void CheckRules()
        {
            BusinessRules.CheckRules();
        }

        public BrokenRulesCollection BrokenRulesCollection => BusinessRules.BrokenRules;

        string IDataErrorInfo.Error => BrokenRulesCollection.ToString();

        string IDataErrorInfo.this[string columnName]
        {
            get
            {
                return string.Join(Environment.NewLine, BrokenRulesCollection
                    .Where(r => r.Property == columnName).Select(r => r.Description));
            }
        }
        #endregion

        #region Undo
        Snapshot TakeSnapshot()
        {
            return new Snapshot { Fields = new Dictionary<string, object>(m_fields), IsNew = m_isNew, IsDirty = m_isDirty, IsDeleted = m_isDeleted };
        }

        void Restore(Snapshot snapshot)
        {
            m_fields = snapshot.Fields;
            m_isNew = snapshot.IsNew;
            m_isDirty = snapshot.IsDirty;
            m_isDeleted = snapshot.IsDeleted;
            if (m_rules != null)
                m_rules.CheckRules();
        }

        public void BeginEdit() { ((IUndoableObject)this).CopyState(); }
        public void CancelEdit() { ((IUndoableObject)this).UndoChanges(); OnPropertyChanged(string.Empty); }
        public void ApplyEdit() { ((IUndoableObject)this).AcceptChanges(); }

        void IUndoableObject.CopyState()
        {
            m_undo.Push(TakeSnapshot());
            foreach (IUndoableObject child in Children)
                child.CopyState();
        }

        void IUndoableObject.UndoChanges()
        {
            if (m_undo.Count == 0)
                return;
            Restore(m_undo.Pop());
            foreach (IUndoableObject child in Children)
                child.UndoChanges();
        }

        void IUndoableObject.AcceptChanges()
        {
            if (m_undo.Count == 0)
                return;
            m_undo.Pop();
            foreach (IUndoableObject child in Children)
                child.AcceptChanges();
        }

        // Binding edits (BindingSource, grid rows) keep one snapshot of their own, apart from
        // the n-level undo stack.
        void IEditableObject.BeginEdit()
        {
            if (m_bindingSnapshot == null)
                m_bindingSnapshot = TakeSnapshot();
        }

        void IEditableObject.EndEdit()
        {
            m_bindingSnapshot = null;
        }

        void IEditableObject.CancelEdit()
        {
            if (m_bindingSnapshot == null)
                return;
            Restore(m_bindingSnapshot);
            m_bindingSnapshot = null;
            OnPropertyChanged(string.Empty);
        }
        #endregion

        #region Save
        void IUndoableObject.MarkSaved()
        {
            bool deleted = m_isDeleted;
            m_isDeleted = false;
            m_isDirty = false;
            m_isNew = deleted;
            foreach (IUndoableObject child in Children)
                child.MarkSaved();
        }

        object IUndoableObject.CloneDeep()
        {
            BusinessBase clone = (BusinessBase)MemberwiseClone();
            clone.PropertyChanged = null;
            clone.m_fields = m_fields.ToDictionary(f => f.Key, f => f.Value is IUndoableObject child ? child.CloneDeep() : f.Value);
            clone.m_undo = new Stack<Snapshot>();
            clone.m_bindingSnapshot = null;
            clone.m_rules = null;
            clone.OnCloned();
            return clone;
        }

        /// <summary>Runs on a fresh copy after its children were copied: fix back references here.</summary>
        protected virtual void OnCloned() { }

        protected virtual void DataPortal_Insert() { throw new NotSupportedException("Insert is not supported."); }
        protected virtual void DataPortal_Update() { throw new NotSupportedException("Update is not supported."); }
        protected virtual void DataPortal_DeleteSelf() { throw new NotSupportedException("Delete is not supported."); }

        internal void CheckCanSave()
        {
            if (IsChild)
                throw new InvalidOperationException("A child object can not be saved on its own.");
            if (EditLevel > 0)
                throw new InvalidOperationException("The object is still being edited and can not be saved.");
            if (!IsValid)
                throw new ValidationException("The object is not valid and can not be saved:" + Environment.NewLine + AllBrokenRules());
        }

        string AllBrokenRules()
        {
            IEnumerable<string> own = BrokenRulesCollection.Select(r => r.Description);
            IEnumerable<string> children = Children.SelectMany(c => c is BusinessBase b ? new[] { b.AllBrokenRules() }
                : c is System.Collections.IEnumerable list ? list.OfType<BusinessBase>().Select(i => i.AllBrokenRules()) : new string[0]);
            return string.Join(Environment.NewLine, own.Concat(children).Where(s => s.Length > 0));
        }

        internal void SaveData()
        {
            if (IsDeleted)
            {
                if (!IsNew)
                    DataPortal_DeleteSelf();
            }
            else if (IsNew)
                DataPortal_Insert();
            else
                DataPortal_Update();
        }

        Task<object> ISavable.SaveAsync() => SaveObjectAsync();

        internal abstract Task<object> SaveObjectAsync();
        #endregion
    }
}
