/*
 * Checks the parameter, category, zone, status, graph, error, conversion, motor and language
 * queries. Each runs against a few rows inserted into the empty schema or into the shared
 * catalogue. Column, imported statically from CatalogueTests, reads one column out of each reader
 * and disposes it. Integer expectations are long because SQLite returns integers as Int64.
 */
using System.Data.Common;
using Xunit;
using static Omron.Drives.Db.Tests.CatalogueTests;

namespace Omron.Drives.Db.Tests
{
    /// <summary>
    /// Parameters, conversions, motor data and languages.
    /// </summary>
    public class QueryTests
    {
        [Fact]
        public void ParametersOfAZoneFallBackToZoneOneInCodeOrder()
        {
            using (var db = new TestDatabase())
            {
                db.Insert("ParameterAddresses", 1, 0);
                // Parameters 1 to 4 carry the value 5 that the query's second argument selects,
                // over zones 1, 2 and 3; parameter 5 has 6 and never matches.
                db.Insert("Parameters", 1, "A002", 5, 1, 1);
                db.Insert("Parameters", 2, "A001", 5, 1, 1);
                db.Insert("Parameters", 3, "A001", 5, 2, 1);
                db.Insert("Parameters", 4, "B001", 5, 3, 1);
                db.Insert("Parameters", 5, "C001", 6, 1, 1);
                IDataProvider provider = db.Open();

                // Zone 1 gives only its own rows in code order: A001 (2) before A002 (1).
                Assert.Equal(new object[] { 2L, 1L }, Column(provider.GetParameters(1, 5, 0), "ParameterID"));
                // Zone 2 gives its own A001 (3), then zone 1's A001 (2) and A002 (1), keeping both
                // A001 rows; B001 in zone 3 drops out.
                Assert.Equal(new object[] { 3L, 2L, 1L }, Column(provider.GetParameters(2, 5, 0), "ParameterID"));
                provider.Close();
            }
        }

        [Fact]
        public void ParameterCategoriesZonesStatusGraphsAndCommsErrors()
        {
            using (var db = new TestDatabase())
            {
                db.Insert("Categories", 1, 500, 1);
                db.Insert("Categories", 2, 501, 2);
                db.Insert("SubCategories", 11);
                db.Insert("SubCategories", 12);
                // Category 1 applies to all zones (0) with subcategory 11; category 2 applies only
                // to zone 2, with subcategory 12.
                db.Insert("ParameterCategories", 1, 0, 1, 11);
                db.Insert("ParameterCategories", 1, 2, 2, 12);
                db.Insert("Zones", 1, "Main", 600, 0);
                db.Insert("Zones", 2, "Extended", 601, 0);
                // Zone 3 is hidden and is left out of GetZones below.
                db.Insert("Zones", 3, "Service", 602, 1);
                db.Insert("Status", 1);
                db.Insert("Status", 2);
                db.Insert("StatusGroups", 7, 1, "a");
                db.Insert("StatusGroups", 7, 2, "b");
                db.Insert("StatusGroups", 8, 1, "c");
                db.Insert("Diagrams", 4, "rule");
                db.Insert("Graphs", 3, 4);
                // GraphGroups 9 leads to graph 3 and then to diagram 4, whose rule GetGraphs
                // returns.
                db.Insert("GraphGroups", 9, 3, "g");
                db.Insert("Errors", "E01");
                db.Insert("Errors", "E02");
                IDataProvider provider = db.Open();

                // The zone's own category comes before the category of all zones (0).
                Assert.Equal(new object[] { 2L, 1L }, Column(provider.GetParameterCategories(2, 1, true, "English"), "CategoryID"));
                // With false the query yields subcategories; zone 1 has only the all-zones row, so
                // only 11.
                Assert.Equal(new object[] { 11L }, Column(provider.GetParameterCategories(1, 1, false, "English"), "SubCategoryID"));
                Assert.Equal(new object[] { 1L, 2L }, Column(provider.GetZones(), "ZoneID"));
                Assert.Equal(new object[] { "a", "b" }, Column(provider.GetStatus(7, "English"), "VariationContext"));
                Assert.Equal(new object[] { "rule" }, Column(provider.GetGraphs(9, "English"), "DiagramRule"));
                // The error code matches regardless of case: "e01" finds "E01".
                Assert.Equal(new object[] { "E01" }, Column(provider.GetCommsErr("e01", "English"), "ErrorCodeID"));
                provider.Close();
            }
        }

