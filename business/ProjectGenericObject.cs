/*
 * Wraps project-type generic objects for editing. One object can be made new or loaded by id, and
 * the objects of one class in a project can be loaded as a list on a worker thread. Every query
 * filters on object type Project, and the list query also leaves out folders.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Npgsql;

namespace Dravidor.Cooperative.Business
{
    /// <summary>A generic object of a project (GenericObjectType.Project).</summary>
    public class ProjectGenericObject : GenericObjectBase<ProjectGenericObject>
    {
        ProjectGenericObject() { }

        public override int Type => GenericObjectType.Project;

        public Guid ProjectId => GenericObject.ProjectId;

        internal static ProjectGenericObject NewProjectGenericObject(Guid projectId, Guid genericClassId, string genericClassName, Guid parentGenericObjectId)
        {
            return Wrap(GenericObject.NewGenericObject(projectId, genericClassId, genericClassName, parentGenericObjectId));
        }

        internal static ProjectGenericObject GetProjectGenericObject(Guid id)
        {
            using (NpgsqlConnection cn = Db.Open())
            {
                // Because of the type filter, an id that belongs to another object type fails the
                // same way as an unknown id.
                GenericObject genericObject = GenericObject.Fetch(cn, "o.id = @id and o.object_type = @type", "@id", id, "@type", GenericObjectType.Project).FirstOrDefault();
                if (genericObject == null)
                    throw new InvalidOperationException(string.Format("The generic object {0} does not exist.", id));
                return Wrap(genericObject);
            }
        }
    }

    /// <summary>The objects (not folders) of one class in a project, edited in a grid and saved together.</summary>
    public class ProjectGenericObjects : GenericObjectsBase<ProjectGenericObjects, ProjectGenericObject>
    {
        Guid m_projectId;

        ProjectGenericObjects() { }

        public Guid ProjectId => m_projectId;

        public static Task<ProjectGenericObjects> GetProjectGenericObjectsAsync(Guid projectId, Guid genericClassId)
        {
            // Task.Run opens the connection and reads on a worker thread, not the caller's.
            return Task.Run(() =>
            {
                var list = new ProjectGenericObjects { m_projectId = projectId };
                using (NpgsqlConnection cn = Db.Open())
                {
                    // Asking for the folder class itself gives an empty list, because the two
                    // class conditions then contradict each other.
                    foreach (GenericObject genericObject in GenericObject.Fetch(cn,
                        "o.object_type = @type and o.project_id = @projectId and o.generic_class_id = @classId and o.generic_class_id <> @folderId",
                        "@type", GenericObjectType.Project, "@projectId", projectId, "@classId", genericClassId, "@folderId", GenericClass.FOLDER_ID))
                        list.Add(ProjectGenericObject.Wrap(genericObject));
                }
                return list;
            });
        }

        /// <summary>
        /// The project id is a plain field, so it is copied here for the clone to keep its project.
        /// </summary>
        protected override void OnCloned(ProjectGenericObjects original)
        {
            m_projectId = original.m_projectId;
        }
    }
}
