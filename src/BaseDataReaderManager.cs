using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Diagnostics;
using Omron.Common.DataModel;

namespace Omron.Drives.Db
{
    /// <summary>
    /// Abstract class to manage IDataReader interfaces.
    /// </summary>
    internal abstract class BaseDataReaderManager : IDataReaderManager
    {
        /// <summary>
        /// Execute query to a database according on the IDataProvider.
        /// </summary>
        private readonly IDataProvider provider;

        /// <summary>
        /// Abstract class for interacting with DataReader records.
        /// </summary>
        private DbDataReader datareader;

        /// <summary>
        /// Initializes a new instance of the <see cref="BaseDataReaderManager"/> class.
        /// </summary>
        /// <param name="provider">Provider where we going to execute queries.</param>
        protected BaseDataReaderManager(IDataProvider provider)
        {
            // This constructor leaves the reader null. Until SetDataReader or DataReader assigns
            // one, the Get methods catch the resulting exception and return their defaults.
            this.provider = provider;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BaseDataReaderManager"/> class.
        /// </summary>
        /// <param name="reader">reader reader related with the manager.</param>
        /// <param name="provider">provider to execute query on a db.</param>
        protected BaseDataReaderManager(DbDataReader reader, IDataProvider provider)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader", "The reader cannot be null.");
            }

            if (provider == null)
            {
                throw new ArgumentNullException("provider", "The provider cannot be null.");
            }

            // Only an open reader is accepted, so the Get methods can read from it right away.
            if (reader.IsClosed)
            {
                throw new ArgumentException("The reader has to be opened.", "reader");
            }

            this.datareader = reader;
            this.provider = provider;
        }

        /// <summary>
        /// Gets the Provider of the object.
        /// </summary>
        protected IDataProvider Provider
        {
            get
            {
                return this.provider;
            }
        }

        /// <summary>
        /// Gets or sets the Reader of the manager.
        /// </summary>
        protected DbDataReader DataReader
        {
            get
            {
                return this.datareader;
            }

            set
            {
                this.datareader = value;
            }
        }

        /// <summary>
        /// Get help according on language from IExtDataProvider.
        /// </summary>
        /// <param name="helpId">Help id to get help from.</param>
        /// <param name="language">Language to get.</param>
        /// <returns>Help string.</returns>
        public abstract string GetHelp(int helpId, string language);

        /// <summary>
        /// Get units according on language from IExtDataProvider.
        /// </summary>
        /// <param name="queryName">The query to do.</param>
        /// <param name="language">Language to get.</param>
        /// <returns>Parameter units.</returns>
        public abstract ICAUnitExtRecord GetUnits(ExternalQueriesName queryName, string language);

        /// <summary>
        /// Get translated text according to the language for a units.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <param name="language">The language to translate.</param>
        /// <returns>
        /// Id is a unit if LanguageType is null.
        /// Id is an option if LanguageType is filled.
        /// </returns>
        public abstract string GetUnitText(int id, string language);

        /// <summary>
        /// Get unit yaxis from UnitID according to the language.
        /// </summary>
        /// <param name="helpId">UnitID to search.</param>
        /// <param name="language">Language to get.</param>
        /// <returns>UnityAxis.</returns>
        public abstract ICAUnitExtRecord GetUnitFromID(int helpId, string language);

        /// <summary>
        /// Get parameter options according to paramID, language and connection string.
        /// </summary>
        /// <param name="id">Parameter id.</param>
        /// <param name="language">Language to get.</param>
        /// <returns>ParamOption class.</returns>
        public abstract IEnumerable<ICAOptionExtRecord> GetParameterOptions(int id, string language);

        /// <summary>
        /// Get Name according to the language.
        /// </summary>
        /// <param name="queryName">The query to do.</param>
        /// <param name="language">Language to get.</param>
        /// <returns>Name string.</returns>
        public abstract string GetName(ExternalQueriesName queryName, string language);

        /// <summary>
        /// Translate text from nameId in according language.
        /// </summary>
        /// <param name="language">LanguageTable to show text.</param>
        /// <param name="nameID">nameID to translate.</param>
        /// <returns>Text in the language indicate.</returns>
        public abstract string GetNameFromID(string language, int nameID);

