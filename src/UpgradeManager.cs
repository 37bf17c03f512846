using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using Omron.Common.DataModel;

namespace Omron.Drives.Db
{
    /// <summary>
    /// It allows to modify the database.
    /// </summary>
    public class UpgradeManager
    {
        /// <summary>
        /// Selects which connection GetUpgradeControl reads: the database being upgraded or the
        /// upgrade package.
        /// </summary>
        private enum DatabaseType
        {
            CXDRIVEDatabase = 0,
            UPGRADEDatabase = 1
        }

        /// <summary>
        /// Constant for the number
        /// of the field UpgradeAction the table Schema.
        /// </summary>
        internal const int DELETEVALUE = 1;

        /// <summary>
        /// Field name from Schema table.
        /// </summary>
        internal const string UPGRADEACTIONFIELD = "UpgradeAction";
        internal const string UPGRADESCONTROL = "UpgradesControl";
        /// <summary>
        /// Column positions in the rows of the ADO.NET "Tables" schema collection: 2 is the table
        /// name and 3 is the table type.
        /// </summary>
        internal const short TABLENAMEORDINALPOSITION = 2;
        internal const short TYPEORDINALPOSITION = 3;
        private const string COMMENT = "Comment";
        private const string DATABASEVERSION = "DatabaseVersion";
        private const string DATE = "Date";
        private const string DESIGNVERSION = "DesignVersion";
        private const string PREVIOUSUPGRADEID = "PreviousUpgradeID";
        private const string UPGRADEID = "UpgradeId";
        private const short UPGRADESCONTROLFIELDNUM = 6;

        private IDataProvider databaseProvider;
        private IDataProvider databaseUpProvider;
        private string databasePath;
        private DataProviderType dataProviderType;
        private IDataUpdateStrategy dataProviderStrategy;

        #region Public Methods

        /// <summary>
        /// Gets the database current design and database version.
        /// </summary>
        /// <param name="databasePath">Path to the database file.</param>
        /// <param name="designVersion">Design number current in database.</param>
        /// <param name="databaseVersion">Data number current in database.</param>
        /// <param name="providertype">Data Provider type, access or sqlite.</param>
        /// <returns>True if the information can be read.</returns>
        public bool GetDatabaseVersionData(string databasePath, ref int designVersion, ref int databaseVersion, ref IList<UpgradeVerBase> listupg, DataProviderType providertype)
        {
            // One manager reads one database. A second call on the same instance throws.
            if (this.databaseProvider != null)
            {
                throw new InvalidOperationException("Database provider already initialized.");
            }

            if (databasePath == null)
            {
                throw new ArgumentNullException("databasePath", "The database path cannot be null.");
            }

            bool result = true;

            try
            {
                if (listupg == null)
                {
                    listupg = new List<UpgradeVerBase>();
                }

                databaseProvider = ProviderFactory.Instance.Create(providertype);
                databaseProvider.Open(databasePath);
                // The version numbers stay unchanged when the version table has no row.
                GetVersionControl(ref designVersion, ref databaseVersion);

                GetUpgradeControl(ref listupg, DatabaseType.CXDRIVEDatabase);
            }
            catch (UpgradeException ex)
            {
                result = false;
                Trace.WriteLine("Error in getting database info: " + ex.Message);
            }
            finally
            {
                // The provider is closed but stays assigned, so this instance cannot be used for
                // another read.
                databaseProvider.Close();
            }

            return result;
        }

        /// <summary>
        /// Executes the Upgrade with the information of database
        /// loaded in InitUpgradeManager.
        /// </summary>
        /// <returns>Upgrade result.</returns>
        public long Execute()
        {
            // The rollback location is the folder "Ext" next to the database, where XmlHelper puts
            // the Ext files, so "C:\db\a.cxd" gives "C:\db\Ext" on Windows and "/db/a.cxd" gives
            // "/db/Ext" on Linux. A path without the platform's directory separator makes
            // LastIndexOf return -1, and Substring then throws.
            string rollbackpath = databasePath.Substring(0, databasePath.LastIndexOf(Path.DirectorySeparatorChar)) + Path.DirectorySeparatorChar + "Ext";

            if (databaseProvider == null)
            {
                throw new InvalidOperationException("Database provider cannot be null.");
            }

            try
            {
                // InitUpgradeManager must have succeeded first, and both connections must still be
                // open.
                if (!databaseProvider.IsOpen || !databaseUpProvider.IsOpen)
                {
                    throw new UpgradeException(UpgradeResult.NotAnUpgradeFile, "Connection to database is not opened.");
                }

                // Check all parameters to get a valid upgrade
                var upgFile = new List<UpgradeVerBase>();

                // An empty UpgradesControl table in the package leaves the compatibility check
                // false. Nothing is applied, and Success is still returned.
                if (CheckTable() && CheckUpgradeCompatibility(upgFile))
                {
                    // Validation and the start of the transaction come before any table is
                    // changed, so a failure from here on can be undone by Rollback.
                    this.dataProviderStrategy.Validate(this.databasePath);
                    this.dataProviderStrategy.StartTransaction(databaseProvider, rollbackpath);

                    if (UpgradeTables())
                    {
                        // Package entries are recorded only after every table has been upgraded,
                        // inside the same transaction, and a failed insert undoes the upgrade.
                        if (!UpgradeRegistration(upgFile))
                        {
                            throw new UpgradeException(UpgradeResult.UpgradeOperationError);
                        }
                    }
                    else
                    {
                        throw new UpgradeException(UpgradeResult.UpgradeOperationError);
                    }

                    this.dataProviderStrategy.Commit();
                }
            }
            catch (UpgradeException ex)
            {
                // A failed rollback's code is returned instead of the original error.
                long result = this.dataProviderStrategy.Rollback();
                if (result != (long)UpgradeResult.Successful)
                {
                    return result;
                }

                Trace.WriteLine(string.Format(CultureInfo.InvariantCulture, "Error executing upgrade Error: {0}", ex.Message));
                result = ex.Error == -1 ? (long)UpgradeResult.UpgradeOperationError : ex.Error;
                return result;
            }

            // The external text tables are reloaded only after a successful commit, so they
            // reflect the new data.
            var provider = databaseProvider as IExtDataProvider;
            if (provider != null)
            {
                provider.LoadDbExtension(databasePath, DbExtDataProvider.Instance.Language);
            }
                
        
            return (long)UpgradeResult.Successful;
        }


