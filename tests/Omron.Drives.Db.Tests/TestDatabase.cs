using System;
using System.Data.SQLite;
using System.IO;
using System.Linq;

namespace Omron.Drives.Db.Tests
{
    /// <summary>
    /// A drive database made from src/Database/Drive.sql in a folder of its own, keyed as the
    /// SQLite provider opens it. The folder goes with Dispose.
    /// </summary>
    internal sealed class TestDatabase : IDisposable
    {
        private SQLiteConnection connection;

        public const string ConnectionFormat = "Data Source={0};Password=DATABASE_PASSWORD";

        public TestDatabase(string schema = null)
        {
            this.Folder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "drivedb-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(this.Folder);
            this.Path = System.IO.Path.Combine(this.Folder, "Drive.cxd");
            this.Execute(schema ?? File.ReadAllText("Drive.sql"));
        }

        public string Folder { get; private set; }

        public string Path { get; private set; }

        /// <summary>
        /// Opens the database with the default provider, as a caller does.
        /// </summary>
        public IDataProvider Open()
        {
            IDataProvider provider = ProviderFactory.Instance.Create(ProviderFactory.DefaultProviderType);
            provider.Open(this.Path);
            return provider;
        }

        /// <summary>
        /// Inserts one row, its values given in the table's column order.
        /// </summary>
        public void Insert(string table, params object[] values)
        {
            string names = string.Join(", ", values.Select((v, i) => "@p" + i));
            this.Execute("INSERT INTO [" + table + "] VALUES (" + names + ")", values);
        }

        /// <summary>
        /// Writes the Ext file of one language, such as "en", in the Ext folder beside the database.
        /// </summary>
        public string WriteExt(string culture, string xml)
        {
            string extFolder = System.IO.Path.Combine(this.Folder, "Ext");
            Directory.CreateDirectory(extFolder);
            string fileName = System.IO.Path.Combine(extFolder, "DriveExt." + culture + ".xml");
            File.WriteAllText(fileName, xml);
            return fileName;
        }

        public void Execute(string sql, params object[] values)
        {
            if (this.connection == null)
            {
                this.connection = new SQLiteConnection(string.Format(ConnectionFormat, this.Path));
                this.connection.Open();
            }

            using (SQLiteCommand command = this.connection.CreateCommand())
            {
                command.CommandText = sql;
                for (int i = 0; i < values.Length; i++)
                {
                    command.Parameters.AddWithValue("@p" + i, values[i] ?? DBNull.Value);
                }

                command.ExecuteNonQuery();
            }
        }

        public void Dispose()
        {
            this.connection.Dispose();
            Directory.Delete(this.Folder, true);
        }
    }
}
