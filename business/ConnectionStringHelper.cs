using System;
using System.Linq;
using Npgsql;
using Dravidor.SqlClient.Csla;

namespace Dravidor.Cooperative.Business
{
    /// <summary>
    /// The connection string that all data access uses. It starts from the environment variable
    /// COOPERATIVE_CONNECTION, else from the connection saved as current in the user's settings.
    /// </summary>
    public class ConnectionStringHelper
    {
        public const string Company = "Dravidor";
        public const string Product = "Cooperative";
        public const string EnvironmentVariable = "COOPERATIVE_CONNECTION";

        static ConnectionStringHelper()
        {
            string fromEnvironment = Environment.GetEnvironmentVariable(EnvironmentVariable);
            if (!string.IsNullOrEmpty(fromEnvironment))
                ConnectionStringStore.Current = new ConnectionStringInfo { Id = Guid.NewGuid(), Name = EnvironmentVariable, ConnectionString = fromEnvironment };
            else
            {
                Guid savedId = ConnectionStringStore.GetSavedCurrentId(Company, Product);
                ConnectionStringStore.Current = ConnectionStringStore.Load(Company, Product).FirstOrDefault(c => c.Id == savedId);
            }
        }

        public static ConnectionStringHelper CurrentConnectionStringInstance { get; } = new ConnectionStringHelper();

        public Guid Id => ConnectionStringStore.Current?.Id ?? Guid.Empty;

        public string ConnectionString => ConnectionStringStore.Current?.ConnectionString;

        /// <summary>host\database of the current connection.</summary>
        public string MachineInstanceDatabase
        {
            get
            {
                if (string.IsNullOrEmpty(ConnectionString))
                    return string.Empty;
                NpgsqlConnectionStringBuilder builder = new NpgsqlConnectionStringBuilder(ConnectionString);
                return builder.Host + "\\" + builder.Database;
            }
        }

        /// <summary>Uses the connection for this run only.</summary>
        public void SetCurrentConnectionString(ConnectionStringInfo info)
        {
            ConnectionStringStore.Current = info;
        }

        /// <summary>Uses the connection and saves it as the current one in the user's settings.</summary>
        public void SaveCurrentConnectionString(ConnectionStringInfo info)
        {
            var list = ConnectionStringStore.Load(Company, Product);
            list.RemoveAll(c => c.Id == info.Id);
            list.Add(info);
            ConnectionStringStore.Save(Company, Product, list);
            ConnectionStringStore.SetSavedCurrentId(Company, Product, info.Id);
            SetCurrentConnectionString(info);
        }
    }
}
