/*
 * Finds the upgrade scripts embedded in the assembly, reads the version the database records in
 * schema_version, and runs every newer script in version order. ExecuteUpdateScript reads and
 * splits all pending scripts first, so the statement total is known. It then runs each script in
 * its own transaction, ending with the version upsert. Progress, the database version and the
 * cancel flag are shared with another thread: the first two under m_lock and the flag as volatile.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace Dravidor.Cooperative.Business
{
    /// <summary>
    /// Brings the database to the version of the newest embedded script (Scripts/&lt;version&gt;.sql).
    /// Each pending script runs statement by statement in one transaction (split rule: see the top of
    /// Scripts/1.0.0.1.sql); its version is stored in schema_version when it commits. The form polls
    /// ProgressPercentage and DatabaseVersion from the UI thread while ExecuteUpdateScript runs.
    /// </summary>
    public class DatabaseUpdater
    {
        const string Product = "Cooperative";
        /// <summary>
        /// Matches resource names that end in .Scripts. followed by a four-part version and .sql;
        /// group 1 is the version, e.g. 1.0.0.1.
        /// </summary>
        static readonly Regex s_scriptName = new Regex(@"\.Scripts\.(\d+\.\d+\.\d+\.\d+)\.sql$");

        readonly object m_lock = new object();
        readonly SortedList<Version, string> m_scripts = new SortedList<Version, string>();
        Version m_databaseVersion;
        int m_progressPercentage;
        volatile bool m_cancel;

        public DatabaseUpdater()
        {
            foreach (string name in typeof(DatabaseUpdater).Assembly.GetManifestResourceNames())
            {
                Match match = s_scriptName.Match(name);
                if (match.Success)
                    m_scripts.Add(new Version(match.Groups[1].Value), name);
            }
            // Read once at construction; after that, only a committed script changes it.
            m_databaseVersion = ReadDatabaseVersion();
        }

        public string ProductFriendlyName => "Dravidor Cooperative";

        public Version ScriptVersion => m_scripts.Count == 0 ? new Version(0, 0, 0, 0) : m_scripts.Keys.Last();

        public Version DatabaseVersion
        {
            get { lock (m_lock) return m_databaseVersion; }
            private set { lock (m_lock) m_databaseVersion = value; }
        }

        public int ProgressPercentage
        {
            get { lock (m_lock) return m_progressPercentage; }
            private set { lock (m_lock) m_progressPercentage = value; }
        }

        /// <summary>Asks a running update to stop before its next statement.</summary>
        public void CancelUpdate()
        {
            m_cancel = true;
        }

        /// <summary>Runs the pending scripts; false when cancelled (the script in progress is rolled back).</summary>
        public bool ExecuteUpdateScript()
        {
            Version from = DatabaseVersion;
            var pending = m_scripts.Where(s => s.Key > from)
                .Select(s => new { Version = s.Key, Statements = SplitStatements(ReadScript(s.Value)) }).ToList();
            int total = Math.Max(1, pending.Sum(s => s.Statements.Count));
            int done = 0;

            using (var cn = Db.Open())
            {
                foreach (var script in pending)
                {
                    using (var tx = cn.BeginTransaction())
                    {
                        foreach (string statement in script.Statements)
                        {
                            // Returning inside the using disposes the uncommitted transaction,
                            // which rolls back this script's statements; earlier scripts stay
                            // committed.
                            if (m_cancel)
                                return false;
                            Db.Command(cn, statement).ExecuteNonQuery();
                            // The percentage of all pending statements, by integer division; e.g.
                            // 10 of 40 done gives 25.
                            ProgressPercentage = ++done * 100 / total;
                        }
                        if (m_cancel)
                            return false;
                        // The version row is written in the same transaction as the script, so the
                        // database never records a version whose changes did not commit. The on
                        // conflict clause needs a unique key on product.
                        Db.Command(cn, "insert into schema_version (product, version) values (@product, @version) " +
                            "on conflict (product) do update set version = excluded.version, updated_at = now()",
                            "@product", Product, "@version", script.Version.ToString()).ExecuteNonQuery();
                        tx.Commit();
                    }
                    // Set only after Commit, so a poller never sees a version that could still
                    // roll back.
                    DatabaseVersion = script.Version;
                }
            }
            ProgressPercentage = 100;
            return true;
        }

        static Version ReadDatabaseVersion()
        {
            using (var cn = Db.Open())
            {
                if (Db.Command(cn, "select to_regclass('schema_version') is not null").ExecuteScalar() is bool exists && exists)
                {
                    object version = Db.Command(cn, "select version from schema_version where product = @product", "@product", Product).ExecuteScalar();
                    if (version is string text)
                        return new Version(text);
                }
            }
            return new Version(0, 0, 0, 0);
        }

        static string ReadScript(string resourceName)
        {
            using (Stream stream = typeof(DatabaseUpdater).Assembly.GetManifestResourceStream(resourceName))
            using (var reader = new StreamReader(stream))
                return reader.ReadToEnd();
        }

        /// <summary>A statement ends on a line that ends with ';'; comment lines and blank lines are dropped.</summary>
        static List<string> SplitStatements(string script)
        {
            var statements = new List<string>();
            var current = new List<string>();
            foreach (string line in script.Replace("\r\n", "\n").Split('\n'))
            {
                string trimmed = line.Trim();
                // Only whole lines that start with -- are dropped; a comment after code on the
                // same line stays in the statement.
                if (trimmed.Length == 0 || trimmed.StartsWith("--"))
                    continue;
                current.Add(line);
                // E.g. the lines "create table t (", "  a int" and ");" form one statement, joined
                // by line feeds.
                if (trimmed.EndsWith(";"))
                {
                    statements.Add(string.Join("\n", current));
                    current.Clear();
                }
            }
            // Text after the last ';' still becomes a statement of its own.
            if (current.Count > 0)
                statements.Add(string.Join("\n", current));
            return statements;
        }
    }
}
