using Omron.Common.DataModel;

namespace Omron.Drives.Db
{
    /// <summary>
    /// Factory for creating differents update strategies according to the data provider type to use.
    /// </summary>
    internal class DataUpdateStrategyFactory
    {
        /// <summary>
        /// Allow to create only one instance of this class because it's a singleton.
        /// </summary>
        private static volatile DataUpdateStrategyFactory innerInstance;

        /// <summary>
        /// Used to lock this factory in order to be thread-safe.
        /// </summary>
        private static readonly object staticThreadLock = new object();

        /// <summary>
        /// Prevents a default instance of the DataUpdateStrategyFactory class from being created outside of singleton object.
        /// </summary>
        protected DataUpdateStrategyFactory()
        {
        }

        /// <summary>
        /// Gets the internal instance of the factory.
        /// </summary>
        public static DataUpdateStrategyFactory Instance
        {
            get
            {
                // Double-checked locking over a volatile field creates the factory once, even with
                // concurrent callers.
                if (innerInstance == null)
                {
                    lock (staticThreadLock)
                    {
                        if (innerInstance == null)
                        {
                            innerInstance = new DataUpdateStrategyFactory();
                        }
                    }
                }

                return innerInstance;
            }
        }

        /// <summary>
        /// Create an update strategy according the data provider type to use.
        /// </summary>
        /// <param name="type">Type of data provider to use.</param>
        /// <returns>A IDataUpdateStrategy object.</returns>
        public IDataUpdateStrategy Create(DataProviderType type)
        {
            // SQL Server, Access and any unlisted type share the Access strategy; only Sqlite gets
            // its own.
            IDataUpdateStrategy dataProvider = null;

            switch (type)
            {
                case DataProviderType.Sqlite:
                    // Strategies are obtained through the UpdateStrategyCreator instance rather
                    // than built here.
                    dataProvider = UpdateStrategyCreator.Instance.CreateSqliteProvider();
                    break;
                case DataProviderType.SQLServer:
                case DataProviderType.Access:
                default:
                    dataProvider = UpdateStrategyCreator.Instance.CreateAccessProvider();
                    break;
            }

            return dataProvider;
        }
    }
}
