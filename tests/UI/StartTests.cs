/*
 * Runs the program's start-up against real PostgreSQL databases and checks the outcomes: the
 * connection is chosen, the database is brought up to the scripts, and the project opens in
 * FormMain. Each dialog is answered by a handler registered with AnswerDialog before the call that
 * opens it; nested handlers answer dialogs that appear while another is being answered. The
 * environment variable and the shared test connection are process-wide state. The constructor
 * redirects the variable, and Dispose puts both back and deletes the folder, so saved connections
 * never reach the real profile.
 */
using System;
using System.CodeDom.Compiler;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Dravidor.Cooperative.Business;
using Dravidor.Cooperative.WindowsUI;
using Dravidor.SqlClient.Csla;
using Xunit;

namespace Dravidor.Cooperative.Tests
{
    /// <summary>
    /// The start (Program.SetUp, then FormMain), the connection dialog and the report interfaces.
    /// The saved connections go to a temporary ApplicationData folder (XDG_CONFIG_HOME under Mono).
    /// </summary>
    public class StartTests : UiTest
    {
        /// <summary>
        /// Field initializers run before the constructor body, so this holds the value from before
        /// the override and Dispose can restore it, even when that value is null.
        /// </summary>
        readonly string m_oldConfigHome = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
        /// <summary>
        /// A fresh folder name for each test instance, so saved connection lists from different
        /// tests never share a file.
        /// </summary>
        readonly string m_configHome = Path.Combine(Path.GetTempPath(), "coop-config-" + Guid.NewGuid().ToString("N"));

        public StartTests(TestDatabase database) : base(database)
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", m_configHome);
        }

        public override void Dispose()
        {
            base.Dispose();
            // Resets the current connection to the shared test database, since several tests leave
            // a created or unopenable database current.
            TestDatabase.Use(Database.ConnectionString);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", m_oldConfigHome);
            // The folder is created only when something writes to it, so it may not exist.
            if (Directory.Exists(m_configHome))
                Directory.Delete(m_configHome, true);
        }

        [Fact]
        public void StartWithoutConnectionChoosesSavesAndUpdatesANewDatabaseThenOpensTheProject()
        {
            string name = TestDatabase.CreateDatabase();
            string connection = TestDatabase.GetConnectionString(name);
            try
            {
                // Clears the current connection so SetUp finds none and has to ask for one.
                ConnectionStringHelper.CurrentConnectionStringInstance.SetCurrentConnectionString(null);
                AnswerDialog<Dravidor.SqlClient.WindowsForms.FormConnectionStringSelect>(form =>
                {
                    Find<TextBox>(form, "txtConnectionString").Text = connection;
                    Find<Button>(form, "btnOK").PerformClick();
                });
                bool progressShown = false;
                // Clicks Update and then records whether the progress bar became visible.
                AnswerDialog<FormDatabaseUpdater>(form =>
                {
                    Find<Button>(form, "btnUpdateDatabase").PerformClick();
                    progressShown = Find<ProgressBar>(form, "progressBar").Visible;
                });

                // SetUp returns true only when a connection was chosen and the start was not
                // cancelled.
                Assert.True(Program.SetUp());

                Assert.True(progressShown);
                Assert.Equal(connection, ConnectionStringHelper.CurrentConnectionStringInstance.ConnectionString);
                DatabaseUpdater updater = new DatabaseUpdater();
                // After the update, the version read from the new database matches the version of
                // the scripts.
                Assert.Equal(updater.ScriptVersion, updater.DatabaseVersion);
                Assert.IsType<ProgramGenericDataUI>(GenericDataUI.Instance);
                Assert.NotEmpty(ReportInterfaceConsumer.Instance.ReportTemplateTypes);

                // Inserts one project directly so the project selection dialog that FormMain opens
                // has a row to offer.
                Guid projectId = Guid.NewGuid();
                TestDatabase.Use(connection);
                using (var cn = new Npgsql.NpgsqlConnection(connection))
                using (var cmd = new Npgsql.NpgsqlCommand("INSERT INTO project (id, number, name, internal_name, folder_path) VALUES (@id, 'M-001', 'Main', 'm', '')", cn))
                {
                    cn.Open();
                    cmd.Parameters.AddWithValue("@id", projectId);
                    cmd.ExecuteNonQuery();
                }
                AnswerDialog<FormProjectSelect>(form =>
                {
                    // Waits until the dialog has selected a project, so OK is not clicked on an
                    // empty selection.
                    WaitFor(() => form.Selected != null);
                    Click(form, "OK");
                });
                FormMain main = Show(new FormMain());
                WaitFor(() => main.ProjectId == projectId);
                Assert.Empty(Errors);
            }
            finally
            {
                // Disposes every open form, including FormMain, and switches away from the new
                // database before dropping it, so it is no longer the current connection.
                foreach (Form form in Application.OpenForms.Cast<Form>().ToArray())
                    form.Dispose();
                TestDatabase.Use(Database.ConnectionString);
                TestDatabase.DropDatabase(name);
            }
        }

