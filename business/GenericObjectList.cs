/*
 * Holds a read-only snapshot, ordered by name, of all generic objects and folders of a project,
 * read in one query. Each info keeps a reference to its list, and the list builds a lazy id index
 * that the infos use to walk their parent chain for ancestor tests and for the cached FullIdPath
 * and PathSort. The list is made writable only briefly to add items. Any move, rename or addition
 * must be followed by InvalidateCachedProperties, or the index and the cached paths stay stale.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Csla;
using Csla.Data;
using Npgsql;

namespace Dravidor.Cooperative.Business
{
    /// <summary>
    /// A generic object or folder of a project in the list. FullIdPath ("/root id/.../own id") and
    /// PathSort (the folder names above it) come from the owning list and are cached until it
    /// invalidates them.
    /// </summary>
    public class GenericObjectInfo : ReadOnlyBase<GenericObjectInfo>
    {
        public static readonly PropertyInfo<Guid> IdProperty = RegisterProperty<Guid>(nameof(Id));
        public static readonly PropertyInfo<string> NameProperty = RegisterProperty<string>(nameof(Name));
        public static readonly PropertyInfo<Guid> ParentGenericObjectIdProperty = RegisterProperty<Guid>(nameof(ParentGenericObjectId));
        public static readonly PropertyInfo<Guid> GenericClassIdProperty = RegisterProperty<Guid>(nameof(GenericClassId));
        public static readonly PropertyInfo<string> GenericClassNameProperty = RegisterProperty<string>(nameof(GenericClassName));
        public static readonly PropertyInfo<int> TypeProperty = RegisterProperty<int>(nameof(Type));
        /// <summary>
        /// FullIdPathProperty and PathSortProperty are registered, but their values live in the
        /// cache fields below and are computed on read.
        /// </summary>
        public static readonly PropertyInfo<string> FullIdPathProperty = RegisterProperty<string>(nameof(FullIdPath));
        public static readonly PropertyInfo<string> PathSortProperty = RegisterProperty<string>(nameof(PathSort));

        /// <summary>
        /// The owning list, used to look up parents by id; when it is null, the item has no
        /// ancestors.
        /// </summary>
        GenericObjectList m_list;
        string m_fullIdPath;
        string m_pathSort;

        GenericObjectInfo() { }

        public Guid Id => GetProperty(IdProperty);
        public string Name => GetProperty(NameProperty);
        /// <summary>Guid.Empty at the top of the tree.</summary>
        public Guid ParentGenericObjectId => GetProperty(ParentGenericObjectIdProperty);
        public Guid GenericClassId => GetProperty(GenericClassIdProperty);
        public string GenericClassName => GetProperty(GenericClassNameProperty);
        public int Type => GetProperty(TypeProperty);
        /// <summary>
        /// Folders are recognised only by their class id.
        /// </summary>
        public bool IsFolder => GenericClassId == GenericClass.FOLDER_ID;

        /// <summary>
        /// Built from the ancestors' ids followed by the object's own id, and cached on first read
        /// until ClearCachedPaths. Example: C under B under top-level A gives "/A id/B id/C id".
        /// </summary>
        public string FullIdPath => m_fullIdPath ?? (m_fullIdPath = string.Concat(Ancestors().Select(a => "/" + a.Id)) + "/" + Id);

        /// <summary>
        /// Joins ancestor names with backslashes and leaves out the object's own name, so a
        /// top-level object gets an empty path. Cached like FullIdPath.
        /// </summary>
        public string PathSort => m_pathSort ?? (m_pathSort = string.Join("\\", Ancestors().Select(a => a.Name)));

        public override string ToString() => Name;

        /// <summary>True when the object id is above this one in the tree.</summary>
        public bool IsAncestor(Guid id) => Ancestors().Any(a => a.Id == id);

        /// <summary>The ancestors, topmost first (a broken or cyclic chain stops).</summary>
        List<GenericObjectInfo> Ancestors()
        {
            // Walks parent ids up through the list's index. The walk stops at an id that is not in
            // the list (such as Guid.Empty at the top), at the item itself, or at an ancestor
            // already collected, so a cycle cannot loop forever.
            var ancestors = new List<GenericObjectInfo>();
            GenericObjectInfo parent = m_list?.GetItem(ParentGenericObjectId);
            while (parent != null && parent != this && !ancestors.Contains(parent))
            {
                ancestors.Add(parent);
                parent = m_list.GetItem(parent.ParentGenericObjectId);
            }
            // Collected from the nearest parent upward, then reversed to put the topmost first,
            // the order both paths need.
            ancestors.Reverse();
            return ancestors;
        }

        internal void ClearCachedPaths()
        {
            m_fullIdPath = null;
            m_pathSort = null;
        }

        public void OnParentGenericObjectIdUpdated(Guid parentGenericObjectId)
        {
            // Only this item's parent and its own cache change. Descendants keep paths built from
            // the old parent until the list's InvalidateCachedProperties runs.
            LoadProperty(ParentGenericObjectIdProperty, parentGenericObjectId);
            ClearCachedPaths();
        }

        /// <summary>Takes the name and class of the saved object.</summary>
        public void OnObjectSaved(GenericObject genericObject)
        {
            // The cached paths are left as they are, so the list's InvalidateCachedProperties must
            // run before descendants of a renamed folder show the new name.
            LoadProperty(NameProperty, genericObject.Name);
            LoadProperty(GenericClassIdProperty, genericObject.GenericClassId);
            LoadProperty(GenericClassNameProperty, genericObject.GenericClassName);
        }

        internal static GenericObjectInfo New(GenericObjectList list, Guid id, string name, Guid parentId, Guid classId, string className, int type)
        {
            // The object initializer sets the private list link before the properties load.
            // LoadProperty fills a read-only object without rules or change tracking.
            var info = new GenericObjectInfo { m_list = list };
            info.LoadProperty(IdProperty, id);
            info.LoadProperty(NameProperty, name);
            info.LoadProperty(ParentGenericObjectIdProperty, parentId);
            info.LoadProperty(GenericClassIdProperty, classId);
            info.LoadProperty(GenericClassNameProperty, className);
            info.LoadProperty(TypeProperty, type);
            return info;
        }
    }

    /// <summary>All generic objects and folders of a project, by name.</summary>
    public class GenericObjectList : ReadOnlyListBase<GenericObjectList, GenericObjectInfo>
    {
        /// <summary>
        /// Lazy id index, built on first GetItem; null means it must be rebuilt.
        /// </summary>
        Dictionary<Guid, GenericObjectInfo> m_index;

        GenericObjectList() { }

        public static GenericObjectList GetListByProject(Guid projectId)
        {
            var list = new GenericObjectList();
            // A CSLA read-only list refuses Add while IsReadOnly is true, so the flag is lifted
            // only while loading.
            list.IsReadOnly = false;
            using (NpgsqlConnection cn = Db.Open())
            using (var dr = new SafeDataReader(Db.Command(cn, @"select o.id, o.name, o.parent_generic_object_id, o.generic_class_id, c.name as generic_class_name, o.object_type
from generic_object o join generic_class c on c.id = o.generic_class_id
where o.project_id = @projectId order by o.name", "@projectId", projectId).ExecuteReader()))
            {
                while (dr.Read())
                    list.Add(GenericObjectInfo.New(list, dr.GetGuid("id"), dr.GetString("name"), dr.GetGuid("parent_generic_object_id"),
                        dr.GetGuid("generic_class_id"), dr.GetString("generic_class_name"), dr.GetInt32("object_type")));
            }
            list.IsReadOnly = true;
            return list;
        }

        public static Task<GenericObjectList> GetListByProjectAsync(Guid projectId) => Task.Run(() => GetListByProject(projectId));

        /// <summary>Null when the id is not in the list.</summary>
        public GenericObjectInfo GetItem(Guid id)
        {
            if (m_index == null)
            {
                m_index = new Dictionary<Guid, GenericObjectInfo>();
                // If two items share an id, the last one wins.
                foreach (GenericObjectInfo info in this)
                    m_index[info.Id] = info;
            }
            return m_index.TryGetValue(id, out GenericObjectInfo item) ? item : null;
        }

        /// <summary>Drops the cached paths, so that they follow moves, renames and additions.</summary>
        public void InvalidateCachedProperties()
        {
            // The index is also dropped and rebuilt on the next lookup, so newly added items can
            // be found as parents.
            m_index = null;
            foreach (GenericObjectInfo info in this)
                info.ClearCachedPaths();
        }

        /// <summary>Adds a newly saved object.</summary>
        public void OnGenericObjectSaved(GenericObject genericObject)
        {
            // Writable only for the Add. The new item is appended at the end rather than in name
            // order.
            IsReadOnly = false;
            Add(GenericObjectInfo.New(this, genericObject.Id, genericObject.Name, genericObject.ParentGenericObjectId,
                genericObject.GenericClassId, genericObject.GenericClassName, genericObject.IGenericObject?.Type ?? GenericObjectType.Project));
            IsReadOnly = true;
            // Every cached path is cleared because the new item may be the missing parent of
            // existing items.
            InvalidateCachedProperties();
        }
    }
}
