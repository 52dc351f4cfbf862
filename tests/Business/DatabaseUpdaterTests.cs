using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Dravidor.Cooperative.Business;
using Xunit;

namespace Dravidor.Cooperative.Tests.Business
{
    [Collection(DatabaseCollection.Name)]
    public class DatabaseUpdaterTests
    {
        readonly TestDatabase m_database;

        public DatabaseUpdaterTests(TestDatabase database)
        {
            m_database = database;
        }

        [Fact]
        public async Task UpdatesAnEmptyDatabaseWithProgressAndStopsWhenCancelled()
        {
            string name = TestDatabase.CreateDatabase();
            try
            {
                TestDatabase.Use(TestDatabase.GetConnectionString(name));
                DatabaseUpdater cancelled = new DatabaseUpdater();
                Assert.Equal(new Version(0, 0, 0, 0), cancelled.DatabaseVersion);
                Assert.True(cancelled.ScriptVersion >= new Version(1, 0, 0, 1));
                cancelled.CancelUpdate();
                Assert.False(cancelled.ExecuteUpdateScript());
                Assert.Equal(new Version(0, 0, 0, 0), new DatabaseUpdater().DatabaseVersion);

                DatabaseUpdater updater = new DatabaseUpdater();
                Task<bool> update = Task.Run(() => updater.ExecuteUpdateScript());
                List<int> progress = new List<int>();
                while (!update.IsCompleted)
                {
                    progress.Add(updater.ProgressPercentage);
                    await Task.Delay(5);
                }
                Assert.True(await update);
                progress.Add(updater.ProgressPercentage);
                for (int i = 1; i < progress.Count; i++)
                    Assert.True(progress[i] >= progress[i - 1]);
                Assert.Equal(100, progress[progress.Count - 1]);
                Assert.Equal(updater.ScriptVersion, updater.DatabaseVersion);
                Assert.Equal(updater.ScriptVersion, new DatabaseUpdater().DatabaseVersion);
            }
            finally
            {
                TestDatabase.Use(m_database.ConnectionString);
                TestDatabase.DropDatabase(name);
            }
        }
    }
}
