/*
 * Lists the categorical data types as id and name pairs for a chooser; the list is loaded on a
 * thread-pool thread and returned read-only.
 */
using System;
using System.Threading.Tasks;
using Csla;
using Csla.Data;
using Npgsql;

namespace Dravidor.Cooperative.Business
{
    /// <summary>A categorical data type's id and name, for choosing one.</summary>
    public class CategoricalDataTypeInfo : ReadOnlyBase<CategoricalDataTypeInfo>
    {
        public static readonly PropertyInfo<Guid> IdProperty = RegisterProperty<Guid>(nameof(Id));
        public static readonly PropertyInfo<string> NameProperty = RegisterProperty<string>(nameof(Name));

        CategoricalDataTypeInfo() { }

        public Guid Id => GetProperty(IdProperty);
        public string Name => GetProperty(NameProperty);

        public override string ToString() => Name;

        /// <summary>
        /// Used both for database rows and for the Guid.Empty placeholder entry.
        /// </summary>
        internal static CategoricalDataTypeInfo NewCategoricalDataTypeInfo(Guid id, string name)
        {
            CategoricalDataTypeInfo info = new CategoricalDataTypeInfo();
            info.LoadProperty(IdProperty, id);
            info.LoadProperty(NameProperty, name);
            return info;
        }
    }

    /// <summary>The categorical data types sorted by name, optionally after "(unknown)" (Guid.Empty).</summary>
    public class CategoricalDataTypeList : ReadOnlyListBase<CategoricalDataTypeList, CategoricalDataTypeInfo>
    {
        CategoricalDataTypeList() { }

        public static Task<CategoricalDataTypeList> GetListAsync(bool includeUnknown)
        {
            // Task.Run keeps the query off the caller's thread; the list is built and sealed
            // inside that task.
            return Task.Run(() =>
            {
                CategoricalDataTypeList list = new CategoricalDataTypeList();
                list.IsReadOnly = false;
                // Added before the query rows, so the placeholder stays first however the names
                // sort.
                if (includeUnknown)
                    list.Add(CategoricalDataTypeInfo.NewCategoricalDataTypeInfo(Guid.Empty, StringsScb.Unknown));
                using (NpgsqlConnection cn = Db.Open())
                using (var dr = new SafeDataReader(Db.Command(cn, "select id, name from categorical_data_type order by lower(name)").ExecuteReader()))
                    while (dr.Read())
                        list.Add(CategoricalDataTypeInfo.NewCategoricalDataTypeInfo(dr.GetGuid("id"), dr.GetString("name")));
                list.IsReadOnly = true;
                return list;
            });
        }
    }
}
