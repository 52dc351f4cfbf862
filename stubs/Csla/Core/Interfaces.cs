// Stand-in for CSLA .NET (not the real library): the interfaces that the program's callers use.
using System.Threading.Tasks;

namespace Csla.Core
{
    /// <summary>A registered property: its name and the text shown for it.</summary>
    public interface IPropertyInfo
    {
        string Name { get; }
        string FriendlyName { get; }
        object DefaultValue { get; }
    }

    /// <summary>n-level undo: each BeginEdit opens a level that ApplyEdit keeps or CancelEdit restores.</summary>
    public interface ISupportUndo
    {
        void BeginEdit();
        void CancelEdit();
        void ApplyEdit();
    }

    /// <summary>An object that saves itself and returns the saved instance.</summary>
    public interface ISavable
    {
        Task<object> SaveAsync();
    }

    /// <summary>The state flags of an editable object or collection.</summary>
    public interface ITrackStatus
    {
        bool IsDirty { get; }
        bool IsValid { get; }
    }

    public interface IEditableBusinessObject : ISupportUndo, ISavable, ITrackStatus
    {
    }

    public interface IEditableCollection : ISupportUndo, ISavable, ITrackStatus
    {
    }

    /// <summary>What a parent calls on its children to take, restore or drop an undo snapshot.</summary>
    public interface IUndoableObject
    {
        void CopyState();
        void UndoChanges();
        void AcceptChanges();
        /// <summary>After a save: the child is no longer new, dirty or deleted.</summary>
        void MarkSaved();
        /// <summary>A deep copy, for the instance that SaveAsync returns.</summary>
        object CloneDeep();
    }
}
