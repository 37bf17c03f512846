using Omron.Common.DataModel;

namespace Omron.Drives.Db
{
    /// <summary>
    /// Hands out the Access or SQLite update strategy through the shared Instance. The protected
    /// constructor keeps callers from creating their own creator.
    /// </summary>
    internal class UpdateStrategyCreator
    {
        private static readonly object staticThreadLock = new object();
        private static volatile UpdateStrategyCreator innerInstance;

        protected UpdateStrategyCreator()
        {
        }

        public static UpdateStrategyCreator Instance
        {
            get
            {
                if (innerInstance == null)
                {
                    // Enforce mutual exclusion of threads using a common lock object
                    lock (staticThreadLock)
                    {
                        // Checked again inside the lock so that two threads which both saw null
                        // create only one instance.
                        if (innerInstance == null)
                        {
                            innerInstance = new UpdateStrategyCreator();
                        }
                    }
                }

                return innerInstance;
            }
        }

        /// <summary>
        /// Create access strategy provider
        /// </summary>
        /// <returns>The Access update strategy</returns>
        public IDataUpdateStrategy CreateAccessProvider()
        {
            IDataUpdateStrategy strategy = null;

            // Each call returns a new strategy object, so state set on one, such as a database
            // path, is not seen by later callers.
            strategy = new AccessUpdateStrategy () ;

            return strategy;
        }

        /// <summary>
        /// Create SQLite strategy Provider
        /// </summary>
        /// <returns>The SQLite update strategy</returns>
        public IDataUpdateStrategy CreateSqliteProvider() 
        {
            IDataUpdateStrategy strategy = null;

            strategy = new SqliteUpdateStrategy();

            return strategy;
        }
    }
}
