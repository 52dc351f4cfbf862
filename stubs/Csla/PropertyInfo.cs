// Stand-in for CSLA .NET (not the real library): a registered property.
using System;
using System.Text;
using Csla.Core;

namespace Csla
{
    public class PropertyInfo<T> : IPropertyInfo
    {
        public PropertyInfo(string name, string friendlyName = null, T defaultValue = default)
        {
            Name = name;
            // With no friendly name given, this stub splits the name into words; CSLA falls back
            // to the property name unchanged.
            FriendlyName = friendlyName ?? ToFriendlyName(name);
            // Strings never read back as null.
            DefaultValue = typeof(T) == typeof(string) && defaultValue == null ? (T)(object)string.Empty : defaultValue;
        }

        public string Name { get; }
        public string FriendlyName { get; }
        public T DefaultValue { get; }
        object IPropertyInfo.DefaultValue => DefaultValue;

        /// <summary>"PropertyTypeName" gives "Property type name".</summary>
        static string ToFriendlyName(string name)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < name.Length; i++)
            {
                char c = name[i];
                if (i > 0 && char.IsUpper(c) && !char.IsUpper(name[i - 1]))
                    sb.Append(' ').Append(char.ToLowerInvariant(c));
                else
                    sb.Append(c);
            }
            return sb.ToString();
        }

        public override string ToString() => Name;
    }
}