        /// <summary>
        /// Initializes the upgrade process.
        /// </summary>
        /// <param name="dbpath">Path and name of the database to upgrade.</param>
        /// <param name="dbuppath">Path and name of the upgrade database.</param>
        /// <param name="providerType">Data Provider Type.</param>
        public bool InitUpgradeManager(string dbpath, string dbuppath, DataProviderType providerType)
        {
            bool result = false;

            this.dataProviderType = providerType;
            this.databasePath = dbpath;
            // The strategy is created before the paths are checked, so it exists even when
            // initialization fails.
            this.dataProviderStrategy = DataUpdateStrategyFactory.Instance.Create(this.dataProviderType);

            try
            {
                // Only UpgradeException is caught here. Exceptions from opening the databases
                // reach the caller.
                if (string.IsNullOrEmpty(dbpath) || string.IsNullOrEmpty(dbuppath))
                {
                    throw new UpgradeException(UpgradeResult.NotAnUpgradeFile, "Path to database can not be empty");
                }

                // Open dbpath database
                databaseProvider = ProviderFactory.Instance.Create(dataProviderType);
                // The target is opened for update, while the package is only opened for reading.
                databaseProvider.OpenToUpdate(dbpath);

                // Open dbuppath upgrade database
                databaseUpProvider = ProviderFactory.Instance.Create(dataProviderType);
                databaseUpProvider.Open(dbuppath);

                result = true;
            }
            catch (UpgradeException ex)
            {
                Trace.WriteLine(string.Format(CultureInfo.InvariantCulture, "UpgradeManager.InitUpgradeManager Error: {0}", ex.Message));
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Close the providers used to upgrade the database.
        /// </summary>
        public void UnInitUpgradeManager()
        {
            if (databaseProvider != null)
            {
                databaseProvider.Close();
            }

            if (databaseUpProvider != null)
            {
                databaseUpProvider.Close();
            }
        }

        #endregion

        #region Private Methods

        private bool CheckTable()
        {
            bool tableExists = false;
            // The restriction array limits the schema to tables of type "Table", which leaves out
            // views and system tables.
            DataTable tables = databaseUpProvider.Connection.GetSchema("Tables", new[] { null, null, null, "Table" });

            foreach (DataRow row in tables.Rows)
            {
                string tablename = row[TABLENAMEORDINALPOSITION].ToString();
                string type = row[TYPEORDINALPOSITION].ToString();

                if ((tablename == UPGRADESCONTROL) &&
                    (type.Equals("TABLE", StringComparison.InvariantCultureIgnoreCase)))
                {
                    tableExists = true;
                    break;
                }
            }

            // A package without an UpgradesControl table is rejected as NotAnUpgradeFile.
            if (!tableExists)
            {
                throw new UpgradeException(UpgradeResult.NotAnUpgradeFile);
            }

            return true;
        }

        /// <summary>
        /// Fills upgFile with the package entries. Each entry must match the database versions (0
        /// matches any), must follow an upgrade already in the database (PreviousID 0 needs none),
        /// and must not be installed already.
        /// </summary>
        private bool CheckUpgradeCompatibility(IList<UpgradeVerBase> upgFile)
        {
            bool result = false;

            // A file wich did not contain UpgradesControl will contain at this point
            // the upgrade tables, it assumed that the check is done with the path
            // to the upgrade file.

            // Check DesignVersion and DatabaseVersion in the database match the one
            // of the upgrade
            // Check that there is a previous upgrade, and it's the previous upgrade at DB
            // Check that UpgradeID at upgrade table is not at DB.
            IList<UpgradeVerBase> upgDB = new List<UpgradeVerBase>();
            int upgradeDesignVersion = 0;
            int upgradeDatabaseVersion = 0;

            // The versions compared below are read from the database being upgraded, not from the
            // package.
            if (GetUpgradeControl(ref upgDB, DatabaseType.CXDRIVEDatabase) &&
                GetUpgradeControl(ref upgFile, DatabaseType.UPGRADEDatabase) &&
                GetVersionControl(ref upgradeDesignVersion, ref upgradeDatabaseVersion))
            {
                // Check that design and database versions match before doing files
                // checks.
                foreach (UpgradeVerBase upgrade in upgFile)
                {
                    // For example, DesignVer 3 passes against database design version 3, and
                    // DesignVer 0 passes against any version.
                    if (((upgrade.DesignVer != 0) && (upgrade.DesignVer != upgradeDesignVersion)) ||
                        ((upgrade.DatabaseVer != 0) && (upgrade.DatabaseVer != upgradeDatabaseVersion)))
                    {
                        throw new UpgradeException(UpgradeResult.UpgradeIncompatible);
                    }

                    bool checkPreviousUpgrade = false;
                    if (upgrade.PreviousID == 0)
                    {
                        checkPreviousUpgrade = true;
                    }

                    bool checkUpgradeId = false;

                    foreach (UpgradeVerBase upgradeDB in upgDB)
                    {
                        if ((upgrade.PreviousID != 0) && (upgradeDB.Id == upgrade.PreviousID))
                        {
                            checkPreviousUpgrade = true;
                        }

                        if (upgrade.Id == upgradeDB.Id)
                        {
                            checkUpgradeId = true;
                        }
                    }

                    if (!checkPreviousUpgrade)
                    {
                        throw new UpgradeException(UpgradeResult.UpgradeIncompatible);
                    }

                    if (checkUpgradeId)
                    {
                        throw new UpgradeException(UpgradeResult.UpgradeAlreadyInstalled);
                    }

                    result = true;
                }
            }

            return result;
        }

        /// <summary>
        /// Package rows also carry the design version, database version and previous upgrade ID,
        /// while database rows leave them at their defaults. Always returns true, and a missing
        /// column throws from GetOrdinal.
        /// </summary>
        private bool GetUpgradeControl(ref IList<UpgradeVerBase> listupg, DatabaseType databasetype)
        {
            DbDataReader reader;
            if (databasetype == DatabaseType.CXDRIVEDatabase)
            {
                reader = databaseProvider.GetUpgradeControl();
            }
            else
            {
                reader = databaseUpProvider.GetUpgradeControl();
            }

            while (reader.Read())
            {
                var upgradescontrol = new UpgradeVerBase();
                upgradescontrol.Id = reader.GetInt32(reader.GetOrdinal(UPGRADEID));
                upgradescontrol.Date = reader.GetDateTime(reader.GetOrdinal(DATE));
                upgradescontrol.Description = reader.GetString(reader.GetOrdinal(COMMENT));

                if (databasetype == DatabaseType.UPGRADEDatabase)
                {
                    upgradescontrol.DesignVer = reader.GetInt32(reader.GetOrdinal(DESIGNVERSION));
                    upgradescontrol.DatabaseVer = reader.GetInt32(reader.GetOrdinal(DATABASEVERSION));
                    upgradescontrol.PreviousID = reader.GetInt32(reader.GetOrdinal(PREVIOUSUPGRADEID));
                }

                listupg.Add(upgradescontrol);
            }

            reader.Close();

            return true;
        }

        /// <summary>
        /// Only the first row of the version table is read.
        /// </summary>
        private bool GetVersionControl(ref int designVer, ref int databaseVer)
        {
            bool result = false;

            DbDataReader reader = databaseProvider.GetVersionControl();

            if (reader.Read())
            {
                designVer = reader.GetInt32(reader.GetOrdinal(DESIGNVERSION));
                databaseVer = reader.GetInt32(reader.GetOrdinal(DATABASEVERSION));

                result = true;
            }

            reader.Close();

            return result;
        }

        /// <summary>
        /// Stops at the first failed insert and returns false, and an empty list gives false.
        /// </summary>
        private bool UpgradeRegistration(IList<UpgradeVerBase> upgFile)
        {
            bool result = false;

            foreach (UpgradeVerBase upgrade in upgFile)
            {
                result = dataProviderStrategy.InsertUpgradeControls(databaseProvider.Connection, upgrade);
                if (!result) break;
            }

            return result;
        }

        private bool UpgradeTables()
        {
            bool result = true;

            DataTable tableschemes = databaseUpProvider.Connection.GetSchema("Tables", new[] { null, null, null, "Table" });
            // The strategy receives the target path before it copies the package tables.
            this.dataProviderStrategy.DatabasePath = databasePath;
            result = dataProviderStrategy.UpgradeTables(tableschemes, databaseProvider, this.databaseUpProvider);

            return result;
        }

        #endregion
    }
}
