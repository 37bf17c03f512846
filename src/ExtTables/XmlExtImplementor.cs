using System.Collections;
using System.IO;
using Omron.Common.DataModel;

namespace Omron.Drives.Db.ExtTables
{
    /// <summary>
    /// Defines the implementation of Xml.
    /// </summary>
    internal class XmlExtImplementor : IExtImplementor
    {
        /// <summary>
        /// The xml file name.
        /// </summary>
        private readonly string filename;

        /// <summary>
        /// The language type.
        /// </summary>
        private readonly LanguageType languageType;

        /// <summary>
        /// Load the xml document.
        /// </summary>
        private System.Xml.Linq.XDocument document;

        /// <summary>
        /// Initializes a new instance of the <see cref="XmlExtImplementor"/> class.
        /// </summary>
        /// <param name="filename"> The filename. </param>
        /// <param name="languageType"> The language type. </param>
        public XmlExtImplementor(string filename, LanguageType languageType)
        {
            this.filename = filename;
            this.languageType = languageType;
        }

        /// <summary>
        /// Loads the xml document of the language.
        /// </summary>
        public void Load()
        {           
            // The file name combines the base name with the language, so each language reads its
            // own file.
            var xmlFilename = XmlHelper.CreateFileName(this.filename, this.languageType);

            // This throws if the file is missing; ValidateData checks the same derived name
            // beforehand.
            this.document = System.Xml.Linq.XDocument.Load(xmlFilename);
        }

        /// <summary>
        /// Load the given hash table.
        /// </summary>
        /// <param name="tableName"> Name of the table. </param>
        /// <returns> A loaded hashtable. </returns>
        public Hashtable LoadHashTable(ExtTableName tableName)
        {
            // XML records are looked up by the enum member name, so renaming a member changes
            // which element is read.
            var tableNameAsString = tableName.ToString();
            XmlExtHashtableBuilder builder;
            switch (tableName)
            {
                case ExtTableName.ErrorsDescriptions:
                    // The three text tables share one builder type and differ only in the key
                    // attribute.
                    builder = new XmlTextHashtableBuilder("DescriptionID");
                    break;

                case ExtTableName.Helps:
                    builder = new XmlTextHashtableBuilder("HelpID");
                    break;

                case ExtTableName.Names:
                    builder = new XmlTextHashtableBuilder("NameID");
                    break;

                case ExtTableName.Options:
                    builder = new XmlOptionsHashtableBuilder();
                    break;

                case ExtTableName.Units:
                    builder = new XmlUnitsHashtableBuilder();
                    break;

                default:
                    // An unknown table name gives an empty table instead of throwing.
                    return new Hashtable();
            }

            // Load must run first; after FinishLoading the document is null until Load runs again.
            return builder.BuildHashtable(XmlHelper.RetrieveRecords(this.document, tableNameAsString));                
        }

        /// <summary>
        /// Finish loading the xml document.
        /// </summary>
        public void FinishLoading()
        {
            // Releasing the document frees the parsed XML once the tables are built.
            this.document = null;
        }

        /// <summary>
        /// Validates that the data is loaded or ready to be loaded.
        /// </summary>
        public void ValidateData()
        {
            var xmlFilename = XmlHelper.CreateFileName(this.filename, this.languageType);

            if (!System.IO.File.Exists(xmlFilename))
            {
                var errorMessage = string.Format("Cannot find xml file {0}.", xmlFilename);
                // The exception carries the derived per-language file name, not the base name.
                throw new System.IO.FileNotFoundException(errorMessage, xmlFilename);
            }
        }
    }
}
