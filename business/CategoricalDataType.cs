/*
 * Loads a categorical data type and its ordered coded values from PostgreSQL, and keeps each
 * loaded type in a process-wide cache keyed by id. GetCachedCategoricalDataType fills the cache on
 * a miss and InvalidateCache empties it. GetCategoricalDataType reads the type row and then its
 * values over the same connection. The value list is opened for adding while it is filled and made
 * read-only before it is returned.
 */
using System;
using System.Collections.Generic;
using Csla;
using Csla.Data;
using Npgsql;

namespace Dravidor.Cooperative.Business
{
    /// <summary>
    /// A categorical data type and its coded values (flags types: distinct powers of two, combined by
    /// OR). Loaded once per process into a cache that editor windows clear when they open.
    /// </summary>
    public class CategoricalDataType : ReadOnlyBase<CategoricalDataType>
    {
        /// <summary>
        /// Shared by all threads; every read and write takes a lock on the dictionary itself.
        /// </summary>
        static readonly Dictionary<Guid, CategoricalDataType> s_cache = new Dictionary<Guid, CategoricalDataType>();

        public static readonly PropertyInfo<Guid> IdProperty = RegisterProperty<Guid>(nameof(Id));
        public static readonly PropertyInfo<string> NameProperty = RegisterProperty<string>(nameof(Name));
        public static readonly PropertyInfo<bool> IsFlagsProperty = RegisterProperty<bool>(nameof(IsFlags));
        public static readonly PropertyInfo<CategoricalDataTypeValues> ValuesProperty = RegisterProperty<CategoricalDataTypeValues>(nameof(Values));

        CategoricalDataType() { }

        public Guid Id => GetProperty(IdProperty);
        public string Name => GetProperty(NameProperty);
        public bool IsFlags => GetProperty(IsFlagsProperty);
        public CategoricalDataTypeValues Values => GetProperty(ValuesProperty);

        public override string ToString() => Name;

        /// <summary>The cached type, loaded from the database on the first request after InvalidateCache.</summary>
        public static CategoricalDataType GetCachedCategoricalDataType(Guid id)
        {
            // The lock is held during the database load, so concurrent callers wait instead of
            // loading the same type twice. A load that throws caches nothing, so the next call
            // tries again.
            lock (s_cache)
            {
                if (!s_cache.TryGetValue(id, out CategoricalDataType dataType))
                    s_cache[id] = dataType = GetCategoricalDataType(id);
                return dataType;
            }
        }

        public static void InvalidateCache()
        {
            lock (s_cache)
                s_cache.Clear();
        }

        static CategoricalDataType GetCategoricalDataType(Guid id)
        {
            CategoricalDataType dataType = new CategoricalDataType();
            using (NpgsqlConnection cn = Db.Open())
            {
                // This using closes the reader before the values are read, since Npgsql allows
                // only one open reader per connection and GetList runs a second command on cn.
                using (var dr = new SafeDataReader(Db.Command(cn, "select * from categorical_data_type where id = @id", "@id", id).ExecuteReader()))
                {
                    // An unknown id throws rather than returning an empty type.
                    if (!dr.Read())
                        throw new InvalidOperationException(string.Format("The categorical data type {0} does not exist.", id));
                    dataType.LoadProperty(IdProperty, id);
                    dataType.LoadProperty(NameProperty, dr.GetString("name"));
                    dataType.LoadProperty(IsFlagsProperty, dr.GetBoolean("is_flags"));
                }
                dataType.LoadProperty(ValuesProperty, CategoricalDataTypeValues.GetList(cn, id));
            }
            return dataType;
        }
    }

    /// <summary>The values of a categorical data type in their sort order.</summary>
    public class CategoricalDataTypeValues : ReadOnlyListBase<CategoricalDataTypeValues, CategoricalDataTypeValue>
    {
        CategoricalDataTypeValues() { }

        internal static CategoricalDataTypeValues GetList(NpgsqlConnection cn, Guid categoricalDataTypeId)
        {
            CategoricalDataTypeValues list = new CategoricalDataTypeValues();
            // ReadOnlyListBase rejects Add while IsReadOnly is true, so the flag is lifted only
            // while rows are added.
            list.IsReadOnly = false;
            using (var dr = new SafeDataReader(Db.Command(cn, "select code, value from categorical_data_type_value " +
                "where categorical_data_type_id = @id order by sort_order, code", "@id", categoricalDataTypeId).ExecuteReader()))
                while (dr.Read())
                    list.Add(CategoricalDataTypeValue.GetCategoricalDataTypeValue(dr));
            list.IsReadOnly = true;
            return list;
        }
    }

    /// <summary>One coded value: Code (a long, also for flags) and its text.</summary>
    public class CategoricalDataTypeValue : ReadOnlyBase<CategoricalDataTypeValue>
    {
        public static readonly PropertyInfo<long> CodeProperty = RegisterProperty<long>(nameof(Code));
        public static readonly PropertyInfo<string> ValueProperty = RegisterProperty<string>(nameof(Value));

        CategoricalDataTypeValue() { }

        public long Code => GetProperty(CodeProperty);
        public string Value => GetProperty(ValueProperty);

        public override string ToString() => Value;

        /// <summary>
        /// Reads the current row of a reader the caller has already positioned; it does not advance
        /// the reader.
        /// </summary>
        internal static CategoricalDataTypeValue GetCategoricalDataTypeValue(SafeDataReader dr)
        {
            CategoricalDataTypeValue value = new CategoricalDataTypeValue();
            value.LoadProperty(CodeProperty, dr.GetInt64("code"));
            value.LoadProperty(ValueProperty, dr.GetString("value"));
            return value;
        }
    }
}
