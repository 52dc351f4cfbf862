// Stand-in for CSLA .NET (not the real library): a read-only object with registered properties.
using System.Collections.Generic;
using System.ComponentModel;

namespace Csla
{
    public abstract class ReadOnlyBase<T> : INotifyPropertyChanged where T : ReadOnlyBase<T>
    {
        readonly Dictionary<string, object> m_fields = new Dictionary<string, object>();

        public event PropertyChangedEventHandler PropertyChanged;

        protected static PropertyInfo<P> RegisterProperty<P>(string name, string friendlyName = null, P defaultValue = default)
        {
            return new PropertyInfo<P>(name, friendlyName, defaultValue);
        }

        protected P GetProperty<P>(PropertyInfo<P> property)
        {
            return m_fields.TryGetValue(property.Name, out object value) ? (P)value : property.DefaultValue;
        }

        /// <summary>Sets a value; a change raises PropertyChanged so a bound row refreshes.</summary>
        protected void LoadProperty<P>(PropertyInfo<P> property, P value)
        {
            bool changed = !Equals(GetProperty(property), value);
            m_fields[property.Name] = value;
            if (changed)
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property.Name));
        }
    }
}
