using Omron.Common.DataModel;

namespace Omron.Drives.Db
{
    /// <summary>
    /// Factory for creating differents data providers in order to connect with the source of information.
    /// </summary>
    public class ProviderFactory
    {
        /// <summary>
        /// Default Provider.
        /// </summary>
        public const DataProviderType DefaultProviderType = DataProviderType.Sqlite;

        /// <summary>
        /// Allow to create only one instance of this class because it's a singleton.
        /// </summary>
        private static volatile ProviderFactory innerInstance;

        /// <summary>
        /// Used to lock this factory in order to be thread-safe.
        /// </summary>
        private static readonly object staticThreadLock = new object();

        /// <summary>
        /// Prevents a default instance of the ProviderFactory class from being created outside of singleton object.
        /// </summary>
        protected ProviderFactory()
        {
        }

        /// <summary>
        /// Gets the internal instance data provider.
        /// </summary>
        public static ProviderFactory Instance
        {
            get
            {
                // Double-checked locking: the outer check skips the lock once the instance exists,
                // and the inner check stops two threads that both passed the outer check from
                // creating two instances. The field is volatile so the published instance is seen
                // by other threads.
                if (innerInstance == null)
                {
                    lock (staticThreadLock)
                    {
                        if (innerInstance == null)
                        {
                            innerInstance = new ProviderFactory();
                        }
                    }
                }

                return innerInstance;
            }
        }

        /// <summary>
        /// Create a data provider according the data provider type to use.
        /// </summary>
        /// <param name="type">Source of information.</param>
        /// <returns>A IDataProvider object.</returns>
        public IDataProvider Create(DataProviderType type)
        {
            // Each call returns a new provider; nothing is cached.
            IDataProvider dataProvider = null;

            switch (type)
            {
                case DataProviderType.SQLServer:
                    dataProvider = new SQLServerDataProvider();
                    break;
                case DataProviderType.Sqlite:
                    dataProvider = new SqliteDataProvider();
                    break;
                // Access and any unlisted type both get the Access provider here, not
                // DefaultProviderType.
                default:
                    dataProvider = new AccessDataProvider();
                    break;
            }

            return dataProvider;
        }
    }
}
