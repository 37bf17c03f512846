#region Using Directives



using System;
using System.Data;
using System.Data.Common;  
using System.Data.OleDb;
using System.Collections;
using System.Collections.Generic;
using System.Threading;

using Omron.Drives.Db.ExtTables;
using Omron.Common.DataModel;
using System.Globalization;

#endregion Using Directives

namespace Omron.Drives.Db 
{
    /// <summary>
    /// Responsible for retrieving extension data from either the INF or XML file and providing
    /// to the CXDrive assemblies.
    /// </summary>
    internal class ExtDataProvider
    {
        #region Methods

        #region Public Methods

        /// <summary>
        /// Loads the extension data specific for the drive database.
        /// </summary>
        /// <param name="implementor">An object responsible for parsing and building the various types of Hashtable data</param>
        /// <param name="language">The current language of the CX-Drive application</param>
        public void LoadDbExtension(IExtImplementor implementor, LanguageType language)
        {
            // Sets the implementor before validation, since ValidateData may rely on it.
            DbExtDataProvider.Instance.Implementor = implementor;
            DbExtDataProvider.Instance.ValidateData();

            try
            {
                // Returns right after queuing the load. An error raised during loading is kept,
                // and the next lookup throws it instead of waiting.
                this.LoadDatabaseExtensionAsync(language);
            }
            catch (Exception ex)
            {
                throw new CAException("Failed to retrieve extension data.", ex);
            }
        }

                
        /// <summary>
        /// Executes a query and returns a reader over its result set
        /// </summary>
        /// <param name="connection">A valid DbConnection object</param>
        /// <param name="sql">The SQL query to be executed</param>
        /// <returns>The data reader over the result produced by the SQL query</returns>
        public DbDataReader ExecuteExtQuery(DbConnection connection, string sql)
        {
            DbCommand cmd = connection.CreateCommand();

            cmd.CommandType = CommandType.Text;
            cmd.CommandText = sql;

            // The caller owns the reader and the command, and must dispose them.
            return cmd.ExecuteReader();
        }

        /// <summary>
        /// Gets the text (such as a description, help or a name) associated to the
        /// key in the specified table
        /// </summary>
        /// <param name="key">The key whose associated text is to be returned</param>
        /// <param name="tableName">The table to look for text</param>
        /// <returns>The text associated to the specified key</returns>
        public string GetExtText(int key, ExtTableName tableName)
        {
            // Blocks until the background load finishes, and throws if it failed.
            this.WaitExtensionDataLoading();

            string extText = string.Empty;

            switch (tableName)
            {
                case ExtTableName.ErrorsDescriptions:
                    extText = DbExtDataProvider.Instance.ErrorDescriptions[key] as string;
                    break;
                case ExtTableName.Helps:
                    extText = DbExtDataProvider.Instance.Helps[key] as string;
                    break;
                case ExtTableName.Names:
                    extText = DbExtDataProvider.Instance.Names[key] as string;
                    break;
                default:
                    throw new CAException(
                        string.Format(
                            CultureInfo.CurrentCulture,
                            "Unexpected table name: {0}",
                            tableName));
            }

            // Missing keys and non-string values both return an empty string, never null.
            if (extText == null)
            {
                return string.Empty;
            }

            return extText;
        }

        /// <summary>
        /// Checks if the hashtable contains the key specified
        /// </summary>
        /// <param name="key">The key which represents an item in the specified external table</param>
        /// <returns>true if the key is valid, otherwise false</returns>
        public bool ExternalTableContainsKey(int key, ExtTableName tableName)
        {
            this.WaitExtensionDataLoading();

            bool found = false;

            switch (tableName)
            {
                case ExtTableName.ErrorsDescriptions:
                    found = DbExtDataProvider.Instance.ErrorDescriptions.Contains(key);
                    break;
                case ExtTableName.Helps:
                    found = DbExtDataProvider.Instance.Helps.Contains(key);
                    break;
                case ExtTableName.Names:
                    found = DbExtDataProvider.Instance.Names.Contains(key);
                    break;
                case ExtTableName.Options:
                    found = DbExtDataProvider.Instance.Options.Contains(key);
                    break;
                case ExtTableName.Units:
                    found = DbExtDataProvider.Instance.Units.Contains(key);
                    break;
                default:
                    throw new CAException(
                        string.Format(
                            CultureInfo.CurrentCulture,
                            "Unexpected table name: {0}",
                            tableName));
            }

            return found;
        }

        /// <summary>
        /// Gets the Option record with the key value specified
        /// </summary>
        /// <param name="optionId">The ID of an option</param>
        /// <returns>The option record</returns>
        public IEnumerable<ICAOptionExtRecord> GetExtOptions(int optionId)
        {
            this.WaitExtensionDataLoading();

            // Returns null if the key is missing or the stored value is not a sequence of option
            // records.
            return DbExtDataProvider.Instance.Options[optionId] as IEnumerable<ICAOptionExtRecord>;
        }

        /// <summary>
        /// Gets the Unit record with the key value specified
        /// </summary>
        /// <param name="key">The key for the unit record to be found</param>
        /// <returns>The unit record</returns>
        public ICAUnitExtRecord GetExtUnit(int key)
        {
            this.WaitExtensionDataLoading();

            return DbExtDataProvider.Instance.Units[key] as ICAUnitExtRecord;
        }

        #endregion Public Methods

        #region Private Methods

        private delegate void LoadDatabaseExtension(LanguageType language);

        /// <summary>
        /// The error of the last background load, shared as the loaded tables are.
        /// </summary>
        private static volatile Exception loadError;

        private void LoadDatabaseExtensionAsync(LanguageType language)
        {
            LoadDatabaseExtension asyncOperation = new LoadDatabaseExtension(LoadDatabaseExtensionSync);

            // Runs on a thread-pool thread. EndInvoke in the callback observes an exception from
            // the load, and it is kept for the waiting lookups.
            loadError = null;
            asyncOperation.BeginInvoke(language, delegate(IAsyncResult result)
            {
                try
                {
                    asyncOperation.EndInvoke(result);
                }
                catch (Exception ex)
                {
                    loadError = ex;
                }
            }, null);
        }

        private void LoadDatabaseExtensionSync(LanguageType language)
        {
            // Reloads only when nothing is loaded yet or the language has changed.
            if (!DbExtDataProvider.Instance.ExtensionDataLoaded || DbExtDataProvider.Instance.Language != language)
            {
                if (DbExtDataProvider.Instance.ExtensionDataLoaded)
                {
                    // Closes the old data first so the load for the new language starts empty.
                    // Between these calls the loaded flag may be false.
                    DbExtDataProvider.Instance.Close();
                }

                DbExtDataProvider.Instance.LoadExtensionData(language);
            }
        }

        private void WaitExtensionDataLoading()
        {
            // Polls every 5 ms instead of using a wait handle.
            while (!DbExtDataProvider.Instance.ExtensionDataLoaded)
            {
                if (loadError != null)
                {
                    throw new CAException("Failed to retrieve extension data.", loadError);
                }

                Thread.Sleep(5);
            }
        }

        #endregion Private Methods

        #endregion Methods        
    }
}
