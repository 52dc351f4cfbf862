using System;
using Dravidor.Cooperative.Business;
using Dravidor.SqlClient.Csla;
using Npgsql;
using Xunit;

// WinForms and the shared database do not allow tests to run in parallel.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Dravidor.Cooperative.Tests
{
    /// <summary>The test classes that use the database share one TestDatabase: [Collection(DatabaseCollection.Name)].</summary>
    [CollectionDefinition(Name)]
    public class DatabaseCollection : ICollectionFixture<TestDatabase>
    {
        public const string Name = "Database";
    }

    /// <summary>
    /// A fresh database for the test run (created with the role in COOPERATIVE_TEST_ADMIN, brought to
    /// the script version through DatabaseUpdater, made current in ConnectionStringHelper), dropped at
    /// the end.
    /// </summary>
    public sealed class TestDatabase : IDisposable
    {
        public const string AdminVariable = "COOPERATIVE_TEST_ADMIN";
        const string DefaultAdmin = "Host=localhost;Database=postgres;Username=cooperative;Password=cooperative";

        public TestDatabase()
        {
            DatabaseName = CreateDatabase();
            ConnectionString = GetConnectionString(DatabaseName);
            Use(ConnectionString);
            if (!new DatabaseUpdater().ExecuteUpdateScript())
                throw new InvalidOperationException("The test database was not updated.");
        }

        public string DatabaseName { get; }
        public string ConnectionString { get; }

        static string AdminConnectionString => Environment.GetEnvironmentVariable(AdminVariable) is string admin && admin.Length > 0 ? admin : DefaultAdmin;

        /// <summary>Creates an empty database with a random name and returns the name.</summary>
        public static string CreateDatabase()
        {
            string name = "cooperative_test_" + Guid.NewGuid().ToString("N").Substring(0, 12);
            AdminExecute("create database " + name);
            return name;
        }

        public static void DropDatabase(string name)
        {
            NpgsqlConnection.ClearAllPools();
            AdminExecute("drop database if exists " + name + " with (force)");
        }

        public static string GetConnectionString(string databaseName)
        {
            return new NpgsqlConnectionStringBuilder(AdminConnectionString) { Database = databaseName }.ToString();
        }

        /// <summary>Makes the connection string the one that the business layer uses.</summary>
        public static void Use(string connectionString)
        {
            ConnectionStringHelper.CurrentConnectionStringInstance.SetCurrentConnectionString(
                new ConnectionStringInfo { Id = Guid.NewGuid(), Name = "Test", ConnectionString = connectionString });
        }

        /// <summary>Runs one statement on the test database; parameters come in pairs "@name", value.</summary>
        public object Execute(string sql, params object[] nameValuePairs)
        {
            using (var cn = new NpgsqlConnection(ConnectionString))
            using (var cmd = new NpgsqlCommand(sql, cn))
            {
                cn.Open();
                for (int i = 0; i < nameValuePairs.Length; i += 2)
                    cmd.Parameters.AddWithValue((string)nameValuePairs[i], nameValuePairs[i + 1] ?? DBNull.Value);
                return cmd.ExecuteScalar();
            }
        }

        /// <summary>Inserts a project (projects have no editor here) and returns its id.</summary>
        public Guid InsertProject(string number, string name)
        {
            Guid id = Guid.NewGuid();
            Execute("insert into project (id, number, name) values (@id, @number, @name)", "@id", id, "@number", number, "@name", name);
            return id;
        }

        /// <summary>Inserts a project object (Guid.Empty or null parent: top level) and returns its id.</summary>
        public Guid InsertObject(Guid projectId, Guid? parentId, Guid classId, string name)
        {
            Guid id = Guid.NewGuid();
            Execute("insert into generic_object (id, object_type, project_id, parent_generic_object_id, generic_class_id, name) "
                + "values (@id, 0, @projectId, @parentId, @classId, @name)",
                "@id", id, "@projectId", projectId, "@parentId", parentId == Guid.Empty ? null : parentId, "@classId", classId, "@name", name);
            return id;
        }

        public Guid InsertPropertyType(string name, int dataType, Guid? unitTypeId = null)
        {
            Guid id = Guid.NewGuid();
            Execute("insert into property_type (id, name, data_type, unit_type_id) values (@id, @name, @dataType, @unitTypeId)",
                "@id", id, "@name", name, "@dataType", dataType, "@unitTypeId", unitTypeId);
            return id;
        }

        /// <summary>A name no other test uses.</summary>
        public static string Unique(string name) => name + " " + Guid.NewGuid().ToString("N").Substring(0, 6);

        static void AdminExecute(string sql)
        {
            using (var cn = new NpgsqlConnection(AdminConnectionString))
            using (var cmd = new NpgsqlCommand(sql, cn))
            {
                cn.Open();
                cmd.ExecuteNonQuery();
            }
        }

        public void Dispose()
        {
            DropDatabase(DatabaseName);
        }
    }
}
