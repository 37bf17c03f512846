/*
 * Loads extension tables from a database file. ValidateData checks that the file exists, Load
 * opens the provider, LoadHashTable reads a table, and FinishLoading closes the connection, so
 * LoadHashTable needs Load to have run first.
 */
using System.Collections;
using System.Data.Common;
using System.IO;
using Omron.Common.DataModel;
using Omron.Drives.Db.ExtTables;

namespace Omron.Drives.Db.ExtTables
{
    internal class DbExtImplementor : IExtImplementor
    {
        private readonly IDataProvider provider;
        private readonly string databasePath;
        private readonly LanguageType languageType;

        public DbExtImplementor(DataProviderType providerType, string databasePath, LanguageType languageType)
        {
            // The provider is created now but is not opened until Load.
            provider = ProviderFactory.Instance.Create(providerType);
            this.databasePath = databasePath;
            this.languageType = languageType;
        }

        public void Load()
        {
            provider.Open(databasePath);
        }

        public Hashtable LoadHashTable(ExtTableName tableName)
        {
            DbDataReader dreader;
            switch (tableName)
            {
                case ExtTableName.Units:
                    dreader = provider.GetUnits();
                    var hBuilder = new DbUnitsHastableBuilder();
                    return hBuilder.BuildHashtable(dreader, languageType);
                // Only Units is read from the database. Every other table name gives an empty
                // Hashtable.
                default:
                    {
                        return new Hashtable();
                    }
            }
        }

        public void FinishLoading()
        {
            provider.Close();
        }

        public void ValidateData()
        {
            // Only checks that the file exists; it neither opens nor reads it.
            if (!File.Exists(databasePath))
            {
                string message = string.Format("Cannot find database {0}.", databasePath);
                throw new FileNotFoundException(message, databasePath);
            }
        }
    }
}
