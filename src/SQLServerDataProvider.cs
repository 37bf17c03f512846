using System.Data.Common;
using System.Data.SqlClient;
using System.Globalization;
using System.Diagnostics;

namespace Omron.Drives.Db
{
    /// <summary>
    /// SQL Server as DataProvider implementation
    /// </summary>
    public class SQLServerDataProvider : DatabaseDataProvider
    {
        #region Public Methods

        public SQLServerDataProvider()
        {
        }

        /// <summary>
        /// Builds a connection string from the specified parameters
        /// </summary>
        /// <param name="dataSource">Name of the data source</param>
        /// <param name="database">Name of the database</param>
        /// <param name="password">Password</param>
        /// <returns>Connection string</returns>
        public static string GetConnectionString(string dataSource, string database, string password)
        {
            // The builder quotes each value, so a semicolon or an equals sign stays inside it.
            // Multiple active result sets let several readers stay open on one connection at the
            // same time.
            var builder = new SqlConnectionStringBuilder();
            builder.DataSource = dataSource;
            builder.InitialCatalog = database;
            builder.IntegratedSecurity = false;
            builder.MultipleActiveResultSets = true;
            builder.UserID = "CXDrive";
            builder.Password = password;
            return builder.ConnectionString;
        }

        /// <summary>
        /// Create parameter for parameterized commands
        /// </summary>
        /// <param name="name">The parameter name</param>
        /// <param name="value">Value of the parameter</param>
        /// <returns>An instance of DbParameter</returns>
        public override DbParameter CreateParameter(string name, object value)
        {
            // A database null must be passed as DBNull.Value, because a plain null is rejected
            // here.
            if (name == null)
            {
                throw new System.ArgumentNullException("name", "Parameter cannot be null");
            }

            if (value == null)
            {
                throw new System.ArgumentNullException("value", "Parameter cannot be null");
            }

            return new SqlParameter(name, value);
        }


        /// <summary>
        /// Turns a wildcard pattern into a LIKE pattern, so "M*0?" becomes "M%0_". A null value
        /// throws.
        /// </summary>
        public override DbParameter CreatePattern(string name, string value)
        {
            string tempStr = value.Replace('*', '%');
            tempStr = tempStr.Replace('?', '_');
            return this.CreateParameter(name, tempStr);
        }

        #endregion

        protected override string CreateMaskClause(string columnName, int value)
        {
            // Value is a 1-based bit number: 1 gives mask 1 and 4 gives mask 8.
            int maskVal = 1 << (value - 1);
            return string.Format("[{0}] & {1} <> 0", columnName, maskVal);
        }

        /// <summary>
        /// Open an existing database
        /// </summary>
        /// <returns>An open connection</returns>
        protected override DbConnection Open(string fileName, string pwd, bool toBeUpdated)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                throw new System.ArgumentNullException("fileName", "Database name cannot be null or empty");
            }

            DbConnection conn = null;

            // The database name is always DriveDB. Here fileName is the server data source, not a
            // file path.
            string connString = GetConnectionString(fileName, "DriveDB", pwd);
            // The traced string uses a masked password, so the real password is not written to
            // trace output.
            Trace.WriteLine("Using Connection string " + GetConnectionString(fileName, "DriveDB", "*****"));

            conn = new SqlConnection(connString);

            conn.Open();

            Trace.WriteLine("Open Connection to " + fileName);

            return conn;
        }
    }
}
