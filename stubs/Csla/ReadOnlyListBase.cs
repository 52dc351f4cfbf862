// Stand-in for CSLA .NET (not the real library): a list that the UI can not change.
using System;
using System.ComponentModel;

namespace Csla
{
    public abstract class ReadOnlyListBase<T, C> : BindingList<C> where T : ReadOnlyListBase<T, C>
    {
        bool m_isReadOnly;

        protected ReadOnlyListBase()
        {
            IsReadOnly = true;
        }

        /// <summary>True while the UI may not add or remove; the list sets it false while filling.</summary>
        protected bool IsReadOnly
        {
            get { return m_isReadOnly; }
            set
            {
                m_isReadOnly = value;
                AllowNew = !value;
                AllowRemove = !value;
            }
        }

        protected override void InsertItem(int index, C item)
        {
            if (m_isReadOnly)
                throw new NotSupportedException("The list is read only.");
            base.InsertItem(index, item);
        }

        protected override void RemoveItem(int index)
        {
            if (m_isReadOnly)
                throw new NotSupportedException("The list is read only.");
            base.RemoveItem(index);
        }

        /// <summary>A new list instance holding the same items.</summary>
        public T Clone()
        {
            T clone = (T)Activator.CreateInstance(typeof(T), true);
            clone.IsReadOnly = false;
            foreach (C item in this)
                clone.Add(item);
            clone.IsReadOnly = IsReadOnly;
            return clone;
        }
    }
}
