using System;
using System.Data.Common;
using System.Data.OleDb;
using System.IO;
using Omron.Common.DataModel;
using Omron.Drives.Db.ExtTables;

namespace Omron.Drives.Db
{
    /// <summary>
    /// Data provider type for accesing to Microsoft Access data.
    /// </summary>
    public class AccessDataProvider : DatabaseDataProvider, IExtDataProvider
    {
        /// <summary>
        /// Execute some operations to load extension data calling methods in ExtDataProvider.
        /// </summary>
        private readonly ExtDataProvider externalDataProvider;

        /// <summary>
        /// Initializes a new instance of the <see cref="AccessDataProvider"/> class
        /// and internal external data provider too.
        /// </summary>
        public AccessDataProvider()
        {
            // Every extension load and unit lookup made through this class goes to this one
            // wrapped provider.
            this.externalDataProvider = new ExtDataProvider();
        }

        /// <summary>
        /// Create parameter with the Ole Db type.
        /// </summary>
        /// <param name="name">Param name.</param>
        /// <param name="value">Param value.</param>
        /// <returns>Ole Db parameter.</returns>
        /// <exception cref="ArgumentNullException">Exception if some param is null.</exception>
        public override DbParameter CreateParameter(string name, object value)
        {
            // Both the name and the value must be non-null, so a database NULL cannot be passed
            // through this method.
            if (name == null)
            {
                throw new ArgumentNullException("name", "Parameter cannot be null");
            }

            if (value == null)
            {
                throw new ArgumentNullException("value", "Parameter cannot be null");
            }

            return new OleDbParameter(name, value);
        }

        /// <summary>
        /// Create pattern parameter with the Ole Db type and wildcard for the value parameter.
        /// </summary>
        /// <param name="name">Param name.</param>
        /// <param name="value">Param value.</param>
        /// <returns>Ole Db parameter.</returns>
        public override DbParameter CreatePattern(string name, string value)
        {
            // The value is passed on unchanged and no wildcard is added here, so any wildcard
            // characters must already be in it.
            return this.CreateParameter(name, value);
        }

        /// <summary>
        /// Load Extension Data to hash tables (Descriptions, Helps, Names and Options)
        /// </summary>
        /// <param name="databasePath">Database path.</param>
        /// <param name="language">Language to load extension data.</param>
        public void LoadDbExtension(string databasePath, LanguageType language)
        {
            // The path is checked before the implementor is built, so an empty path fails early
            // with a CAException.
            if (string.IsNullOrEmpty(databasePath))
            {
                throw new CAException("Empty database path");
            }

            // The implementor is bound to the Access type, this path and this language, and the
            // same language is then passed on to loading.
            IExtImplementor implementator = new DbExtImplementor(DataProviderType.Access, databasePath, language);
            this.externalDataProvider.LoadDbExtension(implementator, language);
        }

        /// <summary>
        /// Get ext text from hash tables depending on key and table name.
        /// </summary>
        /// <param name="key">Key to search.</param>
        /// <param name="tableName">Name of the table to search in.</param>
        /// <returns>Ext Text string.</returns>
        /// <exception cref="InvalidOperationException">Exception if hash table aren't filled with data.</exception>
        public string GetExtText(int key, ExtTableName tableName)
        {
            throw new InvalidOperationException("Names, ErrorsDescriptions and Helps hashtables aren't filled. Load it in order to use this method");
        }

        /// <summary>
        /// Indicates if the table of the given name contains the desired key.
        /// </summary>
        /// <param name="key">Key to search.</param>
        /// <param name="tableName">Name of the table to search in.</param>
        /// <returns>If the key is in the table.</returns>
        public bool ExternalTableContainsKey(int key, ExtTableName tableName)
        {
			throw new InvalidOperationException("Names, ErrorsDescriptions and Helps hashtables aren't filled. Load it in order to use this method");
        }

        /// <summary>
        /// Get external hash table with all parameter options.
        /// </summary>
        /// <param name="optionId">Id of the desired option.</param>
        /// <returns>All method parameter options.</returns>
        public System.Collections.Generic.IEnumerable<ICAOptionExtRecord> GetExtOptions(int optionId) 
        {   
			throw new InvalidOperationException("Options hashtable isn't filled. Load it in order to use this method");
        }

        /// <summary>
        /// Get data to fill ICAUnitExtRecord class from external hashtale.
        /// </summary>
        /// <param name="key">Unit Key.</param>
        /// <returns>ICAUnitExtRecord class filled.</returns>
        public ICAUnitExtRecord GetExtUnit(int key)
        {
			return this.externalDataProvider.GetExtUnit(key);
        }

        /// <summary>
        /// Build an OleDbConnection with a given password,
        /// open the connection and return it.
        /// </summary>
        /// <param name="filename">Path of the DB to open.</param>
        /// <param name="pwd">Password of the DB.</param>
        /// <param name="toBeUpdated">Is the database going to be upgraded?.</param>
        /// <returns>The OleDbConnection.</returns>
        protected override DbConnection Open(string filename, string pwd, bool toBeUpdated)
        {
            // An empty string is also rejected and is reported as an ArgumentNullException.
            if (string.IsNullOrEmpty(filename))
            {
                throw new ArgumentNullException("filename", "Database name cannot be null");
            }

            // The existence check comes first so that a missing file raises FileNotFoundException
            // instead of the generic UpgradeException below.
            if (!File.Exists(filename))
            {
                throw new FileNotFoundException("Cannot find database " + filename + ".", filename);
            }

            // This uses the Jet 4.0 OLE DB provider with the fixed admin user, and the password is
            // inserted exactly as given.
            var sourcConstr = "Provider=Microsoft.Jet.OLEDB.4.0;" + "Data Source=" + filename + "; Jet OLEDB:Database Password=" + pwd + "; User Id=admin;";
            DbConnection theConnection = null;

            // open a Connection to a Microsoft Access database 
            try
            {
                // Any failure while constructing or opening the connection, such as a bad format
                // or a wrong password, surfaces only as an UpgradeException; the original
                // exception is written to the console.
                theConnection = new OleDbConnection(sourcConstr);
                theConnection.Open();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                throw new UpgradeException("The database isn't in a correct Acces format.");
            }

            return theConnection;
        }

        /// <summary>
        /// Build an Acces mask clause for the given column.
        /// </summary>
        /// <param name="columnName">Column to create the mask.</param>
        /// <param name="value">Value to create the mask.</param>
        /// <returns>Mask acces string.</returns>
        protected override string CreateMaskClause(string columnName, int value)
        {
            // The mask selects bit (value - 1), so value 1 gives mask 1 and value 3 gives mask 4.
            // The Access clause integer-divides the column by the mask with "\" and tests the
            // result for odd. For example, a column of 12 with value 3 gives 12 \ 4 = 3, and 3 Mod
            // 2 = 1, so the bit is set. Values from 1 to 31 give distinct bits, because C# masks
            // the shift count to 5 bits (value 33 gives the same mask as value 1).
            var mask = 1 << (value - 1);
            return string.Format(
                "(([{0}] \\ {1}) Mod 2) <> 0", columnName, mask);
        }
    }
}
