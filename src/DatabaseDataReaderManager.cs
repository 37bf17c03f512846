using System.Collections.Generic;
using System.Data.Common;
using Omron.Common.DataModel;

namespace Omron.Drives.Db
{
    /// <summary>
    /// Read methods from Owns Database to put in the control.
    /// </summary>
    internal class DatabaseDataReaderManager : BaseDataReaderManager
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DatabaseDataReaderManager"/> class.
        /// </summary>
        /// <param name="reader">Reader reader related with the manager.</param>
        /// <param name="databaseProvider">Provider to execute query on a db.</param>
        public DatabaseDataReaderManager(DbDataReader reader, IDataProvider databaseProvider) : base(reader, databaseProvider)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DatabaseDataReaderManager"/> class.
        /// </summary>
        /// <param name="databaseProvider">Provider where we going to execute queries.</param>
        public DatabaseDataReaderManager(IDataProvider databaseProvider) : base(databaseProvider)
        {
        }

        /// <summary>
        /// Get Name according to the language.
        /// </summary>
        /// <param name="queryName">Query to do.</param>
        /// <param name="language">Language to get.</param>
        /// <returns>Name string.</returns>
        public override string GetName(ExternalQueriesName queryName, string language)
        {
            // Edit queries read an unqualified Name column. Monitor and control queries qualify
            // the column with the Names table, for example "Names.German". Other queries use the
            // language itself as the column name.
            string column = string.Empty, field = string.Empty;

            switch (queryName)
            {
                case ExternalQueriesName.ParametersEdit:
                    column = "Name";
                    break;

                case ExternalQueriesName.ParametersMonitors:
                case ExternalQueriesName.ParametersControl:
                    column = string.Format("Names.{0}", language);
                    break;

                default:
                    column = language;
                    break;
            }

            // An empty language in the default case leaves the column empty, and the result is
            // then an empty string.
            if (!string.IsNullOrEmpty(column))
            {
                field = this.GetString(column);
            }

            return field;
        }

        /// <summary>
        /// Translate text from nameId in according language.
        /// </summary>
        /// <param name="language">LanguageTable to show text.</param>
        /// <param name="nameID">NameId to translate.</param>
        /// <returns>Text in the language indicate.</returns>
        public override string GetNameFromID(string language, int nameID)
        {
            var returnValue = string.Empty;

            // This replaces the current reader, and only the first row is used.
            this.DataReader = this.Provider.GetName(nameID);
            if (this.DataReader.Read())
            {
                returnValue = this.GetString(language);
            }

            if (this.DataReader != null)
            {
                this.DataReader.Close();
            }

            return returnValue;
        }

        /// <summary>
        /// Get units according on language from IExtDataProvider.
        /// </summary>
        /// <param name="queryName">The query to do.</param>
        /// <param name="language">Language to get.</param>
        /// <returns>Parameter units.</returns>
        public override ICAUnitExtRecord GetUnits(ExternalQueriesName queryName, string language)
        {
            var unitIDColumnName = string.Empty;
            var unitTypeColumnName = string.Empty;
            var unitColumnName = string.Empty;

            switch (queryName)
            {
                case ExternalQueriesName.ParametersEdit:
                    unitIDColumnName = "UnitID";
                    unitTypeColumnName = "UnitType";
                    unitColumnName = "Unit";
                    break;

                case ExternalQueriesName.ParametersMonitors:
                case ExternalQueriesName.ParametersControl:
                    unitIDColumnName = "Units.UnitID";
                    unitTypeColumnName = "UnitType";
                    // The unit text column is qualified with the Units table in the same way as
                    // names, for example "Units.French".
                    unitColumnName = string.Format("Units.{0}", language);
                    break;

                default:
                    unitIDColumnName = "UnitID";
                    unitTypeColumnName = "UnitType";
                    unitColumnName = language;
                    break;
            }

            // Missing columns give 0 or an empty string rather than throwing, through the base Get
            // methods.
            var unit = new UnitExtRecord(this.GetInt32(unitIDColumnName), this.GetInt32(unitTypeColumnName), this.GetString(unitColumnName));

            return unit;
        }

        /// <summary>
        /// Get translated text according to the language for a units.
        /// </summary>
        /// <param name="id">The is.</param>
        /// <param name="language">The language to translate.</param>
        /// <returns>
        /// Id is a unit if LanguageType is null.
        /// Id is an option if LanguageType is filled.
        /// </returns>
        public override string GetUnitText(int id, string language)
        {
            // The text is read from the language column of the current row of the reader already
            // set.
            return this.GetString(language);
        }

        /// <summary>
        /// Get unit yaxis from UnitID according to the language.
        /// </summary>
        /// <param name="unitId">UnitID to search.</param>
        /// <param name="language">Language to get.</param>
        /// <returns>UnityAxis.</returns>
        public override ICAUnitExtRecord GetUnitFromID(int unitId, string language)
        {
            ICAUnitExtRecord returnValue = null;

            this.DataReader = this.Provider.GetUnits(unitId);
            // When no row matches the unit id, the result is null.
            if (this.DataReader.Read())
            {
                returnValue = new UnitExtRecord(
                    this.GetInt32("UnitID"),
                    this.GetInt32("UnitType"),
                    this.GetString(language));
            }

            if (this.DataReader != null)
            {
                this.DataReader.Close();
            }

            return returnValue;
        }       

        /// <summary>
        /// Get parameter options according to paramID, language and connection string.
        /// </summary>
        /// <param name="id">Parameter id.</param>
        /// <param name="language">Language to get.</param>
        /// <returns>ParamOption class.</returns>
        public override IEnumerable<ICAOptionExtRecord> GetParameterOptions(int id, string language)
        {
            DbDataReader reader = null;
            IList<ICAOptionExtRecord> paramOptions = new List<ICAOptionExtRecord>();
            reader = this.Provider.GetOptions(id);
            // SetDataReader throws on a null or closed reader, whereas GetHelp assigns the reader
            // without those checks.
            this.SetDataReader(reader);
            while (reader.Read())
            {
                // OptionNumber is read as an int here, whereas the XML options builder reads it as
                // a double. The misc text is always empty on this path.
                ICAOptionExtRecord paramOption = new OptionExtRecord(id, this.GetInt32("OptionOrder"), this.GetInt32("OptionNumber"), this.GetString(language), string.Empty);

                paramOptions.Add(paramOption);
            }		

            if (reader != null)
            {
                reader.Close();
            }

            return paramOptions;
        }

        /// <summary>
        /// Get help according on language from IExtDataProvider.
        /// </summary>
        /// <param name="helpId">Help id to get help from.</param>
        /// <param name="language">Language to get.</param>
        /// <returns>Help string.</returns>
        public override string GetHelp(int helpId, string language)
        {
            DbDataReader reader = null;
            var returnValue = string.Empty;

            reader = this.Provider.GetHelp(helpId);
            this.DataReader = reader;

            // Every row overwrites the result, so the last row's text is returned; no rows gives
            // an empty string.
            while (reader.Read())
            {
                returnValue = this.GetString(language);
            }

            if (reader != null)
            {
                reader.Close();
            }

            return returnValue;
        }
    }
}
