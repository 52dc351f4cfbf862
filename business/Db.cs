using System;
using Npgsql;

namespace Dravidor.Cooperative.Business
{
    /// <summary>
    /// Opens connections on the current connection string and builds parameterised commands.
    /// </summary>
    internal static class Db
    {
        public static NpgsqlConnection Open()
        {
            string connectionString = ConnectionStringHelper.CurrentConnectionStringInstance.ConnectionString;
            if (string.IsNullOrEmpty(connectionString))
                throw new InvalidOperationException("No database connection is set.");

            NpgsqlConnection cn = new NpgsqlConnection(connectionString);
            cn.Open();
            return cn;
        }

        /// <summary>Parameters come in pairs: "@name", value (null is sent as NULL).</summary>
        public static NpgsqlCommand Command(NpgsqlConnection cn, string sql, params object[] nameValuePairs)
        {
            NpgsqlCommand cmd = new NpgsqlCommand(sql, cn);
            for (int i = 0; i < nameValuePairs.Length; i += 2)
                cmd.Parameters.AddWithValue((string)nameValuePairs[i], nameValuePairs[i + 1] ?? DBNull.Value);
            return cmd;
        }
    }
}
