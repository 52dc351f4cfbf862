// Stand-in for the maker's library (Dravidor.Windows): application-wide saved/deleted notifications.
using System;

namespace Dravidor.Windows
{
    public class ObjectSavedEventArgs : EventArgs
    {
        public ObjectSavedEventArgs(object sender, object saved)
        {
            Sender = sender;
            Saved = saved;
        }

        public object Sender { get; }
        public object Saved { get; }
    }

    public class ObjectDeletedEventArgs : EventArgs
    {
        public ObjectDeletedEventArgs(object sender, Type type, Guid id)
        {
            Sender = sender;
            Type = type;
            Id = id;
        }

        public object Sender { get; }
        public Type Type { get; }
        public Guid Id { get; }
    }

    /// <summary>Broadcasts saved and deleted business objects to every open view (raised on the caller's thread).</summary>
    public class ObjectEventHelper
    {
        public static ObjectEventHelper Instance { get; } = new ObjectEventHelper();

        public event EventHandler<ObjectSavedEventArgs> ObjectSaved;
        public event EventHandler<ObjectDeletedEventArgs> ObjectDeleted;

        /// <summary>saved is the object (or collection) that the save returned.</summary>
        public void OnObjectSaved(object sender, object saved)
            => ObjectSaved?.Invoke(sender, new ObjectSavedEventArgs(sender, saved));

        public void OnObjectDeleted(object sender, Type type, Guid id)
            => ObjectDeleted?.Invoke(sender, new ObjectDeletedEventArgs(sender, type, id));
    }
}
