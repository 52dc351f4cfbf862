/*
 * Reads projects and jobs from PostgreSQL into read-only CSLA objects. CoProjectInfo.Fetch runs
 * any query built on its shared column list and turns every row into a project; the single-project
 * load, the list of all projects and its async form are all built on it. JobList reads jobs
 * separately, all at once across projects, and each JobInfo carries its project id. Both lists
 * offer a lookup by id that returns null for an unknown id.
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
    /// <summary>A project (read-only; rows of the project table).</summary>
    public class CoProjectInfo : ReadOnlyBase<CoProjectInfo>
    {
        public static readonly PropertyInfo<Guid> IdProperty = RegisterProperty<Guid>(nameof(Id));
        public static readonly PropertyInfo<string> NumberProperty = RegisterProperty<string>(nameof(Number));
        public static readonly PropertyInfo<string> NameProperty = RegisterProperty<string>(nameof(Name));
        public static readonly PropertyInfo<string> InternalNameProperty = RegisterProperty<string>(nameof(InternalName));
        public static readonly PropertyInfo<string> FolderPathProperty = RegisterProperty<string>(nameof(FolderPath));

        /// <summary>
        /// The column list shared by the single fetch and the full fetch, so both fill every
        /// property the same way.
        /// </summary>
        const string Select = "select id, number, name, internal_name, folder_path from project";

        CoProjectInfo() { }

        public Guid Id => GetProperty(IdProperty);
        public string Number => GetProperty(NumberProperty);
        public string Name => GetProperty(NameProperty);
        public string InternalName => GetProperty(InternalNameProperty);
        /// <summary>The folder where the project's files (reports) go.</summary>
        public string FolderPath => GetProperty(FolderPathProperty);

        /// <summary>
        /// Trim removes the gap when number or name is empty, e.g. an empty number and the name
        /// "Depot" give "Depot".
        /// </summary>
        public override string ToString() => (Number + " " + Name).Trim();

        public static Task<CoProjectInfo> GetCoProjectInfoAsync(Guid id)
        {
            return Task.Run(() =>
            {
                // Runs on a thread-pool thread; an id with no row throws instead of giving null,
                // unlike the list lookups.
                CoProjectInfo info = Fetch(Select + " where id = @id", "@id", id).FirstOrDefault();
                if (info == null)
                    throw new InvalidOperationException(string.Format("The project {0} does not exist.", id));
                return info;
            });
        }

        internal static CoProjectInfo[] Fetch(string sql, params object[] nameValuePairs)
        {
            using (NpgsqlConnection cn = Db.Open())
            using (var dr = new SafeDataReader(Db.Command(cn, sql, nameValuePairs).ExecuteReader()))
            {
                var infos = new List<CoProjectInfo>();
                while (dr.Read())
                {
                    var info = new CoProjectInfo();
                    info.LoadProperty(IdProperty, dr.GetGuid("id"));
                    info.LoadProperty(NumberProperty, dr.GetString("number"));
                    info.LoadProperty(NameProperty, dr.GetString("name"));
                    info.LoadProperty(InternalNameProperty, dr.GetString("internal_name"));
                    info.LoadProperty(FolderPathProperty, dr.GetString("folder_path"));
                    infos.Add(info);
                }
                // The rows are copied to an array before the reader and connection are disposed,
                // so callers get a complete result that needs no open connection.
                return infos.ToArray();
            }
        }

        /// <summary>
        /// Sorted by number, and by name for equal numbers, in the database's text order.
        /// </summary>
        internal static CoProjectInfo[] FetchAll() => Fetch(Select + " order by number, name");
    }

    /// <summary>All projects by number.</summary>
    public class CoProjectList : ReadOnlyListBase<CoProjectList, CoProjectInfo>
    {
        CoProjectList() { }

        /// <summary>The projects; their jobs are listed by JobList, so includeJobs changes nothing here.</summary>
        public static CoProjectList GetList(bool includeJobs)
        {
            var list = new CoProjectList();
            // IsReadOnly is lifted only while filling, since ReadOnlyListBase rejects Add
            // otherwise.
            list.IsReadOnly = false;
            foreach (CoProjectInfo info in CoProjectInfo.FetchAll())
                list.Add(info);
            list.IsReadOnly = true;
            return list;
        }

        /// <summary>
        /// The same load as GetList, moved to a thread-pool thread.
        /// </summary>
        public static Task<CoProjectList> GetListAsync() => Task.Run(() => GetList(false));

        /// <summary>Null when the id is not in the list.</summary>
        public CoProjectInfo GetCoProjectInfo(Guid id) => this.FirstOrDefault(p => p.Id == id);
    }

    /// <summary>A job of a project (read-only; rows of the job table).</summary>
    public class JobInfo : ReadOnlyBase<JobInfo>
    {
        public static readonly PropertyInfo<Guid> IdProperty = RegisterProperty<Guid>(nameof(Id));
        public static readonly PropertyInfo<Guid> ProjectIdProperty = RegisterProperty<Guid>(nameof(ProjectId));
        public static readonly PropertyInfo<string> NumberProperty = RegisterProperty<string>(nameof(Number));
        public static readonly PropertyInfo<string> NameProperty = RegisterProperty<string>(nameof(Name));
        public static readonly PropertyInfo<string> InternalNameProperty = RegisterProperty<string>(nameof(InternalName));

        JobInfo() { }

        public Guid Id => GetProperty(IdProperty);
        public Guid ProjectId => GetProperty(ProjectIdProperty);
        public string Number => GetProperty(NumberProperty);
        public string Name => GetProperty(NameProperty);
        public string InternalName => GetProperty(InternalNameProperty);

        public override string ToString() => (Number + " " + Name).Trim();

        /// <summary>
        /// Reads the row the caller's reader is on; JobList calls it once per row.
        /// </summary>
        internal static JobInfo Fetch(SafeDataReader dr)
        {
            var info = new JobInfo();
            info.LoadProperty(IdProperty, dr.GetGuid("id"));
            info.LoadProperty(ProjectIdProperty, dr.GetGuid("project_id"));
            info.LoadProperty(NumberProperty, dr.GetString("number"));
            info.LoadProperty(NameProperty, dr.GetString("name"));
            info.LoadProperty(InternalNameProperty, dr.GetString("internal_name"));
            return info;
        }
    }

    /// <summary>The jobs of all projects by number.</summary>
    public class JobList : ReadOnlyListBase<JobList, JobInfo>
    {
        JobList() { }

        /// <summary>
        /// Loads every job of every project in one query; callers pick out the jobs of one project
        /// by ProjectId.
        /// </summary>
        public static JobList GetList()
        {
            var list = new JobList();
            list.IsReadOnly = false;
            using (NpgsqlConnection cn = Db.Open())
            using (var dr = new SafeDataReader(Db.Command(cn, "select id, project_id, number, name, internal_name from job order by number, name").ExecuteReader()))
            {
                while (dr.Read())
                    list.Add(JobInfo.Fetch(dr));
            }
            list.IsReadOnly = true;
            return list;
        }

        /// <summary>Null when the id is not in the list.</summary>
        public JobInfo GetJobInfo(Guid id) => this.FirstOrDefault(j => j.Id == id);
    }
}
