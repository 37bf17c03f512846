#region Using Directives

using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using Omron.Common.DataModel;


#endregion Using Directives

namespace Omron.Drives.Db
{
    /// <summary>
    /// Base class for all Update Strategy classes.
    /// </summary>
    internal abstract class BaseUpdateStrategy<TComm, TParam, TTrans> : IDataUpdateStrategy
        where TComm : DbCommand
        where TParam : DbParameter
        where TTrans : DbTransaction
    {

    #region Fields

        //This attribute is used to refer to the transaction with the database. 
        //It must not be touched outside this base class.
        private TTrans transaction;

        /// <summary>
        /// Positional insert with no column list, so the UpgradesControl table must have exactly
        /// three columns in this order: the id, then two quoted text values. Anything formatted
        /// into the quotes must already have its single quotes doubled.
        /// </summary>
        protected const string InsertUpgrades = "INSERT INTO UpgradesControl VALUES ({0}, '{1}', '{2}')";
        /// <summary>
        /// The table name is bracketed, so names containing spaces still work. This is a
        /// string.Format template, so {0} is used twice.
        /// </summary>
        protected const string SelectTable = "SELECT [{0}].* FROM [{0}]";

        #endregion Fields


    #region Properties

        /// <summary>
        /// Path of the database to upgrade.
        /// </summary>
        public virtual string DatabasePath { get; set; }

        /// <summary>
        /// The transaction, to be accessed only in the specific classes for each database provider.
        /// </summary>
        protected TTrans Transaction
        {
            get
            {
                // Stays null until StartTransaction runs. Commands built before then carry no
                // transaction.
                return this.transaction;
            }
        }

        #endregion Properties


    #region Methods

        #region Abstract methods

        /// <summary>
        /// When implemented in a derived class, returns the specific data adapter for each database provider.
        /// </summary>
        /// <param name="tableName">The name of the database table</param>
        /// <param name="connectionString">The connection string to the database</param>
        /// <returns>The data adapter to be used with the given database provider</returns>
        public abstract DataAdapter GetDataAdapter(string tableName, string connectionString);

        /// <summary>
        /// When implemented in a derived class, performs the entire database update.
        /// </summary>
        /// <param name="lstab">List of the database tables</param>
        /// <param name="dataProvider">Data Provider of the database to upgrade</param>
        /// <param name="updateDataProvider">Data Provider of the database containing the updates</param>
        /// <returns>true if everything goes well, otherwise false</returns>
        public abstract bool UpgradeTables(DataTable lstab, IDataProvider dataProvider, IDataProvider updateDataProvider);

        /// <summary>
        /// Generates the query to update the upgrades control table.
        /// </summary>
        /// <param name="upgrade">upgrade contains the information pertaining to the update</param>
        /// <returns>The query for inserting the update information in the control table</returns>
		protected abstract string GetInsertUpgradeControlsQuery(UpgradeVerBase upgrade);

        #endregion Abstract methods
            

        #region Virtual methods

        /// <summary>
        /// Insert the information about the update in the control table of the database.
        /// </summary>
        /// <param name="connection">Connection returned by the database provider</param>
        /// <param name="upgrade">upgrade contains the informaion pertaining to the update</param>
        public virtual bool InsertUpgradeControls(DbConnection connection, UpgradeVerBase upgrade)
        {
            // Any failure is swallowed and reported only through the false return value. The
            // transaction is left for the caller to commit or roll back.
            bool result = true;

            try
            {
                string query = this.GetInsertUpgradeControlsQuery(upgrade);

                // Enlists in the stored transaction so the control record commits or rolls back
                // with the table changes.
                DbCommand comm = this.GetCommand(query, connection, this.Transaction);

                comm.CommandType = CommandType.Text;
                comm.ExecuteNonQuery();
            }
            catch (Exception)
            {
                result = false;
            }

            return result;
        }


        /// <summary>
        /// Build the command.
        /// </summary>
        /// <param name="query">The SQL query</param>
        /// <param name="connection">The connection to be used with the command.</param>
        /// <returns>The created command</returns>
        public virtual DbCommand GetCommand(string query, DbConnection connection)
        {
            // Uses TComm's public parameterless constructor. The provider-specific command type is
            // chosen by the generic argument, not by the connection.
            DbCommand comm = Activator.CreateInstance<TComm>();
            comm.CommandText = query;
            comm.Connection = connection;

            return comm;
        }


        /// <summary>
        /// Build the command.
        /// </summary>
        /// <param name="query">The SQL query</param>
        /// <param name="connection">The connection to be used with the command.</param>
        /// <param name="transaction">Transaction</param>
        /// <returns>The created command</returns>
        public virtual DbCommand GetCommand(string query, DbConnection connection, DbTransaction transaction)
        {
            DbCommand comm = GetCommand(query, connection);
            // Providers such as OLE DB reject a command on a connection that has a pending
            // transaction unless the command is given that transaction.
            comm.Transaction = transaction;

            return comm;

        }


        /// <summary>
        /// Add parameters to a given command.
        /// </summary>
        /// <param name="command">Command</param>
        /// <param name="columnName">Parameter name</param>
        /// <param name="item">Parameter value</param>
        /// <returns>The command with the given parameter added</returns>
        public virtual DbCommand AddParametersToCommand(DbCommand command, string columnName, object item)
        {
            DbParameter param = Activator.CreateInstance<TParam>();
            // The parameter name is "@" plus the column name, matching the placeholders written by
            // BuildDeleteQuery and BuildInsertQuery. OLE DB binds parameters by position, so they
            // must be added in placeholder order.
            param.ParameterName = "@" + columnName;
            param.Value = item;

            command.Parameters.Add(param);
            return command;
        }


        /// <summary>
        /// Update a single database table.
        /// </summary>
        /// <param name="tabName">name of the table to upgrade</param>
        /// <param name="connection">connection to CXDrive.mdb</param>
        /// <param name="updateConnection">connection to the updated database</param>
        /// <param name="transaction">transaction object</param>
        public virtual void UpgradeTable(string tabName, DbConnection connection, DbConnection updateConnection, DbTransaction transaction)
        {
            //Get the schema of the table to upgrade
            DataAdapter daUp = GetDataAdapter(tabName, updateConnection.ConnectionString);
            DataSet datasetUp = new DataSet();
            datasetUp.Locale = CultureInfo.InvariantCulture;
            // Loads only the schema, including primary keys, so the structure check can run before
            // any rows are read.
            daUp.FillSchema(datasetUp, SchemaType.Source);

            //Get the columns info of the table to insert data
            DataAdapter da = GetDataAdapter(tabName, connection.ConnectionString);
            DataSet ds = new DataSet();
            ds.Locale = CultureInfo.InvariantCulture;
            da.FillSchema(ds, SchemaType.Source);

            //Build the insert and delete queries
            string insertQuery = BuildInsertQuery(tabName, ds.Tables[0].Columns);
            // This uses the target table's primary key. If the target has no key, the query ends
            // in "WHERE ;".
            string deleteQuery = BuildDeleteQuery(tabName, ds.Tables[0].PrimaryKey);

            //Check if there are modifications to the table structure and throws an exception in that case
            this.CheckRestrictions(ds, datasetUp);

            //Fill the dataset with update database data
            daUp.Fill(datasetUp);

            //Delete from the CXDrive table the rows present in the update database
            DbCommand comm = DeleteRows(datasetUp, ds, deleteQuery, transaction, connection);

            //Fill the dataset with update database data again
            daUp.Fill(datasetUp);

            //Insert into database
            comm = InsertRows(datasetUp, ds, insertQuery, comm, transaction, connection);
        }


        /// <summary>
        /// Start upgrade transaction.
        /// </summary>
        /// <param name="dataProvider">Data Provider of the database to upgrade</param>
        /// <param name="sourcePath">Path of the database to upgrade</param>
        public virtual void StartTransaction(IDataProvider dataProvider, string sourcePath)
        {
            // Returns null if the provider's transaction is not a TTrans. Commit and Rollback then
            // do nothing, and commands run without a transaction.
            this.transaction = dataProvider.Connection.BeginTransaction() as TTrans;
        }


        /// <summary>
        /// Finish upgrade transaction.
        /// </summary>
        public virtual void Commit()
        {
            if (this.transaction != null)
            {
                this.transaction.Commit();
            }
        }


        /// <summary>
        /// Roll back the upgrade transaction.
        /// </summary>
        public virtual long Rollback()
        {
            if (this.transaction != null)
            {
                this.transaction.Rollback();
            }
            // Always returns 1, whether or not a transaction existed.
            return (int)ReturnCode.Success;
        }


        /// <summary>
        /// Checks if the database provider is valid for the upgrade.
        /// </summary>
        /// <param name="databasePath">Path of the database to upgrade</param>
        public virtual void Validate(string databasePath)
        {
        }


        /// <summary>
        /// Build a query to delete a single row in the database.
        /// </summary>
        /// <param name="tableName">table where deletion is going to happen</param>
        /// <param name="primarykeys">the primary keys of the deleted row</param>
        /// <returns>SQL query for deleting the row</returns>
        protected virtual string BuildDeleteQuery(string tableName, DataColumn[] primarykeys)
        {
            // Example: a key of (A, B) on table T gives "DELETE FROM [T] WHERE [A] = @A AND [B] =
            // @B;". Key column names are bracketed, as in the insert query.
            string deleteQuery =
                "DELETE FROM [" + tableName + "] WHERE ";

            bool first = true;
            foreach (DataColumn col in primarykeys)
            {
                if (first)
                {
                    first = false;
                }
                else
                {
                    deleteQuery += " AND ";
                }
                deleteQuery += "[" + col.ColumnName + "] = @" + col.ColumnName;
            }
            deleteQuery += ";";

            return deleteQuery;
        }

        /// <summary>
        /// Build a query to insert a row in the provided database table.
        /// </summary>
        /// <param name="tableName">table where insertion is going to happen</param>
        /// <param name="columns">columns to insert</param>
        /// <returns>SQL query for inserting the row</returns>
        protected virtual string BuildInsertQuery(string tableName, DataColumnCollection columns)
        {
            // Example: columns X and Y on table T give "INSERT INTO [T] ([X], [Y]) VALUES (@X,
            // @Y);". This lists only the target's columns, so UpgradeAction is excluded.
            string insertQuery = "INSERT INTO [" + tableName + "] (";

            bool first = true;
            foreach (DataColumn col in columns)
            {
                if (first)
                {
                    first = false;
                }
                else
                {
                    insertQuery += ", ";
                }
                insertQuery += "[" + col.ColumnName + "]";
            }
            insertQuery += ") VALUES (";
            first = true;
            foreach (DataColumn col in columns)
            {
                if (first)
                {
                    first = false;
                }
                else
                {
                    insertQuery += ", ";
                }
                insertQuery += "@" + col.ColumnName;
            }
            insertQuery += ");";

            return insertQuery;
        }

        /// <summary>
        /// Checks if there are no updates in the table structures, e.g. the updated tables do
        /// not have an extra column for UpgradeAction.
        /// </summary>
        /// <param name="ds">dataset containing the old table schema</param>
        /// <param name="datasetUp">dataset containing the new (upgraded) table schema</param>
        protected virtual void CheckRestrictions(DataSet ds, DataSet datasetUp)
        {

            // The update table must equal the target table plus one trailing integer UpgradeAction
            // column. Later code reads that column as the last item of each row.
            if (!datasetUp.Tables[0].Columns.Contains("UpgradeAction"))
            {
                throw new UpgradeException(
                    UpgradeResult.UpgradeOperationError,
                    "Upgrade file does not contain UpgradeAction column.");
            }
            else if (!datasetUp.Tables[0].Columns["UpgradeAction"].DataType.Equals(typeof(Int64))
                && !datasetUp.Tables[0].Columns["UpgradeAction"].DataType.Equals(typeof(Int32)))
            {
                throw new UpgradeException(
                    UpgradeResult.UpgradeOperationError,
                    "UpgradeAction column is not INT32 type.");
            }
            else if (!datasetUp.Tables[0].Columns.Count.Equals(ds.Tables[0].Columns.Count + 1))
            {
                throw new UpgradeException(
                    UpgradeResult.UpgradeOperationError,
                    "CXDrive and Upgrade databases differ in number of columns.");
            }

            //Testa Coluna a Coluna
            for (int x = 0; x < ds.Tables[0].Columns.Count; x++)
            {
                // Columns are compared by position, so the update table must list columns in the
                // same order and with the same data types as the target.
                if (ds.Tables[0].Columns[x].ColumnName != datasetUp.Tables[0].Columns[x].ColumnName ||
                    ds.Tables[0].Columns[x].DataType != datasetUp.Tables[0].Columns[x].DataType)
                {
                    throw new UpgradeException(
                        UpgradeResult.UpgradeOperationError,
                        "CXDrive and Upgrade databases differ in column properties.");
                }
            }

            // Iterates over the target's key length. If the update table has fewer key columns,
            // indexing throws IndexOutOfRangeException instead of UpgradeException.
            for (int x = 0; x < ds.Tables[0].PrimaryKey.Length; x++)
            {
                if (!ds.Tables[0].PrimaryKey[x].ColumnName.Equals(datasetUp.Tables[0].PrimaryKey[x].ColumnName))
                {
                    throw new UpgradeException(
                        UpgradeResult.UpgradeOperationError,
                        "CXDrive and Upgrade databases differ in primary keys.");
                }
            }
        }


        /// <summary>
        /// Deletes all rows from the dataset that are in the modified database
        /// because they need to be inserted.
        /// </summary>
        /// <param name="datasetUp">dataset containing the contents of the updated database</param>
        /// <param name="ds">dataset containing the contents of the non-updated database</param>
        /// <param name="deleteQuery">query to delete records from non-updated database</param>
        /// <returns>a command</returns>
        protected virtual DbCommand DeleteRows(DataSet datasetUp, DataSet ds, string deleteQuery,
            DbTransaction transaction, DbConnection connection)
        {
            DbCommand comm = GetCommand(deleteQuery, connection, transaction);

            foreach (DataRow dr in datasetUp.Tables[0].Rows)
            {
                // The key values are taken in key order from the key columns' positions, which
                // the update row shares with the target.
                for (int x = 0; x < datasetUp.Tables[0].PrimaryKey.Length; x++)
                {
                    comm = AddParametersToCommand(comm, ds.Tables[0].PrimaryKey[x].ColumnName, dr.ItemArray[ds.Tables[0].PrimaryKey[x].Ordinal]);
                }

                comm.ExecuteNonQuery();
                // Clears the parameters so the next row does not append a second set to the reused
                // command.
                comm.Parameters.Clear();
            }
            return comm;
        }


        /// <summary>
        /// Inserts into the non-updated database the database rows containing the update.
        /// </summary>
        /// <param name="datasetUp">dataset containing the contents of the updated database</param>
        /// <param name="ds">dataset containing the contents of the non-updated database</param>
        /// <param name="insertQuery">query to insert records into the non-updated database</param>
        /// <param name="cmd">command, replaced by the insert command</param>
        /// <param name="transaction">transaction object</param>
        /// <returns>the insert command</returns>
        protected virtual DbCommand InsertRows(DataSet datasetUp, DataSet ds, string insertQuery, 
            DbCommand cmd, DbTransaction transaction, DbConnection connection)
        {
            // The incoming command is discarded and a fresh insert command is built.
            cmd = GetCommand(insertQuery, connection, transaction);

            foreach (DataRow dr in datasetUp.Tables[0].Rows)
            {
                // Rows whose last column, UpgradeAction, equals 1 are left out, so they stay
                // deleted. Any other value, including 0, reinserts the row. A DBNull in that
                // column makes Convert throw.
                if (Convert.ToInt32(dr.ItemArray[dr.ItemArray.Length - 1]) != UpgradeManager.DELETEVALUE)
                {
                    // Skips the trailing UpgradeAction value. The remaining values line up by
                    // position with the target's columns.
                    for (int x = 0; x < dr.ItemArray.Length - 1; x++)
                    {
                        cmd = AddParametersToCommand(cmd, ds.Tables[0].Columns[x].ColumnName, dr.ItemArray[x]);
                    }

                    cmd.ExecuteNonQuery();
                    cmd.Parameters.Clear();

                }
            }
            return cmd;
        }

        #endregion Virtual methods

    #endregion Methods
    }
}
