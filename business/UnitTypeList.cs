/*
 * Loads every unit type's id and name into a read-only list for choosing a unit. The list is
 * headed by a "(none)" entry whose id is Guid.Empty, so choosing no unit maps to the empty id. The
 * query runs on a thread pool thread through Task.Run.
 */
using System;
using System.Threading.Tasks;
using Csla;
using Csla.Data;
using Npgsql;

namespace Dravidor.Cooperative.Business
{
    /// <summary>A unit type's id and name, for choosing one.</summary>
    public class UnitTypeInfo : ReadOnlyBase<UnitTypeInfo>
    {
        public static readonly PropertyInfo<Guid> IdProperty = RegisterProperty<Guid>(nameof(Id));
        public static readonly PropertyInfo<string> NameProperty = RegisterProperty<string>(nameof(Name));

        UnitTypeInfo() { }

        public Guid Id => GetProperty(IdProperty);
        public string Name => GetProperty(NameProperty);

        public override string ToString() => Name;

        internal static UnitTypeInfo NewUnitTypeInfo(Guid id, string name)
        {
            UnitTypeInfo info = new UnitTypeInfo();
            info.LoadProperty(IdProperty, id);
            info.LoadProperty(NameProperty, name);
            return info;
        }
    }

    /// <summary>"(none)" (Guid.Empty), then the unit types sorted by name.</summary>
    public class UnitTypeList : ReadOnlyListBase<UnitTypeList, UnitTypeInfo>
    {
        UnitTypeList() { }

        public static Task<UnitTypeList> GetListAsync()
        {
            return Task.Run(() =>
            {
                UnitTypeList list = new UnitTypeList();
                // ReadOnlyListBase refuses Add while IsReadOnly is true, so the list is opened for
                // filling and closed again afterwards.
                list.IsReadOnly = false;
                // Guid.Empty cannot clash with a saved unit, because UnitType's rule rejects that
                // id.
                list.Add(UnitTypeInfo.NewUnitTypeInfo(Guid.Empty, StringsScb.None));
                using (NpgsqlConnection cn = Db.Open())
                using (var dr = new SafeDataReader(Db.Command(cn, "select id, name from unit_type order by lower(name)").ExecuteReader()))
                    while (dr.Read())
                        list.Add(UnitTypeInfo.NewUnitTypeInfo(dr.GetGuid("id"), dr.GetString("name")));
                list.IsReadOnly = true;
                return list;
            });
        }
    }
}
