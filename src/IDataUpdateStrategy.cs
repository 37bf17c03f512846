/*
 * Describes the steps of a database upgrade: StartTransaction against a provider and source path,
 * commands and adapters for the connection, UpgradeTables with a DataTable and current and update
 * providers, then Commit or Rollback.
 */
using System.Data.Common;
using System.Data;

namespace Omron.Drives.Db
{
    internal interface IDataUpdateStrategy
    {
        string DatabasePath { get; set; }

        bool InsertUpgradeControls(DbConnection connection, UpgradeVerBase upgrade);

        DbCommand GetCommand(string query, DbConnection connection);

        /// <summary>
        /// Passing a DbTransaction enlists the command in that open transaction.
        /// </summary>
        DbCommand GetCommand(string query, DbConnection connection, DbTransaction transaction);

        DbCommand AddParametersToCommand(DbCommand command, string columnName, object item);

        DataAdapter GetDataAdapter(string tableName, string connectionString);

        void StartTransaction(IDataProvider dataProvider, string sourcePath);

        void Commit();

        long Rollback();

        void Validate(string databasePath);

        bool UpgradeTables(System.Data.DataTable lstab, IDataProvider dataProvider,
            IDataProvider updateDataProvider);
    }
}
