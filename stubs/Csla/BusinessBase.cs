// Stand-in for CSLA .NET (not the real library): the typed editable root or child.
using System.Threading.Tasks;
using Csla.Core;

namespace Csla
{
    public abstract class BusinessBase<T> : Core.BusinessBase where T : BusinessBase<T>
    {
        protected static PropertyInfo<P> RegisterProperty<P>(string name, string friendlyName = null, P defaultValue = default)
        {
            return new PropertyInfo<P>(name, friendlyName, defaultValue);
        }

        /// <summary>
        /// Saves a copy through the data methods on a pool thread and returns that copy: the
        /// caller keeps the returned instance.
        /// </summary>
        public async Task<T> SaveAsync()
        {
            CheckCanSave();
            T copy = (T)((IUndoableObject)this).CloneDeep();
            await Task.Run(() => copy.SaveData());
            ((IUndoableObject)copy).MarkSaved();
            return copy;
        }

        internal override async Task<object> SaveObjectAsync() => await SaveAsync();
    }
}