        /// <summary>
        /// Sets the DataReader.
        /// </summary>
        /// <param name="reader">Reader to asign.</param>
        public void SetDataReader(DbDataReader reader)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader", "The reader cannot be null.");
            }

            if (reader.IsClosed)
            {
                throw new ArgumentException("The reader has to be opened.", "reader");
            }

            this.datareader = reader;
        }

        /// <summary>
        /// Get Boolean parameter from DataReader.
        /// </summary>
        /// <param name="fieldname">Name of Boolean parameter to get.</param>
        /// <returns>Bollean value.</returns>
        public bool GetBool(string fieldname)
        {
            // -1 is only a placeholder; GetOrdinal overwrites it before use.
            var colId = -1;
            var value = false;

            // An unknown column, a type mismatch, a null reader and other errors are all traced
            // and give false, so a failed read looks the same as a stored false.
            try
            {
                // A closed reader gives the default without throwing.
                if (!this.datareader.IsClosed)
                {
                    // GetOrdinal throws for an unknown column name, and that is caught below.
                    if (!this.datareader.IsDBNull(colId = this.datareader.GetOrdinal(fieldname)))
                    {
                        value = this.datareader.GetBoolean(colId);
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
        /// Return Double parameter from DataReader.
        /// </summary>
        /// <param name="fieldname">Double parameter to get.</param>
        /// <returns>Double value.</returns>
        public double GetDouble(string fieldname)
        {
            var colId = -1;
            double value = 0;

            try
            {
                if (!this.datareader.IsClosed)
                {
                    // GetDouble requires a double column; other column types throw, and the catch
                    // turns that into 0.
                    if (!this.datareader.IsDBNull(colId = this.datareader.GetOrdinal(fieldname)))
                    {
                        value = this.datareader.GetDouble(colId);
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
        /// Return Int64 parameter from DataReader.
        /// </summary>
        /// <param name="fieldname">Int64 parameter to get.</param>
        /// <returns>Int64 value.</returns>
        public long GetInt64(string fieldname)
        {
            var colId = -1;
            long value = 0;

            try
            {
                if (!this.datareader.IsClosed)
                {
                    if (!this.datareader.IsDBNull(colId = this.datareader.GetOrdinal(fieldname)))
                    {
                        // These are OLE DB type names. Short and int columns are read directly,
                        // and anything else goes through Convert. For example, a decimal 2.5
                        // becomes 2 and 3.5 becomes 4 under banker's rounding, and the string "12"
                        // is parsed to 12.
                        switch (this.datareader.GetDataTypeName(colId))
                        {
                            case "DBTYPE_I2":
                                value = this.datareader.GetInt16(colId);
                                break;

                            case "DBTYPE_I4":
                                value = this.datareader.GetInt32(colId);
                                break;

                            default:
                                value = Convert.ToInt64(this.datareader.GetValue(colId));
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
        /// Return Int32 parameter from DataReader.
        /// </summary>
        /// <param name="fieldname">Int32 parameter to get.</param>
        /// <returns>Int32 value.</returns>
        public int GetInt32(string fieldname)
        {
            var colId = -1;
            var value = 0;

            try
            {
                if (!this.datareader.IsClosed)
                {
                    if (!this.datareader.IsDBNull(colId = this.datareader.GetOrdinal(fieldname)))
                    {
                        switch (this.datareader.GetDataTypeName(colId))
                        {
                            case "DBTYPE_I2":
                                value = this.datareader.GetInt16(colId);
                                break;

                            default:
                                // Values outside the int range throw OverflowException inside
                                // Convert, which is caught, so the result is 0.
                                value = Convert.ToInt32(this.datareader.GetValue(colId));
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
        /// Return String parameter from DataReader.
        /// </summary>
        /// <param name="fieldname">String parameter to get.</param>
        /// <returns>String value.</returns>
        public string GetString(string fieldname)
        {
            var value = string.Empty;
            var colId = -1;

            try
            {
                if (!this.datareader.IsClosed)
                {
                    if (!this.datareader.IsDBNull(colId = this.datareader.GetOrdinal(fieldname)))
                    {
                        // A non-text column makes GetString throw, which yields an empty string
                        // rather than converted text.
                        value = this.datareader.GetString(colId);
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
        /// True if the field is null.
        /// </summary>
        /// <param name="fieldname">field to check.</param>
        /// <returns>True if the field is null.</returns>
        public bool IsNull(string fieldname)
        {
            // The default is true, so a closed reader or an unknown column is reported as null.
            var isNull = true;
            var colId = -1;

            try
            {
                if (!this.datareader.IsClosed)
                {
                    colId = this.datareader.GetOrdinal(fieldname);
                    isNull = this.datareader.IsDBNull(colId);
                }
            }
            catch (System.Exception ex)
            {
                Trace.WriteLine("DataReader.Manager: Error in getting data of field " + fieldname + ". Error: " + ex.Message);
            }

            return isNull;
        }
    }
}
