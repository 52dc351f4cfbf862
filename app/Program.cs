using System;
using System.Windows.Forms;
using Dravidor.Cooperative.Business;
using Dravidor.Cooperative.WindowsUI;
using Dravidor.Windows;

namespace Dravidor.Cooperative
{
    public static class Program
    {
        public const string ProductName = "Cooperative";

        [STAThread]
        public static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            if (!SetUp())
                return;

            Application.Run(new FormMain());
        }

        /// <summary>
        /// Chooses the connection, brings the database up to the scripts and hands the program's
        /// window openers to the user interface. False when the user cancelled.
        /// </summary>
        public static bool SetUp()
        {
            if (string.IsNullOrEmpty(ConnectionStringHelper.CurrentConnectionStringInstance.ConnectionString)
                && CoUIHelper.SelectConnectionString(ProductName, true) == null)
                return false;

            if (!UpdateDatabase(true))
                return false;

            // A load failure is shown here; the report menus then stay empty.
            CoUIHelper.TryGetReportInterfaceConsumer();

            GenericDataUI.Instance = new ProgramGenericDataUI();
            ReportTemplateUI.Instance = new ProgramReportTemplateUI();
            return true;
        }

        /// <summary>
        /// Brings the current database up to the scripts (FormDatabaseUpdater). A connection that does
        /// not open is shown and another one is asked for, saved or set for now as <paramref name="save"/>
        /// says. False when the user cancelled.
        /// </summary>
        public static bool UpdateDatabase(bool save)
        {
            DatabaseUpdater databaseUpdater = null;
            while (databaseUpdater == null)
            {
                try { databaseUpdater = new DatabaseUpdater(); }
                catch (Exception ex)
                {
                    FormMessage.ShowError(ex);
                    if (CoUIHelper.SelectConnectionString(ProductName, save) == null)
                        return false;
                }
            }

            if (databaseUpdater.DatabaseVersion < databaseUpdater.ScriptVersion)
            {
                using (FormDatabaseUpdater form = new FormDatabaseUpdater(databaseUpdater))
                {
                    if (form.ShowDialog() != DialogResult.OK)
                        return false;
                }
            }
            return true;
        }
    }
}
