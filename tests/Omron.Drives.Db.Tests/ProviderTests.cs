/*
 * Checks the data providers on their own. The default provider opens the keyed test database for
 * reading and for update, raises errors on bad paths and runs free SQL only while open. The SQL
 * Server provider's LIKE patterns and connection string are checked without any server.
 */
using System;
using System.Data.Common;
using System.Data.SqlClient;
using System.IO;
using Xunit;

namespace Omron.Drives.Db.Tests
{
    public class ProviderTests
    {
        [Fact]
        public void DefaultProviderOpensAKeyedDatabaseAndCloses()
        {
            using (var db = new TestDatabase())
            {
                // One VersionControl row, design version 3 and database version 7, which
                // GetVersionControl returns.
                db.Insert("VersionControl", 3, 7);
                IDataProvider provider = ProviderFactory.Instance.Create(ProviderFactory.DefaultProviderType);

                provider.Open(db.Path);
                Assert.True(provider.IsOpen);
                using (DbDataReader reader = provider.GetVersionControl())
                {
                    Assert.True(reader.Read());
                    Assert.Equal(3, reader.GetInt32(reader.GetOrdinal("DesignVersion")));
                    Assert.Equal(7, reader.GetInt32(reader.GetOrdinal("DatabaseVersion")));
                }

                provider.Close();
                Assert.False(provider.IsOpen);

                // A closed provider can be reopened for update, and ForcedClose also leaves it
                // closed.
                provider.OpenToUpdate(db.Path);
                Assert.True(provider.IsOpen);
                provider.ForcedClose();
                Assert.False(provider.IsOpen);
            }
        }

        [Fact]
        public void OpenRefusesAnEmptyPathAMissingFileAndAFileThatIsNoKeyedDatabase()
        {
            using (var db = new TestDatabase())
            {
                IDataProvider provider = ProviderFactory.Instance.Create(ProviderFactory.DefaultProviderType);
                string notADatabase = Path.Combine(db.Folder, "Notes.cxd");
                File.WriteAllText(notADatabase, "not a drive database, only some text to fill a page of a file");

                // An empty path throws exactly ArgumentNullException, not FileNotFoundException.
                Assert.Throws<ArgumentNullException>(() => provider.Open(string.Empty));
                Assert.Throws<FileNotFoundException>(() => provider.Open(Path.Combine(db.Folder, "Missing.cxd")));
                // A file that exists but is no keyed database raises UpgradeException from Open.
                Assert.Throws<UpgradeException>(() => provider.Open(notADatabase));
                // None of the three failures leaves the provider open.
                Assert.False(provider.IsOpen);
            }
        }

        [Fact]
        public void FreeSqlRunsOnAnOpenProviderAndNotOnAClosedOne()
        {
            using (var db = new TestDatabase())
            {
                var provider = (DatabaseDataProvider)ProviderFactory.Instance.Create(ProviderFactory.DefaultProviderType);
                // OpenToUpdate, since the INSERT below writes to the database.
                provider.OpenToUpdate(db.Path);

                provider.ExecuteNonQuery("INSERT INTO [Zones] VALUES (@ZoneID, @Name, @NameID, @Hidden)", new[]
                {
                    provider.CreateParameter("@ZoneID", 4), provider.CreateParameter("@Name", "Drive"),
                    provider.CreateParameter("@NameID", 40), provider.CreateParameter("@Hidden", 0)
                });
                using (DbDataReader reader = provider.ExecuteQuery("SELECT [Name] FROM [Zones] WHERE [ZoneID] = @ZoneID", new[] { provider.CreateParameter("@ZoneID", 4) }))
                {
                    Assert.True(reader.Read());
                    Assert.Equal("Drive", reader.GetString(0));
                }

                provider.Close();
                // After Close, running a query throws InvalidOperationException.
                Assert.Throws<InvalidOperationException>(() => provider.ExecuteQuery("SELECT 1", null));
            }
        }

        [Fact]
        public void SqlServerProviderTurnsWildcardsIntoLikePatternsAndBuildsItsConnectionString()
        {
            var provider = new SQLServerDataProvider();

            // '*' becomes '%' and '?' becomes '_', so "M*0?" turns into "M%0_".
            Assert.Equal("M%0_", provider.CreatePattern("@Model", "M*0?").Value);
            // A password holding ';' and '=' parses back unchanged, so GetConnectionString escapes
            // its values rather than pasting them in raw.
            var connection = new SqlConnectionStringBuilder(SQLServerDataProvider.GetConnectionString("server", "DriveDB", "se;cret=x"));
            Assert.Equal("server", connection.DataSource);
            Assert.Equal("DriveDB", connection.InitialCatalog);
            Assert.Equal("se;cret=x", connection.Password);
        }
    }
}
