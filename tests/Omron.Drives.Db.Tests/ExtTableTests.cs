/*
 * Writes Ext XML files beside a test database and checks how the Ext provider loads them and
 * answers lookups by ID. It also checks how XmlHelper names each language's file, which errors bad
 * input raises and when, and how reader managers join database rows with Ext texts. Switching
 * language takes ForcedClose and then a new LoadDbExtension. The second load replaces the first
 * rather than merging with it.
 */
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Omron.Common.DataModel;
using Xunit;

namespace Omron.Drives.Db.Tests
{
    /// <summary>
    /// The Ext tables are one instance for the whole process, so every test that loads them is in
    /// this collection, and each one starts with ForcedClose.
    /// </summary>
    [CollectionDefinition("Ext tables", DisableParallelization = true)]
    public class ExtTablesCollection
    {
    }

    /// <summary>
    /// The Ext text tables and the reader managers.
    /// </summary>
    [Collection("Ext tables")]
    public class ExtTableTests
    {
        /// <summary>
        /// Option 5 appears with OptionOrder 2 before 1; the lookups below return "High" then
        /// "Low", the file order, not one sorted by OptionOrder.
        /// </summary>
        internal const string English =
            "<ExternalDB>" +
            "<ErrorsDescriptions><Record DescriptionID=\"1\" Text=\"Overcurrent\" /></ErrorsDescriptions>" +
            "<Helps><Record HelpID=\"7\" Text=\"Sets the frequency\" /></Helps>" +
            "<Names><Record NameID=\"100\" Text=\"Inverter\" /><Record NameID=\"200\" Text=\"Servo\" /></Names>" +
            "<Options><Record OptionID=\"5\" OptionOrder=\"2\" OptionNumber=\"1.5\" Text=\"High\" Misc=\"\" />" +
            "<Record OptionID=\"5\" OptionOrder=\"1\" OptionNumber=\"0\" Text=\"Low\" Misc=\"m\" /></Options>" +
            "<Units><Record UnitID=\"3\" UnitType=\"1\" Text=\"Hz\" /></Units>" +
            "</ExternalDB>";

        /// <summary>
        /// Holds only name 100, so name 200 is gone once German replaces English.
        /// </summary>
        internal const string German =
            "<ExternalDB><Names><Record NameID=\"100\" Text=\"Umrichter\" /></Names></ExternalDB>";

        [Fact]
        public void LoadsTheTextsOfTheChosenLanguage()
        {
            using (var db = new TestDatabase())
            {
                db.WriteExt("en", English);
                db.WriteExt("de", German);
                var provider = (IExtDataProvider)ProviderFactory.Instance.Create(ProviderFactory.DefaultProviderType);

                provider.ForcedClose();
                provider.LoadDbExtension(db.Path, LanguageType.English);
                Assert.Equal("Inverter", provider.GetExtText(100, ExtTableName.Names));
                Assert.Equal("Sets the frequency", provider.GetExtText(7, ExtTableName.Helps));
                Assert.Equal("Overcurrent", provider.GetExtText(1, ExtTableName.ErrorsDescriptions));
                // An ID absent from the table gives an empty string, not an exception.
                Assert.Equal(string.Empty, provider.GetExtText(999, ExtTableName.Names));
                Assert.True(provider.ExternalTableContainsKey(200, ExtTableName.Names));
                Assert.False(provider.ExternalTableContainsKey(999, ExtTableName.Names));
                Assert.Equal(new[] { "High", "Low" }, provider.GetExtOptions(5).Select(o => o.Text));
                // The attribute "1.5" comes back parsed as the double 1.5.
                Assert.Equal(1.5, provider.GetExtOptions(5).First().OptionNumber);
                ICAUnitExtRecord unit = provider.GetExtUnit(3);
                Assert.Equal(1, unit.UnitType);
                Assert.Equal("Hz", unit.Text);

                provider.ForcedClose();
                provider.LoadDbExtension(db.Path, LanguageType.German);
                Assert.Equal("Umrichter", provider.GetExtText(100, ExtTableName.Names));
                Assert.False(provider.ExternalTableContainsKey(200, ExtTableName.Names));
            }
        }

        [Fact]
        public void FileNamesLieInTheExtFolderAndFallBackToEnglish()
        {
            string database = Path.Combine("data", "Drive.cxd");

            // Only path building, so the folder need not exist: "data/Drive.cxd" with German gives
            // "data/Ext/DriveExt.de.xml", the Ext folder beside the database with the culture in
            // the file name.
            Assert.Equal(Path.Combine("data", "Ext", "DriveExt.de.xml"), XmlHelper.CreateFileName(database, LanguageType.German));
            // ChinesePRC shares ChineseSimplified's value and so maps to zh-CN.
            Assert.Equal(Path.Combine("data", "Ext", "DriveExt.zh-CN.xml"), XmlHelper.CreateFileName(database, LanguageType.ChinesePRC));
            // NoTextLanguage falls back to the English file.
            Assert.Equal(Path.Combine("data", "Ext", "DriveExt.en.xml"), XmlHelper.CreateFileName(database, LanguageType.NoTextLanguage));
        }

