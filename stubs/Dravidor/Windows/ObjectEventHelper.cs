// Stand-in for the maker's library (Dravidor.Windows): application-wide saved/deleted notifications.
using System;

namespace Dravidor.Windows
{
    public class ObjectSavedEventArgs : EventArgs
    {
        public ObjectSavedEventArgs(object saved)
        {
            Saved = saved;
        }

        public object Saved { get; }
    }

    /// <summary>Broadcasts saved business objects to every open view (raised on the caller's thread).</summary>
    public class ObjectEventHelper
    {
        public static ObjectEventHelper Instance { get; } = new ObjectEventHelper();

        public event EventHandler<ObjectSavedEventArgs> ObjectSaved;

        /// <summary>saved is the object (or collection) that the save returned.</summary>
        public void OnObjectSaved(object sender, object saved)
            => ObjectSaved?.Invoke(sender, new ObjectSavedEventArgs(saved));

        /// <summary>No view listens for deletions; each list reloads or removes its own rows.</summary>
        public void OnObjectDeleted(object sender, Type type, Guid id)
        {
        }
    }
}
