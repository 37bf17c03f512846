using System;
using System.Collections;
using System.Data.Common;
using System.Diagnostics;
using Omron.Common.DataModel;

namespace Omron.Drives.Db
{
    /// <summary>
    /// Defines the behaviour of all ext hash table builders.
    /// </summary>
    internal abstract class DbExtHashtableBuilder
    {
        /// <summary>
        /// Builds a specialized collection.
        /// </summary>
        public abstract Hashtable BuildHashtable(DbDataReader reader, LanguageType languageType);

        /// <summary>
        /// Gets an int32 from the data reader.
        /// </summary>
        /// <param name="reader"> The reader. </param>
        /// <param name="fieldname"> The fieldname. </param>
        /// <returns> The value. </returns>
        protected int GetInt32(DbDataReader reader, string fieldname)
        {
            // A null, missing or unreadable field gives 0; errors are traced, not thrown.
            var value = 0;

            try
            {
                if (!reader.IsClosed)
                {
                    var colId = -1;
                    if (!reader.IsDBNull(colId = reader.GetOrdinal(fieldname)))
                    {
                        // An OLE DB short column is read directly; other types go through Convert,
                        // which can round a decimal or parse a string.
                        switch (reader.GetDataTypeName(colId))
                        {
                            case "DBTYPE_I2":
                                value = reader.GetInt16(colId);
                                break;

                            default:
                                value = Convert.ToInt32(reader.GetValue(colId));
                                break;
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                Trace.WriteLine("DataReader.Manager: Error in getting data of field " + fieldname + ". Error: " + ex.Message);
            }

            return value;
        }

        /// <summary>
        /// Gets a string from the data reader.
        /// </summary>
        /// <param name="reader"> The reader. </param>
        /// <param name="fieldname"> The fieldname. </param>
        /// <returns> The value. </returns>
        protected string GetString(DbDataReader reader, string fieldname)
        {
            var value = string.Empty;

            try
            {
                if (!reader.IsClosed)
                {
                    var colId = -1;
                    // A non-text column throws inside GetString and yields an empty string.
                    if (!reader.IsDBNull(colId = reader.GetOrdinal(fieldname)))
                    {
                        value = reader.GetString(colId);
                    }
                }
            }
            catch (System.Exception ex)
            {
                Trace.WriteLine("DataReader.Manager: Error in getting data of field " + fieldname + ". Error: " + ex.Message);
            }

            return value;
        }

        /// <summary>
        /// Gets the string from the data reader and the culture.
        /// </summary>
        /// <param name="reader"> The reader. </param>
        /// <param name="languageType"> The culture. </param>
        /// <returns> The value. </returns>
        protected string GetTranslation(DbDataReader reader, LanguageType languageType)
        {
            var columnName = this.GetLanguageColumn(languageType);

            return this.GetString(reader, columnName);
        }

        /// <summary>
        /// Gets the column name for the language, falling back to English.
        /// </summary>
        /// <param name="languageType"> The language. </param>
        /// <returns> The column name. </returns>
        private string GetLanguageColumn(LanguageType languageType)
        {
            string returnValue;
            // Each listed language uses a column named after its enum member, for example German
            // reads the "German" column. Any other value falls back to the English column, so
            // renaming an enum member changes the column that is expected.
            switch (languageType)
            {
                case LanguageType.ChineseTaiwan:
                case LanguageType.German:
                case LanguageType.Spanish:
                case LanguageType.French:
                case LanguageType.Italian:
                case LanguageType.Japanese:
                case LanguageType.Korean:
                case LanguageType.Russian:
                case LanguageType.Turkish:
                case LanguageType.ChinesePRC:
                case LanguageType.English:
                    returnValue = Enum.GetName(typeof(LanguageType), languageType);
                    break;
                default:
                    returnValue = Enum.GetName(typeof(LanguageType), LanguageType.English);
                    break;
            }

            return returnValue;
        }
    }
}
