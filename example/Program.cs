/*
 * Parses a database path, a language name and an optional package path, and runs the package
 * through UpgradeManager when one is given. It then opens the database with the default provider,
 * loads that language's Ext texts, prints each device type and reads the design and database
 * versions. Exit code 2 means bad arguments, 1 a missing file and 0 success, while any other
 * exception leaves Main uncaught.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using Omron.Common.DataModel;

namespace Omron.Drives.Db.Example
{
    /// <summary>
    /// Prints the device types of a drive database with their names in one language, and the
    /// database's versions. Given an upgrade package, it applies the package first.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            LanguageType language;
            // Enum.TryParse matches names case-sensitively here, so "English" parses and "english"
            // gives the usage message; a numeric string such as "1" also parses.
            if (args.Length < 2 || !Enum.TryParse(args[1], out language))
            {
                Console.Error.WriteLine("usage: Omron.Drives.Db.Example <database> <language> [package]");
                return 2;
            }

            try
            {
                // The upgrade finds the Ext folder beside the database through a full path.
                string database = Path.GetFullPath(args[0]);
                if (args.Length > 2)
                {
                    var upgrade = new UpgradeManager();
                    upgrade.InitUpgradeManager(database, Path.GetFullPath(args[2]), ProviderFactory.DefaultProviderType);
                    // The cast makes WriteLine print the enum member's name rather than the bare
                    // number that Execute returns.
                    Console.WriteLine("Upgrade: {0}", (UpgradeResult)upgrade.Execute());
                    upgrade.UnInitUpgradeManager();
                }

                IDataProvider provider = ProviderFactory.Instance.Create(ProviderFactory.DefaultProviderType);
                provider.Open(database);
                ((IExtDataProvider)provider).LoadDbExtension(database, language);
                using (DbDataReader types = provider.GetDeviceTypes(language.ToString()))
                {
                    IDataReaderManager manager = DataReaderManagerFactory.Instance.Create(types, provider, ProviderFactory.DefaultProviderType);
                    while (types.Read())
                    {
                        // The format right-aligns the ID in four characters, so a type 1 named
                        // Inverter prints as "   1  Inverter".
                        Console.WriteLine("{0,4}  {1}", manager.GetInt32("DeviceTypeID"), manager.GetName(ExternalQueriesName.GetName, language.ToString()));
                    }
                }

                provider.Close();

                int designVersion = 0, databaseVersion = 0;
                IList<UpgradeVerBase> upgrades = null;
                new UpgradeManager().GetDatabaseVersionData(database, ref designVersion, ref databaseVersion, ref upgrades, ProviderFactory.DefaultProviderType);
                Console.WriteLine("DesignVersion {0}, DatabaseVersion {1}", designVersion, databaseVersion);
                return 0;
            }
            catch (FileNotFoundException ex)
            {
                Console.Error.WriteLine("error: " + ex.Message);
                return 1;
            }
        }
    }
}
