/*
 * Tests for UpgradeManager: reading the version data of a database, and applying upgrade package
 * databases to a target database and its Ext XML files. Target builds a known database, and
 * Package builds a package whose UpgradesControl row decides whether it can be installed. Apply
 * runs the manager's calls in their required order: InitUpgradeManager, then Execute, then
 * UnInitUpgradeManager. State turns the device types, the installed upgrades and both Ext files
 * into one string, so a refused or failed upgrade can be shown to leave the database unchanged.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Omron.Common.DataModel;
using Xunit;
using static Omron.Drives.Db.Tests.CatalogueTests;

namespace Omron.Drives.Db.Tests
{
    /// <summary>
    /// Version data and upgrade packages. An upgrade reloads the Ext tables, so these
    /// tests share the Ext tables collection.
    /// </summary>
    [Collection("Ext tables")]
    public class UpgradeTests
    {
        /// <summary>
        /// The UpgradesControl schema every package starts with; Package fills its columns by
        /// position: id, date, comment, design version, database version, previous upgrade id.
        /// </summary>
        private const string ControlTable =
            "CREATE TABLE UpgradesControl (UpgradeId INTEGER PRIMARY KEY, Date DATETIME, Comment TEXT, " +
            "DesignVersion INTEGER, DatabaseVersion INTEGER, PreviousUpgradeID INTEGER);";

        /// <summary>
        /// Package rows carry an UpgradeAction value from UpgradeTableRowType, such as Added,
        /// Modified or Deleted. Target's device type rows give only the id and NameID.
        /// </summary>
        private const string DeviceTypesTable =
            "CREATE TABLE DeviceTypes (DeviceTypeID INTEGER PRIMARY KEY, NameID INTEGER, UpgradeAction INTEGER);";

        /// <summary>
        /// Every LanguageType name except NoTextLanguage, in enum order. The Names schema and
        /// NameRow both use this array, so column positions and row values line up.
        /// </summary>
        private static readonly string[] Languages =
            Enum.GetNames(typeof(LanguageType)).Where(name => name != "NoTextLanguage").ToArray();

        /// <summary>
        /// Columns are NameID, then one TEXT column per language, then UpgradeAction.
        /// </summary>
        private static readonly string NamesTable =
            "CREATE TABLE Names (NameID INTEGER, " + string.Join(", ", Languages.Select(name => name + " TEXT")) + ", UpgradeAction INTEGER);";

        /// <summary>
        /// Design version 3, database version 7, upgrade 1 installed, device types 1 and 2, and
        /// English and German Ext files.
        /// </summary>
        private static TestDatabase Target()
        {
            // The tests later rely on these values: NameID 100 reads "Inverter" in English and
            // "Umrichter" in German, and device type 2 is the row the packages delete.
            var db = new TestDatabase();
            db.Insert("VersionControl", 3, 7);
            db.Insert("UpgradesControl", 1, new DateTime(2026, 1, 2), "First");
            db.Insert("DeviceTypes", 1, 100);
            db.Insert("DeviceTypes", 2, 200);
            db.WriteExt("en", ExtTableTests.English);
            db.WriteExt("de", ExtTableTests.German);
            return db;
        }

        /// <summary>
        /// The defaults describe upgrade 2, following installed upgrade 1, at design version 3 and
        /// database version 7, which matches Target. Each refusal case changes one of these
        /// defaults.
        /// </summary>
        private static TestDatabase Package(string tables, int upgradeId = 2, int designVersion = 3, int previousId = 1)
        {
            // The table definitions are appended after ControlTable, so every package built here
            // has UpgradesControl.
            var package = new TestDatabase(ControlTable + tables);
            package.Insert("UpgradesControl", upgradeId, new DateTime(2026, 6, 1), "The drive's second", designVersion, 7, previousId);
            return package;
        }

        /// <summary>
        /// A Names row of a package: its English and German texts, the other languages empty.
        /// </summary>
        private static object[] NameRow(int nameId, string english, string german, int action)
        {
            // For example, NameRow(300, "Drive", "Antrieb", Added) gives 300, then "Drive" in the
            // English slot, "Antrieb" in the German slot and null in every other slot, then the
            // Added code.
            var row = new List<object> { nameId };
            row.AddRange(Languages.Select(name => name == "English" ? english : name == "German" ? german : null));
            row.Add(action);
            return row.ToArray();
        }

        private static long Apply(TestDatabase db, TestDatabase package)
        {
            var manager = new UpgradeManager();
            // Init must succeed before Execute. Asserting it makes a setup failure fail the test
            // instead of returning an upgrade result.
            Assert.True(manager.InitUpgradeManager(db.Path, package.Path, DataProviderType.Sqlite));
            long result = manager.Execute();
            manager.UnInitUpgradeManager();
            return result;
        }

        private static string ExtText(TestDatabase db, string culture, int nameId)
        {
            // Returns the Text of the first Record whose NameID matches, or null when there is
            // none.
            XDocument document = XDocument.Load(Path.Combine(db.Folder, "Ext", "DriveExt." + culture + ".xml"));
            XElement record = document.Descendants("Record").FirstOrDefault(r => (string)r.Attribute("NameID") == nameId.ToString());
            return record == null ? null : (string)record.Attribute("Text");
        }

        /// <summary>
        /// The device types, the installed upgrades and both Ext files, as one text to compare.
        /// </summary>
        private static string State(TestDatabase db)
        {
            // The Ext files are compared as raw text, so rewriting a file with the same records in
            // a different layout would still count as a change.
            IDataProvider provider = db.Open();
            string state = string.Join(",", Column(provider.GetDeviceTypes("English"), "NameID")) + ";" +
                string.Join(",", Column(provider.GetUpgradeControl(), "UpgradeId")) + ";" +
                File.ReadAllText(Path.Combine(db.Folder, "Ext", "DriveExt.en.xml")) +
                File.ReadAllText(Path.Combine(db.Folder, "Ext", "DriveExt.de.xml"));
            provider.Close();
            return state;
        }

        [Fact]
        public void VersionDataGivesTheVersionsAndTheInstalledUpgrades()
        {
            using (TestDatabase db = Target())
            {
                // Zero and null are overwritten through the ref parameters when the call succeeds.
                int designVersion = 0, databaseVersion = 0;
                IList<UpgradeVerBase> upgrades = null;

                Assert.True(new UpgradeManager().GetDatabaseVersionData(db.Path, ref designVersion, ref databaseVersion, ref upgrades, DataProviderType.Sqlite));

                Assert.Equal(3, designVersion);
                Assert.Equal(7, databaseVersion);
                UpgradeVerBase upgrade = Assert.Single(upgrades);
                Assert.Equal(1, upgrade.Id);
                Assert.Equal(new DateTime(2026, 1, 2), upgrade.Date);
                // The id is written as four digits, then a colon, then the comment.
                Assert.Equal("0001: First", upgrade.ToString());
            }
        }

        [Fact]
        public void PackageChangesRowsAndExtFilesAndIsRegistered()
        {
            using (TestDatabase db = Target())
            using (TestDatabase package = Package(NamesTable + DeviceTypesTable + "CREATE TABLE Ratings (Code TEXT, RatingID INTEGER PRIMARY KEY, UpgradeAction INTEGER);"))
            {
                // The target's Ratings table has no UpgradeAction column. The package row with the
                // same RatingID 1 is marked Modified, so its code B should replace A.
                db.Execute("CREATE TABLE Ratings (Code TEXT, RatingID INTEGER PRIMARY KEY);");
                db.Insert("Ratings", "A", 1);
                package.Insert("Ratings", "B", 1, (int)UpgradeTableRowType.Modified);
                package.Insert("Names", NameRow(300, "Drive", "Antrieb", (int)UpgradeTableRowType.Added));
                package.Insert("DeviceTypes", 3, 300, (int)UpgradeTableRowType.Added);
                package.Insert("DeviceTypes", 2, 200, (int)UpgradeTableRowType.Deleted);
                // ForcedClose comes first so the load starts from a closed provider. The provider
                // is closed again before the upgrade runs.
                var provider = (IExtDataProvider)ProviderFactory.Instance.Create(ProviderFactory.DefaultProviderType);
                provider.ForcedClose();
                provider.LoadDbExtension(db.Path, LanguageType.English);
                Assert.Equal("Inverter", provider.GetExtText(100, ExtTableName.Names));
                provider.ForcedClose();

                Assert.Equal((long)UpgradeResult.Successful, Apply(db, package));

                // No LoadDbExtension call comes between the upgrade and this read, yet the
                // provider returns the new Names text.
                Assert.Equal("Drive", provider.GetExtText(300, ExtTableName.Names));
                Assert.Equal("Drive", ExtText(db, "en", 300));
                Assert.Equal("Antrieb", ExtText(db, "de", 300));
                // A record the package does not touch keeps its text after the German file is
                // rewritten.
                Assert.Equal("Umrichter", ExtText(db, "de", 100));
                provider.Open(db.Path);
                // Device type 2 is deleted and 3 added. SQLite integers come back as long.
                Assert.Equal(new object[] { 1L, 3L }, Column(provider.GetDeviceTypes("English"), "DeviceTypeID"));
                Assert.Equal(new object[] { 1L, 2L }, Column(provider.GetUpgradeControl(), "UpgradeId"));
                // A raw query needs DatabaseDataProvider, because Ratings has no typed getter.
                Assert.Equal(new object[] { "B" }, Column(((DatabaseDataProvider)provider).ExecuteQuery("SELECT [Code] FROM [Ratings]", null), "Code"));
                provider.Close();
            }
        }

        [Fact]
        public void RefusedPackagesLeaveTheDatabaseAsItWas()
        {
            // Removing the key lets UpgradesControl hold upgrade 2 twice, and the manager should
            // answer with UpgradeOperationError.
            var listedTwice = new TestDatabase(ControlTable.Replace(" PRIMARY KEY", string.Empty) + DeviceTypesTable);
            listedTwice.Insert("UpgradesControl", 2, new DateTime(2026, 6, 1), "Second", 3, 7, 1);
            listedTwice.Insert("UpgradesControl", 2, new DateTime(2026, 6, 1), "Second", 3, 7, 1);
            // The refusal cases are: upgrade 1 is already installed; design version 4 differs from
            // 3; previous upgrade 9 is not installed; a package with no UpgradesControl table is
            // not an upgrade file.
            var refusals = new[]
            {
                Tuple.Create(UpgradeResult.UpgradeAlreadyInstalled, Package(DeviceTypesTable, upgradeId: 1, previousId: 0)),
                Tuple.Create(UpgradeResult.UpgradeIncompatible, Package(DeviceTypesTable, designVersion: 4)),
                Tuple.Create(UpgradeResult.UpgradeIncompatible, Package(DeviceTypesTable, previousId: 9)),
                Tuple.Create(UpgradeResult.NotAnUpgradeFile, new TestDatabase(DeviceTypesTable)),
                Tuple.Create(UpgradeResult.UpgradeOperationError, listedTwice),
            };

            foreach (Tuple<UpgradeResult, TestDatabase> refusal in refusals)
            {
                // Each case gets a fresh target, so an earlier case cannot affect a later one.
                using (TestDatabase db = Target())
                using (TestDatabase package = refusal.Item2)
                {
                    package.Insert("DeviceTypes", 2, 200, (int)UpgradeTableRowType.Deleted);
                    string before = State(db);

                    Assert.Equal((long)refusal.Item1, Apply(db, package));
                    Assert.Equal(before, State(db));
                }
            }

            using (TestDatabase db = Target())
            using (TestDatabase package = Package(DeviceTypesTable))
            {
                // A non-numeric NameID in the German Ext file must make an otherwise valid package
                // fail as an operation error, with nothing changed.
                db.WriteExt("de", "<ExternalDB><Names><Record NameID=\"one\" Text=\"Eins\" /></Names></ExternalDB>");
                package.Insert("DeviceTypes", 2, 200, (int)UpgradeTableRowType.Deleted);
                string before = State(db);

                Assert.Equal((long)UpgradeResult.UpgradeOperationError, Apply(db, package));
                Assert.Equal(before, State(db));
            }
        }

        [Fact]
        public void FailingTableRollsBackRowsAndExtFiles()
        {
            using (TestDatabase db = Target())
            using (TestDatabase package = Package(NamesTable + DeviceTypesTable + "CREATE TABLE Zones (ZoneID INTEGER PRIMARY KEY, UpgradeAction INTEGER);"))
            {
                package.Insert("Names", NameRow(100, "Drive", "Antrieb", (int)UpgradeTableRowType.Modified));
                package.Insert("DeviceTypes", 2, 200, (int)UpgradeTableRowType.Deleted);
                package.Insert("Zones", 1, (int)UpgradeTableRowType.Added);
                // A file under Ext/Images must survive the rollback of the Ext folder.
                string image = Path.Combine(Directory.CreateDirectory(Path.Combine(db.Folder, "Ext", "Images")).FullName, "Drive.png");
                File.WriteAllText(image, "image");
                // Target has no Zones table, so applying it fails, and the Names and DeviceTypes
                // changes must be undone.
                string before = State(db);

                Assert.Equal((long)UpgradeResult.UpgradeOperationError, Apply(db, package));
                Assert.Equal(before, State(db));
                Assert.True(File.Exists(image));
                // The Modified English text for 100 was rolled back along with the rows.
                Assert.Equal("Inverter", ExtText(db, "en", 100));
            }
        }
    }
}
