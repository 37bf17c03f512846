namespace Omron.Drives.Db
{
	/// <summary>
	/// Database kinds supported: Access desktop files, SQL Server and SQLite; Undefined names none.
	/// </summary>
	public enum DataProviderType
	{
		Access, SQLServer, Sqlite, Undefined
	}
}
