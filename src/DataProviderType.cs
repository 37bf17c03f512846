/*
 * Enumerates the Access, SQL Server and Sqlite data providers, plus an Undefined value.
 */
namespace Omron.Drives.Db
{
	public enum DataProviderType
	{
		Access, SQLServer, Sqlite, Undefined
	}
}
