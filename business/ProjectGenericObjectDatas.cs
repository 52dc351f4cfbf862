/*
 * Loads every generic object of a project into read-only preview records of name, class and
 * property rows, with folders and every object type included. Records are looked up by id through
 * an index built on the first lookup. The list is open for adding only while it loads, so an index
 * built after loading matches its contents.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Csla;
using Npgsql;

namespace Dravidor.Cooperative.Business
{
    /// <summary>The preview data of every generic object of a project, loaded at once.</summary>
    public class ProjectGenericObjectDatas : ReadOnlyListBase<ProjectGenericObjectDatas, ProjectGenericObjectData>
    {
        /// <summary>
        /// Null until GetGenericObjectData first needs it.
        /// </summary>
        Dictionary<Guid, ProjectGenericObjectData> m_index;

        ProjectGenericObjectDatas() { }

        public static Task<ProjectGenericObjectDatas> GetAsync(Guid projectId)
        {
            return Task.Run(() =>
            {
                var datas = new ProjectGenericObjectDatas();
                // ReadOnlyListBase refuses Add while IsReadOnly is true, so it is lifted just for
                // the load.
                datas.IsReadOnly = false;
                using (NpgsqlConnection cn = Db.Open())
                {
                    // Only the project filter applies here, unlike the editing list, which also
                    // restricts the object type and leaves out folders.
                    foreach (GenericObject genericObject in GenericObject.Fetch(cn, "o.project_id = @projectId", "@projectId", projectId))
                        datas.Add(ProjectGenericObjectData.New(genericObject));
                }
                datas.IsReadOnly = true;
                return datas;
            });
        }

        /// <summary>Null when the project has no such object.</summary>
        public ProjectGenericObjectData GetGenericObjectData(Guid id)
        {
            if (m_index == null)
                m_index = this.ToDictionary(d => d.Id);
            return m_index.TryGetValue(id, out ProjectGenericObjectData data) ? data : null;
        }
    }

    /// <summary>One object's preview: its name, class and a row per (not deprecated) property.</summary>
    public class ProjectGenericObjectData : ReadOnlyBase<ProjectGenericObjectData>
    {
        public static readonly PropertyInfo<Guid> IdProperty = RegisterProperty<Guid>(nameof(Id));
        public static readonly PropertyInfo<string> NameProperty = RegisterProperty<string>(nameof(Name));
        public static readonly PropertyInfo<string> GenericClassNameProperty = RegisterProperty<string>(nameof(GenericClassName));
        public static readonly PropertyInfo<ProjectGenericObjectDataRow[]> RowsProperty = RegisterProperty<ProjectGenericObjectDataRow[]>(nameof(Rows));

        ProjectGenericObjectData() { }

        public Guid Id => GetProperty(IdProperty);
        public string Name => GetProperty(NameProperty);
        public string GenericClassName => GetProperty(GenericClassNameProperty);
        public ProjectGenericObjectDataRow[] Rows => GetProperty(RowsProperty);

        internal static ProjectGenericObjectData New(GenericObject genericObject)
        {
            var data = new ProjectGenericObjectData();
            data.LoadProperty(IdProperty, genericObject.Id);
            data.LoadProperty(NameProperty, genericObject.Name);
            data.LoadProperty(GenericClassNameProperty, genericObject.GenericClassName);
            // Deprecated properties are left out. Each row takes the property's value text and
            // unit name as GenericObject provides them.
            data.LoadProperty(RowsProperty, genericObject.Properties.Where(p => !p.IsDeprecated)
                .Select(p => new ProjectGenericObjectDataRow(p.PropertyTypeName, p.ValueText, p.UnitTypeName)).ToArray());
            return data;
        }
    }

    /// <summary>A property's name, its value as text and its unit.</summary>
    public class ProjectGenericObjectDataRow
    {
        /// <summary>
        /// Set once here; the properties have getters only.
        /// </summary>
        public ProjectGenericObjectDataRow(string propertyTypeName, string value, string unitTypeName)
        {
            PropertyTypeName = propertyTypeName;
            Value = value;
            UnitTypeName = unitTypeName;
        }

        public string PropertyTypeName { get; }
        public string Value { get; }
        public string UnitTypeName { get; }
    }
}
