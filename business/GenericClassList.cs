/*
 * Builds read-only lists of generic class ids and names, sorted case-insensitively, for choosing a
 * class. One query fetches every class or only the given ids, with or without the folder class. It
 * loads the rows into GenericClassInfo items and then locks the list. A list row can show a new
 * name after its class is saved, without the list being fetched again.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Csla;
using Csla.Data;
using Npgsql;

namespace Dravidor.Cooperative.Business
{
    /// <summary>A generic class's id and name, for lists and selection.</summary>
    public class GenericClassInfo : ReadOnlyBase<GenericClassInfo>
    {
        public static readonly PropertyInfo<Guid> IdProperty = RegisterProperty<Guid>(nameof(Id));
        public static readonly PropertyInfo<string> NameProperty = RegisterProperty<string>(nameof(Name));

        GenericClassInfo() { }

        public Guid Id => GetProperty(IdProperty);
        public string Name => GetProperty(NameProperty);

        /// <summary>Shows the saved name in this row.</summary>
        public void OnObjectSaved(GenericClass saved)
        {
            // Only the name is refreshed. The list is not re-sorted, so the row keeps its
            // position.
            LoadProperty(NameProperty, saved.Name);
        }

        public override string ToString() => Name;

        /// <summary>
        /// Reads the current row of a reader positioned by the caller.
        /// </summary>
        internal static GenericClassInfo GetGenericClassInfo(SafeDataReader dr)
        {
            GenericClassInfo info = new GenericClassInfo();
            info.LoadProperty(IdProperty, dr.GetGuid("id"));
            info.LoadProperty(NameProperty, dr.GetString("name"));
            return info;
        }
    }

    /// <summary>Generic classes sorted by name.</summary>
    public class GenericClassList : ReadOnlyListBase<GenericClassList, GenericClassInfo>
    {
        GenericClassList() { }

        /// <summary>
        /// Returns null when no item has the id.
        /// </summary>
        public GenericClassInfo GetItem(Guid id) => this.FirstOrDefault(i => i.Id == id);

        /// <summary>
        /// Fetches every class, the folder class included.
        /// </summary>
        public static Task<GenericClassList> GetListAsync() => Task.Run(() => GetList(true, null));

        /// <summary>All classes, or only those in genericClassIds when it is not null; without the folder class unless includeFolder.</summary>
        public static GenericClassList GetList(bool includeFolder, Guid[] genericClassIds)
        {
            GenericClassList list = new GenericClassList();
            // The list is opened for writing only while it is filled, and locked again before it
            // is returned.
            list.IsReadOnly = false;
            using (NpgsqlConnection cn = Db.Open())
            using (var dr = new SafeDataReader(Db.Command(cn, "select id, name from generic_class " +
                "where (@all or id = any(@ids)) and (@includeFolder or id <> @folderId) order by lower(name)",
                "@all", genericClassIds == null, "@ids", genericClassIds ?? new Guid[0],
                "@includeFolder", includeFolder, "@folderId", GenericClass.FOLDER_ID).ExecuteReader()))
                while (dr.Read())
                    list.Add(GenericClassInfo.GetGenericClassInfo(dr));
            list.IsReadOnly = true;
            return list;
        }
    }
}