        [Fact]
        public void AConnectionThatDoesNotOpenIsShownAndAskedForAgainAndCancelEndsTheStart()
        {
            // Sets a connection to a database that does not exist, so opening it fails at
            // start-up.
            TestDatabase.Use("Host=localhost;Database=nosuchdb;Username=cooperative;Password=cooperative");
            bool asked = false;
            AnswerDialog<Dravidor.SqlClient.WindowsForms.FormConnectionStringSelect>(form =>
            {
                asked = true;
                Find<Button>(form, "btnCancel").PerformClick();
            });

            // Cancel in the connection dialog makes SetUp return false. The failed connection's
            // error names the database.
            Assert.False(Program.SetUp());

            Assert.True(asked);
            Assert.Contains("nosuchdb", Errors);
        }

        /// <summary>
        /// File › Connection… brings the new database up as the start does, and a connection asked for
        /// again after one that does not open is set for now too; Cancel ends the program.
        /// </summary>
        [Fact]
        public void ConnectingToADatabaseBehindTheScriptsOffersTheUpdateAndCancelEndsTheProgram()
        {
            string name = TestDatabase.CreateDatabase();
            try
            {
                // FormMain opens the project selection dialog on its own; Cancel leaves it without
                // a project.
                AnswerDialog<FormProjectSelect>(form => Click(form, "Cancel"));
                FormMain main = Show(new FormMain());
                AnswerDialog<Dravidor.SqlClient.WindowsForms.FormConnectionStringSelect>(form =>
                {
                    // The first choice cannot open. The second handler is registered inside the
                    // first because the dialog is shown again only after this OK fails.
                    Find<TextBox>(form, "txtConnectionString").Text = TestDatabase.GetConnectionString("nosuchdb");
                    Find<Button>(form, "btnOK").PerformClick();
                    AnswerDialog<Dravidor.SqlClient.WindowsForms.FormConnectionStringSelect>(again =>
                    {
                        Find<TextBox>(again, "txtConnectionString").Text = TestDatabase.GetConnectionString(name);
                        Find<Button>(again, "btnOK").PerformClick();
                        // The chosen database is behind the scripts, so the updater is offered;
                        // its Cancel must close FormMain.
                        AnswerDialog<FormDatabaseUpdater>(updater => Find<Button>(updater, "btnCancel").PerformClick());
                    });
                });

                ((ToolStripMenuItem)main.MainMenuStrip.Items[0]).DropDownItems[0].PerformClick();

                // Main is disposed, the unopenable choice was reported, and no current connection
                // id was saved.
                Assert.True(main.IsDisposed);
                Assert.Contains("nosuchdb", Errors);
                Assert.Equal(Guid.Empty, ConnectionStringStore.GetSavedCurrentId("Dravidor", "Cooperative"));
                // An update cancelled before its next statement stops and reports it.
                DatabaseUpdater cancelled = new DatabaseUpdater();
                // Cancelling before the run makes ExecuteUpdateScript return false at its first
                // statement. The database left current by the dialog stays at version 0.0.0.0.
                cancelled.CancelUpdate();
                Assert.False(cancelled.ExecuteUpdateScript());
                Assert.Equal(new Version(0, 0, 0, 0), new DatabaseUpdater().DatabaseVersion);
            }
            finally
            {
                TestDatabase.Use(Database.ConnectionString);
                TestDatabase.DropDatabase(name);
            }
        }