        [Fact]
        public void ConversionQueriesFindTheTargetSeriesKVAAndMotors()
        {
            using (TestDatabase db = Catalogue())
            {
                db.Insert("Conversions", 1, 1, 2, "MX2", "G5", 1);
                db.Insert("ConversionsConnections", 1, 1);
                db.Insert("ConversionsFirmwares", 1, 2, 0, 0);
                db.Insert("ConversionsKVAs", 1, "1.0");
                db.Insert("ConversionsKVAMotors", 1, "1.0", "M1", 7, "400V", null, 9);
                db.Insert("ConversionsKVAMotors", 1, "1.5", "M2", 8, "400V", null, 9);
                IDataProvider provider = db.Open();

                // Changing the second argument from 2 to 1 empties the result, as the next line
                // shows.
                Assert.Equal(new object[] { "G5" }, Column(provider.GetConversionSeries("MX2", 2, "1.0", 1), "DisplayName"));
                Assert.Empty(Column(provider.GetConversionSeries("MX2", 1, "1.0", 1), "DisplayName"));
                Assert.Equal(new object[] { 1L }, Column(provider.GetConversionKVA("1.0", "MX2", "G5"), "ConversionID"));
                // Only M1 has KVA 1.0, so M2 at 1.5 drops out.
                Assert.Equal(new object[] { "M1" }, Column(provider.GetConversionMotors("MX2", "G5", "1.0"), "SourceMotorName"));
                Assert.Equal(new object[] { 8L }, Column(provider.GetConversionKVAMotors("1.5", "MX2", "G5", "M2"), "TargetMotorCapacity"));
                provider.Close();
            }
        }

        [Fact]
        public void MotorDataAndOldMotorQueries()
        {
            using (var db = new TestDatabase())
            {
                db.Insert("Motors", "R88M-G");
                db.Insert("Motors", "R88M-K");
                db.Insert("MotorCapacities", "R88M-K", "010");
                db.Insert("MotorCapacities", "R88M-G", "010");
                db.Insert("MotorSerialEncoder", "R88M-K", "S");
                db.Insert("OldMotors", "K", "1");
                db.Insert("OldMotors", "K", "2");
                IDataProvider provider = db.Open();

                Assert.Equal(new object[] { "R88M-G", "R88M-K" }, Column(provider.GetMotorData(null, null, MotorDataType.InfoSeriesName), "SeriesName"));
                // Both series have capacity 010, but only the series asked for, R88M-K, is
                // returned.
                Assert.Equal(new object[] { "R88M-K" }, Column(provider.GetMotorData("R88M-K", "010", MotorDataType.InfoCapacity), "SeriesName"));
                Assert.Equal(new object[] { "S" }, Column(provider.GetMotorData("R88M-K", "S", MotorDataType.InfoEncoder), "EncoderCode"));
                Assert.Equal(new object[] { "2" }, Column(provider.GetOldMotorTypeInfo("K", "2"), "DisplayType"));
                provider.Close();
            }
        }

        [Fact]
        public void LanguagesGiveAllColumnsOrOnlyTheSelectedOnes()
        {
            using (var db = new TestDatabase())
            {
                db.Insert("Languages", 2, 1031, 701, "de", "German");
                db.Insert("Languages", 1, 1033, 700, "en", "English");
                IDataProvider provider = db.Open();

                // English comes first although it was inserted after German.
                Assert.Equal(new object[] { "English", "German" }, Column(provider.GetLanguages(LanguageDataRequired.AllLanguageData, "English"), "LanguageFieldID"));
                using (DbDataReader reader = provider.GetLanguages(LanguageDataRequired.SelLanguageData, "English"))
                {
                    // SelLanguageData gives five columns, with LCID second.
                    Assert.Equal(5, reader.FieldCount);
                    Assert.Equal("LCID", reader.GetName(1));
                }

                // The argument selects the language by its first column, so 2 gives German.
                Assert.Equal(new object[] { "German" }, Column(provider.GetLanguage(2), "LanguageFieldID"));
                provider.Close();
            }
        }
    }
}