        [Fact]
        public void LoadRefusesAnEmptyPathAndAMissingLanguageFile()
        {
            using (var db = new TestDatabase())
            {
                db.WriteExt("en", English);
                var provider = (IExtDataProvider)ProviderFactory.Instance.Create(ProviderFactory.DefaultProviderType);
                provider.ForcedClose();

                Assert.Throws<CAException>(() => provider.LoadDbExtension(string.Empty, LanguageType.English));
                // No French file exists yet, so the load itself checks for the file and throws
                // FileNotFoundException.
                Assert.Throws<FileNotFoundException>(() => provider.LoadDbExtension(db.Path, LanguageType.French));

                db.WriteExt("fr", "<ExternalDB><Names>");
                // Malformed XML loads without error; the CAException comes only with the first
                // lookup, so parsing waits until a table is read.
                provider.LoadDbExtension(db.Path, LanguageType.French);
                // The lookup runs on a task waited on for at most ten seconds, so a lookup that
                // hangs instead of throwing fails the test instead of stalling the run.
                Assert.True(Task.Run(() => Assert.Throws<CAException>(() => provider.GetExtText(100, ExtTableName.Names))).Wait(10000));
            }
        }

        [Fact]
        public void ReaderManagersReadRowsAndTheirExtTexts()
        {
            using (TestDatabase db = CatalogueTests.Catalogue())
            {
                db.WriteExt("en", English);
                // A database Options row for option 5 at order 1, with OptionNumber 2.5 and text
                // "Low", read back through GetFBOptions below.
                db.Insert("Options", 5, 1, 2.5, "Low", null, null, null, null, null, null, null, null, null, null);
                var provider = (IExtDataProvider)ProviderFactory.Instance.Create(ProviderFactory.DefaultProviderType);
                provider.ForcedClose();
                provider.Open(db.Path);
                provider.LoadDbExtension(db.Path, LanguageType.English);

                using (DbDataReader types = provider.GetDeviceTypes("English"))
                {
                    IDataReaderManager manager = DataReaderManagerFactory.Instance.Create(types, provider, DataProviderType.Sqlite);
                    Assert.True(types.Read());
                    // The first row is type 1, whose NameID 100 maps to "Inverter".
                    Assert.Equal("Inverter", manager.GetName(ExternalQueriesName.GetName, "English"));
                    // GetNameFromID looks the ID up directly, without the current row.
                    Assert.Equal("Servo", manager.GetNameFromID("English", 200));
                    Assert.Equal("Sets the frequency", manager.GetHelp(7, "English"));
                    Assert.Equal("Hz", manager.GetUnitFromID(3, "English").Text);
                    // The orders come back 2, 1, the file order of the Ext records.
                    Assert.Equal(new[] { 2, 1 }, manager.GetParameterOptions(5, "English").Select(o => o.OptionOrder));
                }

                using (DbDataReader capacities = provider.GetMotorCapacityFromCode("G5", 0, "007", "400V"))
                {
                    // This factory overload takes no reader; SetDataReader attaches one before
                    // reading.
                    IDataReaderManager manager = DataReaderManagerFactory.Instance.Create(provider, DataProviderType.Sqlite);
                    manager.SetDataReader(capacities);
                    Assert.True(capacities.Read());
                    Assert.Equal(7, manager.GetInt32("MotorCapacity"));
                    Assert.Equal(7L, manager.GetInt64("MotorCapacity"));
                    Assert.Equal("0.75 kW", manager.GetString("Comment"));
                    Assert.True(manager.GetBool("Hidden"));
                    Assert.False(manager.IsNull("RelatedVoltage"));
                    // A missing column counts as null, and the typed getters give 0 or an empty
                    // string instead of throwing.
                    Assert.True(manager.IsNull("NoSuchColumn"));
                    Assert.Equal(0, manager.GetInt32("NoSuchColumn"));
                    Assert.Equal(string.Empty, manager.GetString("NoSuchColumn"));

                    // Built with only a reader and no provider, it still reads plain columns.
                    var plain = new DataReaderManager(capacities);
                    Assert.Equal("007", plain.GetString("Code"));
                    Assert.Equal(7L, plain.GetInt64("MotorCapacity"));
                    Assert.Equal(0.0, plain.GetDouble("NoSuchColumn"));
                }

                using (DbDataReader options = provider.GetFBOptions(5, "English"))
                {
                    IDataReaderManager manager = DataReaderManagerFactory.Instance.Create(provider, DataProviderType.Undefined);
                    manager.SetDataReader(options);
                    Assert.True(options.Read());
                    Assert.Equal(2.5, manager.GetDouble("OptionNumber"));
                    // Unit 0 is absent from the Units table, yet the call yields "Low", the text
                    // of option 5 at order 1.
                    Assert.Equal("Low", manager.GetUnitText(0, "English"));
                }

                provider.Close();
            }
        }
    }
}
