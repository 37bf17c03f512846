#region Using Directives

using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Data;
using System.Data.Common;
using System.Globalization;

#endregion Using Directives

namespace Omron.Drives.Db
{
    /// <summary>
    /// Executes an Access database update.
    /// </summary>
    internal class AccessUpdateStrategy : BaseUpdateStrategy<OleDbCommand, OleDbParameter, OleDbTransaction>
    {

    #region Methods

        #region Virtual methods

        /// <summary>
        /// Returns the data adapter for the Access database
        /// </summary>
        /// <param name="tableName">table name</param>
        /// <param name="connectionString">connection string</param>
        /// <returns>The OLE DB data adapter selecting the whole table</returns>
        public override DataAdapter GetDataAdapter(string tableName, string connectionString)
        {
            // The connection string is passed, so the adapter opens its own connection. It is
            // outside the update transaction and sees only committed data.
            DataAdapter adapter = new OleDbDataAdapter(string.Format(CultureInfo.InvariantCulture, SelectTable, tableName), connectionString);
            return adapter;
        }

        /// <summary>
        /// Updates all tables in the database.
        /// </summary>
        /// <param name="lstab">List of tables in the database</param>
        /// <param name="dataProvider">Data Provider of the database to upgrade</param>
        /// <param name="updateDataProvider">Data Provider of the database containing the update information</param>
        /// <returns>True in case everything goes well</returns>
        public override bool UpgradeTables(DataTable lstab, IDataProvider dataProvider, IDataProvider updateDataProvider)
        {
            bool returnValue = false;

            try
            {
                String tableName, tabType;
                foreach (DataRow dr in lstab.Rows)
                {
                    // Columns 2 and 3 are read as the table name and table type from the schema
                    // listing passed in.
                    tableName = dr[UpgradeManager.TABLENAMEORDINALPOSITION].ToString();
                    tabType = dr[UpgradeManager.TYPEORDINALPOSITION].ToString();


                    // Skips views, the control table and Access system tables. IndexOf is
                    // case-sensitive and matches "MSys" anywhere in the name.
                    if (tabType.Equals("TABLE", StringComparison.InvariantCultureIgnoreCase) &&
                        !tableName.Equals("UpgradesControl") &&
                        !(tableName.IndexOf("MSys", 0) > -1))
                    {
                        UpgradeTable(tableName, dataProvider.Connection, updateDataProvider.Connection, this.Transaction);
                    }
                }
                // Reached only if every table updated. The first failure stops the loop, and
                // earlier tables keep their changes until the caller rolls back.
                returnValue = true;
            }
			catch (Exception ex)
            {
                returnValue = false;
                System.Diagnostics.Trace.WriteLine("Error in UpgradeTable: " + ex.Message);
            }

            return returnValue;
        }
        #endregion Virtual methods


        #region Implementation of the abstract methods

        /// <summary>
        /// Generates the query to update the upgrades control table.
        /// </summary>
        /// <param name="upgrade">upgrade contains the informaion pertaining to the update</param>
        /// <returns>a query</returns>
        protected override string GetInsertUpgradeControlsQuery(UpgradeVerBase upgrade)
        {
            // Doubling single quotes keeps the description inside the SQL string literal. A null
            // description formats as empty text.
            string description = upgrade.Description == null ? null : upgrade.Description.Replace("'", "''");
            // The date is written as yyyy-MM-dd, which Access reads the same whatever the machine's
            // culture.
            string query = string.Format(CultureInfo.InvariantCulture, InsertUpgrades, upgrade.Id, upgrade.Date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture), description);

            return query;
        }
        #endregion Implementation of the abstract methods

    #endregion Methods
    }
}
