using System.Collections;
using Omron.Common.DataModel;
using Omron.Drives.Db.ExtTables;

namespace Omron.Drives.Db
{
    /// <summary>
    /// DbExtensionDataProvider class loads extension hashTables with data from given database.
    /// </summary>
    internal class DbExtDataProvider
    {
        /// <summary>
        /// Indicates if the data has been loaded.
        /// </summary>
        private bool extensionDataLoaded;

        /// <summary>
        /// The language for the extension table translation.
        /// </summary>
        private LanguageType languageType;

        /// <summary>
        /// Defines the behaviour according the implementator.
        /// </summary>
        private IExtImplementor implementor;

        /// <summary>
        /// For synchronization application context.
        /// </summary>
        private readonly object threadLock = new object(); 

        /// <summary>
        /// The internal database instance.
        /// </summary>
        private static readonly DbExtDataProvider instance = new DbExtDataProvider();

        /// <summary>
        /// Initializes a new instance of the <see cref="DbExtDataProvider"/> class.
        /// </summary>
        private DbExtDataProvider()
        {
            // The tables start out empty rather than null, so readers before any load see no
            // entries instead of failing.
            this.ErrorDescriptions = new Hashtable();
            this.Helps = new Hashtable();
            this.Names = new Hashtable();
            this.Options = new Hashtable();
            this.Units = new Hashtable();
            this.ExtensionDataLoaded = false;
        }

        /// <summary>
        /// Gets the instance.
        /// </summary>
        /// <value> The instance. </value>
        public static DbExtDataProvider Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the ExtensionDataLoaded property is loaded.
        /// </summary>
        /// <value> The value. </value>
        public bool ExtensionDataLoaded
        {
            get
            {
                bool lockTaken = false;
                bool loaded;
                try
                {
                    // Passing lockTaken by ref ensures Exit runs only if Enter actually acquired
                    // the lock, even if an exception interrupts Enter.
                    System.Threading.Monitor.Enter(this.threadLock, ref lockTaken);
                    loaded = this.extensionDataLoaded;
                }
                finally
                {
                    if (lockTaken)
                    {
                        System.Threading.Monitor.Exit(this.threadLock);
                    }
                }

                return loaded;
            }

            private set
            {
                bool lockTaken = false;
                try
                {
                    System.Threading.Monitor.Enter(this.threadLock, ref lockTaken);
                    this.extensionDataLoaded = value;
                }
                finally
                {
                    if (lockTaken)
                    {
                        System.Threading.Monitor.Exit(this.threadLock);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the actual language.
        /// </summary>
        /// <value> The Language. </value>
        public LanguageType Language
        {
            get
            {
                return this.languageType;
            }
        }

        /// <summary>
        /// Gets the error descriptions.
        /// </summary>
        /// <value> The error descriptions. </value>
        public Hashtable ErrorDescriptions { get; private set; }

        /// <summary>
        /// Gets the daa for the helps.
        /// </summary>
        /// <value> The text for the help ext id. </value>
        public Hashtable Helps { get; private set; }

        /// <summary>
        /// Gets the text for the names corresponsing to a given name id.
        /// </summary>
        /// <value> The name string. </value>
        public Hashtable Names { get; private set; }

        /// <summary>
        /// Gets the text for the options corrsponding to a given option id.
        /// </summary>
        /// <value> The option text. </value>
        public Hashtable Options { get; private set; }

        /// <summary>
        /// Gets the text for the units.
        /// </summary>
        /// <value> The unit text. </value>
        public Hashtable Units { get; private set; }

        /// <summary>
        /// Gets or sets the implementor.
        /// </summary>
        /// <value> The implementor. </value>
        public IExtImplementor Implementor
        {
            private get
            {
                return this.implementor;
            }

            set
            {
                this.implementor = value;
            }
        }

        /// <summary>
        /// Validates through the implementor that the extension data is ready to be loaded.
        /// </summary>
        public void ValidateData()
        {
            // A missing implementor gives an InvalidOperationException instead of a
            // NullReferenceException deeper in.
            if (this.Implementor == null)
            {
                throw new System.InvalidOperationException("implementor must be set before loading the data");
            }

            this.Implementor.ValidateData();
        }

        /// <summary>
        /// Loads the extension data through the implementor, fills the hash tables
        /// and stores the language.
        /// </summary>
        /// <param name="language"> The language type. </param>
        public void LoadExtensionData(LanguageType language)
        {
            if (this.Implementor == null)
            {
                throw new System.InvalidOperationException("implementor must be set before loading the data");
            }

            // The language is recorded only after Load returns, so a failed load keeps the
            // previous language value.
            this.Load();
            this.languageType = language;
        }

        /// <summary>
        /// Close all hashtables and reset extension data loaded.
        /// </summary>
        public void Close()
        {
            // The flag is cleared before the tables, so code that checks it stops relying on the
            // tables before they empty. Clear affects the table instances held now, which after a
            // load are the ones returned by the implementor.
            this.ExtensionDataLoaded = false;

            this.ErrorDescriptions.Clear();
            this.Helps.Clear();
            this.Names.Clear();
            this.Options.Clear();
            this.Units.Clear();
        }

        /// <summary>
        /// Load the implementator and fills internal hashtables.
        /// </summary>
        private void Load()
        {
            // The order matters: the implementor opens its source, the five tables are built, then
            // FinishLoading releases the source. The flag is set last, so it becomes true only
            // after all five tables were built. If one throws, the tables already assigned stay
            // replaced and the flag is left as it was.
            this.Implementor.Load();

            // These lines replace the table references rather than filling the existing tables, so
            // callers holding an earlier reference keep the old contents.
            this.ErrorDescriptions = this.Implementor.LoadHashTable(ExtTableName.ErrorsDescriptions);
            this.Helps = this.Implementor.LoadHashTable(ExtTableName.Helps);
            this.Names = this.Implementor.LoadHashTable(ExtTableName.Names);
            this.Units = this.Implementor.LoadHashTable(ExtTableName.Units);
            this.Options = this.Implementor.LoadHashTable(ExtTableName.Options);

            this.Implementor.FinishLoading();

            this.ExtensionDataLoaded = true;
        }
    }
}
