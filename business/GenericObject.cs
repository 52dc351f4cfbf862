/*
 * Holds the data of one generic object: its name, class, parent in the project's folder tree and
 * property values. It is a child saved through its owner by Write. Factories build a new object
 * from its class's property templates or fetch objects matching a SQL condition, loading the
 * values of each class in one batch. Static helpers delete an object or move it in the tree and
 * refuse moves that would create a cycle. Changing the class remaps values through a
 * GenericClassMap. A later Write then stores the new class and deletes values that belong to the
 * old one.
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
    /// The data of a generic object (a row of generic_object and its values): its name, its class,
    /// its place in the project's folder tree and its property values. A child of the
    /// IGenericObject that owns it (ProjectGenericObject for the objects of a project).
    /// </summary>
    public class GenericObject : BusinessBase<GenericObject>
    {
        public static readonly PropertyInfo<Guid> IdProperty = RegisterProperty<Guid>(nameof(Id));
        public static readonly PropertyInfo<string> NameProperty = RegisterProperty<string>(nameof(Name));
        public static readonly PropertyInfo<Guid> GenericClassIdProperty = RegisterProperty<Guid>(nameof(GenericClassId));
        public static readonly PropertyInfo<string> GenericClassNameProperty = RegisterProperty<string>(nameof(GenericClassName));
        public static readonly PropertyInfo<GenericObjectProperties> PropertiesProperty = RegisterProperty<GenericObjectProperties>(nameof(Properties));
        /// <summary>
        /// Private like ProjectIdProperty, so they are set only by the factories here.
        /// </summary>
        static readonly PropertyInfo<Guid> ParentGenericObjectIdProperty = RegisterProperty<Guid>(nameof(ParentGenericObjectId));
        static readonly PropertyInfo<Guid> ProjectIdProperty = RegisterProperty<Guid>(nameof(ProjectId));

        /// <summary>
        /// A plain field, not a registered property, so LoadProperty, rules and dirty tracking
        /// never touch it. The owner sets it.
        /// </summary>
        IGenericObject m_owner;

        GenericObject()
        {
            // As a child it cannot be saved alone. Its owner saves it by calling Write.
            MarkAsChild();
        }

        public Guid Id => GetProperty(IdProperty);

        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        public Guid GenericClassId => GetProperty(GenericClassIdProperty);
        public string GenericClassName => GetProperty(GenericClassNameProperty);
        public bool IsFolder => GenericClassId == GenericClass.FOLDER_ID;
        public GenericObjectProperties Properties => GetProperty(PropertiesProperty);

        /// <summary>The object that owns this data.</summary>
        public IGenericObject IGenericObject
        {
            get { return m_owner; }
            internal set { m_owner = value; }
        }

        /// <summary>Guid.Empty at the top of the tree.</summary>
        internal Guid ParentGenericObjectId => GetProperty(ParentGenericObjectIdProperty);
        internal Guid ProjectId => GetProperty(ProjectIdProperty);

        protected override void AddBusinessRules()
        {
            BusinessRules.AddRequired(NameProperty);
            BusinessRules.AddMaxLength(NameProperty, 255);
        }

        /// <summary>
        /// Changes the object's class: the properties become those of the new class, each taking the
        /// values of the old property whose type the map names for it (unmapped ones stay empty).
        /// The change is saved with the object.
        /// </summary>
        public void SetGenericClass(GenericClass genericClass, GenericClassMap map)
        {
            // The new class's property templates are fetched on a short-lived connection, closed
            // before the mapping starts.
            GenericObjectProperties properties;
            using (NpgsqlConnection cn = Db.Open())
                properties = GenericObjectProperties.NewList(GenericObjectProperty.FetchTemplates(cn, genericClass.Id));

            foreach (GenericObjectProperty property in properties)
            {
                // Each new property looks up its own property type in the map to find the old type
                // it takes values from. A null map or no entry gives Guid.Empty, and the property
                // stays empty. If the new type A is mapped from B and the object holds a B value
                // of 5, the new A property copies that value.
                Guid mappedPropertyTypeId = map == null ? Guid.Empty
                    : map.Properties.Where(m => m.PropertyTypeId == property.PropertyTypeId).Select(m => m.MappedPropertyTypeId).FirstOrDefault();
                GenericObjectProperty source = mappedPropertyTypeId == Guid.Empty ? null
                    : Properties.FirstOrDefault(p => p.PropertyTypeId == mappedPropertyTypeId);
                if (source != null)
                    property.CopyFrom(source, false);
            }

            // The old Properties are still in place during the loop, since the mapping reads them.
            // They are replaced only after it. SetProperty marks the object self-dirty, so Write
            // then updates the class and deletes the old values.
            SetProperty(GenericClassIdProperty, genericClass.Id);
            SetProperty(GenericClassNameProperty, genericClass.Name);
            SetProperty(PropertiesProperty, properties);
        }

        #region Factory
        /// <summary>
        /// The name is left unset. The property list comes from the class's templates, read on a
        /// connection opened just for this.
        /// </summary>
        internal static GenericObject NewGenericObject(Guid projectId, Guid genericClassId, string genericClassName, Guid parentGenericObjectId)
        {
            var genericObject = new GenericObject();
            genericObject.LoadProperty(IdProperty, Guid.NewGuid());
            genericObject.LoadProperty(ProjectIdProperty, projectId);
            genericObject.LoadProperty(ParentGenericObjectIdProperty, parentGenericObjectId);
            genericObject.LoadProperty(GenericClassIdProperty, genericClassId);
            genericObject.LoadProperty(GenericClassNameProperty, genericClassName);
            using (NpgsqlConnection cn = Db.Open())
                genericObject.LoadProperty(PropertiesProperty, GenericObjectProperties.NewList(GenericObjectProperty.FetchTemplates(cn, genericClassId)));
            return genericObject;
        }

        /// <summary>The objects that a condition on generic_object (alias o) selects, by name, with their values.</summary>
        internal static List<GenericObject> Fetch(NpgsqlConnection cn, string where, params object[] nameValuePairs)
        {
            var objects = new List<GenericObject>();
            string sql = @"select o.id, o.project_id, o.parent_generic_object_id, o.generic_class_id, o.name, c.name as generic_class_name
from generic_object o join generic_class c on c.id = o.generic_class_id
where " + where + " order by o.name";
            using (var dr = new SafeDataReader(Db.Command(cn, sql, nameValuePairs).ExecuteReader()))
            {
                // All rows are read and the reader closed before values are fetched, because the
                // connection can serve only one open reader at a time.
                while (dr.Read())
                {
                    var genericObject = new GenericObject();
                    genericObject.LoadProperty(IdProperty, dr.GetGuid("id"));
                    genericObject.LoadProperty(ProjectIdProperty, dr.GetGuid("project_id"));
                    // SafeDataReader returns Guid.Empty for a NULL parent, which matches the
                    // top-of-tree convention.
                    genericObject.LoadProperty(ParentGenericObjectIdProperty, dr.GetGuid("parent_generic_object_id"));
                    genericObject.LoadProperty(GenericClassIdProperty, dr.GetGuid("generic_class_id"));
                    genericObject.LoadProperty(NameProperty, dr.GetString("name"));
                    genericObject.LoadProperty(GenericClassNameProperty, dr.GetString("generic_class_name"));
                    objects.Add(genericObject);
                }
            }

            // Values are fetched once per class, not once per object: ten objects of two classes
            // take two fetches. Grouping leaves the order of the returned list unchanged.
            foreach (var group in objects.GroupBy(o => o.GenericClassId))
            {
                Dictionary<Guid, GenericObjectProperties> properties = GenericObjectProperties.Fetch(cn, group.Key, group.Select(o => o.Id).ToList());
                foreach (GenericObject genericObject in group)
                {
                    // The indexer throws KeyNotFoundException if the fetched dictionary has no
                    // entry for an id passed to it.
                    genericObject.LoadProperty(PropertiesProperty, properties[genericObject.Id]);
                    genericObject.MarkOld();
                }
            }
            return objects;
        }

        /// <summary>Deletes the object with its descendants and values.</summary>
        public static Task DeleteGenericObjectAsync(Guid id)
        {
            return Task.Run(() =>
            {
                using (NpgsqlConnection cn = Db.Open())
                    Delete(cn, id);
            });
        }

        /// <summary>Moves an object under another (Guid.Empty: to the top); refuses a move under itself or its descendants.</summary>
        public static void UpdateParentGenericObjectId(Guid id, Guid parentGenericObjectId)
        {
            using (NpgsqlConnection cn = Db.Open())
            {
                if (parentGenericObjectId != Guid.Empty)
                {
                    // Walks up from the new parent through parent_generic_object_id. Recursion
                    // stops at the top, where the NULL parent joins nothing. UNION drops repeated
                    // rows, so a cycle already in the data cannot loop forever.
                    const string ancestorsOfParent = @"with recursive a (id, parent_id) as (
    select id, parent_generic_object_id from generic_object where id = @parentId
    union select o.id, o.parent_generic_object_id from generic_object o join a on o.id = a.parent_id)
select count(*) from a where id = @id";
                    // If the moved object is the new parent or one of its ancestors, the move
                    // would create a cycle. With C under B under A, moving A under C walks C, B,
                    // A, finds A and throws. Moving C under A walks only A and is allowed.
                    if (Convert.ToInt64(Db.Command(cn, ancestorsOfParent, "@parentId", parentGenericObjectId, "@id", id).ExecuteScalar()) > 0)
                        throw new InvalidOperationException("An object can not be moved under itself or one of its descendants.");
                }
                // Guid.Empty is stored as NULL, the database form of the top of the tree.
                Db.Command(cn, "update generic_object set parent_generic_object_id = @parentId where id = @id",
                    "@parentId", parentGenericObjectId == Guid.Empty ? (object)null : parentGenericObjectId, "@id", id).ExecuteNonQuery();
            }
        }
        #endregion

        #region Data access
        internal static void Delete(NpgsqlConnection cn, Guid id)
        {
            // Descendants and values go with it (on delete cascade).
            Db.Command(cn, "delete from generic_object where id = @id", "@id", id).ExecuteNonQuery();
        }

        /// <summary>
        /// The type is written to object_type and used only when inserting.
        /// </summary>
        internal void Write(NpgsqlConnection cn, int type)
        {
            // A new object inserts its row and then writes every value as new, and returns without
            // the update steps below.
            if (IsNew)
            {
                Db.Command(cn, @"insert into generic_object (id, object_type, project_id, parent_generic_object_id, generic_class_id, name)
values (@id, @type, @projectId, @parentId, @classId, @name)",
                    "@id", Id, "@type", type, "@projectId", ProjectId,
                    "@parentId", ParentGenericObjectId == Guid.Empty ? (object)null : ParentGenericObjectId,
                    "@classId", GenericClassId, "@name", Name).ExecuteNonQuery();
                Properties.Write(cn, Id, true);
                return;
            }

            // Runs on every self-dirty save, renames included. When the class is unchanged, every
            // value belongs to it and the delete removes nothing.
            if (IsSelfDirty)
            {
                Db.Command(cn, "update generic_object set name = @name, generic_class_id = @classId where id = @id",
                    "@name", Name, "@classId", GenericClassId, "@id", Id).ExecuteNonQuery();
                // Values of another class's properties (after SetGenericClass) are dropped.
                Db.Command(cn, @"delete from generic_object_value v where v.generic_object_id = @id and not exists
    (select 1 from generic_class_property cp where cp.id = v.generic_class_property_id and cp.generic_class_id = @classId)",
                    "@id", Id, "@classId", GenericClassId).ExecuteNonQuery();
            }
            // Values are written even when only they changed, because IsSelfDirty ignores changes
            // in the child list.
            Properties.Write(cn, Id, false);
        }
        #endregion
    }
}
