/*
 * Builds one small catalogue in a fresh test database and checks the device queries against it.
 * These are a wizard's walk from types through families, models, voltages and capacities to
 * devices, the EV queries split by firmware type, and complete devices filtered by application.
 * Catalogue is also used by ExtTableTests and QueryTests. Column drains and disposes a reader, so
 * each query's reader is read once. Each test opens its own provider and closes it inside the
 * using block.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using Xunit;

namespace Omron.Drives.Db.Tests
{
    /// <summary>
    /// The device catalogue as a configuration wizard walks it.
    /// </summary>
    public class CatalogueTests
    {
        /// <summary>
        /// Two device types: an inverter family MX2 with a standard and an 'M' model on group 10
        /// (application bit 1, firmware 1 and 2), and a servo family G5 on group 20 (bit 2).
        /// </summary>
        internal static TestDatabase Catalogue()
        {
            // Rows link by ID across tables: DeviceTypes' second value 100 is the NameID that the
            // English Ext file of ExtTableTests maps to "Inverter", and groups 10 and 20 reappear
            // in Devices, DeviceModelName and DeviceConfigString.
            var db = new TestDatabase();
            db.Insert("DeviceTypes", 1, 100);
            db.Insert("DeviceTypes", 2, 200);
            db.Insert("DeviceFamily", "MX2", 1, "MX2 Series");
            db.Insert("DeviceFamily", "G5", 2, "G5 Series");
            db.Insert("DeviceDisplay", 1, "MX2", 0, "MX2-CFG");
            db.Insert("DeviceDisplay", 2, "G5", 0, "G5-CFG");
            db.Insert("DeviceGroups", 10, 1, 1, 1, 1);
            db.Insert("DeviceGroups", 20, 2, 1, 1, 2);
            db.Insert("DeviceModels", 1, "MX2", "A", "200V", 4, null, null, "1.0");
            // Model 2 differs from model 1 only by "M"; the EV test below shows stdOrAdv 6
            // (Standard) selecting model 1 and 7 selecting model 2.
            db.Insert("DeviceModels", 2, "MX2", "A", "200V", 4, "M", null, "1.0");
            db.Insert("DeviceModels", 3, "G5", "B", "400V", 7, null, null, "2.0");
            db.Insert("DeviceModelName", 1, 10, "MX2-A2004");
            db.Insert("DeviceModelName", 2, 10, "MX2-A2004-M");
            db.Insert("DeviceModelName", 3, 20, "G5-B4007");
            db.Insert("OptionBoards", 1, null, 0, 1, 1);
            db.Insert("OptionBoards", 2, "EtherCAT", 0, 2, 2);
            db.Insert("OptionBoardVariations", 1, 1, 0, 0, "base");
            db.Insert("OptionBoardVariations", 2, 2, 0, 0, "base");
            db.Insert("Connections", 1, "USB", 1, 300, 301, "usb", 0);
            db.Insert("Connections", 2, "ECAT", 2, 302, 303, "ecat", 1);
            db.Insert("FunctionGroups", 1, 0);
            // Devices tie group 10 to firmware group 100, which holds firmwares 1000 and 1001 with
            // versions 1 and 2, the two DevFirmware values the connection query returns.
            db.Insert("Devices", 10, 1, 100, 1);
            db.Insert("Devices", 20, 2, 200, 1);
            db.Insert("DeviceFirmwareGroups", 100, 1000);
            db.Insert("DeviceFirmwareGroups", 100, 1001);
            db.Insert("DeviceFirmwareGroups", 200, 2000);
            db.Insert("DeviceFirmwares", 1000, 1, 0, 0, 1);
            db.Insert("DeviceFirmwares", 1001, 2, 0, 0, 1);
            db.Insert("DeviceFirmwares", 2000, 1, 0, 0, 1);
            db.Insert("DeviceConfigString", 1, 10, 1, 100, "cfg-1");
            db.Insert("DeviceConfigString", 2, 10, 1, 100, "cfg-2");
            db.Insert("DeviceConfigString", 3, 20, 2, 200, "cfg-3");
            db.Insert("DeviceCommsName", 1, 1, 1, "MX2-A2004", "p1");
            db.Insert("DeviceCommsName", 2, 1, 1, "MX2-A2004-M", "p2");
            db.Insert("DeviceCommsName", 3, 2, 1, "G5-B4007", "p3");
            db.Insert("DeviceVoltages", "MX2", 0, "2", "200V", "200 V class");
            db.Insert("DeviceVoltages", "G5", 0, "4", "400V", "400 V class");
            db.Insert("DeviceMotorCapacities", "MX2", 0, "004", 4, null, 0, "0.4 kW");
            // Only this capacity is hidden and names a related voltage; ExtTableTests reads both
            // back through a reader manager.
            db.Insert("DeviceMotorCapacities", "G5", 0, "007", 7, "400V", 1, "0.75 kW");
            return db;
        }

        /// <summary>
        /// Reads one column of every row in reader order, and using disposes the reader even when a
        /// read throws. SQLite integer columns come back as Int64, hence expectations such as 1L.
        /// </summary>
        internal static List<object> Column(DbDataReader reader, string column)
        {
            var values = new List<object>();
            using (reader)
            {
                while (reader.Read())
                {
                    values.Add(reader[column]);
                }
            }

            return values;
        }

        [Fact]
        public void WizardWalksTypesFamiliesModelsAndDevices()
        {
            using (TestDatabase db = Catalogue())
            {
                IDataProvider provider = db.Open();

                Assert.Equal(new object[] { 1L, 2L }, Column(provider.GetDeviceTypes("English"), "DeviceTypeID"));
                Assert.Equal(new object[] { "MX2" }, Column(provider.GetFamilies(1), "FamilyCode"));
                Assert.Equal(new object[] { "MX2-A2004", "MX2-A2004-M" }, Column(provider.GetModels(1, "MX2-CFG"), "ModelName"));
                // The argument is a LIKE pattern, so "G5%" matches G5-B4007 and neither MX2 model.
                Assert.Equal(new object[] { "G5-B4007" }, Column(provider.GetModels("G5%"), "ModelName"));
                Assert.Equal(new object[] { "200V" }, Column(provider.GetVoltages("MX2"), "Caption"));
                Assert.Equal(new object[] { "004" }, Column(provider.GetMotorCapacities("MX2"), "Code"));

                // The newest firmware of the device comes first.
                Assert.Equal(new object[] { 2L, 2L, 1L, 1L }, Column(provider.GetDeviceWithConnection(2, 0, 0, null, 1, "MX2", "200V", 4, 1, 0, 0), "DevFirmware"));
                // Only the G5 group, with the EtherCAT board and ECAT connection, matches, giving
                // its single config string.
                Assert.Equal(new object[] { "cfg-3" }, Column(provider.GetDeviceWithoutConnection(0, 0, 2, "G5", "400V", 7, "EtherCAT", 0, "ECAT", null), "DeviceConfigString"));

                // These overloads return a filled DataTable, so rows are counted directly and
                // there is no reader to dispose.
                Assert.Equal(3, provider.GetDevices().Rows.Count);
                Assert.Equal(2, provider.GetVoltages().Rows.Count);
                Assert.Equal(2, provider.GetMotorCapacities().Rows.Count);
                // Closing here releases the provider's connection before TestDatabase.Dispose
                // deletes the folder.
                provider.Close();
            }
        }

        [Fact]
        public void CompatibleDeviceEVSplitsStandardFromSpecifiedModels()
        {
            using (TestDatabase db = Catalogue())
            {
                IDataProvider provider = db.Open();

                Assert.Equal(new object[] { 1L, 1L }, Column(provider.GetCompatibleDeviceEV("200V", 4, 1, "MX2", 1, 0, 0, (int)DeviceFirmwareType.Standard, "English"), "DeviceModelID"));
                Assert.Equal(new object[] { 2L, 2L }, Column(provider.GetCompatibleDeviceEV("200V", 4, 1, "MX2", 1, 0, 0, 7, "English"), "DeviceModelID"));
                Assert.Equal(new object[] { 1L }, Column(provider.GetDeviceEV(1, "MX2", "200V", 4, 1, 0, 2, 5, 0, (int)DeviceFirmwareType.Standard, "English"), "DeviceModelID"));
                provider.Close();
            }
        }

        [Fact]
        public void CompleteDevicesKeepOnlyGroupsWithTheApplicationBit()
        {
            using (TestDatabase db = Catalogue())
            {
                IDataProvider provider = db.Open();

                // Going by the expectations, the argument is tested as a bit of each group's
                // application value: group 10 has 1 and group 20 has 2, so 1 keeps only group 10
                // and 2 only group 20.
                DataTable first = provider.GetCompleteDevices(1);
                DataTable second = provider.GetCompleteDevices(2);

                // The four rows of group 10 collapse to one ID through Distinct.
                Assert.Equal(new[] { 10L }, first.Rows.Cast<DataRow>().Select(r => (long)r["DeviceGroupID"]).Distinct());
                Assert.Equal(4, first.Rows.Count);
                Assert.Equal(new[] { "G5-B4007" }, second.Rows.Cast<DataRow>().Select(r => (string)r["ModelName"]));
                provider.Close();
            }
        }
    }
}