        [Fact]
        public void ConnectionDialogSetsAPickedConnectionForNowAndCancelKeepsTheCurrent()
        {
            // Saves one connection under the product's key, then makes a different, unsaved
            // connection current.
            ConnectionStringInfo saved = new ConnectionStringInfo { Id = Guid.NewGuid(), Name = "Saved", ConnectionString = Database.ConnectionString };
            ConnectionStringStore.Save("Dravidor", "Cooperative", new[] { saved }.ToList());
            TestDatabase.Use("Host=localhost;Database=elsewhere");
            Guid before = ConnectionStringHelper.CurrentConnectionStringInstance.Id;

            // Cancel makes SelectConnectionString return null and keeps the current connection's
            // Id.
            AnswerDialog<Dravidor.SqlClient.WindowsForms.FormConnectionStringSelect>(form => Find<Button>(form, "btnCancel").PerformClick());
            Assert.Null(CoUIHelper.SelectConnectionString(Program.ProductName));
            Assert.Equal(before, ConnectionStringHelper.CurrentConnectionStringInstance.Id);

            int listed = 0;
            AnswerDialog<Dravidor.SqlClient.WindowsForms.FormConnectionStringSelect>(form =>
            {
                ListBox list = Find<ListBox>(form, "lstConnections");
                listed = list.Items.Count;
                list.SelectedIndex = 0;
                Find<Button>(form, "btnOK").PerformClick();
            });
            ConnectionStringInfo chosen = CoUIHelper.SelectConnectionString(Program.ProductName);

            // Two entries are listed although only one is saved. Index 0 is the saved one, and
            // choosing it also makes its connection string current.
            Assert.Equal(2, listed);
            Assert.Equal(saved.Id, chosen.Id);
            Assert.Equal(Database.ConnectionString, ConnectionStringHelper.CurrentConnectionStringInstance.ConnectionString);
        }

        /// <summary>
        /// A type whose base class is gone makes the reflection fail; the consumer already loaded is
        /// put back afterwards, so later reads do not scan the broken assembly again.
        /// </summary>
        [Fact]
        public void ReportInterfacesListTheTypesThatFailToLoad()
        {
            // Keeps the consumer already loaded so the finally block can restore it.
            ReportInterfaceConsumer loaded = ReportInterfaceConsumer.Instance;
            Directory.CreateDirectory(m_configHome);
            // Builds GoneBase, then BrokenReports with a type deriving from it and a field of
            // ReportContext. Deleting GoneBase afterwards leaves BrokenReporter's base class
            // unresolvable when the loaded assembly is reflected over.
            string gone = Compile("GoneBase", "public class GoneBase { }");
            string broken = Compile("BrokenReports", "public class BrokenReporter : GoneBase { public Dravidor.Cooperative.Business.ReportContext Context; }",
                gone, typeof(ReportContext).Assembly.Location);
            File.Delete(gone);
            Assembly.LoadFrom(broken);
            // Clears the private static instance so the next request builds a new consumer and
            // scans the loaded assemblies, including the broken one.
            FieldInfo instance = typeof(ReportInterfaceConsumer).GetField("s_instance", BindingFlags.NonPublic | BindingFlags.Static);
            instance.SetValue(null, null);
            try
            {
                // The failure yields null instead of an exception, and the reported error names
                // the missing base class.
                Assert.Null(CoUIHelper.TryGetReportInterfaceConsumer());
                Assert.Contains("Some report interfaces could not be loaded", Errors);
                Assert.Contains("GoneBase", Errors);
            }
            finally
            {
                instance.SetValue(null, loaded);
            }
        }

        /// <summary>
        /// Compiles source to a DLL in the temporary folder, referencing the given assembly paths.
        /// The compiler errors become the assertion message, and the output path is returned for
        /// use as a reference or to load.
        /// </summary>
        string Compile(string name, string code, params string[] references)
        {
            CompilerParameters options = new CompilerParameters(references, Path.Combine(m_configHome, name + ".dll"));
            CompilerResults results = new Microsoft.CSharp.CSharpCodeProvider().CompileAssemblyFromSource(options, code);
            Assert.False(results.Errors.HasErrors, string.Join("\n", results.Errors.Cast<CompilerError>()));
            return options.OutputAssembly;
        }
    }
}
