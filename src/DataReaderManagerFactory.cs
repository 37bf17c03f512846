/*
 * A lazily created singleton that picks a reader manager class from a provider type, either
 * wrapping an existing DbDataReader or only a provider. The two Create overloads differ for an
 * undefined or unlisted type: with a reader they fall back to the Access manager, without one to
 * the plain database manager.
 */
using System.Data.Common;
using Omron.Common.DataModel;

namespace Omron.Drives.Db
{
    public class DataReaderManagerFactory
    {
        private static readonly object staticThreadLock = new object();
        /// <summary>
        /// Assigned only inside the lock in Instance, once, and then returned to every caller.
        /// </summary>
        private static DataReaderManagerFactory innerInstance;

        /// <summary>
        /// Protected, so outside callers must go through Instance while subclasses can still be
        /// built.
        /// </summary>
        protected DataReaderManagerFactory()
        {
        }

        public static DataReaderManagerFactory Instance
        {
            get
            {
                // The unlocked check skips the lock once the instance exists. The second check
                // inside the lock stops two threads that both saw null from each creating an
                // instance.
                if (innerInstance == null)
                {
                    // Enforce mutual exclusion of threads using a common lock object
                    lock (staticThreadLock)
                    {
                        if (innerInstance == null)
                        {
                            innerInstance = new DataReaderManagerFactory();
                        }
                    }
                }

                return innerInstance;
            }
        }

        public IDataReaderManager Create(DbDataReader reader, IDataProvider dataProvider, DataProviderType type)
        {
            IDataReaderManager reg = null;

            switch (type)
            {
                case DataProviderType.Sqlite:
                    reg = new SqliteDataReaderManager(reader, dataProvider);
                    break;
                case DataProviderType.Access:
                    reg = new AccessDataReaderManager(reader, dataProvider);
                    break;
                // Undefined and any unlisted value both give the Access manager here, unlike the
                // overload without a reader below.
                case DataProviderType.Undefined:
                default:
                    reg = new AccessDataReaderManager(reader, dataProvider);
                    break;
            }

            return reg;
        }

        public IDataReaderManager Create(IDataProvider dataProvider, DataProviderType type)
        {
            IDataReaderManager reg = null;

            switch (type)
            {
                case DataProviderType.Sqlite:
                    reg = new SqliteDataReaderManager(dataProvider);
                    break;
                case DataProviderType.Access:
                    reg = new AccessDataReaderManager(dataProvider);
                    break;
                case DataProviderType.Undefined:
                default:
                    // Without a reader, the fallback is the plain base manager, not the Access
                    // one.
                    reg = new DatabaseDataReaderManager(dataProvider);
                    break;
            }

            return reg;
        }
    }
}
