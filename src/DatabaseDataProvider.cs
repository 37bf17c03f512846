/*
 * Supplies a query layer over a device catalogue database. Each Get method assembles one SQL
 * statement and wraps its inputs in DbParameter objects from CreateParameter or the derived
 * CreatePattern. It passes both to the protected ExecuteQuery, which returns an open DbDataReader,
 * or null when the connection is not open. Open and OpenToUpdate create conn and msgConn on the
 * same file through the abstract Open(fileName, pwd, tobeUpdated), and Close closes both. Most
 * queries run on conn, while GetName, GetDeviceFunctions and GetHelp use msgConn. conn must be set
 * before any query, since even parameter creation goes through it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.Reflection;
using System.Text;
using System.Linq;
using System.Diagnostics;

namespace Omron.Drives.Db {
	/// <summary>
	/// Implement IDataProvider for database backends.
	/// Handle database connection management and value conversions.
	/// </summary>
	public abstract class DatabaseDataProvider : IDataProvider {
		/// <summary>
		/// Handed unchanged as the pwd argument to the abstract Open, for both conn and msgConn.
		/// What the provider does with it is decided in the derived class.
		/// </summary>
		private const string Pwd = "DATABASE_PASSWORD_PLACEHOLDER";
		protected const long DEFAULTFIRMWARE = 0; //>1.0.0.0

		// Provider types: SQLite, MySQL, various flavors of SQL Server, etc.
		private DbConnection conn;
		/// <summary>
		/// Records the path of the latest Open call before either connection is checked. It is the
		/// value passed to the abstract Open whenever conn or msgConn is created again.
		/// </summary>
		private string fileName;
		/// <summary>
		/// Second connection on the same file, opened and closed together with conn. GetName,
		/// GetDeviceFunctions and GetHelp run their statements on it, so it must be open for those
		/// three while every other query uses conn.
		/// </summary>
		private DbConnection msgConn;
		/// <summary>
		/// Set true by Open and false by Close. It is not read from either connection's State, and
		/// the IsOpen setter can change it directly, so it can disagree with the real connections.
		/// </summary>
		private bool isOpen;
		/// <summary>
		/// Creates a parameter through a command of the open connection, with the name and value set.
		/// </summary>
		public virtual DbParameter CreateParameter(string name, object value)
		{
			// A command of conn serves only as a factory, so the parameter gets the provider's
			// concrete type; the parameter is not added to that command. With conn null this line
			// throws NullReferenceException. Every query calls this method, including those that
			// run on msgConn, so conn has to be set before any of them.
			DbParameter parameter = this.conn.CreateCommand().CreateParameter();
			parameter.ParameterName = name;
			parameter.Value = value;
			return parameter;
		}

		/// <summary>
		/// Derived classes build the LIKE pattern parameter here, and only GetModels(string) and
		/// GetModelsFromOptionBoardName use it. The other LIKE clauses in this class bind a plain
		/// CreateParameter value, so their callers must pass the full pattern text themselves.
		/// </summary>
		public abstract DbParameter CreatePattern(string name, string value);

        #region table "Options"
        /// <summary>
        /// This querie is called to the technical specifications window.
        /// </summary>
        /// <param name="optionID">Identifier of the options</param>
        /// <returns>DataReader</returns>
        public virtual DbDataReader GetOptions(long optionID)
        {
            if (this.conn == null)
                throw new System.InvalidOperationException("Connection member 'conn' cannot be null");

            // Returns all option columns for one OptionID, sorted by OptionOrder. No language
            // column is chosen, unlike the two-argument overload.
            string stmt = "SELECT * FROM [Options] WHERE [Options].[OptionID] = @OptionID ORDER BY [OptionOrder]";

            // The reader comes back open and positioned before the first row. It is null when conn
            // exists but is not in the Open state, and nothing in this method closes it.
            DbDataReader reader = this.ExecuteQuery(this.conn, stmt, new DbParameter[] { this.CreateParameter("@OptionID", optionID) });
            return (reader); // return it to the upper layer
        }

        /// <summary>
        /// This querie is called to the technical specifications window.
        /// </summary>
        /// <param name="optionID">Identifier of the options</param>
        /// <returns>DataReader</returns>
        public virtual DbDataReader GetOptions(long optionID, string language)
        {
            if (this.conn == null)
                throw new System.InvalidOperationException("Connection member 'conn' cannot be null");

            // language becomes a bracketed column name inside the text, because a parameter can
            // bind only values, never column names. It must match a column of Options, or the
            // statement fails when executed. Only OptionNumber and that column come back, still in
            // OptionOrder.
            string stmt = string.Format("SELECT [OptionNumber], [{0}] FROM [Options] WHERE [Options].[OptionID] = @OptionID ORDER BY [OptionOrder]", language);

            DbDataReader reader = this.ExecuteQuery(this.conn, stmt, new DbParameter[] { this.CreateParameter("@OptionID", optionID) });
            return (reader); // return it to the upper layer
        }

        /// <summary>
        /// This querie is called by the function blocks. 
        /// </summary>
        /// <param name="optionID">Identifier of the options</param>
        /// <returns>DataReader</returns>
        public virtual DbDataReader GetFBOptions(long optionID, string language)
        {
            if (this.conn == null)
                throw new System.InvalidOperationException("Connection member 'conn' cannot be null");

            // Produces the same statement as GetOptions(optionID, language). Because it is a
            // separate virtual method, a derived provider can change one without the other.
            string stmt = string.Format("SELECT [OptionNumber], [{0}] FROM [Options] WHERE [Options].[OptionID] = @OptionID ORDER BY [OptionOrder]", language);

            DbDataReader reader = this.ExecuteQuery(this.conn, stmt, new DbParameter[] { this.CreateParameter("@OptionID", optionID) });
            return (reader); // return it to the upper layer
        }

        #endregion

        #region table "ParameterCategories"
        /// <summary>
        /// This querie is called to the technical specifications window. 
        /// </summary>
        /// <param name="parID">Identifier of the parameter.</param>
        /// <param name="isCategory">Indicate the type of the query(true category or false subcategory)</param>
        /// <returns>DataReader</returns>
        public virtual DbDataReader GetParameterCategories(long zone, long parID, bool isCategory, string selLangField)
        {
            if (this.conn == null)
                throw new System.InvalidOperationException("Connection member 'conn' cannot be null");

            string stmt = string.Empty;
            // isCategory chooses the table reached through ParameterCategories: true joins
            // Categories by CategoryID, false joins SubCategories by SubCategoryID. Both branches
            // share the zone filter, the ordering and the two bound parameters.
            if (isCategory)
            {
                // selLangField is placed in the text as a bracketed column of Names, so each row
                // carries the name in the chosen language next to the category columns.
                stmt = string.Format("SELECT [Categories].*, [Names].[{0}] ", selLangField);
                stmt += "FROM ([Categories] INNER JOIN [Names] ON [Categories].[NameID] = [Names].[NameID]) ";
                stmt += "INNER JOIN [ParameterCategories] ON [Categories].[CategoryID] = [ParameterCategories].[CategoryID] ";
                // IN (0, @ZoneID) admits both the generic zone-0 rows and the rows of the given
                // zone, and ZoneID DESC puts the zone-specific rows first. For example, zone 3
                // yields zone-3 rows, then zone-0 rows, so a reader that takes the first row gets
                // the zone override when one exists. With zone 0, only zone-0 rows match.
                stmt += "WHERE ([ParameterCategories].[ParameterID] = @ParameterID) AND ([ParameterCategories].[ZoneID] IN (0, @ZoneID)) ";
                stmt += "ORDER BY [ParameterCategories].[ZoneID] DESC";
            }
            else
            {
                stmt = string.Format("SELECT [SubCategories].*, [Names].[{0}] ", selLangField);
                stmt += "FROM ([SubCategories] INNER JOIN [Names] ON [SubCategories].[NameID] = [Names].[NameID]) ";
                stmt += "INNER JOIN ParameterCategories ON [SubCategories].[SubCategoryID] = [ParameterCategories].[SubCategoryID] ";
                stmt += "WHERE ([ParameterCategories].[ParameterID] = @ParameterID) AND ([ParameterCategories].[ZoneID] IN (0, @ZoneID)) ";
                stmt += "ORDER BY [ParameterCategories].[ZoneID] DESC";
            }

            DbParameter[] pars = new DbParameter[] { this.CreateParameter("@ParameterID", parID), this.CreateParameter("@ZoneID", zone) };

            DbDataReader reader = this.ExecuteQuery(this.conn, stmt, pars);
            return (reader);
        }

        /// <summary>
        /// This querie is called to obtain the categories and subcategories from a parameter. 
        /// </summary>
        /// <param name="parID">Identifier of the parameter.</param>
        /// <returns>DataReader</returns>
        public DbDataReader GetParameterCategoriesID(long zone, long parID)
        {
            if (this.conn == null)
                throw new System.InvalidOperationException("Connection member 'conn' cannot be null");

            string stmt = string.Empty;
            // Uses the same zone fallback and ordering as GetParameterCategories but returns the
            // raw ParameterCategories rows. Callers get the CategoryID and SubCategoryID of a
            // parameter without any name join or language column.
            stmt = "SELECT * FROM [ParameterCategories] WHERE ([ParameterCategories].[ParameterID] = @ParameterID) AND ";
            stmt += "([ParameterCategories].[ZoneID] IN (0, @ZoneID)) ORDER BY [ParameterCategories].[ZoneID] DESC";

            DbParameter[] pars = new DbParameter[] { this.CreateParameter("@ParameterID", parID), this.CreateParameter("@ZoneID", zone) };

            DbDataReader reader = this.ExecuteQuery(this.conn, stmt, pars);
            return (reader);
        }
        #endregion

        #region table "Parameters"
        /// <summary>
        /// This querie is called to the parameter setting window. Also performed by GetSelectedParameters method.
        /// </summary>
        /// <param name="zoneId">Identifier of the parameter zone.</param>
        /// <param name="paramGroup">Identifier of the params group.</param>
        /// <param name="addressType">Type of address to perform the querie, if the address type is Byte only shows 
        /// the identifier of the parameter requested; if the address type is Word shows the two consecutive parameter 
        /// requested.</param>
        /// <returns>DataReader</returns>
        public virtual DbDataReader GetParameters(long zoneId, long paramGroup, long addressType, string language, int zone)
        {
            if (this.conn == null)
                throw new System.InvalidOperationException("Connection member 'conn' cannot be null");

            StringBuilder sb = new StringBuilder();
            // Aliases the language column of Names to [Name] and the same column of Units to
            // [Unit], so readers use fixed column names whatever language was passed. language is
            // formatted into both places, so it must exist in both tables.
            sb.AppendFormat("SELECT [Parameters].*, [Names].[{0}] AS [Name], [Units].[UnitType], [Units].[{0}] AS [Unit], ", language);
            // These are inner joins, so a parameter without a Names, Units, ParameterAddresses or
            // ParameterCategories row is dropped. The LEFT JOIN overloads that follow behave
            // differently.
            sb.AppendLine("[ParameterCategories].[CategoryID], [ParameterCategories].[SubCategoryID], [ParameterAddresses].* FROM (((([Parameters]");
            sb.AppendLine("INNER JOIN [Names] ON [Parameters].[NameID] = [Names].[NameID])");
            sb.AppendLine("INNER JOIN [Units] ON [Parameters].[UnitID] = [Units].[UnitID])");
            sb.AppendLine("INNER JOIN [ParameterAddresses] ON [Parameters].[AddressID] =  [ParameterAddresses].[AddressId])");
            sb.AppendLine("INNER JOIN [ParameterCategories] ON [Parameters].[ParameterID] = [ParameterCategories].[ParameterID])");
            sb.AppendLine("WHERE ([Parameters].[ParameterGroupID] = @ParameterGroupID AND [ParameterAddresses].[AddressType] = @AddressType) ");
            // The correlated subquery keeps one category row per parameter: the one with the
            // highest ZoneID among 0 and zone. For example, with zone 5, a parameter with category
            // rows for zones 0 and 5 is joined to the zone-5 row, and one with only a zone-0 row
            // keeps that row. zone is formatted into the text as a number, not bound.
            sb.AppendFormat(" AND [ParameterCategories].[ZoneID] = (SELECT MAX(PC.[ZoneID]) FROM [ParameterCategories] AS PC WHERE PC.[ParameterID] = [Parameters].[ParameterID] AND PC.[ZoneID] IN (0,{0})) ", zone);
            // zoneId 1 returns only zone-1 parameters. Any other zoneId returns that zone plus
            // zone 1, and ZoneID DESC within each ParameterCode puts the higher zone first. For
            // example, zoneId 4 lists code X from zone 4 before code X from zone 1, so the first
            // row per code is the zone-4 one.
            if (zoneId == 1)
                sb.AppendFormat(" AND ([Parameters].[ZoneID] = {0}) ORDER BY [Parameters].[ParameterCode]", zoneId.ToString());
            else
                sb.AppendFormat(" AND (([Parameters].[ZoneID] = {0}) OR ([Parameters].[ZoneID] = 1)) ORDER BY [Parameters].[ParameterCode], [Parameters].[ZoneID] DESC", zoneId.ToString());
            // Only paramGroup and addressType are bound; zoneId and zone are already part of the
            // text.
            DbParameter[] pars = { this.CreateParameter("@ParameterGroupID", paramGroup), this.CreateParameter("@AddressType", addressType) };

            DbDataReader reader = this.ExecuteQuery(this.conn, sb.ToString(), pars);
            return (reader); // return it to the upper layer
        }


        /// <summary>
        /// Applies the same zoneId rule as the five-argument overload, but with LEFT JOINs, SELECT
        /// * and no language column. paramGroup and addressType are concatenated into the text as
        /// numbers, so ExecuteQuery is called without a parameter array.
        /// </summary>
        public virtual DbDataReader GetParameters(long zoneId, long paramGroup, long addressType)
        {
            if (this.conn == null)
                throw new System.InvalidOperationException("Connection member 'conn' cannot be null");

            string first = string.Empty;
            // Built first because it is appended at the very end. It carries both the zone filter
            // and the ORDER BY, so nothing can be appended after it.
            if (zoneId == 1)
                first = string.Format(" AND ([Parameters].[ZoneID] = {0}) ORDER BY [Parameters].[ParameterCode]", zoneId.ToString());
            else
                first = string.Format(" AND (([Parameters].[ZoneID] = {0}) OR ([Parameters].[ZoneID] = 1)) ORDER BY [Parameters].[ParameterCode], [Parameters].[ZoneID] DESC", zoneId.ToString());

            // The WHERE test on ParameterAddresses.AddressType needs a matched address row,
            // because a NULL never equals a value. Parameters without an address therefore do not
            // come back, despite the LEFT JOIN.
            string stmt = "SELECT * FROM ((([Parameters] LEFT JOIN [Names] ON [Parameters].[NameID] = [Names].[NameID]) " +
                          "LEFT JOIN [Units] ON [Parameters].[UnitID] = [Units].[UnitID]) LEFT JOIN [ParameterAddresses] " +
                          "ON [Parameters].[AddressId] =  [ParameterAddresses].[AddressId]) " +
                          "WHERE ([Parameters].[ParameterGroupID] = " + paramGroup + " AND [ParameterAddresses].[AddressType] = " + addressType + ") " + first;

            // No parameter array is passed because every value is already inside the text.
            DbDataReader reader = this.ExecuteQuery(this.conn, stmt);
            return (reader); // return it to the upper layer
        }
        /// <summary>
        /// This querie is called to the parameter setting window. Also performed by GetSelectedParameters method.
        /// </summary>
        /// <param name="zoneId">Identifier of the parameter zone.</param>
        /// <param name="paramGroup">Identifier of the params group.</param>
        /// <param name="addressType">Type of address to perform the querie, if the address type is Byte only shows 
        /// the identifier of the parameter requested; if the address type is Word shows the two consecutive parameter 
        /// requested.</param>
        /// <returns>DataReader</returns>
        public virtual DbDataReader GetParametersControl(long zoneId, long paramGroup, long addressType)
        {
            if (this.conn == null)
                throw new System.InvalidOperationException("Connection member 'conn' cannot be null");

            string first = string.Empty;
            // zoneId is a long formatted as plain digits. The zone rule matches GetParameters:
            // zone 1 alone, or the given zone plus zone 1 with the higher ZoneID first within each
            // code.
            if (zoneId == 1)
                first = string.Format(" AND ([ParametersControl].[ZoneID] = {0}) ORDER BY [ParametersControl].[ParameterCode]", zoneId);
            else
                first = string.Format(" AND (([ParametersControl].[ZoneID] = {0}) OR ([ParametersControl].[ZoneID] = 1)) ORDER BY [ParametersControl].[ParameterCode], [ParametersControl].[ZoneID] DESC", zoneId);

            // Has the same shape as GetParameters(zoneId, paramGroup, addressType), but over
            // ParametersControl. paramGroup and addressType are bound as @paramgroup and
            // @addresstype instead of being concatenated.
            string stmt = "SELECT * FROM ((([ParametersControl] LEFT JOIN [Names] ON [ParametersControl].[NameID] = [Names].[NameID]) " +
                          "LEFT JOIN [Units] ON [ParametersControl].[UnitID] = [Units].[UnitID]) LEFT JOIN [ParameterAddresses] " +
                          "ON [ParametersControl].[AddressId] =  [ParameterAddresses].[AddressId]) " +
                          "WHERE ([ParametersControl].[ParameterGroupID] = @paramgroup AND [ParameterAddresses].[AddressType] = @addresstype) " + first;

            // The lower-case names match their placeholders in the text exactly, which is what
            // ties each value to its place.
            DbParameter[] pars = { this.CreateParameter("@paramgroup", paramGroup), this.CreateParameter("@addresstype", addressType) };

            DbDataReader reader = this.ExecuteQuery(this.conn, stmt, pars);
            return (reader); // return it to the upper layer
        }

        /// <summary>
        /// This querie is called to the parameter setting window. Also performed by GetSelectedParameters method.
        /// </summary>
        /// <param name="zoneId">Identifier of the parameter zone.</param>
        /// <param name="paramGroup">Identifier of the params group.</param>
        /// <param name="addressType">Type of address to perform the querie, if the address type is Byte only shows 
        /// the identifier of the parameter requested; if the address type is Word shows the two consecutive parameter 
        /// requested.</param>
        /// <returns>DataReader</returns>
        public virtual DbDataReader GetParametersMonitor(long zoneId, long paramGroup, long addressType)
        {
            if (this.conn == null)
                throw new System.InvalidOperationException("Connection member 'conn' cannot be null");

            string first = string.Empty;
            // Applies the same zone rule as GetParametersControl, to ParametersMonitor columns.
            if (zoneId == 1)
                first = string.Format(" AND ([ParametersMonitor].[ZoneID] = {0}) ORDER BY [ParametersMonitor].[ParameterCode]", zoneId.ToString());
            else
                first = string.Format(" AND (([ParametersMonitor].[ZoneID] = {0}) OR ([ParametersMonitor].[ZoneID] = 1)) ORDER BY [ParametersMonitor].[ParameterCode], [ParametersMonitor].[ZoneID] DESC", zoneId.ToString());

            // Monitor counterpart of GetParametersControl: same LEFT JOINs and the same bound
            // group and address type, reading the ParametersMonitor table.
            string stmt = "SELECT * FROM ((([ParametersMonitor] LEFT JOIN [Names] ON [ParametersMonitor].[NameID] = [Names].[NameID]) " +
                          "LEFT JOIN [Units] ON [ParametersMonitor].[UnitID] = [Units].[UnitID]) LEFT JOIN [ParameterAddresses] " +
                          "ON [ParametersMonitor].[AddressId] =  [ParameterAddresses].[AddressId]) " +
                          "WHERE ([ParametersMonitor].[ParameterGroupID] = @paramgroup AND [ParameterAddresses].[AddressType] = @addresstype) " + first;

            DbParameter[] pars = { this.CreateParameter("@paramgroup", paramGroup), this.CreateParameter("@addresstype", addressType) };

            DbDataReader reader = this.ExecuteQuery(this.conn, stmt, pars);
            return (reader); // return it to the upper layer
        }

        #endregion

        #region table "Units"
        /// <summary>
        /// This querie is generated only to get a determined unit.
        /// </summary>
        /// <param name="unitsID">Identifier of the requested unit.</param>
        /// <returns>DataReader</returns>
        public virtual DbDataReader GetUnits(long unitsID)
        {
            if (this.conn == null)
                throw new System.InvalidOperationException("Connection member 'conn' cannot be null");

            // Returns every column of the unit with this UnitID. While the connection is open, an
            // unknown id yields an empty reader, not null.
            string stmt = "SELECT * FROM [Units] WHERE [Units].[UnitID] = @UnitID";

            DbParameter[] pars = { this.CreateParameter("@UnitID", unitsID) };

            DbDataReader reader = this.ExecuteQuery(this.conn, stmt, pars);
            return (reader); // return it to the upper layer
        }

        /// <summary>
        /// This querie returns all the units.
        /// </summary>
        /// <returns>DataReader</returns>
        public virtual DbDataReader GetUnits()
        {
            if (this.conn == null)
                throw new System.InvalidOperationException("Connection member 'conn' cannot be null");

            // No filter and no ORDER BY, so the row order is whatever the engine returns.
            DbDataReader reader = this.ExecuteQuery(this.conn, "SELECT * FROM [Units]");
            return (reader);
        }
        #endregion

        #region Multilanguage
        /// <summary>
        /// This method is generated to charge the default language configuration per user.
        /// </summary>
        /// <param name="languageIdentifier">Identifier of language to charge</param>
        /// <returns>DataReader</returns>
        public virtual DbDataReader GetLanguage(int languageIdentifier)
        {
            if (this.conn == null)
                throw new System.InvalidOperationException("Connection member 'conn' cannot be null");

            StringBuilder sb = new StringBuilder();
            // The join attaches the Names row of the language itself, so the reader carries that
            // name in every language column, plus LanguageFieldID, for this LanguageID.
            sb.AppendLine("SELECT [Languages].[LanguageID], [Languages].[LanguageFieldID], [Names].*");
            sb.AppendLine("FROM [Languages] INNER JOIN [Names] ON [Languages].[NameID] = [Names].[NameID] ");
            sb.AppendLine("WHERE [Languages].[LanguageID] = @langID ");
            sb.AppendLine("ORDER BY [Languages].[LanguageID]");

            // languageIdentifier is an int, while most identifiers in this class are long; the
            // bound value keeps that type.
            DbParameter[] pars = { this.CreateParameter("@langID", languageIdentifier) };

            DbDataReader reader = this.ExecuteQuery(this.conn, sb.ToString(), pars);
            return (reader);
        }

        /// <summary>
        /// This querie is generated when the user changes the application´s language.
        /// </summary>
        /// <param name="datarequired">Identifier of the querie, true for querie of all data of languages and false for a querie of a specific data of language depend of configuration of infinity.</param>
        /// <returns>DataReader</returns>
        public virtual DbDataReader GetLanguages(LanguageDataRequired datarequired, string selLangField)
        {
            if (this.conn == null)
                throw new System.InvalidOperationException("Connection member 'conn' cannot be null");

            // Fallback used when datarequired matches neither case below: all Languages columns,
            // no join and no order.
            string stmt = "SELECT * FROM [Languages]";

            switch (datarequired)
            {
                case LanguageDataRequired.AllLanguageData:
                    // selLangField is concatenated as a bracketed Names column, giving each
                    // language's own name in the selected language, ordered by LanguageID.
                    stmt = "SELECT [Languages].*, [Names].[" + selLangField + "] FROM [Languages] INNER JOIN [Names] ON [Languages].[NameID] = [Names].[NameID] ORDER BY [LanguageID]";
                    break;

                case LanguageDataRequired.SelLanguageData:
                    // Returns five fixed columns with no join and no ORDER BY, for callers that
                    // need the language identifiers, LCID and token but no display name.
                    stmt = "SELECT [LanguageID], [LCID], [NameID], [LanguageToken], [LanguageFieldID] FROM [Languages]";
                    break;
            }

            // Only selLangField can reach the text; no parameters are bound in any case.
            DbDataReader reader = this.ExecuteQuery(this.conn, stmt);
            return (reader);
        }

        #endregion

        #region Table "Status"
        /// <summary>
        /// This querie is called to the electronic description monitor.
        /// </summary>
        /// <param name="statusGroup">Identifier of the status.</param>
        /// <returns>Data reader generated as a result of execution.</returns>
        public virtual DbDataReader GetStatus(long statusGroup, string selLangField)
        {
            if (this.conn == null)
                throw new System.InvalidOperationException("Connection member 'conn' cannot be null");

            StringBuilder sb = new StringBuilder();
            // Each row pairs the group's VariationContext with all Status columns and the name in
            // the selected language. selLangField is formatted into the text, and the trailing
            // space keeps it apart from FROM on the next line.
            sb.AppendFormat("SELECT [StatusGroups].[VariationContext], [Status].*, [Names].[{0}] ", selLangField);
            // Status rows are found through StatusGroups, so a status belongs to the result only
            // if the group links to its StatusID.
            sb.AppendLine("FROM (([StatusGroups] INNER JOIN [Status] ON [StatusGroups].[StatusID] = [Status].[StatusID])");
            sb.AppendLine("INNER JOIN [Names] ON [Status].[NameID] = [Names].[NameID]) ");
            sb.AppendLine("WHERE ([StatusGroups].[StatusGroupID] = @StatusGroupID)");
            // Sorted by the selected language column, so the list follows the text shown to the
            // user. This ORDER BY writes the field name without brackets, unlike the SELECT list.
            sb.AppendFormat("ORDER BY {0}", selLangField);

            DbParameter[] pars = { this.CreateParameter("@StatusGroupID", statusGroup) };

            DbDataReader reader = this.ExecuteQuery(this.conn, sb.ToString(), pars);
            return (reader);
        }

        #endregion

        #region Table "Devices"
        /// <summary>
        /// Gets Device type, function group, visible and max/min values.
        /// </summary>
        /// <param name="devicetypeid">Id of device type</param>
        /// <param name="displayserie">Series display name</param>
        /// <returns></returns>
        public virtual DbDataReader GetDevices(long devicetypeid, string displayserie)
        {
            if (this.conn == null)
                throw new System.InvalidOperationException("Connection member 'conn' cannot be null");

            StringBuilder sb = new StringBuilder();
            // SELECT DISTINCT removes the repeats created by the chain of joins, so each
            // combination of model, group, option board and function group appears once.
            sb.AppendLine("SELECT DISTINCT [DeviceFamily].[DeviceTypeID], [DeviceModels].*, [DeviceGroups].*, [OptionBoards].*, ");
            sb.AppendLine("[Devices].[VariationGroupID], [DeviceDisplay].*, [FunctionGroups].*, [DeviceConfigString].[ConfigString] ");
            sb.AppendLine("FROM ((((((( [DeviceFamily] ");
            sb.AppendLine("INNER JOIN [DeviceModels] ON [DeviceFamily].[FamilyCode] = [DeviceModels].[FamilyCode] ) ");
            sb.AppendLine("INNER JOIN [DeviceModelName] ON [DeviceModels].[DeviceModelID] = [DeviceModelName].[DeviceModelID] ) ");
            sb.AppendLine("INNER JOIN [DeviceGroups] ON [DeviceGroups].[DeviceGroupID] = [DeviceModelName].[DeviceGroupID] ) ");
            sb.AppendLine("INNER JOIN [DeviceDisplay] ON [DeviceDisplay].[DeviceDisplayID] = [DeviceGroups].[DeviceDisplayID] ) ");
            sb.AppendLine("INNER JOIN [Devices] ON [Devices].[DeviceGroupID] = [DeviceGroups].[DeviceGroupID] ) ");
            sb.AppendLine("INNER JOIN [OptionBoards] ON [Devices].[OptionBoardID] = [OptionBoards].[OptionBoardID] ) ");
            sb.AppendLine("INNER JOIN [FunctionGroups] ON [Devices].[FuncGroupID] = [FunctionGroups].[FuncGroupID] ) ");
            // DeviceConfigString is joined on the model only. The three conditions at the end of
            // the WHERE tie it to the same group, option board and variation group as the Devices
            // row, so each row gets the config string of that exact device rather than any string
            // of the model.
            sb.AppendLine("INNER JOIN [DeviceConfigString] ON [DeviceConfigString].[DeviceModelID] = [DeviceModels].[DeviceModelID] ");
            sb.AppendLine("WHERE ( [DeviceDisplay].[DisplayName] = @SerieDisplay ) AND ");
            // Keeps only devices whose function group has a DeviceMode equal to the
            // OptionBoardMode of their option board. The same test recurs in most of the device
            // queries below.
            sb.AppendLine("( [FunctionGroups].[DeviceMode] = [OptionBoards].[OptionBoardMode] ) AND ");
            sb.AppendLine("( [DeviceFamily].[DeviceTypeID] = @DeviceTypeID ) AND ");
            sb.AppendLine("( [DeviceConfigString].[DeviceGroupID] = [DeviceGroups].[DeviceGroupID] ) AND ");
            sb.AppendLine("( [DeviceConfigString].[OptionBoardID] = [Devices].[OptionBoardID] ) AND ");
            sb.AppendLine("( [DeviceConfigString].[VariationGroupID] = [Devices].[VariationGroupID] ) ");
            // Sorts by family and then by the model columns, ending with ConnectionID, so models
            // of one family stay together in a fixed order.
            sb.AppendLine("ORDER BY [DeviceModels].[FamilyCode], [TypeOption], [Voltage], [MotorCapacity], [Specifications], [SpecialSpecifications], [ConnectionID]");

            // displayserie is matched exactly against DisplayName, and devicetypeid against the
            // family's DeviceTypeID.
            DbParameter[] pars = { this.CreateParameter("@SerieDisplay", displayserie), this.CreateParameter("@DeviceTypeID", devicetypeid) };

            DbDataReader reader = this.ExecuteQuery(this.conn, sb.ToString(), pars);
            return (reader);
        }

        /// <summary>
        /// This method is called from model selection window, to get the compatible device with the connection.
        /// </summary>
        /// <param name="firmwareNumber">Firmware number of device</param>
        /// <param name="caseNumber">Case Number of device</param>
        /// <param name="caseVersion">Case Version of device</param>
        /// <param name="specs">Especifications</param>
        /// <param name="devType">Device Type Identifier</param>
        /// <param name="seriesName">Family Code</param>
        /// <param name="voltage">Device voltage</param>
        /// <param name="motor">Device motor capacity</param>
        /// <param name="connCodeId">Connection identifier</param>
        /// <param name="devMode">Functions group mode</param>
        /// <param name="optionBoardFw">Option board firmware</param>
        /// <returns>DataReader query results</returns>
        public virtual DbDataReader GetDeviceWithConnection(long firmwareNumber, long caseNumber, long caseVersion, string specs, long devType, string seriesName, string voltage, long motor, long connCodeId, long devMode, long optionBoardFw)
        {
            if (this.conn == null)
                throw new System.InvalidOperationException("Connection member 'conn' cannot be null");

            // The list grows while the text is built, because the Specifications and firmware
            // conditions are added only in some cases. Each optional clause adds its parameter
            // right next to its text.
            List<DbParameter> parameterList = new List<DbParameter>();
            parameterList.Add(CreateParameter("@DeviceTypeID", devType));
            // seriesName is compared with DeviceFamily.FamilyCode, a code rather than a display
            // name.
            parameterList.Add(CreateParameter("@FamilyCode", seriesName));

            StringBuilder sb = new StringBuilder();
            sb.AppendLine("SELECT DISTINCT [DeviceFamily].[DeviceTypeID], [DeviceModels].*, [DeviceGroups].*, [DeviceFirmwareGroups].[VariationGroupID], [DeviceFirmwares].[FirmwareNumber] AS [DevFirmware], [DeviceFirmwares].[CASENumber],");
            sb.AppendLine("[DeviceFirmwares].[CASEVersion], [DeviceFirmwares].[IsStandard], [OptionBoards].[OptionBoardID], [OptionBoards].[OptionBoardMode], [OptionBoardVariations].[FirmwareNumber] AS [OptBoardFirmware],");
            sb.AppendLine("[OptionBoards].[OptionBoardName], [OptionBoards].[OptionBoardGroupID], [DeviceConfigString].[ConfigString] AS [DeviceConfigString], [Connections].*,[Names].*, [DeviceDisplay].[DisplayName], [DeviceDisplay].[DisplayType], [FunctionGroups].*");
            sb.AppendLine("FROM (((((((((((([DeviceFamily] INNER JOIN [DeviceModels] ON [DeviceFamily].[FamilyCode] = [DeviceModels].[FamilyCode])");
            sb.AppendLine("INNER JOIN [DeviceModelName] ON [DeviceModels].[DeviceModelID] = [DeviceModelName].[DeviceModelID])");
            sb.AppendLine("INNER JOIN [DeviceGroups] ON [DeviceModelName].[DeviceGroupID] = [DeviceGroups].[DeviceGroupID])");
            sb.AppendLine("INNER JOIN [DeviceDisplay] ON [DeviceGroups].[DeviceDisplayID] = [DeviceDisplay].[DeviceDisplayID])");
            sb.AppendLine("INNER JOIN [Devices] ON [DeviceGroups].[DeviceGroupID] = [Devices].[DeviceGroupID])");
            sb.AppendLine("INNER JOIN [FunctionGroups] ON [Devices].[FuncGroupID] = [FunctionGroups].[FuncGroupID])");
            sb.AppendLine("INNER JOIN [OptionBoards] ON [Devices].[OptionBoardID] = [OptionBoards].[OptionBoardID])");
            sb.AppendLine("INNER JOIN [OptionBoardVariations] ON [OptionBoards].[OptionBoardGroupID] = [OptionBoardVariations].[OptionBoardGroupID])");
            sb.AppendLine("INNER JOIN [Connections] ON [OptionBoards].[ConnectionID] = [Connections].[ConnectionID])");
            sb.AppendLine("INNER JOIN [Names] ON [Connections].[NameID] = [Names].[NameID])");
            sb.AppendLine("INNER JOIN [DeviceFirmwareGroups] ON [Devices].[VariationGroupID] = [DeviceFirmwareGroups].[VariationGroupID])");
            sb.AppendLine("INNER JOIN [DeviceFirmwares] ON [DeviceFirmwareGroups].[VariationID] = [DeviceFirmwares].[VariationID])");
            sb.AppendLine("INNER JOIN [DeviceConfigString] ON [DeviceModels].[DeviceModelID] = [DeviceConfigString].[DeviceModelID]");
            sb.AppendLine("WHERE ( ([DeviceFamily].[DeviceTypeID] = @DeviceTypeID) AND");
            sb.AppendLine(" ([DeviceFamily].[FamilyCode] = @FamilyCode) AND");
            sb.AppendLine(" ([FunctionGroups].[DeviceMode] = [OptionBoards].[OptionBoardMode]) AND");
            // A null or empty specs drops the Specifications test, so models of any specification
            // match. A given value must match exactly.
            if (!String.IsNullOrEmpty(specs))
            {
                sb.AppendLine(" ([DeviceModels].[Specifications] = @Specifications) AND");
                parameterList.Add(CreateParameter("@Specifications", specs));
            }
            // These four parameters are added before their placeholders are appended. The list
            // order does not follow the placeholder order, so the binding is by parameter name.
            parameterList.Add(CreateParameter("@Voltage", voltage));
            parameterList.Add(CreateParameter("@MotorCapacity", motor));
            parameterList.Add(CreateParameter("@ConnectionCode", connCodeId));
            parameterList.Add(CreateParameter("@DeviceMode", devMode));

            sb.AppendLine(" ([DeviceModels].[Voltage] = @Voltage) AND");
            sb.AppendLine(" ([DeviceModels].[MotorCapacity] = @MotorCapacity) AND");
            sb.AppendLine(" ([Connections].[CodeID] = @ConnectionCode) AND");
            sb.AppendLine(" ([FunctionGroups].[DeviceMode] = @DeviceMode) AND");
            sb.AppendLine(" ([DeviceConfigString].[DeviceGroupID] = [Devices].[DeviceGroupID]) AND");
            sb.AppendLine(" ([DeviceConfigString].[OptionBoardID] = [Devices].[OptionBoardID]) AND");
            sb.AppendLine(" ([DeviceConfigString].[VariationGroupID] = [Devices].[VariationGroupID]) AND");

            // A caseNumber of 0 adds the ceiling FirmwareNumber <= firmwareNumber. Any other
            // caseNumber leaves the firmware unbounded, and only CASE number and version limit the
            // rows. Convert.ToInt32 throws OverflowException for a caseNumber outside the int
            // range.
            if (Convert.ToInt32(caseNumber) == 0)
            {
                sb.AppendLine(" ([DeviceFirmwares].[FirmwareNumber] <= @DevFirmware) AND");
                parameterList.Add(CreateParameter("@DevFirmware", firmwareNumber));
            }

            // CASE number, CASE version and option board firmware are bound on every call, and
            // each is used as an upper limit.
            parameterList.Add(CreateParameter("@CASENumber", caseNumber));
            parameterList.Add(CreateParameter("@CASEVersion", caseVersion));
            parameterList.Add(CreateParameter("@OptBoardFirmware", optionBoardFw));

            // Every limit is an upper bound, so lower values also match. For example, caseNumber 0
            // and firmwareNumber 1020 admit firmware 1000 as well as 1020.
            sb.AppendLine(" ([DeviceFirmwares].[CASENumber] <= @CASENumber) AND");
            sb.AppendLine(" ([DeviceFirmwares].[CASEVersion] <= @CASEVersion) AND");
            sb.AppendLine(" ([OptionBoardVariations].[FirmwareNumber] <= @OptBoardFirmware))");
            // Descending firmware, CASE number, CASE version and option board firmware put the
            // highest match at or under each limit first. A caller that reads one row gets the
            // highest compatible variation, and TypeOption ascending breaks ties.
            sb.AppendLine("ORDER BY [DeviceFirmwares].[FirmwareNumber] DESC, [DeviceFirmwares].[CASENumber] DESC, [DeviceFirmwares].[CASEVersion] DESC,");
            sb.AppendLine("[OptionBoardVariations].[FirmwareNumber] DESC, [DeviceModels].[TypeOption] ASC");

            // The array holds nine to eleven parameters, depending on whether specs is given and
            // whether caseNumber is 0.
            DbParameter[] pars = parameterList.ToArray();

            DbDataReader reader = this.ExecuteQuery(this.conn, sb.ToString(), pars);
            return (reader);
        }

        /// <summary>
        /// This method is called from model selection window, to get the compatible device with the connection.
        /// </summary>
        /// <param name="devType">Device Type Identifier</param>
        /// <param name="moveModel">Communications name of the device</param>
        /// <param name="connCodeId">Connection identifier</param>
        /// <param name="devMode">Functions group mode</param>
        /// <param name="fw">Firmware number of device</param>
        /// <param name="optionBoardFw">Option board firmware</param>
        /// <returns>DataReader query results</returns>
        public virtual DbDataReader GetDeviceWithConnection(long devType, string moveModel, long connCodeId, long devMode, long fw, long optionBoardFw)
        {
            if (this.conn == null)
                throw new System.InvalidOperationException("Connection member 'conn' cannot be null");

            StringBuilder sb = new StringBuilder();
            // Uses the same column list as the eleven-argument overload, but the model is found
            // through DeviceCommsName instead of family, voltage and capacity.
            sb.AppendLine("SELECT DISTINCT [DeviceFamily].[DeviceTypeID], [DeviceModels].*, [DeviceGroups].*, [DeviceFirmwareGroups].[VariationGroupID], [DeviceFirmwares].[FirmwareNumber] AS [DevFirmware], [DeviceFirmwares].[CASENumber],");
            sb.AppendLine("[DeviceFirmwares].[CASEVersion], [DeviceFirmwares].[IsStandard], [OptionBoards].[OptionBoardID], [OptionBoards].[OptionBoardMode], [OptionBoardVariations].[FirmwareNumber] AS [OptBoardFirmware],");
            sb.AppendLine("[OptionBoards].[OptionBoardName], [OptionBoards].[OptionBoardGroupID], [DeviceConfigString].[ConfigString] AS [DeviceConfigString], [Connections].*,[Names].*, [DeviceDisplay].[DisplayName], [DeviceDisplay].[DisplayType], [FunctionGroups].*");
            sb.AppendLine("FROM ((((((((((((([DeviceFamily] INNER JOIN [DeviceModels] ON [DeviceFamily].[FamilyCode] = [DeviceModels].[FamilyCode])");
            sb.AppendLine("INNER JOIN [DeviceModelName] ON [DeviceModels].[DeviceModelID] = [DeviceModelName].[DeviceModelID])");
            sb.AppendLine("INNER JOIN [DeviceGroups] ON [DeviceModelName].[DeviceGroupID] = [DeviceGroups].[DeviceGroupID])");
            sb.AppendLine("INNER JOIN [DeviceDisplay] ON [DeviceGroups].[DeviceDisplayID] = [DeviceDisplay].[DeviceDisplayID])");
            sb.AppendLine("INNER JOIN [Devices] ON [DeviceGroups].[DeviceGroupID] = [Devices].[DeviceGroupID])");
            sb.AppendLine("INNER JOIN [FunctionGroups] ON [Devices].[FuncGroupID] = [FunctionGroups].[FuncGroupID])");
            sb.AppendLine("INNER JOIN [OptionBoards] ON [Devices].[OptionBoardID] = [OptionBoards].[OptionBoardID])");
            sb.AppendLine("INNER JOIN [OptionBoardVariations] ON [OptionBoards].[OptionBoardGroupID] = [OptionBoardVariations].[OptionBoardGroupID])");
            sb.AppendLine("INNER JOIN [Connections] ON [OptionBoards].[ConnectionID] = [Connections].[ConnectionID])");
            sb.AppendLine("INNER JOIN [Names] ON [Connections].[NameID] = [Names].[NameID])");
            sb.AppendLine("INNER JOIN [DeviceFirmwareGroups] ON [Devices].[VariationGroupID] = [DeviceFirmwareGroups].[VariationGroupID])");
            sb.AppendLine("INNER JOIN [DeviceFirmwares] ON [DeviceFirmwareGroups].[VariationID] = [DeviceFirmwares].[VariationID])");
            sb.AppendLine("INNER JOIN [DeviceCommsName] ON [DeviceModels].[DeviceModelID] = [DeviceCommsName].[DeviceModelID])");
            sb.AppendLine("INNER JOIN [DeviceConfigString] ON [DeviceModels].[DeviceModelID] = [DeviceConfigString].[DeviceModelID]");
            sb.AppendLine("WHERE ( ([DeviceFamily].[DeviceTypeID] = @DeviceTypeID) AND");
            // moveModel is bound with CreateParameter, not CreatePattern, so any wildcard
            // characters must already be in the string. Without them, LIKE compares the whole
            // text, apart from the engine's case rules.
            sb.AppendLine(" ([DeviceCommsName].[DeviceCommsName] LIKE @DeviceCommsName) AND");
            sb.AppendLine(" ([FunctionGroups].[DeviceMode] = [OptionBoards].[OptionBoardMode]) AND");
            sb.AppendLine(" ([Connections].[CodeID] = @ConnectionCode) AND");
            sb.AppendLine(" ([FunctionGroups].[DeviceMode] = @DeviceMode) AND");
            sb.AppendLine(" ([DeviceConfigString].[DeviceGroupID] = [Devices].[DeviceGroupID]) AND");
            sb.AppendLine(" ([DeviceConfigString].[OptionBoardID] = [Devices].[OptionBoardID]) AND");
            sb.AppendLine(" ([DeviceConfigString].[VariationGroupID] = [Devices].[VariationGroupID]) AND");
            // The comms name row must belong to the same option board as the device and to the
            // same zone as the device group. A comms name defined for another board or zone does
            // not produce a row.
            sb.AppendLine(" ([DeviceCommsName].[OptionBoardID] = [Devices].[OptionBoardID]) AND");
            sb.AppendLine(" ([DeviceCommsName].[ZoneID] = [DeviceGroups].[ZoneID]) AND");
            // fw is a plain upper bound with no CASE number test. Ordering is the same as in the
            // other overload, so the first row has the highest firmware not above fw.
            sb.AppendLine(" ([DeviceFirmwares].[FirmwareNumber] <= @DevFirmware) AND");
            sb.AppendLine(" ([OptionBoardVariations].[FirmwareNumber] <= @OptBoardFirmware))");
            sb.AppendLine("ORDER BY [DeviceFirmwares].[FirmwareNumber] DESC, [DeviceFirmwares].[CASENumber] DESC, [DeviceFirmwares].[CASEVersion] DESC,");
            sb.AppendLine(" [OptionBoardVariations].[FirmwareNumber] DESC, [DeviceModels].[TypeOption] ASC");

            // Six values are bound: device type, comms name pattern, connection code, mode, the
            // device firmware ceiling and the option board firmware ceiling.
            DbParameter[] pars = { CreateParameter("@DeviceTypeID", devType), CreateParameter("@DeviceCommsName", moveModel),
                                 CreateParameter("@ConnectionCode", connCodeId), CreateParameter("@DeviceMode", devMode),
                                 CreateParameter("@DevFirmware", fw), CreateParameter("@OptBoardFirmware", optionBoardFw) };

            DbDataReader reader = this.ExecuteQuery(this.conn, sb.ToString(), pars);
            return (reader);
        }

        /// <summary>
        /// This method is called to apply the firmware version selector on the parameter setting.
        /// </summary>
        /// <param name="firmwareNumber">The firmware number <see cref="System.Int64"/></param>
        /// <param name="caseNumber">The CASE number <see cref="System.Int64"/></param>
        /// <param name="caseVersion">The CASE version <see cref="System.Int64"/></param>
        /// <param name="devType">Device type indentifier <see cref="System.Int64"/></param>
        /// <param name="devId">Device model indentifier <see cref="System.Int64"/></param>
        /// <param name="connCodeId">Connection code <see cref="System.Int64"/></param>
        /// <param name="devMode">Mode indentifier <see cref="System.Int64"/></param>
        /// <param name="optionBoardFw">Option Board Firmware <see cref="System.Int64"/></param>
        /// <returns>Device <see cref="DbDataReader"/></returns>
        public virtual DbDataReader GetDeviceWithConnectionById(long firmwareNumber, long caseNumber, long caseVersion, long devType, long devId, long connCodeId, long devMode, long optionBoardFw)
        {
            if (this.conn == null)
                throw new System.InvalidOperationException("Connection member 'conn' cannot be null");

            // The model is fixed by DeviceModelID, so family, voltage, capacity and specifications
            // are not tested. The rest of the filter matches the eleven-argument
            // GetDeviceWithConnection.
            List<DbParameter> parameterList = new List<DbParameter>();
            parameterList.Add(CreateParameter("@DeviceTypeID", devType));
            parameterList.Add(CreateParameter("@DeviceModelID", devId));
            parameterList.Add(CreateParameter("@ConnectionCode", connCodeId));
            parameterList.Add(CreateParameter("@DeviceMode", devMode));

            StringBuilder sb = new StringBuilder();
            sb.AppendLine("SELECT DISTINCT [DeviceFamily].[DeviceTypeID], [DeviceModels].*, [DeviceGroups].*, [DeviceFirmwareGroups].[VariationGroupID], [DeviceFirmwares].[FirmwareNumber] AS [DevFirmware], [DeviceFirmwares].[CASENumber],");
            sb.AppendLine("[DeviceFirmwares].[CASEVersion], [DeviceFirmwares].[IsStandard], [OptionBoards].[OptionBoardID], [OptionBoards].[OptionBoardMode], [OptionBoards].[OptionBoardName], [OptionBoardVariations].[FirmwareNumber] AS [OptBoardFirmware],");
            sb.AppendLine("[OptionBoards].[OptionBoardGroupID], [DeviceConfigString].[ConfigString] AS [DeviceConfigString], [Connections].*,[Names].*, [DeviceDisplay].[DisplayName], [DeviceDisplay].[DisplayType], [FunctionGroups].*");
            sb.AppendLine("FROM (((((((((((([DeviceFamily]");
            sb.AppendLine("INNER JOIN [DeviceModels] ON [DeviceFamily].[FamilyCode] = [DeviceModels].[FamilyCode])");
            sb.AppendLine("INNER JOIN [DeviceModelName] ON [DeviceModels].[DeviceModelID] = [DeviceModelName].[DeviceModelID])");
            sb.AppendLine("INNER JOIN [DeviceGroups] ON [DeviceModelName].[DeviceGroupID] = [DeviceGroups].[DeviceGroupID])");
            sb.AppendLine("INNER JOIN [DeviceDisplay] ON [DeviceGroups].[DeviceDisplayID] = [DeviceDisplay].[DeviceDisplayID])");
            sb.AppendLine("INNER JOIN [Devices] ON [DeviceGroups].[DeviceGroupID] = [Devices].[DeviceGroupID])");
            sb.AppendLine("INNER JOIN [FunctionGroups] ON [Devices].[FuncGroupID] = [FunctionGroups].[FuncGroupID])");
            sb.AppendLine("INNER JOIN [OptionBoards] ON [Devices].[OptionBoardID] = [OptionBoards].[OptionBoardID])");
            sb.AppendLine("INNER JOIN [OptionBoardVariations] ON [OptionBoards].[OptionBoardGroupID] = [OptionBoardVariations].[OptionBoardGroupID])");
            sb.AppendLine("INNER JOIN [Connections] ON [OptionBoards].[ConnectionID] = [Connections].[ConnectionID])");
            sb.AppendLine("INNER JOIN [Names] ON [Connections].[NameID] = [Names].[NameID])");
            sb.AppendLine("INNER JOIN [DeviceFirmwareGroups] ON [Devices].[VariationGroupID] = [DeviceFirmwareGroups].[VariationGroupID])");
            sb.AppendLine("INNER JOIN [DeviceFirmwares] ON [DeviceFirmwareGroups].[VariationID] = [DeviceFirmwares].[VariationID])");
            sb.AppendLine("INNER JOIN [DeviceConfigString] ON [DeviceModels].[DeviceModelID] = [DeviceConfigString].[DeviceModelID]");
            sb.AppendLine("WHERE ( ([DeviceFamily].[DeviceTypeID] = @DeviceTypeID) AND");
            sb.AppendLine(" ([DeviceModels].[DeviceModelID] = @DeviceModelID) AND");
            sb.AppendLine(" ([FunctionGroups].[DeviceMode] = [OptionBoards].[OptionBoardMode]) AND");
            sb.AppendLine(" ([Connections].[CodeID] = @ConnectionCode) AND");
            sb.AppendLine(" ([FunctionGroups].[DeviceMode] = @DeviceMode) AND");
            sb.AppendLine(" ([DeviceConfigString].[DeviceGroupID] = [Devices].[DeviceGroupID]) AND");
            sb.AppendLine(" ([DeviceConfigString].[OptionBoardID] = [Devices].[OptionBoardID]) AND");
            sb.AppendLine(" ([DeviceConfigString].[VariationGroupID] = [Devices].[VariationGroupID]) AND");

            // Follows the same CASE rule: caseNumber 0 adds the firmware ceiling, and any other
            // value leaves firmware free so that CASE number and version do the limiting.
            // Convert.ToInt32 throws OverflowException outside the int range.
            if (Convert.ToInt32(caseNumber) == 0)
            {
                sb.AppendLine(" ([DeviceFirmwares].[FirmwareNumber] <= @DevFirmware) AND");
                parameterList.Add(CreateParameter("@DevFirmware", firmwareNumber));
            }

            parameterList.Add(CreateParameter("@CASENumber", caseNumber));
            parameterList.Add(CreateParameter("@CASEVersion", caseVersion));
            parameterList.Add(CreateParameter("@OptBoardFirmware", optionBoardFw));

            sb.AppendLine(" ([DeviceFirmwares].[CASENumber] <= @CASENumber) AND");
            sb.AppendLine(" ([DeviceFirmwares].[CASEVersion] <= @CASEVersion) AND");
            sb.AppendLine(" ([OptionBoardVariations].[FirmwareNumber] <= @OptBoardFirmware))");
            // Highest firmware, CASE number, CASE version and option board firmware come first,
            // then TypeOption ascending.
            sb.AppendLine("ORDER BY [DeviceFirmwares].[FirmwareNumber] DESC, [DeviceFirmwares].[CASENumber] DESC, [DeviceFirmwares].[CASEVersion] DESC,");
            sb.AppendLine("[OptionBoardVariations].[FirmwareNumber] DESC, [DeviceModels].[TypeOption] ASC");

            // Seven parameters, or eight when caseNumber is 0 and the firmware ceiling is bound.
            DbParameter[] pars = parameterList.ToArray();

            DbDataReader reader = this.ExecuteQuery(this.conn, sb.ToString(), pars);
            return (reader);
        }

        /// <summary>
        /// This method is called from model selection window, to get the compatible device without the connection.
        /// </summary>
        /// <param name="caseNumber">CASE Number of the device</param>
        /// <param name="caseVersion">CASE Version of the device</param>
        /// <param name="deviceTypeID">Device type identifier</param>
        /// <param name="seriesName">Family Code</param>
        /// <param name="voltage">Device voltage</param>
        /// <param name="motor">Device motor capacity</param>
        /// <param name="opboardname">Option board name</param>
        /// <param name="connectionCode">Connection code</param>
        /// <param name="specs">Especifications</param>
        /// <returns>DataReader query results</returns>
        public virtual DbDataReader GetDeviceWithoutConnection(long caseNumber, long caseVersion, long deviceTypeID, string seriesName,
                                                              string voltage, long motor, string opboardname, long opboardFW, string connectionCode, string specs)
        {
            if (this.conn == null)
                throw new System.InvalidOperationException("Connection member 'conn' cannot be null");

            // Six parameters are always bound. The connection code, specifications and option
            // board name are added only when their clauses are appended.
            List<DbParameter> parameterList = new List<DbParameter>();
            parameterList.Add(CreateParameter("@DeviceTypeID", deviceTypeID));
            parameterList.Add(CreateParameter("@FamilyCode", seriesName));
            parameterList.Add(CreateParameter("@Voltage", voltage));
            parameterList.Add(CreateParameter("@MotorCapacity", motor));
            parameterList.Add(CreateParameter("@CASENumber", caseNumber));
            parameterList.Add(CreateParameter("@CASEVersion", caseVersion));

            StringBuilder sb = new StringBuilder();
            sb.AppendLine("SELECT DISTINCT [DeviceFamily].[DeviceTypeID], [DeviceModels].*, [DeviceGroups].*, [DeviceFirmwareGroups].[VariationGroupID], [DeviceFirmwares].[FirmwareNumber] AS [DevFirmware], [DeviceFirmwares].[CASENumber],");
            sb.AppendLine("[DeviceFirmwares].[CASEVersion], [DeviceFirmwares].[IsStandard], [OptionBoards].[OptionBoardID], [OptionBoards].[OptionBoardMode], [OptionBoards].[OptionBoardName], [OptionBoardVariations].[FirmwareNumber] AS [OptBoardFirmware],");
            // Selects ConnectionID and the DeviceDisplay columns, not Connections columns.
            // Connections is still joined, so the optional connection code can filter.
            sb.AppendLine("[OptionBoards].[OptionBoardGroupID], [OptionBoards].[ConnectionID], [DeviceConfigString].[ConfigString] AS [DeviceConfigString], [FunctionGroups].*, [DeviceDisplay].*");
            sb.AppendLine("FROM ((((((((((([DeviceFamily]");
            sb.AppendLine("INNER JOIN [DeviceModels] ON [DeviceFamily].[FamilyCode] = [DeviceModels].[FamilyCode])");
            sb.AppendLine("INNER JOIN [DeviceModelName] ON [DeviceModels].[DeviceModelID] = [DeviceModelName].[DeviceModelID])");
            sb.AppendLine("INNER JOIN [DeviceGroups] ON [DeviceModelName].[DeviceGroupID] = [DeviceGroups].[DeviceGroupID])");
            sb.AppendLine("INNER JOIN [DeviceDisplay] ON [DeviceDisplay].[DeviceDisplayID] = [DeviceGroups].[DeviceDisplayID])");
            sb.AppendLine("INNER JOIN [Devices] ON [DeviceGroups].[DeviceGroupID] = [Devices].[DeviceGroupID])");
            sb.AppendLine("INNER JOIN [FunctionGroups] ON [Devices].[FuncGroupID] = [FunctionGroups].[FuncGroupID])");
            sb.AppendLine("INNER JOIN [OptionBoards] ON [OptionBoards].[OptionBoardID] = [Devices].[OptionBoardID])");
            sb.AppendLine("INNER JOIN [OptionBoardVariations] ON [OptionBoardVariations].[OptionBoardGroupID] = [OptionBoards].[OptionBoardGroupID])");
            sb.AppendLine("INNER JOIN [DeviceFirmwareGroups] ON [Devices].[VariationGroupID] = [DeviceFirmwareGroups].[VariationGroupID])");
            sb.AppendLine("INNER JOIN [DeviceFirmwares] ON [DeviceFirmwareGroups].[VariationID] = [DeviceFirmwares].[VariationID])");
            sb.AppendLine("INNER JOIN [DeviceConfigString] ON [DeviceModels].[DeviceModelID] = [DeviceConfigString].[DeviceModelID])");
            // The inner join on Connections drops option boards without a Connections row, even
            // when no connection code is given.
            sb.AppendLine("INNER JOIN [Connections] ON [OptionBoards].[ConnectionID] = [Connections].[ConnectionID]");
            sb.AppendLine("WHERE ( ([DeviceFamily].[DeviceTypeID] = @DeviceTypeID) AND");
            sb.AppendLine(" ([DeviceFamily].[FamilyCode] = @FamilyCode) AND");
            sb.AppendLine(" ([FunctionGroups].[DeviceMode] = [OptionBoards].[OptionBoardMode]) AND");
            sb.AppendLine(" ([DeviceModels].[Voltage] = @Voltage) AND");
            sb.AppendLine(" ([DeviceModels].[MotorCapacity] = @MotorCapacity) AND");
            sb.AppendLine(" ([DeviceFirmwares].[CASENumber] <= @CASENumber) AND");
            sb.AppendLine(" ([DeviceFirmwares].[CASEVersion] <= @CASEVersion) AND");

            // A null or empty connectionCode drops the connection test. A given value is compared
            // with Connections.Code, the text code, not CodeID.
            if (!String.IsNullOrEmpty(connectionCode))
            {
                sb.AppendLine(" ([Connections].[Code] = @Code) AND");
                parameterList.Add(CreateParameter("@Code", connectionCode));
            }

            // A null or empty specs means any specification; a given value must match exactly.
            if (!String.IsNullOrEmpty(specs))
            {
                sb.AppendLine(" ([DeviceModels].[Specifications] = @Specs) AND");
                parameterList.Add(CreateParameter("@Specs", specs));
            }

            // Unlike specs and connectionCode, an empty opboardname is not a wildcard. It matches
            // only option boards whose OptionBoardName is NULL.
            if (String.IsNullOrEmpty(opboardname))
            {
                sb.AppendLine(" ([OptionBoards].[OptionBoardName] IS NULL) AND");
            }
            else
            {
                sb.AppendLine(" ([OptionBoards].[OptionBoardName] = @OptionBoardName) AND");
                parameterList.Add(CreateParameter("@OptionBoardName", opboardname));
            }

            // The option board firmware bound is always applied. Its parameter @OptBoardFw is
            // added only after the text is complete.
            sb.AppendLine(" ([OptionBoardVariations].[FirmwareNumber] <= @OptBoardFw) AND");
            sb.AppendLine(" ([DeviceConfigString].[DeviceGroupID] = [Devices].[DeviceGroupID]) AND");
            sb.AppendLine(" ([DeviceConfigString].[OptionBoardID] = [Devices].[OptionBoardID]) AND");
            sb.AppendLine(" ([DeviceConfigString].[VariationGroupID] = [Devices].[VariationGroupID]))");
            // The sort keys differ from the with-connection overloads: CASE number and version are
            // not sorted, only device firmware, option board firmware and TypeOption.
            sb.AppendLine("ORDER BY [DeviceFirmwares].[FirmwareNumber] DESC, [OptionBoardVariations].[FirmwareNumber] DESC, [TypeOption] ASC");

            parameterList.Add(CreateParameter("@OptBoardFw", opboardFW));

            // Seven to ten parameters: six fixed, @OptBoardFw always, and up to three optional
            // ones.
            DbParameter[] pars = parameterList.ToArray();

            DbDataReader reader = this.ExecuteQuery(this.conn, sb.ToString(), pars);
            return (reader);
        }

        /// <summary>
        /// This query is called from device identifier window. 
        /// </summary>
        /// <returns>DataReader</returns>
        public DbDataReader GetApplications()
        {
            if (this.conn == null)
                throw new System.InvalidOperationException("Connection member 'conn' cannot be null");

            // Returns only the ID and Code of every application, in no set order.
            DbDataReader reader = this.ExecuteQuery(this.conn, "SELECT [ID], [Code] FROM [Applications]");
            return (reader);
        }

        /// <summary>
        /// This querie returns the connections available for a model name and a variation group.
        /// </summary>
        /// <param name="modelCode">Model name of the device.</param>
        /// <param name="varGroupId">Identifier of the variation group.</param>
        /// <returns>DataReader</returns>
        public virtual DbDataReader GetConnections(string modelCode, int varGroupId)
        {
            if (this.conn == null)
                throw new System.InvalidOperationException("Connection member 'conn' cannot be null");

            StringBuilder sb = new StringBuilder();
            // DISTINCT collapses the repeats from the joins, so each combination of connection,
            // option board, model and comms name appears once.
            sb.AppendLine("SELECT DISTINCT [Connections].[Code], [Connections].[NameID], [Connections].[ConfigString], [Connections].[CodeID],");
            sb.AppendLine("[Connections].[AddressType], [OptionBoards].[OptionBoardName], [DeviceFamily].[DeviceTypeID], [DeviceModels].[DeviceModelID],");
            sb.AppendLine("[DeviceGroups].[ZoneMask], [DeviceGroups].[ApplicationMask], [OptionBoards].[OptionBoardID], [OptionBoards].[OptionBoardGroupID], [Devices].[FuncGroupID],");
            sb.AppendLine("[DeviceCommsName].[DeviceCommsName], [DeviceCommsName].[DeviceCommsProperties]");
            sb.AppendLine("FROM (((((([DeviceModelName] INNER JOIN [DeviceModels] ON [DeviceModelName].[DeviceModelID] = [DeviceModels].[DeviceModelID]) ");
            sb.AppendLine("INNER JOIN [DeviceFamily] ON [DeviceModels].[FamilyCode] = [DeviceFamily].[FamilyCode])");
            sb.AppendLine("INNER JOIN [DeviceGroups] ON [DeviceModelName].[DeviceGroupID] = [DeviceGroups].[DeviceGroupID])");
            sb.AppendLine("INNER JOIN [Devices] ON [Devices].[DeviceGroupID] = [DeviceGroups].[DeviceGroupID])");
            sb.AppendLine("INNER JOIN [OptionBoards] ON [Devices].[OptionBoardID] = [OptionBoards].[OptionBoardID])");
            sb.AppendLine("INNER JOIN [DeviceCommsName] ON [DeviceCommsName].[DeviceModelID] = [DeviceModels].[DeviceModelID])");
            sb.AppendLine("INNER JOIN [Connections] ON [Connections].[ConnectionID] = [OptionBoards].[ConnectionID]");
            // The comms name must belong to the same option board as the joined device, so a
            // model's comms names for other boards are excluded.
            sb.AppendLine("WHERE ([OptionBoards].[OptionBoardID] = [DeviceCommsName].[OptionBoardID]) AND");
            // modelCode is compared exactly with DeviceModelName.ModelName, and varGroupId exactly
            // with Devices.VariationGroupID.
            sb.AppendLine(" ([DeviceModelName].[ModelName] = @ModelName) AND");
            sb.AppendLine(" ([Devices].[VariationGroupID] = @VariationGroupID)");

            DbParameter[] pars = { CreateParameter("@ModelName", modelCode), CreateParameter("@VariationGroupID", varGroupId) };

            DbDataReader reader = this.ExecuteQuery(this.conn, sb.ToString(), pars);
            return (reader);
        }

        /// <summary>
        /// This querie returns the models of a device type and configuration name.
        /// </summary>
        /// <param name="devType">Device type identifier.</param>
        /// <param name="famCode">Configuration name of the series.</param>
        /// <returns>DataReader</returns>
        public virtual DbDataReader GetModels(int devType, string famCode)
        {
            if (this.conn == null)
                throw new System.InvalidOperationException("Connection member 'conn' cannot be null");

            StringBuilder sb = new StringBuilder();
            // Returns one row per model name and comms name, with the model columns, masks, zone
            // and connection CodeID. DISTINCT removes the repeats from the joins.
            sb.AppendLine("SELECT DISTINCT [DeviceModelName].[ModelName], [DeviceCommsName].[DeviceCommsName], [DeviceFamily].[DeviceTypeID], ");
            sb.AppendLine("[DeviceModels].*, [DeviceGroups].[ZoneMask], [DeviceGroups].[ApplicationMask], [Connections].[CodeID], [DeviceGroups].[ZoneID]");
            sb.AppendLine("FROM ((((((([DeviceFamily]");
            sb.AppendLine("INNER JOIN [DeviceModels] ON [DeviceFamily].[FamilyCode] = [DeviceModels].[FamilyCode])");
            sb.AppendLine("INNER JOIN [DeviceModelName] ON [DeviceModels].[DeviceModelID] = [DeviceModelName].[DeviceModelID])");
            sb.AppendLine("INNER JOIN [DeviceGroups] ON [DeviceModelName].[DeviceGroupID] = [DeviceGroups].[DeviceGroupID])");
            sb.AppendLine("INNER JOIN [DeviceDisplay] ON [DeviceGroups].[DeviceDisplayID] = [DeviceDisplay].[DeviceDisplayID])");
            sb.AppendLine("INNER JOIN [Devices] ON [DeviceGroups].[DeviceGroupID] = [Devices].[DeviceGroupID])");
            sb.AppendLine("INNER JOIN [OptionBoards] ON [Devices].[OptionBoardID] = [OptionBoards].[OptionBoardID])");
            sb.AppendLine("INNER JOIN [Connections] ON [OptionBoards].[ConnectionID] = [Connections].[ConnectionID])");
            sb.AppendLine("INNER JOIN [DeviceCommsName] ON [DeviceCommsName].[DeviceModelID] = [DeviceModels].[DeviceModelID]");
            sb.AppendLine("WHERE ( ([DeviceFamily].[DeviceTypeID] = @DeviceTypeID) AND");
            // famCode is compared with DeviceDisplay.ConfigName, not with a family code column.
            sb.AppendLine(" ([DeviceDisplay].[ConfigName] = @ConfigName) AND");
            sb.AppendLine(" ([DeviceCommsName].[OptionBoardID] = [Devices].[OptionBoardID]) )");
            sb.AppendLine("ORDER BY [DeviceModelName].[ModelName]");

            // devType is an int here, bound under the same @DeviceTypeID name used by the long
            // overloads.
            DbParameter[] pars = { CreateParameter("@DeviceTypeID", devType), CreateParameter("@ConfigName", famCode) };

            DbDataReader reader = this.ExecuteQuery(this.conn, sb.ToString(), pars);
            return (reader);
        }

        /// <summary>
        /// This querie returns the models whose model name or communications name match the pattern.
        /// </summary>
        /// <param name="modelName">Pattern of the model name.</param>
        /// <returns>DataReader</returns>
        public virtual DbDataReader GetModels(string modelName)
        {
            if (this.conn == null)
                throw new System.InvalidOperationException("Connection member 'conn' cannot be null");

            StringBuilder sb = new StringBuilder();
            // Returns device type, family series, model, masks, display and connection for every
            // model whose model name or comms name matches the pattern.
            sb.AppendLine("SELECT DISTINCT [DeviceTypes].*, [DeviceFamily].[FamilySeries], [DeviceModels].*, [DeviceGroups].[ZoneID], [DeviceGroups].[ZoneMask],");
            sb.AppendLine("[DeviceModelName].[ModelName], [DeviceCommsName].[DeviceCommsName], [DeviceGroups].[ApplicationMask], [DeviceDisplay].*, [Connections].[CodeID]");
            sb.AppendLine("FROM ((((((((( [DeviceTypes] INNER JOIN [DeviceFamily] ON [DeviceTypes].[DeviceTypeID] = [DeviceFamily].[DeviceTypeID])");
            sb.AppendLine("INNER JOIN [DeviceModels] ON [DeviceFamily].[FamilyCode] = [DeviceModels].[FamilyCode])");
            sb.AppendLine("INNER JOIN [DeviceModelName] ON [DeviceModels].[DeviceModelID] = [DeviceModelName].[DeviceModelID])");
            sb.AppendLine("INNER JOIN [DeviceGroups] ON [DeviceModelName].[DeviceGroupID] = [DeviceGroups].[DeviceGroupID])");
            sb.AppendLine("INNER JOIN [DeviceDisplay] ON [DeviceGroups].[DeviceDisplayID] = [DeviceDisplay].[DeviceDisplayID])");
            sb.AppendLine("INNER JOIN [DeviceCommsName] ON [DeviceCommsName].[DeviceModelID] = [DeviceModels].[DeviceModelID])");
            sb.AppendLine("INNER JOIN [OptionBoards] ON [OptionBoards].[OptionBoardID] = [DeviceCommsName].[OptionBoardID])");
            sb.AppendLine("INNER JOIN [Devices] ON [Devices].[OptionBoardID] = [OptionBoards].[OptionBoardID])");
            sb.AppendLine("INNER JOIN [Connections] ON [Connections].[ConnectionID] = [OptionBoards].[ConnectionID])");
            // Both OR branches use the same @ModelPattern parameter, so the pattern built by
            // CreatePattern applies to the model name and to the comms name alike.
            sb.AppendLine("WHERE (([DeviceModelName].[ModelName] LIKE @ModelPattern ) OR");
            sb.AppendLine(" ([DeviceCommsName].[DeviceCommsName] LIKE @ModelPattern )) AND");
            // The comms name and the device group must share a ZoneID, and the Devices row must
            // belong to that group, so only combinations valid for one zone remain.
            sb.AppendLine(" [DeviceCommsName].[ZoneID] = [DeviceGroups].[ZoneID] AND");
            sb.AppendLine(" [Devices].[DeviceGroupID] = [DeviceGroups].[DeviceGroupID]");

            // The single pattern parameter comes from the derived CreatePattern, so how modelName
            // is wrapped for LIKE depends on the provider.
            DbParameter[] pars = { CreatePattern("@ModelPattern", modelName) };

            DbDataReader reader = this.ExecuteQuery(this.conn, sb.ToString(), pars);
            return (reader);
        }

        /// <summary>
        /// This querie returns the models that use an option board matching the pattern.
        /// </summary>
        /// <param name="optionBoardName">Pattern of the option board name.</param>
        /// <returns>DataReader</returns>
        public virtual DbDataReader GetModelsFromOptionBoardName(string optionBoardName)
        {
            if (this.conn == null)
                throw new System.InvalidOperationException("Connection member 'conn' cannot be null");

            StringBuilder sb = new StringBuilder();
            // Uses the same column list as GetModels(string), but selects through the option board
            // instead of the model name.
            sb.AppendLine("SELECT DISTINCT [DeviceTypes].*, [DeviceFamily].[FamilySeries], [DeviceModels].*, [DeviceGroups].[ZoneID], [DeviceGroups].[ZoneMask],");
            sb.AppendLine("[DeviceModelName].[ModelName], [DeviceCommsName].[DeviceCommsName], [DeviceGroups].[ApplicationMask], [DeviceDisplay].*, [Connections].[CodeID]");
            sb.AppendLine("FROM (((((((( [DeviceTypes] INNER JOIN [DeviceFamily] ON [DeviceTypes].[DeviceTypeID] = [DeviceFamily].[DeviceTypeID])");
            sb.AppendLine("INNER JOIN [DeviceModels] ON [DeviceFamily].[FamilyCode] = [DeviceModels].[FamilyCode])");
            sb.AppendLine("INNER JOIN [DeviceModelName] ON [DeviceModels].[DeviceModelID] = [DeviceModelName].[DeviceModelID])");
            sb.AppendLine("INNER JOIN [DeviceGroups] ON [DeviceModelName].[DeviceGroupID] = [DeviceGroups].[DeviceGroupID])");
            sb.AppendLine("INNER JOIN [DeviceDisplay] ON [DeviceGroups].[DeviceDisplayID] = [DeviceDisplay].[DeviceDisplayID])");
            sb.AppendLine("INNER JOIN [Devices] ON [Devices].[DeviceGroupID] = [DeviceGroups].[DeviceGroupID])");
            sb.AppendLine("INNER JOIN [OptionBoards] ON [OptionBoards].[OptionBoardID] = [Devices].[OptionBoardID])");
            sb.AppendLine("INNER JOIN [Connections] ON [Connections].[ConnectionID] = [OptionBoards].[ConnectionID])");
            sb.AppendLine("INNER JOIN [DeviceCommsName] ON [DeviceCommsName].[DeviceModelID] = [DeviceModels].[DeviceModelID]");
            // Only OptionBoardName is matched against the pattern. The comms name must also belong
            // to that option board and to the group's zone.
            sb.AppendLine("WHERE ([OptionBoards].[OptionBoardName] LIKE @OptionBoard) AND");
            sb.AppendLine(" [DeviceCommsName].[ZoneID] = [DeviceGroups].[ZoneID] AND");
            sb.AppendLine(" [DeviceCommsName].[OptionBoardID] = [OptionBoards].[OptionBoardID]");

            // CreatePattern turns optionBoardName into the provider's pattern parameter for LIKE.
            DbParameter[] pars = { CreatePattern("@OptionBoard", optionBoardName) };

            DbDataReader reader = this.ExecuteQuery(this.conn, sb.ToString(), pars);
            return (reader);
        }
        #endregion

        #region table "Errors" and "ErrorsDescriptions"
        /// <summary>
        /// This querie is called to get the description for a communications error code.
        /// </summary>
        /// <param name="errorCode">Identifier of the communications error code.</param>
        /// <param name="language">Field of the name in database for the desired language.</param>
        /// <returns>DataReader generated as a result of execution.</returns>
        public virtual DbDataReader GetCommsErr(string errorCode, string language)
        {
            if (this.conn == null)
                throw new System.InvalidOperationException("Connection member 'conn' cannot be null");

            // language selects the description column of ErrorsDescriptions.
            string stmt = string.Format("SELECT [Errors].*, [ErrorsDescriptions].[{0}] FROM [Errors] INNER JOIN [ErrorsDescriptions] ", language);
            stmt += "ON [Errors].[DescriptionID] = [ErrorsDescriptions].[DescriptionID] WHERE [Errors].[ErrorCodeID] = @ErrorCodeID";

            // errorCode is bound as a string and compared with Errors.ErrorCodeID.
            DbDataReader reader = this.ExecuteQuery(this.conn, stmt, new DbParameter[] { this.CreateParameter("@ErrorCodeID", errorCode) });
            return (reader);
        }
        #endregion

        #region table "Graphs"
        /// <summary>
        /// This querie is called to the graphical monitor window.
        /// </summary>
        /// <param name="graphGroup">Identifier of graph.</param>
        /// <returns>Data reader generated as a result of execution.</returns>
        public virtual DbDataReader GetGraphs(long graphGroup, string selLangField)
        {
            if (this.conn == null)
                throw new System.InvalidOperationException("Connection member 'conn' cannot be null");

            StringBuilder sb = new StringBuilder();
            // Each graph row carries its group's VariationContext, its name in the selected
            // language and its diagram's DiagramRule.
            sb.AppendFormat("SELECT [GraphGroups].[VariationContext], [Graphs].*, [Names].[{0}], [Diagrams].[DiagramRule] ", selLangField);
            sb.AppendLine("FROM ((([GraphGroups] INNER JOIN [Graphs] ON [GraphGroups].[GraphID] = [Graphs].[GraphID])");
            sb.AppendLine("INNER JOIN [Diagrams] ON [Graphs].[DiagramID] = [Diagrams].[DiagramID])");
            sb.AppendLine("INNER JOIN [Names] ON [Graphs].[NameID] = [Names].[NameID])");
            // Unlike GetStatus, this ORDER BY brackets the column and qualifies it with Names.
            sb.AppendFormat("WHERE ([GraphGroups].[GraphGroupID] = @GraphGroupID ) ORDER BY [Names].[{0}]", selLangField);

            DbParameter[] pars = { this.CreateParameter("@GraphGroupID", graphGroup) };

            DbDataReader reader = this.ExecuteQuery(this.conn, sb.ToString(), pars);
            return (reader);
        }

        #endregion

        #region Table "Zones"
        /// <summary>
        /// This querie is called to the menu "Configuration"-"Setting" in the monitor applications. Returns a determined zone.
        /// </summary>
        /// <param name="zoneIdentifier">Identifier of the zone.</param>
        /// <returns>DataReader</returns>
        public virtual DbDataReader GetZone(int zoneIdentifier)
        {
            if (this.conn == null)
                throw new System.InvalidOperationException("Connection member 'conn' cannot be null");

            StringBuilder sb = new StringBuilder();
            // Joins Names so each zone carries all language columns of its name, along with
            // Zones.Name.
            sb.AppendLine("SELECT [Zones].[ZoneID], [Zones].[Name], [Names].*");
            sb.AppendLine("FROM [Zones] INNER JOIN [Names] ON [Zones].[NameID] = [Names].[NameID] ");
            sb.AppendLine("WHERE [Zones].[Hidden] = @Hidden AND [Zones].[ZoneID] = @ZoneID ");
            sb.AppendLine("ORDER BY [Zones].[ZoneID]");

            // Hidden is bound as false, so a hidden zone yields no row even with a matching
            // ZoneID.
            DbParameter[] pars = { this.CreateParameter("@Hidden", false), this.CreateParameter("@ZoneID", zoneIdentifier) };

            DbDataReader reader = this.ExecuteQuery(this.conn, sb.ToString(), pars);
            return (reader);
        }

        /// <summary>
        /// This querie is called to the menu "Configuration"-"Setting" in the monitor applications. Returns all relations devices-zones.
        /// </summary>
        /// <returns>DataReader</returns>
        public virtual DbDataReader GetZones()
        {
            if (this.conn == null)
                throw new System.InvalidOperationException("Connection member 'conn' cannot be null");

            StringBuilder sb = new StringBuilder();
            sb.AppendLine("SELECT [Zones].[ZoneID], [Zones].[Name], [Names].*");
            sb.AppendLine("FROM [Zones] INNER JOIN [Names] ON [Zones].[NameID] = [Names].[NameID] ");
            // Returns all non-hidden zones, ordered by ZoneID, each with its Names row.
            sb.AppendLine("WHERE [Zones].[Hidden] = @Hidden  ORDER BY [Zones].[ZoneID]");

            DbParameter[] pars = { this.CreateParameter("@Hidden", false) };

            DbDataReader reader = this.ExecuteQuery(this.conn, sb.ToString(), pars);
            return (reader);
        }

        /// <summary>
        /// This querie is called to enable logical applications. Returns a zone mask of a device selected.
        /// </summary>
        /// <param name="devModelId">Identifier of device in model selector, chosed by user.</param>
        /// <param name="optBoardID">Identifier of a device option board.</param>
        /// <returns>DataReader</returns>
        public DbDataReader GetZones(int devModelId, int optBoardID)
        {
            if (this.conn == null)
                throw new System.InvalidOperationException("Connection member 'conn' cannot be null");

            // Returns the zone, zone mask, application mask and model id of the device groups that
            // link one model to one option board.
            string sql = "SELECT [DeviceGroups].[ZoneID], [DeviceGroups].[ZoneMask], [DeviceGroups].[ApplicationMask], [DeviceModels].[DeviceModelID] " +
                         "FROM ((([DeviceFamily] INNER JOIN [DeviceModels] ON [DeviceFamily].[FamilyCode] = [DeviceModels].[FamilyCode])" +
                         "INNER JOIN [DeviceModelName] ON [DeviceModels].[DeviceModelID] = [DeviceModelName].[DeviceModelID])" +
                         "INNER JOIN [DeviceGroups] ON [DeviceModelName].[DeviceGroupID] = [DeviceGroups].[DeviceGroupID])" +
                         "INNER JOIN [Devices] ON [DeviceGroups].[DeviceGroupID] = [Devices].[DeviceGroupID] " +
                         "WHERE ([DeviceModels].[DeviceModelID] = @DeviceModelID AND [Devices].[OptionBoardID] = @OptionBoardID)";

            // Both ids are ints, bound as @DeviceModelID and @OptionBoardID.
            DbParameter[] pars = { CreateParameter("@DeviceModelID", devModelId), CreateParameter("@OptionBoardID", optBoardID) };

            DbDataReader reader = this.ExecuteQuery(this.conn, sql, pars);
            return (reader);
        }

        #endregion

        #region table "DeviceMotorCapacities"
        /// <summary>
        /// This querie is called to the motor capacity list boxes in the wizards. Returns motor capacity code and description depending
        /// on the device family code.
        /// </summary>
        /// <param name="famCode">Identifier of the device class (family code).</param>
        /// <returns>DataReader</returns>
        public virtual DbDataReader GetMotorCapacities(string famCode)
        {
            if (this.conn == null)
                throw new System.InvalidOperationException("Connection member 'conn' cannot be null");

            // Renames MotorCapacity to Caption and Comment to Description and keeps Code, so
            // readers see Code, Caption and Description columns. The only filter is the family
            // code.
            string sql = "SELECT [Code], [MotorCapacity] AS [Caption], [Comment] AS [Description], [DisplayType], [FamilyCode], [RelatedVoltage], [Hidden] " +
                         "FROM [DeviceMotorCapacities] WHERE ([DeviceMotorCapacities].[FamilyCode] = @FamCode)";

            DbParameter[] pars = { this.CreateParameter("@FamCode", famCode) };

            DbDataReader reader = this.ExecuteQuery(this.conn, sql, pars);
            return (reader);
        }

        /// <summary>
        /// Looks up a capacity of one family and display type by its MotorCapacity value. Both
        /// voltage-specific rows and voltage-independent rows are accepted.
        /// </summary>
        public virtual DbDataReader GetMotorCapacityFromVoltageAndCapacity(string seriesName, long displayType, int capacity, string voltage)
        {
            if (this.conn == null)
                throw new System.InvalidOperationException("Connection member 'conn' cannot be null");

            StringBuilder sb = new StringBuilder();
            // Here MotorCapacity is aliased as Code and Code as Caption, the reverse of
            // GetMotorCapacities(famCode). Code that reads Code gets the capacity value from this
            // method.
            sb.AppendLine("SELECT [MotorCapacity] AS [Code], [Code] AS [Caption], [Comment] AS [Description],");
            sb.AppendLine("[DisplayType], [FamilyCode] FROM [DeviceMotorCapacities] ");
            sb.AppendLine("WHERE (([DeviceMotorCapacities].[FamilyCode] = @FamilyCode) AND ");
            sb.AppendLine("([DeviceMotorCapacities].[DisplayType] = @DisplayType) AND ");
            sb.AppendLine("([DeviceMotorCapacities].[MotorCapacity] = @MotorCapacity) AND ");
            // A NULL RelatedVoltage marks a row valid for any voltage. A row with a RelatedVoltage
            // set must equal voltage.
            sb.AppendLine("(([DeviceMotorCapacities].[RelatedVoltage] IS NULL) OR ");
            sb.AppendLine("([DeviceMotorCapacities].[RelatedVoltage] = @Voltage)) ) ");
            // RelatedVoltage DESC puts a row tied to the voltage ahead of a NULL row in engines
            // that sort NULL lowest. When both exist, the first row is the voltage-specific one.
            sb.AppendLine("ORDER BY [DeviceMotorCapacities].[RelatedVoltage] DESC");

            // All four values are bound. capacity is an int, while displayType is a long.
            DbParameter[] pars = { this.CreateParameter("@FamilyCode", seriesName), this.CreateParameter("@DisplayType", displayType), this.CreateParameter("@MotorCapacity", capacity), this.CreateParameter("@Voltage", voltage) };

            DbDataReader reader = this.ExecuteQuery(this.conn, sb.ToString(), pars);
            return (reader);
        }

        /// <summary>
        /// Gets Motor Capacity list from Family and Voltage
        /// </summary>
        /// <param name="family">Family Code</param>
        /// <param name="series">Series code actually DeviceFamily.FamilyCode = DeviceMotorCapacities.FamilyCode</param>
        /// <param name="voltage">DeviceVoltages voltage</param>
        /// <param name="devType">Device type</param>
        /// <param name="displayType">Display Type</param>
        /// <returns></returns>
        public DbDataReader GetMotorCapacityFromFamilyAndVoltage(string family, string series, string voltage, int devType, int displayType)
        {
            if (this.conn == null)
                throw new System.InvalidOperationException("Connection member 'conn' cannot be null");

            StringBuilder sb = new StringBuilder();
            // Returns each visible capacity used by a model of the given configuration, family,
            // display type and voltage. DISTINCT collapses the rows of models that share a
            // capacity.
            sb.AppendLine("SELECT DISTINCT [DeviceMotorCapacities].[Code], [DeviceMotorCapacities].[MotorCapacity] AS [Caption], [Comment] AS [Description], [DeviceMotorCapacities].[DisplayType],");
            sb.AppendLine("[DeviceMotorCapacities].[FamilyCode], [DeviceMotorCapacities].[RelatedVoltage], [DeviceMotorCapacities].[Hidden] FROM (((( [DeviceFamily]");
            sb.AppendLine("INNER JOIN [DeviceModels] ON [DeviceFamily].[FamilyCode] = [DeviceModels].[FamilyCode])");
            // Capacities are joined by MotorCapacity value only, so it is the FamilyCode test in
            // the WHERE that keeps the capacity rows of this family.
            sb.AppendLine("INNER JOIN [DeviceMotorCapacities] ON [DeviceModels].[MotorCapacity] = [DeviceMotorCapacities].[MotorCapacity])");
            sb.AppendLine("INNER JOIN [DeviceModelName] ON [DeviceModels].[DeviceModelID] = [DeviceModelName].[DeviceModelID])");
            sb.AppendLine("INNER JOIN [DeviceGroups] ON [DeviceModelName].[DeviceGroupID] = [DeviceGroups].[DeviceGroupID])");
            sb.AppendLine("INNER JOIN [DeviceDisplay] ON [DeviceGroups].[DeviceDisplayID] = [DeviceDisplay].[DeviceDisplayID]");
            sb.AppendLine("WHERE ( ([DeviceFamily].[DeviceTypeID] = @DeviceTypeID) AND");
            sb.AppendLine(" ([DeviceMotorCapacities].[FamilyCode] = @FamilyCode) AND");
            sb.AppendLine(" ([DeviceMotorCapacities].[DisplayType] = @DisplayType) AND");
            sb.AppendLine(" ([DeviceMotorCapacities].[Hidden] = @Hidden) AND");
            // family is compared with DeviceDisplay.ConfigName, while series is compared with
            // DeviceMotorCapacities.FamilyCode.
            sb.AppendLine(" ([DeviceDisplay].[ConfigName] = @ConfigName) AND");
            sb.AppendLine(" ([DeviceModels].[Voltage] = @Voltage) )");

            // Hidden is bound as false, so hidden capacities are left out.
            DbParameter[] pars = { this.CreateParameter("@DeviceTypeID", devType), this.CreateParameter("@FamilyCode", series), this.CreateParameter("@DisplayType", displayType), this.CreateParameter("@Hidden", false), this.CreateParameter("@ConfigName", family), this.CreateParameter("@Voltage", voltage) };

            DbDataReader reader = this.ExecuteQuery(this.conn, sb.ToString(), pars);
            return (reader);
        }

        /// <summary>
        /// Looks up a capacity by its Code instead of its value. The other filters and the voltage
        /// fallback ordering match GetMotorCapacityFromVoltageAndCapacity.
        /// </summary>
        public virtual DbDataReader GetMotorCapacityFromCode(string seriesName, long displayType, string code, string voltage)
        {
            if (this.conn == null)
                throw new System.InvalidOperationException("Connection member 'conn' cannot be null");

            StringBuilder sb = new StringBuilder();
            sb.AppendLine("SELECT * FROM [DeviceMotorCapacities] ");
            sb.AppendLine("WHERE (([DeviceMotorCapacities].[FamilyCode] = @FamilyCode) AND ");
            sb.AppendLine("([DeviceMotorCapacities].[DisplayType] = @DisplayType) AND ");
            // code is compared with the Code column. A RelatedVoltage that is NULL or equal to
            // voltage passes, and the voltage-specific row is sorted first.
            sb.AppendLine("([DeviceMotorCapacities].[Code] = @Code) AND ");
            sb.AppendLine("(([DeviceMotorCapacities].[RelatedVoltage] IS NULL) OR ");
            sb.AppendLine("([DeviceMotorCapacities].[RelatedVoltage] = @Voltage)) ) ");
            sb.AppendLine("ORDER BY [DeviceMotorCapacities].[RelatedVoltage] DESC");

            DbParameter[] pars = { this.CreateParameter("@FamilyCode", seriesName),
                                 this.CreateParameter("@DisplayType", displayType),
                                 this.CreateParameter("@Code", code),
                                 this.CreateParameter("@Voltage", voltage) };

            DbDataReader reader = this.ExecuteQuery(this.conn, sb.ToString(), pars);
            return (reader);
        }

        /// <summary>
        /// Gets the visible motor capacity of a series, display type and voltage.
        /// </summary>
        /// <param name="seriesName">Family Code</param>
        /// <param name="displayType">Display Type</param>
        /// <param name="motor">Motor capacity</param>
        /// <param name="voltage">Related voltage</param>
        /// <returns>DataReader</returns>
        public DbDataReader GetMotorCapacityStr(string seriesName, long displayType, long motor, string voltage)
        {
            if (this.conn == null)
                throw new System.InvalidOperationException("Connection member 'conn' cannot be null");

            // Works like GetMotorCapacityFromVoltageAndCapacity, but returns all columns and
            // leaves out hidden capacities.
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("SELECT * FROM [DeviceMotorCapacities] ");
            sb.AppendLine("WHERE (([DeviceMotorCapacities].[FamilyCode] = @FamilyCode) AND ");
            sb.AppendLine("([DeviceMotorCapacities].[DisplayType] = @DisplayType) AND ");
            sb.AppendLine("([DeviceMotorCapacities].[MotorCapacity] = @MotorCapacity) AND ");
            // Hidden is bound as false. RelatedVoltage must be NULL or equal to voltage, sorted so
            // that a voltage-specific row comes first.
            sb.AppendLine("([DeviceMotorCapacities].[Hidden] = @Hidden ) AND ");
            sb.AppendLine("(([DeviceMotorCapacities].[RelatedVoltage] IS NULL) OR ");
            sb.AppendLine("([DeviceMotorCapacities].[RelatedVoltage] = @Voltage)) ) ");
            sb.AppendLine("ORDER BY [DeviceMotorCapacities].[RelatedVoltage] DESC");

            DbParameter[] pars = { this.CreateParameter("@FamilyCode", seriesName),
                                 this.CreateParameter("@DisplayType", displayType),
                                 this.CreateParameter("@MotorCapacity", motor),
                                 this.CreateParameter("@Hidden", false),
                                 this.CreateParameter("@Voltage", voltage) };

            DbDataReader reader = this.ExecuteQuery(this.conn, sb.ToString(), pars);
            return (reader);
        }

        #endregion

        #region Table "DeviceFirmwares"

        /// <summary>
        /// This method is called from upgrade device selection, to get the firmware numbers availables with the 
        /// selected connection type of the device
        /// </summary>
        /// <param name="optboard">Name of the option board </param>
        /// <param name="spec">Especifications</param>
        /// <param name="specialSpec">Special de especifications</param>
        /// <param name="typeOption">Text of the type option</param>
        /// <param name="standardOnly">Indicate if the device is standard</param>
        /// <returns>Collection of the firmwares number</returns>
        public virtual DbDataReader GetFirmwareVariations(string optboard, string spec, string specialSpec,
                                                        string typeOption, bool standardOnly, string displayName, string voltage, string dbmaxmotor)
        {
            if (this.conn == null)
                throw new System.InvalidOperationException("Connection member 'conn' cannot be null");

            // Get list of firmware numbers availables with the selected connection type
            List<DbParameter> parameterList = new List<DbParameter>();
            // Display name, voltage and capacity are always bound. The other filters add their
            // parameters only when given.
            parameterList.Add(CreateParameter("@DisplayName", displayName));
            parameterList.Add(CreateParameter("@Voltage", voltage));
            // dbmaxmotor is parsed with Convert.ToInt32 before binding. A null string becomes 0,
            // and non-numeric text throws FormatException before any query runs.
            parameterList.Add(CreateParameter("@MotorCapacity", Convert.ToInt32(dbmaxmotor)));

            // The DISTINCT list includes all DeviceFirmwares columns, so rows differ per firmware
            // variation as well as per device group and function group.
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("SELECT DISTINCT [DeviceGroups].*, [FunctionGroups].*, [DeviceFirmwareGroups].[VariationGroupID], [DeviceFirmwares].*");
            sb.AppendLine("FROM ((((((([DeviceModels] ");
            sb.AppendLine("INNER JOIN [DeviceModelName] ON [DeviceModels].[DeviceModelID] = [DeviceModelName].[DeviceModelID])");
            sb.AppendLine("INNER JOIN [DeviceGroups] ON [DeviceModelName].[DeviceGroupID] = [DeviceGroups].[DeviceGroupID])");
            sb.AppendLine("INNER JOIN [DeviceDisplay] ON [DeviceDisplay].[DeviceDisplayID] = [DeviceGroups].[DeviceDisplayID])");
            sb.AppendLine("INNER JOIN [Devices] ON [Devices].[DeviceGroupID] = [DeviceGroups].[DeviceGroupID])");
            sb.AppendLine("INNER JOIN [OptionBoards] ON [OptionBoards].[OptionBoardID] = [Devices].[OptionBoardID])");
            sb.AppendLine("INNER JOIN [DeviceFirmwareGroups] ON [DeviceFirmwareGroups].[VariationGroupID] = [Devices].[VariationGroupID])");
            sb.AppendLine("INNER JOIN [DeviceFirmwares] ON [DeviceFirmwareGroups].[VariationID] = [DeviceFirmwares].[VariationID])");
            sb.AppendLine("INNER JOIN [FunctionGroups] ON [FunctionGroups].[FuncGroupID] = [Devices].[FuncGroupID]");
            sb.AppendLine("WHERE (( [DeviceDisplay].[DisplayName] = @DisplayName ) AND");
            sb.AppendLine(" ([FunctionGroups].[DeviceMode] = [OptionBoards].[OptionBoardMode]) AND");
            sb.AppendLine(" ([DeviceModels].[Voltage] = @Voltage ) AND");
            sb.AppendLine(" ([DeviceModels].[MotorCapacity] = @MotorCapacity ) AND");
            // Each of the four optional filters uses Append for the column and AppendLine for the
            // test, so the column and its IS NULL or equality end up on one line.
            sb.Append(" ([OptionBoards].[OptionBoardName] ");
            // An empty optboard matches only a NULL OptionBoardName, not any board. The same holds
            // for spec, specialSpec and typeOption below; for example, spec "" finds only models
            // with no Specifications.
            if (String.IsNullOrEmpty(optboard))
            {
                sb.AppendLine("IS NULL ) AND");
            }
            else
            {
                sb.AppendLine("= @OptionBoardName ) AND");
                parameterList.Add(CreateParameter("@OptionBoardName", optboard));
            }

            sb.Append(" ([DeviceModels].[Specifications] ");
            if (String.IsNullOrEmpty(spec))
            {
                sb.AppendLine("IS NULL ) AND");
            }
            else
            {
                sb.AppendLine(" = @Specifications ) AND");
                parameterList.Add(CreateParameter("@Specifications", spec));
            }

            sb.Append(" ([DeviceModels].[SpecialSpecifications] ");
            if (String.IsNullOrEmpty(specialSpec))
            {
                sb.AppendLine("IS NULL ) AND");
            }
            else
            {
                sb.AppendLine(" = @SpecialSpecifications ) AND");
                parameterList.Add(CreateParameter("@SpecialSpecifications", specialSpec));
            }

            // TypeOption is the last AND-ed condition and its line ends without AND. Anything
            // added after it must start with AND, as the IsStandard clause does.
            sb.Append(" ( [DeviceModels].[TypeOption] ");
            if (String.IsNullOrEmpty(typeOption))
            {
                sb.AppendLine("IS NULL) ");
            }
            else
            {
                sb.AppendLine("= @TypeOption) ");
                parameterList.Add(CreateParameter("@TypeOption", typeOption));
            }

            // standardOnly true keeps only firmwares whose IsStandard is true; false leaves both
            // kinds.
            if (standardOnly)
            {
                sb.Append("AND ( [DeviceFirmwares].[IsStandard] = @IsStandard )");
                parameterList.Add(CreateParameter("@IsStandard", true));
            }

            // Closes the outer WHERE parenthesis, then sorts the highest firmware, CASE number and
            // CASE version first.
            sb.AppendLine(" ) ORDER BY [FirmwareNumber] DESC, [CASENumber] DESC , [CASEVersion] DESC");

            // Three fixed parameters, plus one for each non-empty text filter and one when
            // standardOnly is true: three to eight in all.
            DbParameter[] pars = parameterList.ToArray();

            DbDataReader reader = this.ExecuteQuery(this.conn, sb.ToString(), pars);
            return (reader);
        }

        /// <summary>
        /// This method is called from device identifier window, window to get the data of selected devide like: OV Level and Max Output Current to get the parameters asociate to this device.
        /// </summary>
        /// <param name="devGroup">Identifier of the device.</param>
        /// <param name="fw">Firmeare Number of the device.</param>
        /// <param name="caseNum">CASE Number of the device.</param>
        /// <param name="caseVer">CASE Version of the device.</param>
        /// <returns>DataReader</returns>
        public DbDataReader GetDeviceVariation(long devGroup, long fw, long caseNum, long caseVer)
        {
            if (this.conn == null)
                throw new System.InvalidOperationException("Connection member 'conn' cannot be null");

            // All four values must match exactly, so the reader holds only the firmware rows of
            // that group with that exact firmware, CASE number and CASE version.
            DbParameter[] pars = new DbParameter[] { this.CreateParameter("@VariationGroupID", devGroup), this.CreateParameter("@FirmwareNumber", fw),
                                                     this.CreateParameter("@CASENumber", caseNum), this.CreateParameter("@CASEVersion", caseVer) };

            StringBuilder sb = new StringBuilder();
            // The group is resolved through DeviceFirmwareGroups, which links VariationGroupID to
            // each VariationID.
            sb.AppendLine("SELECT [DeviceFirmwareGroups].[VariationGroupID], [DeviceFirmwares].* FROM [DeviceFirmwareGroups] ");
            sb.AppendLine("INNER JOIN [DeviceFirmwares] ON [DeviceFirmwareGroups].[VariationID] = [DeviceFirmwares].[VariationID] ");
            sb.AppendLine("WHERE [DeviceFirmwareGroups].[VariationGroupID] = @VariationGroupID ");
            sb.AppendLine("AND [DeviceFirmwares].[FirmwareNumber] = @FirmwareNumber ");
            sb.AppendLine("AND [DeviceFirmwares].[CASENumber] = @CASENumber ");
            sb.AppendLine("AND [DeviceFirmwares].[CASEVersion] = @CASEVersion");

            DbDataReader reader = this.ExecuteQuery(this.conn, sb.ToString(), pars);
            return (reader);
        }

        /// <summary>
        /// This method is called from device identifier window, window to get the data of selected devide like: OV Level and Max Output Current to get the parameters asociate to this device.
        /// </summary>
        /// <param name="varId">Identifier of the variation.</param>
        /// <returns>DataReader</returns>
        public DbDataReader GetDeviceVariation(long varId)
        {
            if (this.conn == null)
                throw new System.InvalidOperationException("Connection member 'conn' cannot be null");

            DbParameter[] pars = new DbParameter[] { this.CreateParameter("@VariationID", varId) };
            // Reads one firmware variation directly by VariationID, without the group table.
            DbDataReader reader = this.ExecuteQuery(this.conn, "SELECT * FROM [DeviceFirmwares] WHERE [DeviceFirmwares].[VariationID] = @VariationID ", pars);
            return (reader);
        }

        /// <summary>
        /// This method is called from upgrade device selection, to get the device availables with the connection type selected.
        /// </summary>
        /// <param name="seriesName">Family Code</param>
        /// <param name="voltage">Device voltage</param>
        /// <param name="motor">Device motor capacity</param>
        /// <returns></returns>
        public DbDataReader GetFirmwareNumberWithRevision(string seriesName, string voltage, long motor, long revisionNumber, long fw)
        {
            if (this.conn == null)
                throw new System.InvalidOperationException("Connection member 'conn' cannot be null");

            StringBuilder sb = new StringBuilder();
            // Rows are filtered by family, voltage and motor capacity. DISTINCT collapses firmware
            // rows reached through several models or devices, and the highest firmware comes
            // first.
            sb.AppendLine("SELECT DISTINCT [DeviceFirmwares].* FROM (((( [DeviceModels]");
            sb.AppendLine("INNER JOIN [DeviceModelName] ON [DeviceModels].[DeviceModelID] = [DeviceModelName].[DeviceModelID])");
            sb.AppendLine("INNER JOIN [DeviceGroups] ON [DeviceModelName].[DeviceGroupID] = [DeviceGroups].[DeviceGroupID])");
            sb.AppendLine("INNER JOIN [Devices] ON [DeviceGroups].[DeviceGroupID] = [Devices].[DeviceGroupID])");
            sb.AppendLine("INNER JOIN [DeviceFirmwareGroups] ON [Devices].[VariationGroupID] = [DeviceFirmwareGroups].[VariationGroupID])");
            sb.AppendLine("INNER JOIN [DeviceFirmwares] ON [DeviceFirmwareGroups].[VariationID] = [DeviceFirmwares].[VariationID]");
            sb.AppendLine("WHERE ( ([DeviceModels].[FamilyCode] = @FamilyCode) AND");
            sb.AppendLine(" ([DeviceModels].[Voltage] = @Voltage) AND");
            sb.AppendLine(" ([DeviceModels].[MotorCapacity] = @MotorCapacity))");
            sb.AppendLine("ORDER BY [DeviceFirmwares].[FirmwareNumber] DESC");

            DbParameter[] parameterList = { CreateParameter("@FamilyCode", seriesName), CreateParameter("@Voltage", voltage),
                                         CreateParameter("@MotorCapacity", motor) };

            DbDataReader reader = this.ExecuteQuery(this.conn, sb.ToString(), parameterList);
            return (reader);
        }

        /// <summary>
        /// This querie returns the firmwares of a variation group.
        /// </summary>
        /// <param name="varGroup">Identifier of the variation group.</param>
        /// <returns>DataReader</returns>
        public DbDataReader GetFirmwareNumber(long varGroup)
        {
            if (this.conn == null)
                throw new System.InvalidOperationException("Connection member 'conn' cannot be null");

            StringBuilder sb = new StringBuilder();
            // Lists every firmware of one variation group, with the highest firmware, CASE number
            // and CASE version first.
            sb.AppendLine("SELECT [DeviceFirmwares].*");
            sb.AppendLine("FROM [DeviceFirmwareGroups] INNER JOIN [DeviceFirmwares]");
            sb.AppendLine("ON [DeviceFirmwareGroups].[VariationID] = [DeviceFirmwares].[VariationID]");
            sb.AppendLine("WHERE [DeviceFirmwareGroups].[VariationGroupID] = @VariationGroupID");
            sb.AppendLine("ORDER BY [FirmwareNumber] DESC, [CASENumber] DESC, [CASEVersion] DESC");

            DbParameter[] pars = { CreateParameter("VariationGroupID", varGroup) };

            DbDataReader reader = this.ExecuteQuery(this.conn, sb.ToString(), pars);
            return (reader);
        }

        /// <summary>
        /// This querie returns the firmwares of the models with the given family, voltage and motor capacity.
        /// </summary>
        /// <param name="seriesName">Family Code</param>
        /// <param name="voltage">Device voltage</param>
        /// <param name="motor">Device motor capacity</param>
        /// <returns>DataReader</returns>
        public virtual DbDataReader GetFirmwareNumber(string seriesName, string voltage, long motor)
        {
            if (this.conn == null)
                throw new System.InvalidOperationException("Connection member 'conn' cannot be null");

            StringBuilder sb = new StringBuilder();
            // Goes from models to devices through DeviceModelName.DeviceGroupID directly, without
            // the DeviceGroups table, and returns each firmware once.
            sb.AppendLine("SELECT DISTINCT [DeviceFirmwares].* ");
            sb.AppendLine("FROM ((([DeviceModels] ");
            sb.AppendLine("INNER JOIN [DeviceModelName] ON [DeviceModels].[DeviceModelID] = [DeviceModelName].[DeviceModelID] ) ");
            sb.AppendLine("INNER JOIN [Devices] ON [DeviceModelName].[DeviceGroupID] = [Devices].[DeviceGroupID] ) ");
            sb.AppendLine("INNER JOIN [DeviceFirmwareGroups] ON [Devices].[VariationGroupID] = [DeviceFirmwareGroups].[VariationGroupID] ) ");
            sb.AppendLine("INNER JOIN [DeviceFirmwares] ON [DeviceFirmwareGroups].[VariationID] = [DeviceFirmwares].[VariationID] ");
            sb.AppendLine("WHERE (([DeviceModels].[FamilyCode] = @FamilyCode) AND ");
            sb.AppendLine(" ([DeviceModels].[Voltage] = @Voltage) AND ");
            sb.AppendLine(" ([DeviceModels].[MotorCapacity] = @MotorCapacity)) ");
            sb.AppendLine("ORDER BY [DeviceFirmwares].[FirmwareNumber] DESC");

            DbParameter[] pars = { CreateParameter("@FamilyCode", seriesName), CreateParameter("@Voltage", voltage), CreateParameter("@MotorCapacity", motor) };

            DbDataReader reader = this.ExecuteQuery(this.conn, sb.ToString(), pars);
            return (reader);
        }

        /// <summary>
        /// This querie returns the firmwares available for a device model.
        /// </summary>
        /// <param name="modelID">Identifier of the device model.</param>
        /// <returns>DataReader</returns>
        public virtual DbDataReader GetFirmwares(int modelID)
        {
            if (this.conn == null)
                throw new System.InvalidOperationException("Connection member 'conn' cannot be null");

            StringBuilder sb = new StringBuilder();
            // Returns variation group, firmware, CASE data, standard flag, connection and masks
            // for every device of one model.
            sb.AppendLine("SELECT DISTINCT [Devices].[VariationGroupID], [DeviceFirmwares].[FirmwareNumber], [DeviceFirmwares].[CASENumber], [Connections].[CodeID],");
            sb.AppendLine("[DeviceFirmwares].[CASEVersion], [DeviceFirmwares].[IsStandard], [DeviceGroups].[ZoneMask], [DeviceGroups].[ApplicationMask]");
            sb.AppendLine("FROM (((((( [DeviceModelName] ");
            sb.AppendLine("INNER JOIN [DeviceGroups] ON [DeviceModelName].[DeviceGroupID] = [DeviceGroups].[DeviceGroupID])");
            sb.AppendLine("INNER JOIN [Devices] ON [DeviceGroups].[DeviceGroupID] = [Devices].[DeviceGroupID])");
            sb.AppendLine("INNER JOIN [DeviceFirmwareGroups] ON [Devices].[VariationGroupID] = [DeviceFirmwareGroups].[VariationGroupID])");
            sb.AppendLine("INNER JOIN [DeviceFirmwares] ON [DeviceFirmwareGroups].[VariationID] = [DeviceFirmwares].[VariationID])");
            sb.AppendLine("INNER JOIN [OptionBoards] ON [OptionBoards].[OptionBoardID] = [Devices].[OptionBoardID])");
            sb.AppendLine("INNER JOIN [Connections] ON [OptionBoards].[ConnectionID] = [Connections].[ConnectionID])");
            sb.AppendLine("INNER JOIN [DeviceCommsName] ON [DeviceCommsName].[OptionBoardID] = [OptionBoards].[OptionBoardID]");
            sb.AppendLine("WHERE ([DeviceModelName].[DeviceModelID] = @DeviceModelID) AND");
            // The comms name must belong to the same model, so the join through option boards does
            // not pick up comms names of other models.
            sb.AppendLine(" ([DeviceModelName].[DeviceModelID]=[DeviceCommsName].[DeviceModelID])");
            // Firmware is ascending here, while CASE number and version are descending within each
            // firmware.
            sb.AppendLine("ORDER BY [DeviceFirmwares].[FirmwareNumber], [DeviceFirmwares].[CASENumber] DESC , [DeviceFirmwares].[CASEVersion] DESC");

            DbParameter[] pars = { CreateParameter("@DeviceModelID", modelID) };

            DbDataReader reader = this.ExecuteQuery(this.conn, sb.ToString(), pars);
            return (reader);
        }
        #endregion

        #region table "DeviceGroups"
        /// <summary>
        /// This querie returns the device type and family of a display name.
        /// </summary>
        /// <param name="displayName">Display name of the series.</param>
        /// <returns>DataReader</returns>
        public DbDataReader GetDeviceType(string displayName)
        {
            if (this.conn == null)
                throw new System.InvalidOperationException("Connection member 'conn' cannot be null");

            StringBuilder sb = new StringBuilder();
            // Maps a display name to its display type, device type and family codes. DISTINCT
            // collapses the rows from the many models under one display.
            sb.AppendLine("SELECT DISTINCT [DeviceDisplay].[DisplayName], [DeviceDisplay].[DisplayType], [DeviceFamily].[DeviceTypeID], [DeviceFamily].[FamilyCode] ");
            sb.AppendLine("FROM (((([DeviceDisplay] INNER JOIN [DeviceGroups] ON [DeviceDisplay].[DeviceDisplayID] = [DeviceGroups].[DeviceDisplayID]) ");
            sb.AppendLine("INNER JOIN [DeviceModelName] ON [DeviceGroups].[DeviceGroupID] = [DeviceModelName].[DeviceGroupID]) ");
            sb.AppendLine("INNER JOIN [DeviceModels] ON [DeviceModels].[DeviceModelID] = [DeviceModelName].[DeviceModelID]) ");
            sb.AppendLine("INNER JOIN [DeviceFamily] ON [DeviceFamily].[FamilyCode] = [DeviceModels].[FamilyCode]) ");
            sb.AppendLine("WHERE [DeviceDisplay].[DisplayName] = @DisplayName");

            DbParameter[] pars = { CreateParameter("@DisplayName", displayName) };

            DbDataReader reader = this.ExecuteQuery(this.conn, sb.ToString(), pars);
            return (reader);
        }

        /// <summary>
        /// This querie returns the connections available for a device type.
        /// </summary>
        /// <param name="deviceType">Device type identifier.</param>
        /// <param name="selLangField">The selected language field.</param>
        /// <returns>DataReader</returns>
        public virtual DbDataReader GetDeviceTypeConnections(long deviceType, string selLangField)
        {
            if (this.conn == null)
                throw new System.InvalidOperationException("Connection member 'conn' cannot be null");

            StringBuilder sb = new StringBuilder();
            // Lists each connection of a device type with its name in the selected language and
            // the full device group. DISTINCT collapses repeats from models that share a
            // connection.
            sb.AppendFormat("SELECT DISTINCT [Names].[{0}], [Connections].*, [DeviceGroups].* FROM (((((([DeviceFamily] ", selLangField);
            sb.AppendLine("INNER JOIN [DeviceModels] ON [DeviceFamily].[FamilyCode] = [DeviceModels].[FamilyCode]) ");
            sb.AppendLine("INNER JOIN [DeviceModelName] ON [DeviceModels].[DeviceModelID] = [DeviceModelName].[DeviceModelID])");
            sb.AppendLine("INNER JOIN [DeviceGroups] ON [DeviceModelName].[DeviceGroupID] = [DeviceGroups].[DeviceGroupID])");
            sb.AppendLine("INNER JOIN [Devices] ON [DeviceGroups].[DeviceGroupID] = [Devices].[DeviceGroupID]) ");
            sb.AppendLine("INNER JOIN [OptionBoards] ON [Devices].[OptionBoardID] = [OptionBoards].[OptionBoardID]) ");
            sb.AppendLine("INNER JOIN [Connections] ON [OptionBoards].[ConnectionID] = [Connections].[ConnectionID]) ");
            sb.AppendLine("INNER JOIN [Names] ON [Connections].[NameID] = [Names].[NameID] ");
            sb.AppendLine("WHERE [DeviceFamily].[DeviceTypeID] = @DeviceTypeID");

            DbParameter[] pars = { CreateParameter("@DeviceTypeID", deviceType) };

            DbDataReader reader = this.ExecuteQuery(this.conn, sb.ToString(), pars);
            return (reader);
        }

        /// <summary>
        /// This querie returns the displays of a device type whose option boards work in the given mode.
        /// </summary>
        /// <param name="deviceType">Device type identifier.</param>
        /// <param name="mode">Option board mode.</param>
        /// <returns>DataReader</returns>
        public virtual DbDataReader GetDevTypeSerOptBoards(int deviceType, int mode)
        {
            if (this.conn == null)
                throw new System.InvalidOperationException("Connection member 'conn' cannot be null");

            StringBuilder sb = new StringBuilder();
            // Returns each display of a device type once, sorted by name.
            sb.AppendLine("SELECT DISTINCT [DeviceDisplay].*");
            sb.AppendLine("FROM (((((([DeviceFamily]");
            sb.AppendLine("INNER JOIN [DeviceModels] ON [DeviceFamily].[FamilyCode] = [DeviceModels].[FamilyCode])");
            sb.AppendLine("INNER JOIN [DeviceModelName] ON [DeviceModels].[DeviceModelID] = [DeviceModelName].[DeviceModelID])");
            sb.AppendLine("INNER JOIN [DeviceGroups] ON [DeviceModelName].[DeviceGroupID] = [DeviceGroups].[DeviceGroupID])");
            sb.AppendLine("INNER JOIN [DeviceDisplay] ON [DeviceDisplay].[DeviceDisplayID] = [DeviceGroups].[DeviceDisplayID])");
            sb.AppendLine("INNER JOIN [Devices] ON [DeviceGroups].[DeviceGroupID] = [Devices].[DeviceGroupID])");
            sb.AppendLine("INNER JOIN [OptionBoards] ON [OptionBoards].[OptionBoardID] = [Devices].[OptionBoardID])");
            sb.AppendLine("WHERE ( ([DeviceFamily].[DeviceTypeID] = @DeviceTypeID) AND");
            // mode is compared with OptionBoardMode, so a display appears only if some device
            // under it has an option board in that mode.
            sb.AppendLine(" ([OptionBoards].[OptionBoardMode] = @OptBoardMode) )");
            sb.AppendLine("ORDER BY [DeviceDisplay].[DisplayName]");

            DbParameter[] pars = { CreateParameter("@DeviceTypeID", deviceType), CreateParameter("@OptBoardMode", mode) };

            DbDataReader reader = this.ExecuteQuery(this.conn, sb.ToString(), pars);
            return (reader);
        }

        /// <summary>
        /// This querie returns the display names of a family for a device mode.
        /// </summary>
        /// <param name="series">Family Code</param>
        /// <param name="mode">Device mode</param>
        /// <returns>DataReader</returns>
        public virtual DbDataReader GetDisplayName(string series, long mode)
        {
            if (this.conn == null)
                throw new System.InvalidOperationException("Connection member 'conn' cannot be null");

            StringBuilder sb = new StringBuilder();
            // Lists the family code, display name and display type of a family where some device
            // has a function group in the given mode.
            sb.AppendLine("SELECT DISTINCT [DeviceModels].[FamilyCode], [DeviceDisplay].[DisplayName], [DeviceDisplay].[DisplayType] ");
            sb.AppendLine("FROM (((( [DeviceModels] INNER JOIN [DeviceModelName] ON [DeviceModels].[DeviceModelID] = [DeviceModelName].[DeviceModelID] ) ");
            sb.AppendLine("INNER JOIN [DeviceGroups] ON [DeviceGroups].[DeviceGroupID] = [DeviceModelName].[DeviceGroupID] ) ");
            sb.AppendLine("INNER JOIN [DeviceDisplay] ON [DeviceGroups].[DeviceDisplayID] = [DeviceDisplay].[DeviceDisplayID] ) ");
            sb.AppendLine("INNER JOIN [Devices] ON [Devices].[DeviceGroupID] = [DeviceGroups].[DeviceGroupID] ) ");
            sb.AppendLine("INNER JOIN [FunctionGroups] ON [FunctionGroups].[FuncGroupID] = [Devices].[FuncGroupID] ");
            sb.AppendLine("WHERE ( [DeviceModels].[FamilyCode] = @FamilyCode ) AND ");
            sb.AppendLine("( [FunctionGroups].[DeviceMode] = @DeviceMode )");

            DbParameter[] pars = { CreateParameter("@FamilyCode", series), CreateParameter("@DeviceMode", mode) };

            DbDataReader reader = this.ExecuteQuery(this.conn, sb.ToString(), pars);
            return (reader);
        }

        /// <summary>
        /// This querie returns all the device types with their connections and masks.
        /// </summary>
        /// <returns>DataReader</returns>
        public virtual DbDataReader GetTypes()
        {
            if (this.conn == null)
                throw new System.InvalidOperationException("Connection member 'conn' cannot be null");

            StringBuilder sb = new StringBuilder();
            // Lists device type, its NameID, connection CodeID and masks for every combination
            // reachable through the models, with no filter and no order.
            sb.AppendLine("SELECT DISTINCT [DeviceTypes].[DeviceTypeID], [DeviceTypes].[NameID], [Connections].[CodeID], [DeviceGroups].[ApplicationMask], [DeviceGroups].[ZoneMask]");
            sb.AppendLine("FROM (((((([DeviceTypes] INNER JOIN [DeviceFamily] ON [DeviceTypes].[DeviceTypeID] = [DeviceFamily].[DeviceTypeID])");
            sb.AppendLine("INNER JOIN [DeviceModels] ON [DeviceFamily].[FamilyCode] = [DeviceModels].[FamilyCode])");
            sb.AppendLine("INNER JOIN [DeviceModelName] ON [DeviceModels].[DeviceModelID] = [DeviceModelName].[DeviceModelID])");
            sb.AppendLine("INNER JOIN [DeviceGroups] ON [DeviceModelName].[DeviceGroupID] = [DeviceGroups].[DeviceGroupID])");
            sb.AppendLine("INNER JOIN [Devices] ON [DeviceGroups].[DeviceGroupID] = [Devices].[DeviceGroupID])");
            sb.AppendLine("INNER JOIN [OptionBoards] ON [Devices].[OptionBoardID] = [OptionBoards].[OptionBoardID])");
            sb.AppendLine("INNER JOIN [Connections] ON [OptionBoards].[ConnectionID] = [Connections].[ConnectionID]");

            DbDataReader reader = this.ExecuteQuery(this.conn, sb.ToString());
            return (reader);
        }
        #endregion

        #region table "OptionBoards" - table "OptionBoardVariations"
        /// <summary>
        /// This querie returns the option board and device type of a configuration name and connection code.
        /// </summary>
        /// <param name="modelname">Configuration name.</param>
        /// <param name="conncode">Connection code.</param>
        /// <returns>DataReader</returns>
        public virtual DbDataReader GetOptBoardAndTypeID(string modelname, string conncode)
        {
            if (this.conn == null)
                throw new System.InvalidOperationException("Connection member 'conn' cannot be null");

            StringBuilder sb = new StringBuilder();
            // Returns each option board and device type pair for a configuration name and
            // connection code.
            sb.AppendLine("SELECT DISTINCT [Devices].[OptionBoardID], [DeviceFamily].[DeviceTypeID]");
            sb.AppendLine("FROM ((((((([DeviceFamily] INNER JOIN [DeviceModels] ON [DeviceFamily].[FamilyCode] = [DeviceModels].[FamilyCode])");
            sb.AppendLine("INNER JOIN [DeviceModelName] ON [DeviceModels].[DeviceModelID] = [DeviceModelName].[DeviceModelID])");
            sb.AppendLine("INNER JOIN [DeviceGroups] ON [DeviceModelName].[DeviceGroupID] = [DeviceGroups].[DeviceGroupID])");
            sb.AppendLine("INNER JOIN [DeviceDisplay] ON [DeviceGroups].[DeviceDisplayID] = [DeviceDisplay].[DeviceDisplayID])");
            sb.AppendLine("INNER JOIN [Devices] ON [DeviceGroups].[DeviceGroupID] = [Devices].[DeviceGroupID])");
            sb.AppendLine("INNER JOIN [FunctionGroups] ON [Devices].[FuncGroupID] = [FunctionGroups].[FuncGroupID])");
            sb.AppendLine("INNER JOIN [OptionBoards] ON [Devices].[OptionBoardID] = [OptionBoards].[OptionBoardID])");
            sb.AppendLine("INNER JOIN [Connections] ON [OptionBoards].[ConnectionID] = [Connections].[ConnectionID]");
            sb.AppendLine("WHERE ( ([DeviceDisplay].[ConfigName] = @ConfigName) AND");
            // Applies the same mode match between function group and option board as the device
            // queries.
            sb.AppendLine("([FunctionGroups].[DeviceMode] = [OptionBoards].[OptionBoardMode]) AND");
            // conncode is compared with Connections.Code, the text code, not CodeID.
            sb.AppendLine("([Connections].[Code] = @Code) )");

            DbParameter[] pars = { CreateParameter("@ConfigName", modelname), CreateParameter("@Code", conncode) };

            DbDataReader reader = this.ExecuteQuery(this.conn, sb.ToString(), pars);
            return (reader);
        }

        /// <summary>
        /// This querie returns the firmware variations of an option board.
        /// </summary>
        /// <param name="optionBoardID">Identifier of the option board.</param>
        /// <param name="optionBoardMode">Mode of the option board.</param>
        /// <returns>DataReader</returns>
        public DbDataReader GetOptionBoardFirmwareVariations(long optionBoardID, int optionBoardMode)
        {
            if (this.conn == null)
                throw new System.InvalidOperationException("Connection member 'conn' cannot be null");

            StringBuilder sb = new StringBuilder();
            // Returns the firmware numbers and comments of the variations in the board's group, in
            // VariationID order. A mode that does not match the board yields no rows.
            sb.AppendLine("SELECT [OptionBoardVariations].[FirmwareNumber],[OptionBoardVariations].[Comment]");
            sb.AppendLine("FROM ([OptionBoards] INNER JOIN [OptionBoardVariations] ");
            sb.AppendLine("ON [OptionBoards].[OptionBoardGroupID] = [OptionBoardVariations].[OptionBoardGroupID]) ");
            sb.AppendLine("WHERE (([OptionBoards].[OptionBoardID] = @OptionBoardID ) AND ");
            sb.AppendLine("([OptionBoards].[OptionBoardMode] = @OptionBoardMode ))");
            sb.AppendLine("ORDER BY [OptionBoardVariations].[VariationID]");

            DbParameter[] pars = { CreateParameter("@OptionBoardID", optionBoardID), CreateParameter("@OptionBoardMode", optionBoardMode) };

            DbDataReader reader = this.ExecuteQuery(this.conn, sb.ToString(), pars);
            return (reader);
        }

        /// <summary>
        /// This querie returns the option boards with the given name, or without name when it is empty.
        /// </summary>
        /// <param name="opboardName">Name of the option board.</param>
        /// <returns>DataReader</returns>
        public virtual DbDataReader GetOptionBoardID(string opboardName)
        {
            if (this.conn == null)
                throw new System.InvalidOperationException("Connection member 'conn' cannot be null");

            List<DbParameter> parameterList = new List<DbParameter>();
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("SELECT * FROM [OptionBoards] ");
            // A null or empty opboardName matches option boards whose name is NULL, not every
            // board. Otherwise the name must match exactly.
            if (String.IsNullOrEmpty(opboardName))
            {
                sb.AppendLine("WHERE [OptionBoards].[OptionBoardName] IS NULL ");
            }
            else
            {
                sb.AppendLine("WHERE [OptionBoards].[OptionBoardName] = @OptionBoardName");
                parameterList.Add(CreateParameter("@OptionBoardName", opboardName));
            }
            sb.AppendLine("ORDER BY OptionBoardID ASC");

            // When the name is empty the array is empty rather than null, and ExecuteQuery adds
            // nothing from it.
            DbParameter[] pars = parameterList.ToArray();

            DbDataReader reader = this.ExecuteQuery(this.conn, sb.ToString(), pars);
            return (reader);
        }

        /// <summary>
        /// This querie returns an option board variation.
        /// </summary>
        /// <param name="varId">Identifier of the variation.</param>
        /// <returns>DataReader</returns>
        public DbDataReader GetOptionBoardVariation(long varId)
        {
            if (this.conn == null)
                throw new System.InvalidOperationException("Connection member 'conn' cannot be null");

            DbParameter[] pars = { CreateParameter("@VariationID", varId) };
            // Reads one option board variation by its VariationID.
            DbDataReader reader = this.ExecuteQuery(this.conn, "SELECT * FROM [OptionBoardVariations] WHERE [OptionBoardVariations].[VariationID] = @VariationID", pars);
            return (reader);
        }

        /// <summary>
        /// This querie returns the option board variations of a group, firmware and base parameter group.
        /// </summary>
        /// <param name="optionBoardGroup">Identifier of the option board group.</param>
        /// <param name="fw">Firmware number.</param>
        /// <param name="baseParamGroup">Identifier of the base parameter group.</param>
        /// <returns>DataReader</returns>
        public virtual DbDataReader GetOptionBoardVariation(long optionBoardGroup, long fw, long baseParamGroup)
        {
            if (this.conn == null)
                throw new System.InvalidOperationException("Connection member 'conn' cannot be null");

            StringBuilder sb = new StringBuilder();
            sb.AppendLine("SELECT * FROM [OptionBoardVariations] ");
            sb.AppendLine("WHERE ([OptionBoardGroupID] = @OpBoardGroupID)");
            sb.AppendLine(" AND ([FirmwareNumber] = @FirmwareNumber)");
            // IN (0, ...) with BaseParameterGroupID DESC puts a variation for the given base group
            // ahead of a generic one with 0. For example, base group 7 returns the 7 row first,
            // then the 0 row.
            sb.AppendLine(" AND ([BaseParameterGroupID] IN (0, @BaseParameterGroupID))");
            sb.AppendLine("ORDER BY [BaseParameterGroupID] DESC");

            // The three values are bound as @OpBoardGroupID, @FirmwareNumber and
            // @BaseParameterGroupID.
            DbParameter[] pars = { CreateParameter("@OpBoardGroupID", optionBoardGroup), CreateParameter("@FirmwareNumber", fw), CreateParameter("@BaseParameterGroupID", baseParamGroup) };

            DbDataReader reader = this.ExecuteQuery(this.conn, sb.ToString(), pars);
            return (reader);
        }
        #endregion

        #region table "DataVersions"

        /// <summary>
        /// This querie is called to the changes control window.
        /// </summary>
        /// <returns>DataReader</returns>
        public DbDataReader GetVersionControl()
        {
            if (this.conn == null)
                throw new System.InvalidOperationException("Connection member 'conn' cannot be null");

            StringBuilder sb = new StringBuilder();
            // Returns all version rows, highest design version first and highest database version
            // within it.
            sb.AppendLine("SELECT * FROM [VersionControl] ORDER BY [DesignVersion] DESC, [DatabaseVersion] DESC");

            // Passes null parameters, which ExecuteQuery handles by skipping AddRange.
            DbDataReader reader = this.ExecuteQuery(this.conn, sb.ToString(), null);
            return (reader);
        }
        #endregion

        #region table "Files"
        /// <summary>
        /// This querie is called to the changes control window.
        /// </summary>
        /// <returns>DataReader</returns>
        public DbDataReader GetUpgradeControl()
        {
            if (this.conn == null)
                throw new System.InvalidOperationException("Connection member 'conn' cannot be null");

            StringBuilder sb = new StringBuilder();
            // Returns all rows of UpgradesControl, with no filter and no order.
            sb.AppendLine("SELECT * FROM [UpgradesControl]");

            DbDataReader reader = this.ExecuteQuery(this.conn, sb.ToString());
            return (reader);
        }

        #endregion

        #region table "DeviceVoltages"

        /// <summary>
        /// This querie is called to the voltage list boxes in the wizards. Returns voltage code and description depending on the device family code.
        /// </summary>
        /// <param name="famCode">Identifier of the device class (family code).</param>
        /// <returns>DataReader</returns>
        public DbDataReader GetVoltages(string famCode)
        {
            if (this.conn == null)
                throw new System.InvalidOperationException("Connection member 'conn' cannot be null");

            StringBuilder sb = new StringBuilder();
            // Renames Voltage to Caption and keeps Code and Description, filtered by family code
            // only.
            sb.AppendLine("SELECT [Code], [Voltage] AS [Caption], [Description], [DisplayType], [FamilyCode] FROM [DeviceVoltages] WHERE ([DeviceVoltages].[FamilyCode] = @FamilyCode)");
            DbParameter[] pars = { this.CreateParameter("@FamilyCode", famCode) };

            DbDataReader reader = this.ExecuteQuery(this.conn, sb.ToString(), pars);
            return (reader);
        }

        /// <summary>
        /// Looks up one voltage of a family and display type, with Voltage copied into a Caption
        /// column.
        /// </summary>
        public virtual DbDataReader GetVoltageDescription(string seriesName, long displayType, string voltage)
        {
            if (this.conn == null)
                throw new System.InvalidOperationException("Connection member 'conn' cannot be null");

            StringBuilder sb = new StringBuilder();
            // Uses SELECT * plus an extra Caption alias, so the Voltage value is available under
            // both names.
            sb.AppendLine("SELECT *, [Voltage] AS [Caption] FROM [DeviceVoltages] ");
            sb.AppendLine("WHERE (([DeviceVoltages].[FamilyCode] = @FamilyCode)");
            sb.AppendLine(" AND ([DeviceVoltages].[DisplayType] = @DisplayType)");
            sb.AppendLine(" AND ([DeviceVoltages].[Voltage] = @Voltage))");
            sb.AppendLine("ORDER BY [DeviceVoltages].[Description] ASC");

            DbParameter[] pars = { this.CreateParameter("@FamilyCode", seriesName), this.CreateParameter("@DisplayType", displayType), this.CreateParameter("@Voltage", voltage) };

            DbDataReader reader = this.ExecuteQuery(this.conn, sb.ToString(), pars);
            return (reader);
        }

        /// <summary>
        /// Looks up voltages by their code.
        /// </summary>
        public virtual DbDataReader GetVoltageFromCode(long displayType, string seriesName, string code)
        {
            if (this.conn == null)
                throw new System.InvalidOperationException("Connection member 'conn' cannot be null");

            StringBuilder sb = new StringBuilder();
            // The WHERE tests family code and voltage Code only, and rows come in ascending
            // Voltage order.
            sb.AppendLine("SELECT * FROM [DeviceVoltages] WHERE (([DeviceVoltages].[FamilyCode] = @FamilyCode) AND");
            sb.AppendLine(" ([DeviceVoltages].[Code] = @Code)) ORDER BY [DeviceVoltages].[Voltage] ASC");
            DbParameter[] pars = { this.CreateParameter("@FamilyCode", seriesName), this.CreateParameter("@Code", code) };

            DbDataReader reader = this.ExecuteQuery(this.conn, sb.ToString(), pars);
            return (reader);
        }

        /// <summary>
        /// This querie returns the voltages of a family with the given display type and voltage.
        /// </summary>
        /// <param name="seriesname">Family Code</param>
        /// <param name="displayType">Display Type</param>
        /// <param name="voltage">Device voltage</param>
        /// <returns>DataReader</returns>
        public DbDataReader GetDisplayVoltage(string seriesname, long displayType, string voltage)
        {
            if (this.conn == null)
                throw new System.InvalidOperationException("Connection member 'conn' cannot be null");

            StringBuilder sb = new StringBuilder();
            // Requires an exact match on family, display type and voltage value, with no order.
            sb.AppendLine("SELECT * FROM [DeviceVoltages] ");
            sb.AppendLine("WHERE (([DeviceVoltages].[FamilyCode] = @FamilyCode) AND ");
            sb.AppendLine("([DeviceVoltages].[DisplayType] = @DisplayType) AND ");
            sb.AppendLine("([DeviceVoltages].[Voltage] = @Voltage) )");

            DbParameter[] pars = { this.CreateParameter("@FamilyCode", seriesname), this.CreateParameter("@DisplayType", displayType), this.CreateParameter("@Voltage", voltage) };

            DbDataReader reader = this.ExecuteQuery(this.conn, sb.ToString(), pars);
            return (reader);
        }

        /// <summary>
        /// This querie returns the voltages of a family with the given display type and voltage code.
        /// </summary>
        /// <param name="seriesname">Family Code</param>
        /// <param name="displayType">Display Type</param>
        /// <param name="code">Voltage code</param>
        /// <returns>DataReader</returns>
        public DbDataReader GetDisplayVoltageCode(string seriesname, long displayType, string code)
        {
            if (this.conn == null)
                throw new System.InvalidOperationException("Connection member 'conn' cannot be null");

            StringBuilder sb = new StringBuilder();
            // Works like GetDisplayVoltage, matching the voltage Code instead of the value.
            sb.AppendLine("SELECT * FROM [DeviceVoltages] ");
            sb.AppendLine("WHERE (([DeviceVoltages].[FamilyCode] = @FamilyCode) AND ");
            sb.AppendLine("([DeviceVoltages].[DisplayType] = @DisplayType) AND ");
            sb.AppendLine("([DeviceVoltages].[Code] = @Code) )");

            DbParameter[] pars = { this.CreateParameter("@FamilyCode", seriesname), this.CreateParameter("@DisplayType", displayType), this.CreateParameter("@Code", code) };

            DbDataReader reader = this.ExecuteQuery(this.conn, sb.ToString(), pars);
            return (reader);
        }

        #endregion

        #region table "Device Voltages" - table "MotorVoltages"
        /// <summary>
        /// This method is generated to get the device voltage and the basic motor desig voltage relationed with the device KVA's.
        /// </summary>
        /// <param name="devType">Device type identifier</param>
        /// <param name="seriesName">Device series name</param>
        /// <param name="kvaValue">KVA's value</param>
        /// <returns>Collection of device voltages and basic motor desing voltages</returns>
        public DbDataReader GetVoltageAndMotorFromKVA(long devType, string seriesName, string kvaValue)
        {
            if (this.conn == null)
                throw new System.InvalidOperationException("Connection member 'conn' cannot be null");

            StringBuilder sb = new StringBuilder();
            // Returns the device type and model columns for every model of the family and type
            // with this KVAValue. kvaValue is bound as a string.
            sb.AppendLine("SELECT [DeviceFamily].[DeviceTypeID], [DeviceModels].* ");
            sb.AppendLine("FROM [DeviceFamily] INNER JOIN [DeviceModels] ON [DeviceFamily].[FamilyCode] = [DeviceModels].[FamilyCode]");
            sb.AppendLine("WHERE (([DeviceFamily].[DeviceTypeID] = @DeviceType) AND ([DeviceFamily].[FamilyCode] = @FamilyCode) AND");
            sb.AppendLine("([DeviceModels].[KVAValue] = @KVAValue))");

            DbParameter[] pars = { this.CreateParameter("@DeviceType", devType), this.CreateParameter("@FamilyCode", seriesName), this.CreateParameter("@KVAValue", kvaValue) };

            DbDataReader reader = this.ExecuteQuery(this.conn, sb.ToString(), pars);
            return (reader);
        }

        #endregion

        #region table "SpecialVariations" - table "ParameterVariations"
        /// <summary>
        /// This querie is called on the setting window for determined parameters.
        /// </summary>
        /// <param name="paramId">Identifier of the parameter.</param>
        /// <param name="devID">Device identifier of parameter.</param>
        /// <returns>DataReader</returns>
        public virtual DbDataReader GetParametersSpecialVariations(long paramId, long devID, string selLangField)
        {
            if (this.conn == null)
                throw new System.InvalidOperationException("Connection member 'conn' cannot be null");

            StringBuilder sb = new StringBuilder();
            // Units supplies UnitType and the unit text in the selected language for each
            // variation.
            sb.AppendFormat("SELECT [ParameterVariations].*, [Units].[UnitType], [Units].[{0}] ", selLangField);
            sb.AppendLine("FROM ([ParameterVariations]");
            sb.AppendLine("INNER JOIN [SpecialVariations] ON [ParameterVariations].[ParameterVariationID] = [SpecialVariations].[ParameterVariationID])");
            sb.AppendLine("INNER JOIN [Units] ON [ParameterVariations].[UnitID] = [Units].[UnitID]");
            // A variation is returned only when SpecialVariations links it to this DeviceModelID,
            // so the same parameter can have different variations per model.
            sb.AppendLine("WHERE (([ParameterVariations].[ParameterID] = @ParameterID) AND");
            sb.AppendLine("([SpecialVariations].[DeviceModelID] = @DeviceModelID ))");

            DbParameter[] pars = { this.CreateParameter("@ParameterID", paramId), this.CreateParameter("@DeviceModelID", devID) };

            DbDataReader reader = this.ExecuteQuery(this.conn, sb.ToString(), pars);
            return (reader);  // return it to the upper layer
        }

        #endregion

        #region "DeviceCurrents" - "DeviceMotors" - "MotorSpecification"
        /// <summary>
        /// Lists the current ratings of one model with the unit text in the selected language,
        /// ordered by Code.
        /// </summary>
        public virtual DbDataReader GetDeviceCurrents(long deviceId, string selLangField)
        {
            if (this.conn == null)
                throw new System.InvalidOperationException("Connection member 'conn' cannot be null");

            StringBuilder sb = new StringBuilder();
            // Ends with a newline character rather than using AppendLine, so the FROM line still
            // starts on a new line after the formatted column list.
            sb.AppendFormat("SELECT [DeviceCurrents].*, [Units].[{0}]\n", selLangField);
            sb.AppendLine("FROM [DeviceCurrents]");
            sb.AppendLine("INNER JOIN [Units] ON [DeviceCurrents].[UnitID] = [Units].[UnitID]");
            sb.AppendLine("WHERE ([DeviceCurrents].[DeviceModelID]=@DeviceModelID)");
            sb.AppendLine("ORDER BY [DeviceCurrents].[Code]");

            DbParameter[] pars = { this.CreateParameter("@DeviceModelID", deviceId) };

            DbDataReader reader = this.ExecuteQuery(this.conn, sb.ToString(), pars);
            return (reader);
        }

        /// <summary>
        /// For one device current, lists the motor specifications with over-velocity level,
        /// availability code and availability name in the selected language, ordered by motor name.
        /// </summary>
        public virtual DbDataReader GetDeviceMotors(long deviceCurrentId, string selLangField)
        {
            if (this.conn == null)
                throw new System.InvalidOperationException("Connection member 'conn' cannot be null");

            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("SELECT [MotorSpecifications].*, [DeviceMotors].OvervelocityLevel, [DeviceMotorAvailabilities].Code, [DeviceMotorAvailabilities].[NameID], [Names].[{0}]\n", selLangField);
            sb.AppendLine("FROM ((([DeviceMotors]");
            sb.AppendLine("INNER JOIN [MotorSpecifications] ON [DeviceMotors].[MotorSpecificationID] = [MotorSpecifications].[MotorSpecificationID])");
            sb.AppendLine("INNER JOIN [DeviceMotorAvailabilities] ON [DeviceMotors].[AvailabilityID] = [DeviceMotorAvailabilities].[AvailabilityID])");
            // Names is reached through DeviceMotorAvailabilities, so the translated name is that
            // of the availability, not of the motor.
            sb.AppendLine("INNER JOIN [Names] ON [Names].[NameID] = [DeviceMotorAvailabilities].[NameID])");
            sb.AppendLine("WHERE ([DeviceMotors].[DeviceCurrentID]=@DeviceCurrentId)");
            sb.AppendLine("ORDER BY [MotorSpecifications].[MotorName]");

            DbParameter[] pars = { this.CreateParameter("@DeviceCurrentId", deviceCurrentId) };

            DbDataReader reader = this.ExecuteQuery(this.conn, sb.ToString(), pars);
            return (reader);
        }
        #endregion

        #region DeviceProfiles
        /// <summary>
        /// Returns the Device Profiles for the chosen device type. By provider rule this table have been joined with Names, Languages and Images tables
        /// </summary>
        /// <returns>Device Profiles from the chosen device type</returns>
        public virtual DbDataReader GetDeviceProfiles()
        {
            if (this.conn == null)
                throw new System.InvalidOperationException("Connection member 'conn' cannot be null");

            // Returns all profiles in OrderID order, with unbracketed table and column names.
            string stmt = @"SELECT * FROM DeviceProfiles ORDER BY OrderID";
            // Passes null, so no parameters are added.
            DbDataReader reader = this.ExecuteQuery(this.conn, stmt, null);
            return (reader);
        }
        #endregion

        #region Query Handler (centralized)
        /// <summary>
        /// This method generates a non-query for insert, update or delete on the main connection.
        /// </summary>
        /// <param name="stmt">Statement to execute.</param>
        /// <param name="pars">Parameters of the query.</param>
        public void ExecuteNonQuery(string stmt, DbParameter[] pars)
        {
            // Rejects empty text before the connection checks, so a missing statement is reported
            // even when no connection exists.
            if (string.IsNullOrEmpty(stmt))
                throw new ArgumentNullException("stmt", "Command cannot be null or empty");

            if (this.conn == null)
                throw new System.InvalidOperationException("Connection member 'conn' cannot be null");

            // This wrapper rejects only a Closed connection, while ExecuteProcedure and
            // ExecuteQuery require Open. A connection in another state passes this test and is
            // left to the command.
            if (this.conn.State == ConnectionState.Closed)
                throw new System.InvalidOperationException("Connection member 'conn' must be opened");

            // Delegates to the protected overload, which traces the statement and the affected row
            // count.
            ExecuteNonQuery(this.conn, stmt, pars);
        }

        /// <summary>
        /// This method executes a stored procedure on the main connection.
        /// </summary>
        /// <param name="cmdstr">Command text.</param>
        /// <param name="pars">Parameters of the procedure.</param>
        /// <returns>Data reader result.</returns>
        public DbDataReader ExecuteProcedure(string cmdstr, DbParameter[] pars)
        {
            if (string.IsNullOrEmpty(cmdstr))
                throw new ArgumentNullException("cmdstr", "Command cannot be null or empty");

            // The protected ExecuteProcedure calls AddRange without a null test, so null is
            // rejected here. An empty array is accepted.
            if (pars == null)
                throw new ArgumentNullException("pars", "Procedure parameters list cannot be null");

            if (this.conn == null)
                throw new System.InvalidOperationException("Connection member 'conn' cannot be null");

            // Requires the Open state, so a connection in any other state is refused here rather
            // than by the command.
            if (this.conn.State != ConnectionState.Open)
                throw new System.InvalidOperationException("Connection member 'conn' must be opened");

            // Runs the command as CommandType.StoredProcedure and returns its open reader to the
            // caller.
            return (ExecuteProcedure(this.conn, cmdstr, pars));
        }

        /// <summary>
        /// This method generates a query on the main connection and returns a reader with the query results.
        /// </summary>
        /// <param name="sql">Query text.</param>
        /// <param name="pars">Parameters of the query.</param>
        /// <returns>Data reader result.</returns>
        public DbDataReader ExecuteQuery(string sql, DbParameter[] pars)
        {
            if (string.IsNullOrEmpty(sql))
                throw new ArgumentNullException("sql", "Command cannot be null or empty");

            if (this.conn == null)
                throw new System.InvalidOperationException("Connection member 'conn' cannot be null");

            // Because this wrapper checks for Open first, the protected ExecuteQuery does not
            // reach its null return from here.
            if (this.conn.State != ConnectionState.Open)
                throw new System.InvalidOperationException("Connection member 'conn' must be opened");

            // pars may be null, in which case the protected overload adds no parameters.
            return (ExecuteQuery(this.conn, sql, pars));
        }

        /// <summary>
        /// This method generates a non-query for insert, update or delete, with the specified parameters.
        /// </summary>
        /// <param name="connection">DbConnection to execute the query.</param>
        /// <param name="stmt">Statement to execute.</param>
        /// <param name="pars">Parameters of the query.</param>
        protected void ExecuteNonQuery(DbConnection connection, string stmt, DbParameter[] pars)
        {
            // Trace output shows the statement text before it runs; the parameter values are not
            // written.
            Trace.WriteLine("Execute NonQuery " + stmt);
            DbCommand command = connection.CreateCommand();
            // A null array means a statement without parameters. The parameter objects are added
            // as given.
            if (pars != null)
                command.Parameters.AddRange(pars);

            command.CommandText = stmt;
            // Runs without a connection-state test, so a connection that is not open surfaces here
            // as the provider's exception.
            int rows = command.ExecuteNonQuery();
            // Logs the count the provider reports, which can be -1 for statements other than
            // insert, update or delete.
            Trace.WriteLine(rows.ToString() + " Rows affected.");
        }

        /// <summary>
        /// This method generates a non-query for insert, update or delete
        /// </summary>
        /// <param name="connection">DbConnection to execute the query.</param>
        /// <param name="stmt">Statement to execute.</param>
        protected void ExecuteNonQuery(DbConnection connection, string stmt)
        {
            // Convenience form with no parameters.
            ExecuteNonQuery(connection, stmt, null);
        }

        /// <summary>
        /// This method generates a query with the specified parameters and return a reader with the query results.
        /// </summary>
        /// <param name="connection">DbConnection to execute the query.</param>
        /// <param name="cmdtext">Command text.</param>
        /// <param name="pars">Parameters of the procedure.</param>
        /// <returns>Data reader result.</returns>
        protected DbDataReader ExecuteProcedure(DbConnection connection, string cmdtext, DbParameter[] pars)
        {
            DbCommand command = connection.CreateCommand();
            // StoredProcedure tells the provider that cmdtext is a procedure name rather than SQL
            // text.
            command.CommandType = CommandType.StoredProcedure;
            command.CommandText = cmdtext;
            // No null test here, because the public ExecuteProcedure already rejects a null pars.
            command.Parameters.AddRange(pars);
            // The reader is returned open, and its lifetime belongs to the caller.
            return (command.ExecuteReader());
        }

        /// <summary>
        /// This method generates a query with the specified parameters and return a reader with the query results.
        /// </summary>
        /// <param name="connection">DbConnection to execute the query.</param>
        /// <param name="sql">Query text.</param>
        /// <returns>Data reader result.</returns>
        protected DbDataReader ExecuteQuery(DbConnection connection, string sql)
        {
            // Delegates with null parameters, for the queries that bind nothing.
            return (ExecuteQuery(connection, sql, null));
        }

        /// <summary>
        /// This method generates a query with the specified parameters and return a reader with the query results.
        /// </summary>
        /// <param name="connection">DbConnection to execute the query.</param>
        /// <param name="sql">Query text.</param>
        /// <param name="pars">Parameters of the query.</param>
        /// <returns>Data reader result.</returns>
        protected DbDataReader ExecuteQuery(DbConnection connection, string sql, DbParameter[] pars)
        {
            // A new command is made on whichever connection is passed in. This is how GetName,
            // GetDeviceFunctions and GetHelp run on msgConn while everything else uses conn.
            DbCommand command = connection.CreateCommand();
            command.CommandText = sql;
            // pars is added in array order. The query methods build that order separately from the
            // placeholder order in the text, so binding depends on parameter names.
            if (pars != null)
                command.Parameters.AddRange(pars);
            DbDataReader reader = null;

            // Only an Open connection runs the command. In any other state the method returns null
            // instead of throwing, so a caller that reads the result must handle null, as the
            // DataTable methods do.
            if (connection.State == ConnectionState.Open)
            {
                reader = command.ExecuteReader();
                return (reader);
            }

            return null;
        }
        #endregion

        #region IDataProvider Members

        /// <summary>
        /// Opens for reading, passing false as the tobeUpdated flag of the abstract Open.
        /// </summary>
        public void Open(string path)
        {
            Open(path, false);
        }

        /// <summary>
        /// Same as Open but passes tobeUpdated as true; the derived provider decides what that
        /// changes.
        /// </summary>
        public void OpenToUpdate(string path)
        {
            Open(path, true);
        }

        private void Open(string path, bool tobeUpdated)
        {
            // An empty path throws ArgumentNullException before any field changes.
            if (string.IsNullOrEmpty(path))
                throw new ArgumentNullException("path", "Path cannot be null or empty");

            // Stored before the checks, so fileName holds the new path even if the existing
            // connections are kept.
            fileName = path;
            // A new conn is made only when there is none or it is Closed. An open conn is kept
            // even when path names another file; for example, Open("a") then Open("b") without
            // Close leaves conn on "a".
            if (this.conn == null || (this.conn != null && this.conn.State == ConnectionState.Closed))
                this.conn = Open(fileName, Pwd, tobeUpdated);

            // msgConn follows the same rule with the same file, password and flag, so both
            // connections are on the same database whenever both are created here.
            if (this.msgConn == null || (this.msgConn != null && this.msgConn.State == ConnectionState.Closed))
                this.msgConn = Open(fileName, Pwd, tobeUpdated);

            // Set only after both connections exist, so an exception from the abstract Open leaves
            // isOpen unchanged.
            isOpen = true;
        }

        /// <summary>
        /// Derived classes create the provider connection here, and this base class stores whatever
        /// is returned. Queries need it in the Open state, or ExecuteQuery returns null.
        /// </summary>
        protected abstract DbConnection Open(string fileName, string pwd, bool tobeUpdated);

        /// <summary>
        /// Closes both connections but keeps the objects, so a later Open finds them Closed and
        /// asks the abstract Open for new ones.
        /// </summary>
        public virtual void Close()
        {
            // Each connection is closed only if it exists, so Close before any Open does nothing
            // but clear the flag.
            if (this.conn != null)
                this.conn.Close();

            if (this.msgConn != null)
                this.msgConn.Close();

            // Reached only when both Close calls return, so an exception from either leaves the
            // flag true.
            isOpen = false;
        }

        /// <summary>
        /// The base version just calls Close. Because it is virtual, a derived provider can
        /// override it.
        /// </summary>
        public virtual void ForcedClose()
        {
            Close();
        }

        /// <summary>
        /// Reports the flag kept by Open and Close, not the State of conn or msgConn.
        /// </summary>
        public bool IsOpen
        {
            get { return this.isOpen; }
            // Writing the flag opens or closes no connection.
            set { isOpen = value; }
        }

        /// <summary>
        /// Exposes conn itself; msgConn is not reachable through this property.
        /// </summary>
        public DbConnection Connection
        {
            get { return this.conn; }
            // Replacing conn leaves msgConn as it was, and a later Open keeps the new conn unless
            // it is Closed.
            set { this.conn = value; }
        }
        #endregion

        #region table "DeviceTypes"
        /// <summary>
        /// This querie is called to get all the device types from the db.
        /// </summary>
        /// <param name="sellangfield">The selected language field.</param>
        /// <returns>Data reader generated as a result of execution.</returns>
        public virtual DbDataReader GetDeviceTypes(string sellangfield)
        {
            if (this.conn == null)
                throw new System.InvalidOperationException("Connection member 'conn' cannot be null");

            // Query to get the devices(the names) from the device types available.
            StringBuilder sb = new StringBuilder();
            // sellangfield is formatted both as a selected column and as the ORDER BY key, so
            // device types are sorted by their translated names.
            sb.AppendFormat("SELECT [DeviceTypes].*, [Names].[{0}] ", sellangfield);
            sb.AppendLine("FROM ([DeviceTypes] INNER JOIN [Names] ");
            sb.AppendLine("ON [DeviceTypes].[NameID] = [Names].[NameID]) ");
            sb.AppendFormat("ORDER BY [{0}]", sellangfield);

            // No parameters are bound, because sellangfield is already in the text twice.
            DbDataReader reader = this.ExecuteQuery(this.conn, sb.ToString());
            return (reader);
        }
        #endregion

        #region MANAGEMENT - Audit

        #region DeviceMotorCapacities and DeviceVoltages

        /// <summary>
        /// This querie is called to get the devices with their communications and model names.
        /// </summary>
        /// <returns>DataTable generated as a result of execution.</returns>
        public virtual DataTable GetDevices()
        {
            // There is no null test of conn: with conn null, the call below throws
            // NullReferenceException, and with a connection that is not open, the table stays
            // null.
            DataTable dtable = null;

            // Query to check the support between devices not compatible with the selected models.
            StringBuilder sb = new StringBuilder();
            // Returns one row per family, comms name and model name, with masks, where the comms
            // name and the group share a zone.
            sb.AppendLine("SELECT DISTINCT [FamilyCode], [DeviceCommsName], [ModelName], [ApplicationMask], [ZoneMask]");
            sb.AppendLine("FROM (([DeviceModels] INNER JOIN [DeviceModelName] ON [DeviceModels].[DeviceModelID] = [DeviceModelName].[DeviceModelID])");
            sb.AppendLine("INNER JOIN [DeviceCommsName] ON [DeviceModels].[DeviceModelID] = [DeviceCommsName].[DeviceModelID])");
            sb.AppendLine("INNER JOIN [DeviceGroups] ON [DeviceModelName].[DeviceGroupID] = [DeviceGroups].[DeviceGroupID]");
            sb.AppendLine("WHERE [DeviceGroups].[ZoneID] = [DeviceCommsName].[ZoneID] ORDER BY [FamilyCode], [DeviceCommsName], [ModelName]");

            // ExecuteQuery returns null when conn is not open, and the method then returns null
            // instead of an empty table.
            DbDataReader reader = this.ExecuteQuery(this.conn, sb.ToString());
            if (reader != null)
            {
                dtable = new DataTable();
                // Load reads all rows of the reader into the new table, so the caller gets data
                // that no longer needs the connection.
                dtable.Load(reader);
            }
            return (dtable);
        }

        /// <summary>
        /// This querie is called to the voltages availables.
        /// </summary>
        /// <returns>DataTable generated as a result of the invocation.</returns>
        public virtual DataTable GetVoltages()
        {
            DataTable dtable = null;

            StringBuilder sb = new StringBuilder();
            // Loads every row of DeviceVoltages into a table; null comes back if the connection is
            // not open.
            sb.AppendLine("SELECT * FROM [DeviceVoltages]");

            DbDataReader reader = this.ExecuteQuery(this.conn, sb.ToString());
            if (reader != null)
            {
                dtable = new DataTable();
                dtable.Load(reader);
            }
            return (dtable);
        }

        /// <summary>
        /// This querie is called to the device motor capacities in order to get the data.
        /// </summary>
        /// <returns>DataTable generated as a result of execution.</returns>
        public virtual DataTable GetMotorCapacities()
        {
            DataTable dtable = null;

            StringBuilder sb = new StringBuilder();
            // Loads every row of DeviceMotorCapacities into a table; null comes back if the
            // connection is not open.
            sb.AppendLine("SELECT * FROM [DeviceMotorCapacities]");

            DbDataReader reader = this.ExecuteQuery(this.conn, sb.ToString());
            if (reader != null)
            {
                dtable = new DataTable();
                dtable.Load(reader);
            }
            return (dtable);
        }
        #endregion

        #region MANAGEMENT - Audit - Common
        /// <summary>
        /// Builds a flat table of every model, device, firmware, option board and connection
        /// combination whose ApplicationMask passes the mask clause for applicationType.
        /// </summary>
        public DataTable GetCompleteDevices(int applicationType)
        {
            DataTable dtable = null;
            // Query to get the compatible device with the connection code.
            StringBuilder sb = new StringBuilder();
            // Selects ids and codes from every level of the device tree, one row per firmware of
            // each device.
            sb.AppendLine("SELECT [DeviceGroups].[DeviceGroupID], [DeviceModels].[DeviceModelID], [DeviceModels].[FamilyCode], [DeviceModels].[TypeOption],");
            sb.AppendLine("[DeviceModels].[Voltage], [DeviceModels].[MotorCapacity], [DeviceModels].[Specifications], [DeviceModels].[SpecialSpecifications],");
            sb.AppendLine("[Devices].[VariationGroupID], [Connections].[ConnectionID], [OptionBoards].[OptionBoardID], [DeviceGroups].[ZoneID],");
            sb.AppendLine("[DeviceGroups].[ZoneMask], [DeviceCommsName].[DeviceCommsName], [DeviceCommsName].[DeviceCommsProperties], [DeviceModelName].[ModelName], [DeviceGroups].[ApplicationMask],");
            sb.AppendLine("[DeviceFirmwares].[VariationID], [DeviceFirmwares].[FirmwareNumber], [DeviceFirmwares].[CASENumber], [DeviceFirmwares].[CASEVersion],");
            sb.AppendLine("[Connections].[CodeID] FROM (((((((((( [DeviceTypes] INNER JOIN [DeviceFamily] ON [DeviceTypes].[DeviceTypeID] = [DeviceFamily].[DeviceTypeID] )");
            sb.AppendLine("INNER JOIN [DeviceModels] ON [DeviceModels].[FamilyCode] = [DeviceFamily].[FamilyCode] )");
            sb.AppendLine("INNER JOIN [DeviceModelName] ON [DeviceModelName].[DeviceModelID] = [DeviceModels].[DeviceModelID] )");
            sb.AppendLine("INNER JOIN [DeviceGroups] ON [DeviceGroups].[DeviceGroupID] = [DeviceModelName].[DeviceGroupID] )");
            sb.AppendLine("INNER JOIN [Devices] ON [Devices].[DeviceGroupID] = [DeviceGroups].DeviceGroupID )");
            sb.AppendLine("INNER JOIN [DeviceFirmwareGroups] ON [DeviceFirmwareGroups].[VariationGroupID] = [Devices].[VariationGroupID] )");
            sb.AppendLine("INNER JOIN [DeviceFirmwares] ON [DeviceFirmwares].[VariationID] = [DeviceFirmwareGroups].[VariationID] )");
            sb.AppendLine("INNER JOIN [OptionBoards] ON [OptionBoards].[OptionBoardID] = [Devices].[OptionBoardID] )");
            sb.AppendLine("INNER JOIN [Connections] ON [Connections].[ConnectionID] = [OptionBoards].[ConnectionID] )");
            sb.AppendLine("INNER JOIN [DeviceCommsName] ON [DeviceCommsName].[DeviceModelID] = [DeviceModels].[DeviceModelID] )");
            // The comms name must belong to the device's option board, as in the other comms-name
            // joins.
            sb.AppendLine("WHERE [DeviceCommsName].[OptionBoardID] = [OptionBoards].[OptionBoardID] AND");
            // The derived CreateMaskClause supplies the condition that completes this AND, so the
            // mask syntax depends on the provider.
            sb.AppendLine(CreateMaskClause("ApplicationMask", applicationType)); // Add the mask clause to the query

            // No parameters are bound, so any value the mask clause uses must already be in its
            // text.
            DbDataReader reader = this.ExecuteQuery(this.conn, sb.ToString());
            if (reader != null)
            {
                dtable = new DataTable();
                dtable.Load(reader);
            }
            return (dtable);
        }
        #endregion

        #region table "DeviceFamily"
        /// <summary>
        /// This querie is called to the available series.
        /// </summary>
        /// <param name="typeId">Identifier of the device class (device type).</param>
        /// <returns>DataReader</returns>
        public virtual DbDataReader GetFamilies(int typeId)
        {
            if (this.conn == null)
                throw new System.InvalidOperationException("Connection member 'conn' cannot be null");

            StringBuilder sb = new StringBuilder();
            // Lists each display of a device type with family, series, config name, masks, display
            // type and connection CodeID.
            sb.AppendLine("SELECT DISTINCT [DeviceDisplay].[DisplayName] , [DeviceFamily].[FamilyCode], [DeviceFamily].[FamilySeries], [DeviceDisplay].[ConfigName], [DeviceGroups].[ZoneMask], [DeviceGroups].[ApplicationMask], [DeviceDisplay].[DisplayType], [Connections].[CodeID]");
            sb.AppendLine("FROM (((((([DeviceFamily]");
            sb.AppendLine("INNER JOIN [DeviceModels] ON [DeviceFamily].[FamilyCode] = [DeviceModels].[FamilyCode])");
            sb.AppendLine("INNER JOIN [DeviceModelName] ON [DeviceModels].[DeviceModelID] = [DeviceModelName].[DeviceModelID])");
            sb.AppendLine("INNER JOIN [DeviceGroups] ON [DeviceModelName].[DeviceGroupID] = [DeviceGroups].[DeviceGroupID])");
            sb.AppendLine("INNER JOIN [DeviceDisplay] ON [DeviceGroups].[DeviceDisplayID] = [DeviceDisplay].[DeviceDisplayID])");
            sb.AppendLine("INNER JOIN [Devices] ON [DeviceGroups].[DeviceGroupID] = [Devices].[DeviceGroupID])");
            sb.AppendLine("INNER JOIN [OptionBoards] ON [Devices].[OptionBoardID] = [OptionBoards].[OptionBoardID])");
            sb.AppendLine("INNER JOIN [Connections] ON [OptionBoards].[ConnectionID] = [Connections].[ConnectionID]");
            sb.AppendLine("WHERE [DeviceFamily].[DeviceTypeID] = @DeviceTypeID");
            // Groups on exactly the selected columns, so each combination appears once, as
            // DISTINCT also ensures.
            sb.AppendLine("GROUP BY [DeviceDisplay].[DisplayName] , [DeviceFamily].[FamilyCode], [DeviceFamily].[FamilySeries], [DeviceDisplay].[ConfigName], [DeviceGroups].[ZoneMask], [DeviceGroups].[ApplicationMask], [DeviceDisplay].[DisplayType], [Connections].[CodeID]");
            sb.AppendLine("ORDER BY [DeviceDisplay].[DisplayName]");

            // typeId is an int, bound under @DeviceTypeID.
            DbParameter[] pars = { this.CreateParameter("@DeviceTypeID", typeId) };

            DbDataReader reader = this.ExecuteQuery(this.conn, sb.ToString(), pars);
            return (reader);
        }

        #endregion

        #region table "ConnectionTypes" - table "Connections"
        /// <summary>
        /// This querie is called during the identifier execution to select the connections type (USB, RS485, options boards and others).
        /// </summary>
        /// <returns>DataReader</returns>
        public virtual DbDataReader GetDeviceConnection(long connID)
        {
            if (this.conn == null)
                throw new System.InvalidOperationException("Connection member 'conn' cannot be null");

            StringBuilder sb = new StringBuilder();
            // SELECT * over Connections and Names returns NameID twice. The row has all language
            // columns of the connection's name.
            sb.AppendLine("SELECT * FROM [Connections] INNER JOIN [Names] ");
            sb.AppendLine("ON [Connections].[NameID] = [Names].[NameID] ");
            sb.AppendLine("WHERE [Connections].[ConnectionID] = @ConnectionID ");
            sb.AppendLine("ORDER BY [ConnectionID]");

            DbParameter[] pars = { this.CreateParameter("@ConnectionID", connID) };

            DbDataReader reader = this.ExecuteQuery(this.conn, sb.ToString(), pars);
            return (reader);
        }

        /// <summary>
        /// This querie is called during the identifier execution to select the connections type (USB, RS485, 
        /// options boards and others).
        /// </summary>
        /// <param name="connId">Identifier of the device connection.</param>
        /// <param name="sellangfield">Identifier of the selected field language.</param>
        /// <returns>DataReader</returns>
        public virtual DbDataReader GetDeviceConnections(long connId, string sellangfield)
        {
            if (this.conn == null)
                throw new System.InvalidOperationException("Connection member 'conn' cannot be null");

            StringBuilder sb = new StringBuilder();
            // Returns one connection with its name in the selected language; sellangfield is
            // formatted into both the SELECT and the ORDER BY.
            sb.AppendFormat("SELECT [Connections].*, [Names].[{0}] FROM [Connections] INNER JOIN [Names] ", sellangfield);
            sb.AppendLine("ON [Connections].[NameID] = [Names].[NameID] WHERE [Connections].[ConnectionID] = @ConnectionID ");
            sb.AppendFormat("ORDER BY [{0}]", sellangfield);

            DbParameter[] pars = { this.CreateParameter("@ConnectionID", connId) };

            DbDataReader reader = this.ExecuteQuery(this.conn, sb.ToString(), pars);
            return (reader);
        }

        /// <summary>
        /// This querie is called in the device identifier. All the connections related to the selected series in device type are taken and they
        /// are ordered by different columns depending on the connection.
        /// </summary>
        /// <param name="devicetypeID">Identifier of the device type selected.</param>
        /// <param name="displayname">Name of the series to show.</param>
        /// <param name="sellangfield">Identifier of the language field.</param>
        /// <returns>Reader generated as a result of the query.</returns>
        public virtual DbDataReader GetDeviceConnections(string sellangfield, long devicetypeID, string displayname)
        {
            if (this.conn == null)
                throw new System.InvalidOperationException("Connection member 'conn' cannot be null");

            StringBuilder sb = new StringBuilder();
            // Lists each connection of a series with code, CodeID, address type, translated name,
            // masks and GenericNameID.
            sb.AppendFormat("SELECT DISTINCT [Connections].[Code], [Connections].[CodeID], [Connections].[AddressType], [Names].[{0}], ", sellangfield);
            sb.AppendLine("[DeviceGroups].[ZoneMask], [DeviceGroups].[ApplicationMask], [Connections].[GenericNameID] ");
            sb.AppendLine("FROM ((((((([DeviceFamily] INNER JOIN [DeviceModels] ON [DeviceFamily].[FamilyCode] = [DeviceModels].[FamilyCode] ) ");
            sb.AppendLine("INNER JOIN [DeviceModelName] ON [DeviceModels].[DeviceModelID] = [DeviceModelName].[DeviceModelID] ) ");
            sb.AppendLine("INNER JOIN [DeviceGroups] ON [DeviceModelName].[DeviceGroupID] = [DeviceGroups].[DeviceGroupID] ) ");
            sb.AppendLine("INNER JOIN [DeviceDisplay] ON [DeviceGroups].[DeviceDisplayID] = [DeviceDisplay].[DeviceDisplayID] ) ");
            sb.AppendLine("INNER JOIN [Devices] ON [DeviceGroups].[DeviceGroupID] = [Devices].[DeviceGroupID] ) ");
            sb.AppendLine("INNER JOIN [OptionBoards] ON [Devices].[OptionBoardID] = [OptionBoards].[OptionBoardID] ) ");
            sb.AppendLine("INNER JOIN [Connections] ON [Connections].[ConnectionID] = [OptionBoards].[ConnectionID] ) ");
            sb.AppendLine("INNER JOIN [Names] ON [Connections].[NameID] = [Names].[NameID] ");
            // devicetypeID and displayname are both bound, and the display is matched by exact
            // DisplayName.
            sb.AppendLine("WHERE ([DeviceFamily].[DeviceTypeID] = @DeviceTypeID) AND ([DeviceDisplay].[DisplayName] = @DisplayName) ");
            sb.AppendFormat("ORDER BY [Names].[{0}]", sellangfield);

            DbParameter[] pars = { this.CreateParameter("@DeviceTypeID", devicetypeID), this.CreateParameter("@DisplayName", displayname) };

            DbDataReader reader = this.ExecuteQuery(this.conn, sb.ToString(), pars);
            return (reader);
        }
        #endregion

        #region table "Conversions"
        /// <summary>
        /// This querie is called to the device conversion. Get the devices families (CIMR, CIPR, FNIO, etc.) availables to convert
        /// from the source display name, firmware, KVA value and connection.
        /// </summary>
        /// <returns>DataReader</returns>
        public virtual DbDataReader GetConversionSeries(string sourcedisplayname, long sourcefirmware, string sourceKVA, long sourceconnection)
        {
            if (this.conn == null)
                throw new System.InvalidOperationException("Connection member 'conn' cannot be null");

            StringBuilder sb = new StringBuilder();
            // The first arm finds conversions whose KVA is listed in ConversionsKVAMotors. Source
            // display, firmware, KVA and connection must all match exactly.
            sb.AppendLine("SELECT [Conversions].[ConversionID],[Conversions].[SourceFamilyCode], [Conversions].[TargetFamilyCode], [DeviceDisplay].[DisplayName], [Conversions].[ZoneMask] FROM (((([Conversions] INNER JOIN [ConversionsConnections] ON [Conversions].[ConversionID] = [ConversionsConnections].[ConversionID])");
            sb.AppendLine(" INNER JOIN [ConversionsKVAMotors] ON [Conversions].[ConversionID] = [ConversionsKVAMotors].[ConversionId]) INNER JOIN [ConversionsFirmwares] ON [Conversions].[ConversionID] = [ConversionsFirmwares].[ConversionID]) INNER JOIN [DeviceDisplay] ON [Conversions].[TargetDeviceDisplayID] = [DeviceDisplay].[DeviceDisplayID])");
            // DeviceDisplay is joined twice: the unaliased copy is the target display whose name
            // is returned, and DeviceDisplay_1 is the source display matched against the
            // parameter.
            sb.AppendLine(" INNER JOIN [DeviceDisplay] AS [DeviceDisplay_1] ON [Conversions].[SourceDeviceDisplayID] = [DeviceDisplay_1].[DeviceDisplayID] WHERE [DeviceDisplay_1].[DisplayName]=@SourceDisplayName AND  [ConversionsFirmwares].[SourceFirmwareNumber]=@SourceFirmwareNumber AND [ConversionsKVAMotors].[SourceKVAValue]=@SourceKVAValue AND  [ConversionsConnections].[SourceConnectionCodeID]=@SourceConnection GROUP BY [Conversions].[ConversionID], [Conversions].[SourceFamilyCode], [Conversions].[TargetFamilyCode], [DeviceDisplay].[DisplayName], [Conversions].[ZoneMask]");
            // UNION adds the conversions whose KVA is listed in ConversionsKVAs and drops rows
            // that both arms return, so a conversion listed in both tables appears once.
            sb.AppendLine("UNION SELECT [Conversions].[ConversionID],[Conversions].[SourceFamilyCode], [Conversions].[TargetFamilyCode], [DeviceDisplay].[DisplayName], [Conversions].[ZoneMask] FROM (((([Conversions] INNER JOIN [ConversionsConnections] ON [Conversions].[ConversionID] = [ConversionsConnections].[ConversionID])");
            sb.AppendLine(" INNER JOIN [ConversionsKVAs] ON [Conversions].[ConversionID] = [ConversionsKVAs].[ConversionId]) INNER JOIN [ConversionsFirmwares] ON [Conversions].[ConversionID] = [ConversionsFirmwares].[ConversionID]) INNER JOIN [DeviceDisplay] ON [Conversions].[TargetDeviceDisplayID] = [DeviceDisplay].[DeviceDisplayID])");
            sb.AppendLine(" INNER JOIN [DeviceDisplay] AS [DeviceDisplay_1] ON [Conversions].[SourceDeviceDisplayID] = [DeviceDisplay_1].[DeviceDisplayID] WHERE [DeviceDisplay_1].[DisplayName]=@SourceDisplayName AND  [ConversionsFirmwares].[SourceFirmwareNumber]=@SourceFirmwareNumber AND [ConversionsKVAs].[SourceKVAValue]=@SourceKVAValue AND  [ConversionsConnections].[SourceConnectionCodeID]=@SourceConnection GROUP BY [Conversions].[ConversionID], [Conversions].[SourceFamilyCode], [Conversions].[TargetFamilyCode], [DeviceDisplay].[DisplayName], [Conversions].[ZoneMask];");
            // Each named parameter is bound once and used by both arms of the UNION.
            DbParameter[] pars =
            {
                this.CreateParameter("@SourceDisplayName", sourcedisplayname),
                this.CreateParameter("@SourceFirmwareNumber", sourcefirmware),
                this.CreateParameter("@SourceKVAValue", sourceKVA),
                this.CreateParameter("@SourceConnection", sourceconnection)
            };

            DbDataReader reader = this.ExecuteQuery(this.conn, sb.ToString(), pars);
            return (reader);
        }

        /// <summary>
        /// Returns the connection mapping rows of the conversion from the source to the target
        /// family for one source connection.
        /// </summary>
        public DbDataReader GetConversionConnection(string source, string target, long sourceConnID)
        {
            if (this.conn == null)
                throw new System.InvalidOperationException("Connection member 'conn' cannot be null");

            StringBuilder sb = new StringBuilder();
            sb.AppendLine("SELECT [ConversionsConnections].*");
            sb.AppendLine("FROM [Conversions] INNER JOIN [ConversionsConnections]");
            sb.AppendLine("ON [Conversions].[ConversionID] = [ConversionsConnections].[ConversionID]");
            sb.AppendLine("WHERE ([Conversions].[SourceFamilyCode] = @SourceFamilyCode) AND");
            sb.AppendLine(" ([Conversions].[TargetFamilyCode] = @TargetFamilyCode) AND");
            sb.AppendLine(" ([ConversionsConnections].[SourceConnectionCodeID] = @SourceConnectionCodeID)");

            // source and target are family codes. sourceConnID is matched against
            // SourceConnectionCodeID, a CodeID rather than a ConnectionID.
            DbParameter[] pars = { this.CreateParameter("@SourceFamilyCode", source), this.CreateParameter("@TargetFamilyCode", target),
                                 this.CreateParameter("@SourceConnectionCodeID", sourceConnID) };
            DbDataReader reader = this.ExecuteQuery(this.conn, sb.ToString(), pars);
            return (reader);
        }

        /// <summary>
        /// Returns the firmware mapping rows for an exact source firmware, CASE number and CASE
        /// version.
        /// </summary>
        public DbDataReader GetConversionFirmwares(string source, string target, long fwnumber, long casenumber, long caseversion)
        {
            if (this.conn == null)
                throw new System.InvalidOperationException("Connection member 'conn' cannot be null");

            StringBuilder sb = new StringBuilder();
            sb.AppendLine("SELECT [ConversionsFirmwares].* FROM [Conversions] INNER JOIN [ConversionsFirmwares] ON ");
            sb.AppendLine("[Conversions].[ConversionID] = [ConversionsFirmwares].[ConversionID] ");
            sb.AppendLine(" WHERE ([Conversions].[SourceFamilyCode] = @SourceFamilyCode) AND ");
            sb.AppendLine("([Conversions].[TargetFamilyCode] = @TargetFamilyCode) AND ");
            sb.AppendLine("([ConversionsFirmwares].[SourceFirmwareNumber] = @SourceFirmwareNumber) AND ");
            sb.AppendLine("([ConversionsFirmwares].[SourceCASENumber] = @SourceCASENumber) AND ");
            sb.AppendLine("([ConversionsFirmwares].[SourceCASEVersion] = @SourceCASEVersion)");

            // All five values must match exactly; there is no fallback to nearby firmware.
            DbParameter[] pars = { this.CreateParameter("@SourceFamilyCode", source), this.CreateParameter("@TargetFamilyCode", target),
                                 this.CreateParameter("@SourceFirmwareNumber", fwnumber), this.CreateParameter("@SourceCASENumber", casenumber),
                                 this.CreateParameter("@SourceCASEVersion", caseversion) };

            DbDataReader reader = this.ExecuteQuery(this.conn, sb.ToString(), pars);
            return (reader);
        }

        /// <summary>
        /// Returns the KVA mapping rows from the source to the target family at one source KVA
        /// value. The argument order puts sourceKVA first.
        /// </summary>
        public virtual DbDataReader GetConversionKVA(string sourceKVA, string source, string target)
        {
            if (this.conn == null)
                throw new System.InvalidOperationException("Connection member 'conn' cannot be null");


            StringBuilder sb = new StringBuilder();
            sb.AppendLine("SELECT [ConversionsKVAs].* FROM [Conversions] INNER JOIN [ConversionsKVAs] ON ");
            sb.AppendLine("[Conversions].[ConversionID] = [ConversionsKVAs].[ConversionID] ");
            sb.AppendLine("WHERE ([Conversions].[SourceFamilyCode] = @SourceFamilyCode) AND ");
            sb.AppendLine(" ([Conversions].[TargetFamilyCode] = @TargetFamilyCode) AND ");
            sb.AppendLine(" ([ConversionsKVAs].[SourceKVAValue] = @SourceKVAValue)");

            DbParameter[] pars = { this.CreateParameter("@SourceFamilyCode", source), this.CreateParameter("@TargetFamilyCode", target),
                                 this.CreateParameter("@SourceKVAValue", sourceKVA) };
            DbDataReader reader = this.ExecuteQuery(this.conn, sb.ToString(), pars);
            return (reader);
        }

        public virtual DbDataReader GetConversionKVAMotors(string sourceKVA, string source, string target, string sourceMotor)
        {
            if (this.conn == null)
                throw new System.InvalidOperationException("Connection member 'conn' cannot be null");

            // Returns Conversions columns joined with ConversionsKVAMotors, narrowed to one source
            // KVA and source motor name. The filter columns are written without table prefixes.
            string sql = "SELECT * FROM [Conversions] LEFT JOIN [ConversionsKVAMotors] ON [Conversions].[ConversionID] = [ConversionsKVAMotors].[ConversionID] " +
                         "WHERE ([SourceFamilyCode] = @SourceFamilyCode) AND ([TargetFamilyCode] = @TargetFamilyCode) AND " +
                         "([SourceKVAValue] = @SourceKVAValue) AND ([SourceMotorName] = @SourceMotorName)";

            DbParameter[] pars = { this.CreateParameter("@SourceFamilyCode", source), this.CreateParameter("@TargetFamilyCode", target),
                                 this.CreateParameter("@SourceKVAValue", sourceKVA), this.CreateParameter("@SourceMotorName", sourceMotor) };

            DbDataReader reader = this.ExecuteQuery(this.conn, sql, pars);
            return (reader);
        }

        /// <summary>
        /// This method is called when user is converting devices.
        /// </summary>
        /// <param name="sourceKVA">KVA's value required.</param>
        /// <param name="source">Source family code series.</param>
        /// <param name="target">Target family code series.</param>
        /// <returns>Data reader with the motor name.</returns>
        public virtual DbDataReader GetConversionMotors(string source, string target, string sourceKVA)
        {
            if (this.conn == null)
                throw new System.InvalidOperationException("Connection member 'conn' cannot be null");

            // Works like GetConversionKVAMotors without the motor name test, so every motor listed
            // for the KVA comes back.
            string sql = "SELECT * FROM [Conversions] LEFT JOIN [ConversionsKVAMotors] ON [Conversions].[ConversionID] = [ConversionsKVAMotors].[ConversionID] " +
                         "WHERE ([SourceFamilyCode] = @SourceFamilyCode) AND ([TargetFamilyCode] = @TargetFamilyCode) AND " +
                         "([SourceKVAValue] = @SourceKVAValue)";

            DbParameter[] pars = { this.CreateParameter("@SourceFamilyCode", source), this.CreateParameter("@TargetFamilyCode", target),
                                 this.CreateParameter("@SourceKVAValue", sourceKVA) };

            DbDataReader reader = this.ExecuteQuery(this.conn, sql, pars);
            return (reader);
        }

        #endregion

        #region table "ConversionsRules"
        /// <summary>
        /// This querie is called to the device management window when the converter generates the conversion output. Also
        /// generated by device conversion window during the settings import (no used).
        /// </summary>
        /// <param name="conRuleId">Indentifier of a conversion.</param>
        /// <returns>DataReader</returns>
        public DbDataReader GetConversionRules(long conRuleId)
        {
            if (this.conn == null)
                throw new System.InvalidOperationException("Connection member 'conn' cannot be null");

            // Returns all rules of one conversion, ordered by ParameterCode.
            string sql = "SELECT * FROM [ConversionsRules] WHERE [ConversionsRuleID] = @ConversionsRuleID ORDER BY [ParameterCode]";
            DbParameter[] pars = { this.CreateParameter("@ConversionsRuleID", conRuleId) };

            DbDataReader reader = this.ExecuteQuery(this.conn, sql, pars);
            return (reader);
        }

        #endregion

        #region table "ConversionsVariations"

        /// <summary>
        /// This querie returns a conversion variation.
        /// </summary>
        /// <param name="conVarID">Identifier of the conversion variation.</param>
        /// <returns>DataReader</returns>
        public DbDataReader GetConversionVariation(long conVarID)
        {
            if (this.conn == null)
                throw new System.InvalidOperationException("Connection member 'conn' cannot be null");

            // Returns one conversion variation by VariationID.
            DbDataReader reader = this.ExecuteQuery(this.conn, "SELECT * FROM [ConversionsVariations] WHERE [VariationID] = @VariationID ORDER BY [VariationID]", new DbParameter[] { this.CreateParameter("@VariationID", conVarID) });
            return (reader);
        }
        #endregion

        #region table "ConversionsQuestions"

        /// <summary>
        /// This querie is called to the device management window when the converter generates the conversion output. Also
        /// generated by device conversion window during the settings import (no used).
        /// </summary>
        /// <param name="conRuleID">Identifier of a conversion rule.</param>
        /// <returns>DataReader</returns>
        public DbDataReader GetConversionQuestions(long conRuleID)
        {
            if (this.conn == null)
                throw new System.InvalidOperationException("Connection member 'conn' cannot be null");

            // Returns the questions of one conversion rule, ordered by QuestionCode.
            DbDataReader reader = this.ExecuteQuery(this.conn, "SELECT * FROM [ConversionsQuestions] WHERE [ConversionsRuleID] = @ConversionsRuleID ORDER BY [QuestionCode]", new DbParameter[] { this.CreateParameter("@ConversionsRuleID", conRuleID) });
            return (reader);
        }

        #endregion

        #region table "Graphs" - table "DiagramRule"

        #endregion

        #region MANAGEMENT - IDENTIFIER
        /// <summary>
        /// This method is generated from identifier device, to get the compatible devices depending on the filters selected in the view.
        /// </summary>
        /// <param name="devType">Device type identifier</param>
        /// <param name="seriesName">Family Code</param>
        /// <param name="voltage">Device voltage</param>
        /// <param name="motor">Device motor capacity</param>
        /// <param name="connCodeId">Connection code identifier</param>
        /// <param name="devMode">Mode identifier</param>
        /// <param name="firmwareBase">Minimum firmware number</param>
        /// <param name="firmwareTop">Maximum firmware number</param>
        /// <param name="optionBoardFirmware">Option board firmware</param>
        /// <returns>Collection of querie results</returns>
        public virtual DbDataReader GetDeviceEV(long devType, string seriesName, string voltage, long motor, long connCodeId,
                                              long devMode, long firmwareBase, long firmwareTop, long optionBoardFirmware, int stdOrAdv, string language)
        {
            if (this.conn == null)
                throw new System.InvalidOperationException("Connection member 'conn' cannot be null");

            // Each row lists device, firmware, option board, config string, connection and
            // function group data for one set of filters, with the connection name in the given
            // language.
            StringBuilder sbquery = new StringBuilder();
            sbquery.AppendLine("SELECT [DeviceFamily].[DeviceTypeID], [DeviceModels].*, [DeviceGroups].*, ");
            sbquery.AppendLine("[DeviceFirmwares].[FirmwareNumber] AS [DevFirmware], [DeviceFirmwares].[CASENumber], ");
            sbquery.AppendLine("[DeviceFirmwares].[CASEVersion], [DeviceFirmwares].[IsStandard], [OptionBoards].[OptionBoardID], [OptionBoards].[OptionBoardMode], ");
            sbquery.AppendLine("[OptionBoards].[OptionBoardName], [OptionBoards].[OptionBoardGroupID], [OptionBoardVariations].[FirmwareNumber] AS [OptBoardFirmware], ");
            sbquery.AppendLine("[DeviceConfigString].[ConfigString] AS [DeviceConfigString], [Devices].[VariationGroupID], ");
            // language is formatted in as a Names column. AppendFormat adds no line break, so the
            // trailing space keeps FROM separate.
            sbquery.AppendFormat("[Connections].*,[Names].[{0}], [DeviceDisplay].[DisplayName], [DeviceDisplay].[DisplayType], [FunctionGroups].* ", language);
            sbquery.AppendLine("FROM (((((((((((([DeviceFamily] INNER JOIN [DeviceModels] ON [DeviceFamily].[FamilyCode] = [DeviceModels].[FamilyCode] ) ");
            sbquery.AppendLine("INNER JOIN [DeviceModelName] ON [DeviceModelName].[DeviceModelID] = [DeviceModels].[DeviceModelID] ) ");
            sbquery.AppendLine("INNER JOIN [DeviceGroups] ON [DeviceGroups].[DeviceGroupID] = [DeviceModelName].[DeviceGroupID] ) ");
            sbquery.AppendLine("INNER JOIN [DeviceDisplay] ON [DeviceDisplay].[DeviceDisplayID] = [DeviceGroups].[DeviceDisplayID] ) ");
            sbquery.AppendLine("INNER JOIN [Devices] ON [Devices].[DeviceGroupID] = [DeviceGroups].[DeviceGroupID] ) ");
            sbquery.AppendLine("INNER JOIN [FunctionGroups] ON [FunctionGroups].[FuncGroupID] = [Devices].[FuncGroupID] ) ");
            sbquery.AppendLine("INNER JOIN [DeviceFirmwareGroups] ON [DeviceFirmwareGroups].[VariationGroupID] = [Devices].[VariationGroupID] ) ");
            sbquery.AppendLine("INNER JOIN [DeviceFirmwares] ON [DeviceFirmwares].[VariationID] = [DeviceFirmwareGroups].[VariationID] ) ");
            sbquery.AppendLine("INNER JOIN [OptionBoards] ON [OptionBoards].[OptionBoardID] = [Devices].[OptionBoardID] ) ");
            sbquery.AppendLine("INNER JOIN [Connections] ON [Connections].[ConnectionID] = [OptionBoards].[ConnectionID] ) ");
            sbquery.AppendLine("INNER JOIN [OptionBoardVariations] ON [OptionBoardVariations].[OptionBoardGroupID] = [OptionBoards].[OptionBoardGroupID] ) ");
            sbquery.AppendLine("INNER JOIN [Names] ON [Connections].[NameID] = [Names].[NameID] ) ");
            sbquery.AppendLine("INNER JOIN [DeviceConfigString] ON [DeviceConfigString].[DeviceModelID] = [DeviceModels].[DeviceModelID] ");
            sbquery.AppendLine("WHERE (([DeviceFamily].[DeviceTypeID] = @DeviceTypeID) AND ");
            sbquery.AppendLine(" ([FunctionGroups].[DeviceMode] = [OptionBoards].[OptionBoardMode]) AND ");
            sbquery.AppendLine(" ([DeviceFamily].[FamilyCode] = @FamilyCode) AND ");
            sbquery.AppendLine(" ([DeviceModels].[Voltage] = @Voltage) AND ");
            sbquery.AppendLine(" ([DeviceModels].[MotorCapacity] = @MotorCapacity) AND ");
            sbquery.AppendLine(" [DeviceConfigString].[DeviceGroupID] = [Devices].[DeviceGroupID] AND ");
            sbquery.AppendLine(" [DeviceConfigString].[OptionBoardID] = [Devices].[OptionBoardID] AND ");
            sbquery.AppendLine(" [DeviceConfigString].[VariationGroupID] = [Devices].[VariationGroupID] AND ");
            // A stdOrAdv equal to DeviceFirmwareType.Standard keeps models with no Specifications.
            // Any other value keeps models whose Specifications is one of the three literal codes
            // in the text.
            sbquery.AppendLine( stdOrAdv == (int)DeviceFirmwareType.Standard ? " [DeviceModels].[Specifications] IS NULL AND " : " [DeviceModels].[Specifications] IN ('M', 'MA', 'RM') AND ");
            sbquery.AppendLine(" ([Connections].[CodeID] = @ConnectionCodeID ) AND ");
            sbquery.AppendLine(" ([FunctionGroups].[DeviceMode] = @DeviceMode) AND ");
            // BETWEEN includes both ends, so firmwareBase 1000 and firmwareTop 1020 admit 1000 and
            // 1020 themselves.
            sbquery.AppendLine(" ([DeviceFirmwares].[FirmwareNumber] BETWEEN @FirmwareBase AND @Firmwaretop) AND ");
            sbquery.AppendLine(" ([OptionBoardVariations].[FirmwareNumber] <= @OptionBoardFirmware )) ");
            // Sorts by highest device firmware, then highest option board firmware, then
            // TypeOption ascending.
            sbquery.AppendLine("ORDER BY [DeviceFirmwares].[FirmwareNumber] DESC, [OptionBoardVariations].[FirmwareNumber] DESC, [TypeOption] ASC");

            // Nine parameters are bound by name; stdOrAdv and language shape the text instead.
            DbParameter[] pars = { CreateParameter("@DeviceTypeID", devType), CreateParameter("@FamilyCode", seriesName), CreateParameter("@Voltage", voltage),
                                 CreateParameter("@MotorCapacity", motor), CreateParameter("@ConnectionCodeID", connCodeId), CreateParameter("@DeviceMode", devMode),
                                 CreateParameter("@FirmwareBase", firmwareBase), CreateParameter("@FirmwareTop", firmwareTop), CreateParameter("@OptionBoardFirmware", optionBoardFirmware) };

            DbDataReader reader = this.ExecuteQuery(this.conn, sbquery.ToString(), pars);
            return (reader);
        }

        /// <summary>
        /// This method is called to get compatible devices depends on the firmware number, connection and other specifications.
        /// </summary>
        /// <param name="voltage">Voltage of the device</param>
        /// <param name="motorid">Motor capacity of the device</param>
        /// <param name="specs">Especifications</param>
        /// <param name="devType">Device type identifier</param>
        /// <param name="seriesName">Family Code</param>
        /// <param name="connCodeId">Connection code identifier</param>
        /// <param name="devMode">Mode identifier</param>
        /// <param name="optionBoardFirmware">Option board firmware</param>
        /// <returns>Collection of sql query results</returns>
        public virtual DbDataReader GetCompatibleDeviceWithConnection(string voltage, long motorid, string specs,
                                                                     long devType, string seriesName, long connCodeId, long devMode, long optionBoardFirmware, string language)
        {
            if (this.conn == null)
                throw new System.InvalidOperationException("Connection member 'conn' cannot be null");

            // Device type and family are always bound. Voltage, capacity and specifications are
            // added only when their clauses are.
            List<DbParameter> parameterList = new List<DbParameter>();
            parameterList.Add(CreateParameter("@DeviceTypeID", devType));
            parameterList.Add(CreateParameter("@FamilyCode", seriesName));

            StringBuilder sb = new StringBuilder();
            sb.AppendLine("SELECT DISTINCT [DeviceFamily].[DeviceTypeID], [DeviceModels].*, [DeviceGroups].*, [DeviceFirmwares].[FirmwareNumber] AS [DevFirmware], [DeviceFirmwares].[CASENumber], ");
            sb.AppendLine("[DeviceFirmwares].[CASEVersion], [DeviceFirmwares].[IsStandard], [OptionBoards].[OptionBoardID], [OptionBoards].[OptionBoardMode], ");
            sb.AppendLine(" [OptionBoards].[OptionBoardName], [OptionBoards].[OptionBoardGroupID], [OptionBoardVariations].[FirmwareNumber] AS [OptBoardFirmware], ");
            sb.AppendFormat("[DeviceConfigString].[ConfigString] AS [DeviceConfigString], [Connections].*, [Names].[{0}], [DeviceDisplay].[DisplayName], ", language);
            sb.AppendLine("[DeviceDisplay].[DisplayType], [FunctionGroups].*, [Devices].[VariationGroupID]");
            sb.AppendLine("FROM (((((((((((([DeviceFamily] INNER JOIN [DeviceModels] ON [DeviceFamily].[FamilyCode] = [DeviceModels].[FamilyCode]) ");
            sb.AppendLine("INNER JOIN [DeviceModelName] ON [DeviceModels].[DeviceModelID] = [DeviceModelName].[DeviceModelID]) ");
            sb.AppendLine("INNER JOIN [DeviceGroups] ON [DeviceModelName].[DeviceGroupID] = [DeviceGroups].[DeviceGroupID]) ");
            sb.AppendLine("INNER JOIN [DeviceDisplay] ON [DeviceGroups].[DeviceDisplayID] = [DeviceDisplay].[DeviceDisplayID]) ");
            sb.AppendLine("INNER JOIN [Devices] ON [Devices].[DeviceGroupID] = [DeviceGroups].[DeviceGroupID]) ");
            sb.AppendLine("INNER JOIN [FunctionGroups] ON [Devices].[FuncGroupID] = [FunctionGroups].[FuncGroupID]) ");
            sb.AppendLine("INNER JOIN [DeviceFirmwareGroups] ON [Devices].[VariationGroupID] = [DeviceFirmwareGroups].[VariationGroupID]) ");
            sb.AppendLine("INNER JOIN [DeviceFirmwares] ON [DeviceFirmwareGroups].[VariationID] = [DeviceFirmwares].[VariationID]) ");
            sb.AppendLine("INNER JOIN [OptionBoards] ON [Devices].[OptionBoardID] = [OptionBoards].[OptionBoardID]) ");
            sb.AppendLine("INNER JOIN [OptionBoardVariations] ON [OptionBoards].[OptionBoardGroupID] = [OptionBoardVariations].[OptionBoardGroupID]) ");
            sb.AppendLine("INNER JOIN [Connections] ON [OptionBoards].[ConnectionID] = [Connections].[ConnectionID]) ");
            sb.AppendLine("INNER JOIN [Names] ON [Connections].[NameID] = [Names].[NameID]) ");
            sb.AppendLine("INNER JOIN [DeviceConfigString] ON [DeviceModels].[DeviceModelID] = [DeviceConfigString].[DeviceModelID] ");
            sb.AppendLine("WHERE ( ([DeviceFamily].[DeviceTypeID] = @DeviceTypeID ) AND ");
            sb.AppendLine(" ([DeviceFamily].[FamilyCode] = @FamilyCode) AND ([FunctionGroups].[DeviceMode] = [OptionBoards].[OptionBoardMode]) AND ");

            // A null or empty voltage drops the voltage test, so every voltage matches.
            if (!String.IsNullOrEmpty(voltage))
            {
                sb.AppendLine(" ([DeviceModels].[Voltage] = @Voltage) AND ");
                parameterList.Add(CreateParameter("@Voltage", voltage));
            }

            // A negative motorid drops the capacity test; for example, -1 means any capacity,
            // while 0 and above must match exactly. Convert.ToInt32 throws OverflowException
            // outside the int range.
            if (Convert.ToInt32(motorid) >= 0)
            {
                sb.AppendLine(" ([DeviceModels].[MotorCapacity] = @MotorCapacity) AND ");
                parameterList.Add(CreateParameter("@MotorCapacity", motorid));
            }

            // A null or empty specs drops the Specifications test.
            if (!String.IsNullOrEmpty(specs))
            {
                sb.AppendLine(" ([DeviceModels].[Specifications] = @Specifications) AND ");
                parameterList.Add(CreateParameter("@Specifications", specs));
            }

            // These three values are bound on every call, whatever optional filters were added.
            parameterList.Add(CreateParameter("@ConnectionCode", connCodeId));
            parameterList.Add(CreateParameter("@DeviceMode", devMode));
            parameterList.Add(CreateParameter("@OptionBoardFirmware", optionBoardFirmware));
            sb.AppendLine(" ([Connections].[CodeID] = @ConnectionCode) AND ([FunctionGroups].[DeviceMode] = @DeviceMode) AND ");
            sb.AppendLine(" ([OptionBoardVariations].[FirmwareNumber] <= @OptionBoardFirmware) AND ");
            sb.AppendLine(" ([DeviceConfigString].[DeviceGroupID] = [Devices].[DeviceGroupID]) AND ");
            sb.AppendLine(" ([DeviceConfigString].[OptionBoardID] = [Devices].[OptionBoardID]) AND ");
            sb.AppendLine(" ([DeviceConfigString].[VariationGroupID] = [Devices].[VariationGroupID]) ) ");
            // Sorts by highest device firmware and option board firmware first. Device firmware is
            // not bounded here; only the option board firmware is.
            sb.AppendLine("ORDER BY [DeviceFirmwares].[FirmwareNumber] DESC, [OptionBoardVariations].[FirmwareNumber] DESC, [DeviceModels].[TypeOption] ASC");

            // Five fixed parameters plus up to three optional ones.
            DbParameter[] pars = parameterList.ToArray();

            DbDataReader reader = this.ExecuteQuery(this.conn, sb.ToString(), pars);
            return (reader);
        }

        /// <summary>
        /// This querie returns the inverter devices matching the communications name, connection and mode.
        /// </summary>
        /// <param name="moveModel">Communications name pattern of the device.</param>
        /// <param name="connCodeId">Connection code identifier.</param>
        /// <param name="devMode">Mode identifier.</param>
        /// <returns>DataReader</returns>
        public virtual DbDataReader IsFirmwareNumberInverter(string moveModel, long connCodeId, long devMode)
        {
            if (this.conn == null)
                throw new System.InvalidOperationException("Connection member 'conn' cannot be null");

            StringBuilder sb = new StringBuilder();
            // Returns the same columns as the device-with-connection queries, found only from a
            // comms name, connection code and mode, with no firmware bound.
            sb.AppendLine("SELECT [DeviceFamily].[DeviceTypeID], [DeviceModels].*, [DeviceGroups].*, [DeviceFirmwares].[FirmwareNumber] AS [DevFirmware], [DeviceFirmwares].[CASENumber], ");
            sb.AppendLine("[DeviceFirmwares].[CASEVersion], [DeviceFirmwares].[IsStandard], [OptionBoards].[OptionBoardID], [OptionBoards].[OptionBoardMode], ");
            sb.AppendLine("[OptionBoards].[OptionBoardName], [OptionBoardVariations].[FirmwareNumber] AS [OptBoardFirmware], [DeviceConfigString].[ConfigString] AS [DeviceConfigString], ");
            sb.AppendLine("[OptionBoards].[OptionBoardGroupID], [Connections].*, [Names].*");
            sb.AppendLine("FROM (((((((((((([DeviceFamily] INNER JOIN [DeviceModels] ON [DeviceFamily].[FamilyCode] = [DeviceModels].[FamilyCode])");
            sb.AppendLine("INNER JOIN [DeviceModelName] ON [DeviceModels].[DeviceModelID] = [DeviceModelName].[DeviceModelID])");
            sb.AppendLine("INNER JOIN [DeviceGroups] ON [DeviceModelName].[DeviceGroupID] = [DeviceGroups].[DeviceGroupID])");
            sb.AppendLine("INNER JOIN [Devices] ON [DeviceGroups].[DeviceGroupID] = [Devices].[DeviceGroupID])");
            sb.AppendLine("INNER JOIN [FunctionGroups] ON [Devices].[FuncGroupID] = [FunctionGroups].[FuncGroupID])");
            sb.AppendLine("INNER JOIN [DeviceCommsName] ON [DeviceModels].[DeviceModelID] = [DeviceCommsName].[DeviceModelID])");
            sb.AppendLine("INNER JOIN [DeviceFirmwareGroups] ON [Devices].[VariationGroupID] = [DeviceFirmwareGroups].[VariationGroupID])");
            sb.AppendLine("INNER JOIN [DeviceFirmwares] ON [DeviceFirmwareGroups].[VariationID] = [DeviceFirmwares].[VariationID])");
            sb.AppendLine("INNER JOIN [OptionBoards] ON [Devices].[OptionBoardID] = [OptionBoards].[OptionBoardID])");
            sb.AppendLine("INNER JOIN [OptionBoardVariations] ON [OptionBoardVariations].[OptionBoardGroupID] = [OptionBoards].[OptionBoardGroupID])");
            sb.AppendLine("INNER JOIN [Connections] ON [OptionBoards].[ConnectionID] = [Connections].[ConnectionID])");
            sb.AppendLine("INNER JOIN [Names] ON [Connections].[NameID] = [Names].[NameID])");
            sb.AppendLine("INNER JOIN [DeviceConfigString] ON [DeviceModels].[DeviceModelID] = [DeviceConfigString].[DeviceModelID]");
            // moveModel goes through CreateParameter, so it is used as the LIKE pattern exactly as
            // the caller wrote it.
            sb.AppendLine("WHERE ( ([DeviceCommsName].[DeviceCommsName] LIKE @ModelName ) AND");
            sb.AppendLine(" ([FunctionGroups].[DeviceMode] = [OptionBoards].[OptionBoardMode]) AND");
            sb.AppendLine(" ([Connections].[CodeID] = @CodeID) AND");
            sb.AppendLine(" ([FunctionGroups].[DeviceMode] = @DeviceMode) AND");
            sb.AppendLine(" ([DeviceCommsName].[OptionBoardID] = [Devices].[OptionBoardID]) AND");
            // Comms name, device group and option board must agree on zone and board, so a comms
            // name matches only the devices it was defined for.
            sb.AppendLine(" ([DeviceCommsName].[ZoneID] = [DeviceGroups].[ZoneID]) AND");
            sb.AppendLine(" ([DeviceConfigString].[DeviceGroupID] = [Devices].[DeviceGroupID]) AND ");
            sb.AppendLine(" ([DeviceConfigString].[OptionBoardID] = [Devices].[OptionBoardID]) AND ");
            sb.AppendLine(" ([DeviceConfigString].[VariationGroupID] = [Devices].[VariationGroupID]))");
            sb.AppendLine("ORDER BY [DeviceFirmwares].[FirmwareNumber] DESC, [OptionBoardVariations].[FirmwareNumber] DESC, [DeviceModels].[TypeOption] ASC");

            // Only the pattern, connection code and mode are bound, so all firmwares of the
            // matching devices come back, highest first.
            DbParameter[] pars = { CreateParameter("@ModelName", moveModel), CreateParameter("@CodeID", connCodeId), CreateParameter("@DeviceMode", devMode) };

            DbDataReader reader = this.ExecuteQuery(this.conn, sb.ToString(), pars);
            return (reader);
        }

        /// <summary>
        /// This querie returns the servo devices matching the family, voltage and motor capacity.
        /// </summary>
        /// <param name="seriesName">Family Code</param>
        /// <param name="voltage">Device voltage</param>
        /// <param name="motor">Device motor capacity</param>
        /// <returns>DataReader</returns>
        public virtual DbDataReader IsFirmwareNumberServo(string seriesName, string voltage, long motor)
        {
            if (this.conn == null)
                throw new System.InvalidOperationException("Connection member 'conn' cannot be null");

            StringBuilder sb = new StringBuilder();
            // Returns model, names, firmware and device columns with zone and masks for a family,
            // voltage and capacity, one row per distinct combination.
            sb.AppendLine("SELECT DISTINCT [DeviceModels].*, [DeviceModelName].[ModelName], [DeviceCommsName].[DeviceCommsName], [DeviceFirmwares].*, [Devices].*,");
            sb.AppendLine("[DeviceGroups].[ZoneID], [DeviceGroups].[ZoneMask], [DeviceGroups].[ApplicationMask]");
            sb.AppendLine("FROM (((((( [DeviceModels] INNER JOIN [DeviceModelName] ON [DeviceModels].[DeviceModelID] = [DeviceModelName].[DeviceModelID])");
            sb.AppendLine("INNER JOIN [DeviceGroups] ON [DeviceModelName].[DeviceGroupID] = [DeviceGroups].[DeviceGroupID])");
            sb.AppendLine("INNER JOIN [Devices] ON [DeviceGroups].[DeviceGroupID] = [Devices].[DeviceGroupID])");
            sb.AppendLine("INNER JOIN [DeviceFirmwareGroups] ON [Devices].[VariationGroupID] = [DeviceFirmwareGroups].[VariationGroupID])");
            sb.AppendLine("INNER JOIN [DeviceFirmwares] ON [DeviceFirmwareGroups].[VariationID] = [DeviceFirmwares].[VariationID])");
            sb.AppendLine("INNER JOIN [DeviceCommsName] ON [DeviceModels].[DeviceModelID] = [DeviceCommsName].[DeviceModelID])");
            sb.AppendLine("INNER JOIN [DeviceConfigString] ON [DeviceModels].[DeviceModelID] = [DeviceConfigString].[DeviceModelID]");
            sb.AppendLine("WHERE (([DeviceModels].[FamilyCode] = @FamilyCode) AND");
            sb.AppendLine(" ([DeviceModels].[Voltage] = @Voltage) AND");
            sb.AppendLine(" ([DeviceModels].[MotorCapacity] = @MotorCapacity) AND");
            // The comms name must share the device's option board and the group's zone, the same
            // rule as in IsFirmwareNumberInverter.
            sb.AppendLine(" ([DeviceCommsName].[OptionBoardID] = [Devices].[OptionBoardID]) AND");
            sb.AppendLine(" ([DeviceCommsName].[ZoneID] = [DeviceGroups].[ZoneID]) AND");
            sb.AppendLine(" ([DeviceConfigString].[DeviceGroupID] = [Devices].[DeviceGroupID]) AND");
            sb.AppendLine(" ([DeviceConfigString].[OptionBoardID] = [Devices].[OptionBoardID]) AND");
            sb.AppendLine(" ([DeviceConfigString].[VariationGroupID] = [Devices].[VariationGroupID]))");
            // Highest firmware first.
            sb.AppendLine("ORDER BY [DeviceFirmwares].[FirmwareNumber] DESC");

            DbParameter[] pars = { CreateParameter("@FamilyCode", seriesName), CreateParameter("@Voltage", voltage), CreateParameter("@MotorCapacity", motor) };

            DbDataReader reader = this.ExecuteQuery(this.conn, sb.ToString(), pars);
            return (reader);
        }
        #endregion

        #region Multilanguage ((table "Languages")) - ((table "Zones")) - SPECIALS TABLES
        /// <summary>
        /// This querie is called to get the description of a determined NameID in the requiered language.
        /// </summary>
        /// <param name="nameId">Identifier of the NameID.</param>
        /// <returns>Data reader generated as a result of execution.</returns>
        public virtual DbDataReader GetName(int nameId)
        {
            if (this.conn == null)
                throw new System.InvalidOperationException("Connection member 'conn' cannot be null");

            string stmt = "SELECT * FROM [Names] WHERE [NameID] = @NameID";
            // The query runs on msgConn. conn must also be set, both for the guard above and for
            // CreateParameter.
            DbDataReader reader = this.ExecuteQuery(this.msgConn, stmt, new DbParameter[] { this.CreateParameter("@NameID", nameId) });
            return (reader);
        }

        /// <summary>
        /// This querie is called to get the description of a determined NameID in the requiered language.
        /// </summary>
        /// <param name="nameId">Identifier of the NameID.</param>
        /// <returns>Data reader generated as a result of execution.</returns>
        public virtual DbDataReader GetName(string nameId)
        {
            if (this.conn == null)
                throw new System.InvalidOperationException("Connection member 'conn' cannot be null");

            string stmt = "SELECT * FROM [Names] WHERE [NameID] = @NameID";
            // nameId is parsed with Convert.ToInt32: null gives 0, and non-numeric text throws
            // FormatException before the query runs.
            DbDataReader reader = this.ExecuteQuery(this.msgConn, stmt, new DbParameter[] { this.CreateParameter("@NameID", Convert.ToInt32(nameId)) });
            return (reader);
        }

        #endregion

        #region database direct access - for extern use

        #endregion

        #region table "Device Functions"
        /// <summary>
        /// This querie is called to the programming messages window. Also it's use the funcDetailID to
        /// put correct value to the operator role of the keypad.
        /// </summary>
        /// <param name="group">Identifier of the function.</param>
        /// <returns>DataReader</returns>
        public virtual DbDataReader GetDeviceFunctions(string group)
        {
            if (this.conn == null)
                throw new System.InvalidOperationException("Connection member 'conn' cannot be null");

            StringBuilder sb = new StringBuilder();
            // Pairs each function of the group with the ApplicationMask of its FunctionDetails
            // row. A function with several detail rows appears once per row.
            sb.AppendLine("SELECT [Functions].*, [FunctionDetails].[ApplicationMask] ");
            sb.AppendLine("FROM [Functions] INNER JOIN [FunctionDetails] ");
            sb.AppendLine("ON [FunctionDetails].[FuncID] = [Functions].[FuncID] ");
            sb.AppendLine("WHERE [Functions].[FuncGroupID] = @FunctionGroupID ");
            sb.AppendLine("ORDER BY [Functions].[FuncID] ASC");

            // group is bound as a string and compared with FuncGroupID.
            DbParameter[] pars = { CreateParameter("@FunctionGroupID", group) };

            // Runs on msgConn, like GetName and GetHelp.
            DbDataReader reader = this.ExecuteQuery(this.msgConn, sb.ToString(), pars);
            return (reader);
        }

        #endregion

        #region table "Function Blocks" - table "FunctionBlockCommands"
        /// <summary>
        /// This querie is called to the programming functions window.
        /// </summary>
        /// <param name="functionBlockGroup">Identifier of the function block group.</param>
        /// <returns>DataReader query results</returns>
        public virtual DbDataReader GetFunctionBlocksGroup(int functionBlockGroup, string language)
        {
            if (this.conn == null)
                throw new System.InvalidOperationException("Connection member 'conn' cannot be null");

            StringBuilder sb = new StringBuilder();
            sb.AppendLine("SELECT [FunctionBlockCommands].[FunctionBlockCommandID], [FunctionBlocks].[VariationContext], [FunctionBlockCommands].[Autocomplete], ");
            sb.AppendLine("[FunctionBlockCommands].[Code], [FunctionBlockCommands].[Token], [FunctionBlockCommands].[Snippet], [FunctionBlockCommands].[IndentationProperty], ");
            sb.AppendLine(" [FunctionBlockCommands].[OperatorDisplay], [FunctionBlockCommands].[Command], [FunctionBlockCommands].[Type], ");
            // Names is joined twice: N1 gives the command's name and N2 its category's name, both
            // in the chosen language and aliased Name and Category. Helps gives the Help text.
            sb.AppendFormat("N1.[{0}] AS [Name], N2.[{0}] AS [Category], [Helps].[{0}] AS [Help], ", language);
            sb.AppendLine("[FunctionBlockImages].[Image], [FunctionBlockImages].[SmallImage], [FunctionBlockCommands].[Length]");
            sb.AppendLine("FROM (((((([FunctionBlocks] INNER JOIN [FunctionBlockCommands] ON [FunctionBlocks].[FunctionBlockCommandID] = [FunctionBlockCommands].[FunctionBlockCommandID])");
            sb.AppendLine("INNER JOIN [Categories] ON [FunctionBlockCommands].[CategoryID] = [Categories].[CategoryID])");
            sb.AppendLine("INNER JOIN [FunctionBlockImages] ON [FunctionBlockCommands].[ImageID] = [FunctionBlockImages].[FunctionBlockImageID])");
            sb.AppendLine("INNER JOIN [Names] AS N1 ON N1.[NameID] = [FunctionBlockCommands].[NameID])");
            sb.AppendLine("INNER JOIN [Helps] ON [Helps].[HelpID] = [FunctionBlockCommands].[HelpID])");
            sb.AppendLine("INNER JOIN [Names] AS N2 ON N2.[NameID] = [Categories].[NameID])");
            sb.AppendLine("WHERE [FunctionBlocks].[FunctionBlockGroupId] = @FunctionGroupID");
            // Commands are grouped by category order, then sorted by command text.
            sb.AppendLine("ORDER BY [Categories].[CategoryOrder], [FunctionBlockCommands].[Command]");

            DbParameter[] pars = { CreateParameter("@FunctionGroupID", functionBlockGroup) };

            DbDataReader reader = this.ExecuteQuery(this.conn, sb.ToString(), pars);
            return (reader);
        }

        /// <summary>
        /// Obtain operators arguments.
        /// </summary>
        /// <param name="functionBlockId"></param>
        /// <param name="functionBlockGroupId"></param>
        /// <returns></returns>
        public virtual DbDataReader GetFunctionBlockArguments(int functionBlockId, int functionBlockGroupId, string language)
        {
            if (this.conn == null)
                throw new System.InvalidOperationException("Connection member 'conn' cannot be null");

            StringBuilder sb = new StringBuilder();
            // The first arm returns arguments tied to an option variation, with OptionID taken
            // from FunctionBlockOptions of the requested group.
            sb.AppendLine("SELECT [FunctionBlockCommandArguments].[FunctionBlockCommandID], [FunctionBlockArguments].[FunctionBlockArgumentID], [FunctionBlockOptions].[OptionID],");
            sb.AppendLine(" [FunctionBlockArguments].[Code], [FunctionBlockArguments].[RangeLower], [FunctionBlockArguments].[RangeUpper],");
            sb.AppendFormat(" N1.[{0}] AS [Name], N2.[{0}] AS [Category], [Units].[{0}] AS [Unit], [FunctionBlockCommandArguments].[BitOffset],", language);
            sb.AppendLine(" [FunctionBlockCommandArguments].[BitLength], [FunctionBlockCommandArguments].[Default], ");
            sb.AppendLine(" [FunctionBlockArguments].[Type], [FunctionBlockArguments].[Visible], [FunctionBlockArguments].[Role], [FunctionBlockCommandArguments].[ArgumentNumber]");
            sb.AppendLine("FROM (((((([Categories] INNER JOIN [FunctionBlockArguments] ON [Categories].[CategoryID] = [FunctionBlockArguments].[CategoryID]) ");
            sb.AppendLine("INNER JOIN [FunctionBlockCommandArguments] ON [FunctionBlockArguments].[FunctionBlockArgumentID] = [FunctionBlockCommandArguments].[FunctionBlockArgumentID])");
            sb.AppendLine("INNER JOIN [Names] AS N1 ON N1.[NameID] = [FunctionBlockArguments].[NameID])");
            sb.AppendLine("INNER JOIN [Units] ON [Units].[UnitID] = [FunctionBlockArguments].[UnitID])");
            sb.AppendLine("INNER JOIN [Names] AS N2 ON N2.[NameID] = [Categories].[NameID])");
            sb.AppendLine("INNER JOIN [FunctionBlocks] ON [FunctionBlocks].[FunctionBlockCommandID] = [FunctionBlockCommandArguments].[FunctionBlockCommandID])");
            // FunctionBlockOptions must match both the argument's OptionVariationID and the
            // block's group, so option rows come from that group only.
            sb.AppendLine("INNER JOIN [FunctionBlockOptions] on [FunctionBlockOptions].[OptionVariationID] = [FunctionBlockArguments].[OptionVariationID] and [FunctionBlockOptions].[FunctionBlockGroupID] = [FunctionBlocks].[FunctionBlockGroupID]");
            sb.AppendLine("WHERE [FunctionBlockCommandArguments].[FunctionBlockCommandID]=@FunctionBlockID ");
            sb.AppendLine("AND [FunctionBlockOptions].[FunctionBlockGroupID]=@FunctionBlockGroupId ");
            // UNION adds the arguments that have no option variation; their OptionID column is
            // null.
            sb.AppendLine("UNION");
            // A null literal fills the OptionID position so both arms have the same column count
            // and order, which UNION requires.
            sb.AppendLine("SELECT [FunctionBlockCommandArguments].[FunctionBlockCommandID], [FunctionBlockArguments].[FunctionBlockArgumentID], null,");
            sb.AppendLine(" [FunctionBlockArguments].[Code], [FunctionBlockArguments].[RangeLower], [FunctionBlockArguments].[RangeUpper],");
            sb.AppendFormat(" N1.[{0}] AS [Name], N2.[{0}] AS [Category], [Units].[{0}] AS [Unit], [FunctionBlockCommandArguments].[BitOffset],", language);
            sb.AppendLine(" [FunctionBlockCommandArguments].[BitLength], [FunctionBlockCommandArguments].[Default], ");
            sb.AppendLine(" [FunctionBlockArguments].[Type], [FunctionBlockArguments].[Visible], [FunctionBlockArguments].[Role], [FunctionBlockCommandArguments].[ArgumentNumber]");
            sb.AppendLine("FROM (((([Categories] INNER JOIN [FunctionBlockArguments] ON [Categories].[CategoryID] = [FunctionBlockArguments].[CategoryID]) ");
            sb.AppendLine("INNER JOIN [FunctionBlockCommandArguments] ON [FunctionBlockArguments].[FunctionBlockArgumentID] = [FunctionBlockCommandArguments].[FunctionBlockArgumentID])");
            sb.AppendLine("INNER JOIN [Names] AS N1 ON N1.[NameID] = [FunctionBlockArguments].[NameID])");
            sb.AppendLine("INNER JOIN [Units] ON [Units].[UnitID] = [FunctionBlockArguments].[UnitID])");
            sb.AppendLine("INNER JOIN [Names] AS N2 ON N2.[NameID] = [Categories].[NameID]");
            sb.AppendLine("WHERE ([FunctionBlockCommandArguments].[FunctionBlockCommandID]=@FunctionBlockID ");
            sb.AppendLine("AND [FunctionBlockArguments].[OptionVariationID] IS NULL )");
            // This ORDER BY sorts the whole union by ArgumentNumber, so arguments from both arms
            // are interleaved in argument order.
            sb.AppendLine("ORDER BY [FunctionBlockCommandArguments].[ArgumentNumber]");

            // @FunctionBlockID is used in both arms, while @FunctionBlockGroupId appears only in
            // the first.
            DbParameter[] pars = { this.CreateParameter("@FunctionBlockID", functionBlockId), this.CreateParameter("@FunctionBlockGroupId", functionBlockGroupId) };

            DbDataReader reader = this.ExecuteQuery(this.conn, sb.ToString(), pars);
            return (reader);
        }
        #endregion

        #region table "Status" - table "ParameterCategories" - table "Help" - table "Languages" - table "Functions"
        /// <summary>
        /// This querie is called to obtain the description of the function blocks.
        /// </summary>
        /// <param name="helpId">Identifier of the Function Block.</param>
        /// <returns>DataReader</returns>
        public virtual DbDataReader GetHelp(long helpId)
        {
            // Guards msgConn, the connection this query runs on; CreateParameter still goes
            // through conn.
            if (this.msgConn == null)
                throw new System.InvalidOperationException("Connection member 'msgConn' cannot be null");

            string sql = "SELECT * FROM [Helps] WHERE [HelpID] = @HelpID";
            // Returns all columns of one Helps row.
            DbDataReader reader = this.ExecuteQuery(this.msgConn, sql, new DbParameter[] { this.CreateParameter("@HelpID", helpId) });
            return (reader);
        }
        #endregion

        #region table "MotorCapacities" - table "MotorVoltages" - table "MotorSerialEncoder" - table "MotorDesignRevision"
        #region table "MotorGearRatio" - table "MotorGearType" - table "MotorShaftEndSpec" - table "MotorBrakeSpec"
        /// <summary>
        /// This querie is called from server motor window to obtain the sample motor specifications.
        /// </summary>
        /// <param name="series">Identifier of the series name.</param>
        /// <param name="code">Identifier of the code to search in the related motor database.</param>
        /// <param name="motordata">Type of the motor information to be obtained.</param>
        /// <returns>DataReader</returns>
        public virtual DbDataReader GetMotorData(string series, string code, MotorDataType motordata)
        {
            if (this.conn == null)
                throw new System.InvalidOperationException("Connection member 'conn' cannot be null");

            // The list stays empty for InfoSeriesName, so ExecuteQuery receives an empty array
            // there.
            List<DbParameter> parameterList = new List<DbParameter>();
            StringBuilder sb = new StringBuilder();

            // motordata picks the table and the code column. InfoSeriesName binds nothing,
            // InfoData binds only series, and every other case binds series and code.
            switch (motordata)
            {
                case MotorDataType.InfoSeriesName:
                    // No filter and no parameters: every Motors row comes back.
                    sb.AppendLine("SELECT * FROM [Motors]"); // series name fills the combobox itself
                    break;

                case MotorDataType.InfoData:
                    // Motors joined with Names for one series; code is not used in this case.
                    sb.AppendLine("SELECT * FROM ([Motors] INNER JOIN [Names] ");
                    sb.AppendLine("ON [Motors].[NameID] = [Names].[NameID]) ");
                    sb.AppendLine("WHERE [Motors].[SeriesName] = @SeriesName");
                    parameterList.Add(CreateParameter("@SeriesName", series));
                    break;

                case MotorDataType.InfoCapacity:
                    // This case and the ones below match both SeriesName and a code column of
                    // their own table, some with a Names join for the translated text.
                    sb.AppendLine("SELECT * FROM [MotorCapacities] ");
                    sb.AppendLine("WHERE ([MotorCapacities].[SeriesName] = @SeriesName AND");
                    sb.AppendLine(" [MotorCapacities].[CapacityCode] = @CapacityCode)");
                    parameterList.Add(CreateParameter("@SeriesName", series));
                    parameterList.Add(CreateParameter("@CapacityCode", code));
                    break;

                case MotorDataType.InfoVoltage:
                    sb.AppendLine("SELECT * FROM [MotorVoltages] ");
                    sb.AppendLine("WHERE ([MotorVoltages].[SeriesName] = @SeriesName AND");
                    sb.AppendLine(" [MotorVoltages].[VoltageCode] = @VoltageCode)");
                    parameterList.Add(CreateParameter("@SeriesName", series));
                    parameterList.Add(CreateParameter("@VoltageCode", code));
                    break;

                case MotorDataType.InfoEncoder:
                    sb.AppendLine("SELECT * FROM ([MotorSerialEncoder] INNER JOIN [Names]");
                    sb.AppendLine("ON [MotorSerialEncoder].[NameID] = [Names].[NameID])");
                    sb.AppendLine("WHERE ([MotorSerialEncoder].[SeriesName] = @SeriesName AND");
                    sb.AppendLine(" [MotorSerialEncoder].[EncoderCode] = @EncoderCode)");
                    parameterList.Add(CreateParameter("@SeriesName", series));
                    parameterList.Add(CreateParameter("@EncoderCode", code));
                    break;

                case MotorDataType.InfoDesignProc:
                    sb.AppendLine("SELECT * FROM ([MotorDesignRevision] INNER JOIN [Names] ");
                    sb.AppendLine("ON [MotorDesignRevision].[NameID] = [Names].[NameID]) ");
                    sb.AppendLine("WHERE ([MotorDesignRevision].[SeriesName] = @SeriesName AND");
                    sb.AppendLine(" [MotorDesignRevision].[DesignRevisionCode] = @DesignRevisionCode)");
                    parameterList.Add(CreateParameter("@SeriesName", series));
                    parameterList.Add(CreateParameter("@DesignRevisionCode", code));
                    break;

                case MotorDataType.InfoGearRatio:
                    sb.AppendLine("SELECT * FROM [MotorGearRatio] ");
                    sb.AppendLine("WHERE ([MotorGearRatio].[SeriesName] = @SeriesName AND");
                    sb.AppendLine("[MotorGearRatio].[GearRatioCode] = @GearRatioCode)");
                    parameterList.Add(CreateParameter("@SeriesName", series));
                    parameterList.Add(CreateParameter("@GearRatioCode", code));
                    break;

                case MotorDataType.InfoGearType:
                    sb.AppendLine("SELECT * FROM ([MotorGearType] INNER JOIN [Names] ");
                    sb.AppendLine("ON [MotorGearType].[NameID] = [Names].[NameID]) ");
                    sb.AppendLine("WHERE ([MotorGearType].[SeriesName] = @SeriesName AND");
                    sb.AppendLine("[MotorGearType].[GearTypeCode] = @GearTypeCode)");
                    parameterList.Add(CreateParameter("@SeriesName", series));
                    parameterList.Add(CreateParameter("@GearTypeCode", code));
                    break;

                case MotorDataType.InfoShaftEnd:
                    sb.AppendLine("SELECT * FROM ([MotorShaftEndSpec] INNER JOIN [Names] ");
                    sb.AppendLine("ON [MotorShaftEndSpec].[NameID] = [Names].[NameID]) ");
                    sb.AppendLine("WHERE ([MotorShaftEndSpec].[SeriesName] = @SeriesName");
                    sb.AppendLine("AND [MotorShaftEndSpec].[ShaftEndSpecCode] = @ShaftEndSpecCode)");
                    parameterList.Add(CreateParameter("@SeriesName", series));
                    parameterList.Add(CreateParameter("@ShaftEndSpecCode", code));
                    break;

                case MotorDataType.InfoBrake:
                    sb.AppendLine("SELECT * FROM ([MotorBrakeSpec] INNER JOIN [Names] ");
                    sb.AppendLine("ON [MotorBrakeSpec].[NameID] = [Names].[NameID]) ");
                    sb.AppendLine("WHERE ([MotorBrakeSpec].[SeriesName] = @SeriesName");
                    sb.AppendLine(" AND [MotorBrakeSpec].[BrakeSpecCode] = @BrakeSpecCode)");
                    parameterList.Add(CreateParameter("@SeriesName", series));
                    parameterList.Add(CreateParameter("@BrakeSpecCode", code));
                    break;

                case MotorDataType.InfoConnector:
                    sb.AppendLine("SELECT * FROM ([MotorConnectorSpecs] INNER JOIN [Names] ");
                    sb.AppendLine("ON [MotorConnectorSpecs].[NameID] = [Names].[NameID]) ");
                    sb.AppendLine("WHERE ([MotorConnectorSpecs].[SeriesName] = @SeriesName");
                    sb.AppendLine(" AND [MotorConnectorSpecs].[ConnectorSpecCode] = @ConnectorSpecCode)");
                    parameterList.Add(CreateParameter("@SeriesName", series));
                    parameterList.Add(CreateParameter("@ConnectorSpecCode", code));
                    break;

                case MotorDataType.InfoOptionalSpecs:
                    sb.AppendLine("SELECT * FROM ([MotorOptionalSpecs] INNER JOIN [Names] ");
                    sb.AppendLine("ON [MotorOptionalSpecs].[NameID] = [Names].[NameID]) ");
                    sb.AppendLine("WHERE ([MotorOptionalSpecs].[SeriesName] = @SeriesName");
                    sb.AppendLine(" AND [MotorOptionalSpecs].[OptionalSpecsCode] = @OptionalSpecsCode)");
                    parameterList.Add(CreateParameter("@SeriesName", series));
                    parameterList.Add(CreateParameter("@OptionalSpecsCode", code));
                    break;

                case MotorDataType.SpecialRpm:
                    sb.AppendLine("SELECT * FROM ([MotorSpecialRPM] INNER JOIN [Names] ");
                    sb.AppendLine("ON [MotorSpecialRPM].[NameID] = [Names].[NameID]) ");
                    sb.AppendLine("WHERE ([MotorSpecialRPM].[SeriesName] = @SeriesName");
                    sb.AppendLine(" AND [MotorSpecialRPM].[SpecialRPMCode] = @SpecialRPMCode)");
                    parameterList.Add(CreateParameter("@SeriesName", series));
                    parameterList.Add(CreateParameter("@SpecialRPMCode", code));
                    break;

                case MotorDataType.OptTypeDescr:
                    sb.AppendLine("SELECT * FROM ([MotorOptTypeDescr] INNER JOIN [Names] ");
                    sb.AppendLine("ON [MotorOptTypeDescr].[NameID] = [Names].[NameID]) ");
                    sb.AppendLine("WHERE ([MotorOptTypeDescr].[SeriesName] = @SeriesName");
                    sb.AppendLine(" AND [MotorOptTypeDescr].[Code] = @Code)");
                    parameterList.Add(CreateParameter("@SeriesName", series));
                    parameterList.Add(CreateParameter("@Code", code));
                    break;
            }

            // A motordata value not listed leaves both the text and the list empty, and that empty
            // text is what reaches ExecuteQuery.
            DbParameter[] pars = parameterList.ToArray();
            DbDataReader reader = this.ExecuteQuery(this.conn, sb.ToString(), pars);
            return (reader);
        }
        #endregion

        #region table "Options" - table "ParameterVariations" - table "SpecialVariations"
        #endregion
        #endregion

        #region table "OldMotors" - table "OldMotorsVoltages" - table "OldMotorsSizes" - table "OldMotorsEncoderType"
        /// <summary>
        /// This querie is called to obtain the motor type information depending on the identifier and display type (motor related with display).
        /// </summary>
        /// <param name="codeId">Identifier of the motor code.</param>
        /// <param name="displayType">Identifier of the device related display type with the motor.</param>
        /// <returns>DataReader</returns>
        public virtual DbDataReader GetOldMotorTypeInfo(string codeId, string displayType)
        {
            if (this.conn == null)
                throw new System.InvalidOperationException("Connection member 'conn' cannot be null");

            // codeId and displayType are strings, bound as given and matched exactly.
            string stmt = "SELECT * FROM [OldMotors] WHERE ([OldMotors].[CodeID] = @CodeID  AND [OldMotors].[DisplayType] = @DisplayType)";
            DbParameter[] pars = { this.CreateParameter("@CodeID", codeId), this.CreateParameter("@DisplayType", displayType) };
            DbDataReader reader = this.ExecuteQuery(this.conn, stmt, pars);
            return (reader);
        }

        /// <summary>
        /// This querie is called to obtain the motor voltage information depending on the identifier and display type (motor related with display).
        /// </summary>
        /// <param name="voltagecodeId">Identifier of the motor voltage code.</param>
        /// <param name="displayType">Identifier of the device related display type with the motor.</param>
        /// <returns>DataReader</returns>
        public virtual DbDataReader GetOldMotorVoltages(string voltagecodeId, string displayType)
        {
            if (this.conn == null)
                throw new System.InvalidOperationException("Connection member 'conn' cannot be null");

            // Follows the same pattern as GetOldMotorTypeInfo, on OldMotorsVoltages.
            string stmt = "SELECT * FROM [OldMotorsVoltages]  WHERE ([OldMotorsVoltages].[CodeID] = @CodeID  AND [OldMotorsvoltages].[DisplayType] = @DisplayType)";
            DbParameter[] pars = { this.CreateParameter("@CodeID", voltagecodeId), this.CreateParameter("@DisplayType", displayType) };
            DbDataReader reader = this.ExecuteQuery(this.conn, stmt, pars);
            return (reader);
        }

        /// <summary>
        /// This querie is called to obtain the motor shaft end information depending on the identifier and display type (motor related with display).
        /// </summary>
        /// <param name="motorId">Identifier of the motor code.</param>
        /// <param name="sizeId">Identifier of the shaft end code.</param>
        /// <param name="displayType">Identifier of the device related display type with the motor.</param>
        /// <returns>DataReader</returns>
        public virtual DbDataReader GetOldMotorSizes(string motorId, string sizeId, string displayType)
        {
            if (this.conn == null)
                throw new System.InvalidOperationException("Connection member 'conn' cannot be null");

            StringBuilder sb = new StringBuilder();
            // Matches a size by motor code, size code and display type.
            sb.AppendLine("SELECT * FROM [OldMotorsSizes] ");
            sb.AppendLine("WHERE ([OldMotorsSizes].[MotorCodeID] = @MotorCodeID");
            sb.AppendLine(" AND [OldMotorsSizes].[CodeID] = @CodeID ");
            sb.AppendLine(" AND [OldMotorsSizes].[DisplayType] = @DisplayType )");

            DbParameter[] pars = { this.CreateParameter("@MotorCodeID", motorId), this.CreateParameter("@CodeID", sizeId),
                                 this.CreateParameter("@DisplayType", displayType) };

            DbDataReader reader = this.ExecuteQuery(this.conn, sb.ToString(), pars);
            return (reader);
        }

        /// <summary>
        /// This querie is called to obtain the motor encoder information depending on the motor, voltage, encoder and display type.
        /// </summary>
        /// <param name="motorCode">Identifier of the motor code.</param>
        /// <param name="voltageCode">Identifier of the motor corresponded voltage.</param>
        /// <param name="encoderId">Identifier of the motor encoder.</param>
        /// <param name="displayType">Identifier of the device related display type with the motor.</param>
        /// <returns>DataReader</returns>
        public virtual DbDataReader GetOldMotorEncoder(string motorCode, string voltageCode, string encoderId, string displayType)
        {
            if (this.conn == null)
                throw new System.InvalidOperationException("Connection member 'conn' cannot be null");

            StringBuilder sb = new StringBuilder();
            // Matches an encoder by motor code, voltage code, encoder id and display type, all
            // four bound as strings.
            sb.AppendLine("SELECT * FROM [OldMotorsEncoderType] ");
            sb.AppendLine("WHERE ([OldMotorsEncoderType].[MotorCodeID] = @MotorCodeID");
            sb.AppendLine(" AND [OldMotorsEncoderType].[VoltageCodeID] = @VoltageCodeID");
            sb.AppendLine(" AND [OldMotorsEncoderType].[EncoderID] = @EncoderID ");
            sb.AppendLine(" AND [OldMotorsEncoderType].[DisplayType] = @DisplayType)");

            DbParameter[] pars = { this.CreateParameter("@MotorCodeID", motorCode), this.CreateParameter("@VoltageCodeID", voltageCode),
                                 this.CreateParameter("@EncoderID", encoderId), this.CreateParameter("@DisplayType", displayType) };

            DbDataReader reader = this.ExecuteQuery(this.conn, sb.ToString(), pars);
            return (reader);

        }
        #endregion

        #region Another querie
        /// <summary>
        /// This method is called to check if the device with the connection selected have the firmware standard.
        /// </summary>
        /// <param name="deviceGroup">Identifier of the device selected</param>
        /// <param name="firmwareNumber">Firmware number of the device</param>
        /// <param name="caseNumber">CASE Number of the device</param>
        /// <param name="caseVersion">CASE Version of the device</param>
        /// <returns>DataReader with the standard indicator of the firmware.</returns>
        public DbDataReader GetIsFirmwareStandard(long deviceGroup, long firmwareNumber, long caseNumber, long caseVersion)
        {
            if (this.conn == null)
                throw new System.InvalidOperationException("Connection member 'conn' cannot be null");

            StringBuilder sb = new StringBuilder();
            // Returns only IsStandard for the exact firmware, CASE number and CASE version in the
            // group. No row means no such firmware exists in that group.
            sb.AppendLine("SELECT [DeviceFirmwares].[IsStandard] FROM [DeviceFirmwares] ");
            sb.AppendLine("INNER JOIN [DeviceFirmwareGroups] ON [DeviceFirmwareGroups].[VariationID] = [DeviceFirmwares].[VariationID]");
            sb.AppendLine("WHERE (([DeviceFirmwareGroups].[VariationGroupID] = @VariationGroupID)");
            sb.AppendLine("AND ([DeviceFirmwares].[FirmwareNumber] = @fwnumber ) ");
            sb.AppendLine("AND ([DeviceFirmwares].[CASENumber] =  @casenumber ) ");
            sb.AppendLine("AND ([DeviceFirmwares].[CASEVersion] = @caseversion ))");

            // The placeholders here are lower case, such as @fwnumber, and the array names match
            // them exactly.
            DbParameter[] pars = { CreateParameter("@VariationGroupID", deviceGroup), CreateParameter("@fwnumber", firmwareNumber),
                                 CreateParameter("@casenumber", caseNumber), CreateParameter("@caseversion", caseVersion) };

            DbDataReader reader = this.ExecuteQuery(this.conn, sb.ToString(), pars);
            return (reader);
        }

        /// <summary>
        /// This method is called from device identifier window, window to get the compatible devices with the filters selected.
        /// </summary>
        /// <param name="devType">Device type identifier</param>
        /// <param name="seriesName">Family Code</param>
        /// <param name="voltage">Device voltage</param>
        /// <param name="motor">Device motor capacity</param>
        /// <param name="connCodeId">Connection code identifier</param>
        /// <param name="devMode">Mode identifier</param>
        /// <param name="optionBoardFirmware">Option board firmware</param>
        /// <returns>Collection of queried devices</returns>
        public virtual DbDataReader GetCompatibleDeviceEV(string voltage, long motor, long devType, string seriesName,
                                                        long connCodeId, long devMode, long optionBoardFirmware, int stdOrAdv, string language)
        {
            if (this.conn == null)
                throw new System.InvalidOperationException("Connection member 'conn' cannot be null");

            // Builds the same kind of rows as GetDeviceEV, but with optional voltage and capacity
            // filters and no device firmware range.
            StringBuilder sb = new StringBuilder();
            List<DbParameter> parameterList = new List<DbParameter>();

            sb.AppendLine("SELECT [DeviceFamily].[DeviceTypeID], [DeviceModels].*, [DeviceGroups].*, ");
            sb.AppendLine("[DeviceFirmwares].[FirmwareNumber] AS [DevFirmware], [DeviceFirmwares].[CASENumber], ");
            sb.AppendLine("[DeviceFirmwares].[CASEVersion], [DeviceFirmwares].[IsStandard], [Devices].[VariationGroupID], ");
            sb.AppendLine("[OptionBoards].[OptionBoardID], [OptionBoards].[OptionBoardMode], [OptionBoards].[OptionBoardName], [OptionBoards].[OptionBoardGroupID], ");
            sb.AppendLine("[OptionBoardVariations].[FirmwareNumber] AS [OptBoardFirmware], [DeviceConfigString].[ConfigString] AS [DeviceConfigString], ");
            sb.AppendFormat("[Connections].*, [Names].[{0}], [DeviceDisplay].[DisplayName], [DeviceDisplay].[DisplayType], [FunctionGroups].* ", language);
            sb.AppendLine("FROM (((((((((((([DeviceFamily] INNER JOIN [DeviceModels] ON [DeviceFamily].[FamilyCode] = [DeviceModels].[FamilyCode] ) ");
            sb.AppendLine("INNER JOIN [DeviceModelName] ON [DeviceModelName].[DeviceModelID] = [DeviceModels].[DeviceModelID] ) ");
            sb.AppendLine("INNER JOIN [DeviceGroups] ON [DeviceGroups].[DeviceGroupID] = [DeviceModelName].[DeviceGroupID] ) ");
            sb.AppendLine("INNER JOIN [DeviceDisplay] ON [DeviceDisplay].[DeviceDisplayID] = [DeviceGroups].[DeviceDisplayID] ) ");
            sb.AppendLine("INNER JOIN [Devices] ON [Devices].[DeviceGroupID] = [DeviceGroups].[DeviceGroupID] ) ");
            sb.AppendLine("INNER JOIN [FunctionGroups] ON [FunctionGroups].[FuncGroupID] = [Devices].[FuncGroupID] ) ");
            sb.AppendLine("INNER JOIN [DeviceFirmwareGroups] ON [DeviceFirmwareGroups].[VariationGroupID] = [Devices].[VariationGroupID] ) ");
            sb.AppendLine("INNER JOIN [DeviceFirmwares] ON [DeviceFirmwares].[VariationID] = [DeviceFirmwareGroups].[VariationID] ) ");
            sb.AppendLine("INNER JOIN [OptionBoards] ON [OptionBoards].[OptionBoardID] = [Devices].[OptionBoardID] ) ");
            sb.AppendLine("INNER JOIN [Connections] ON [Connections].[ConnectionID] = [OptionBoards].[ConnectionID] ) ");
            sb.AppendLine("INNER JOIN [OptionBoardVariations] ON [OptionBoardVariations].[OptionBoardGroupID] = [OptionBoards].[OptionBoardGroupID] ) ");
            sb.AppendLine("INNER JOIN [Names] ON [Connections].[NameID] = [Names].[NameID] ) ");
            sb.AppendLine("INNER JOIN [DeviceConfigString] ON [DeviceConfigString].[DeviceModelID] = [DeviceModels].[DeviceModelID] ");
            // This WHERE has no enclosing parentheses. Every condition is AND-ed, so the order of
            // the appended lines does not change the result.
            sb.AppendLine("WHERE [DeviceFamily].[DeviceTypeID] = @DeviceTypeID AND ");
            sb.AppendLine(" [FunctionGroups].[DeviceMode] = [OptionBoards].[OptionBoardMode]  AND ");
            sb.AppendLine(" [DeviceFamily].[FamilyCode] = @FamilyCode AND ");

            parameterList.Add(CreateParameter("@DeviceTypeID", devType));
            parameterList.Add(CreateParameter("@FamilyCode", seriesName));

            // A null or empty voltage drops the voltage test.
            if (!String.IsNullOrEmpty(voltage))
            {
                sb.AppendLine("( [DeviceModels].[Voltage] = @Voltage ) AND ");
                parameterList.Add(CreateParameter("@Voltage", voltage));
            }

            // A negative motor drops the capacity test; for example, -1 returns all capacities.
            // Convert.ToInt32 throws OverflowException outside the int range.
            if (Convert.ToInt32(motor) >= 0)
            {
                sb.AppendLine("( [DeviceModels].[MotorCapacity] = @MotorCapacity ) AND ");
                parameterList.Add(CreateParameter("@MotorCapacity", motor));
            }

            sb.AppendLine(" [DeviceConfigString].[DeviceGroupID] = [Devices].[DeviceGroupID] AND ");
            sb.AppendLine(" [DeviceConfigString].[OptionBoardID] = [Devices].[OptionBoardID] AND ");
            sb.AppendLine(" [DeviceConfigString].[VariationGroupID] = [Devices].[VariationGroupID] AND ");
            // Uses the same Standard rule as GetDeviceEV: NULL Specifications for Standard, one of
            // three literal codes otherwise.
            sb.AppendLine(stdOrAdv == (int)DeviceFirmwareType.Standard ? " [DeviceModels].[Specifications] IS NULL AND " : " [DeviceModels].[Specifications] IN ('M', 'MA', 'RM') AND ");
            sb.AppendLine(" [Connections].[CodeID] = @ConnectionCodeID AND ");
            sb.AppendLine(" [FunctionGroups].[DeviceMode] = @DeviceMode AND ");
            // The last condition has no trailing AND, so any new condition must go before it or
            // start with AND.
            sb.AppendLine(" [OptionBoardVariations].[FirmwareNumber] <= @OptionBoardFirmware ");
            sb.AppendLine("ORDER BY [DeviceFirmwares].[FirmwareNumber] DESC, [OptionBoardVariations].[FirmwareNumber] DESC, [DeviceModels].[TypeOption] ASC");

            // Bound after the text is complete; they are matched to their placeholders by name.
            parameterList.Add(CreateParameter("@ConnectionCodeID", connCodeId));
            parameterList.Add(CreateParameter("@DeviceMode", devMode));
            parameterList.Add(CreateParameter("@OptionBoardFirmware", optionBoardFirmware));

            // Five to seven parameters, depending on whether voltage and motor add their filters.
            DbParameter[] pars = parameterList.ToArray();

            DbDataReader reader = this.ExecuteQuery(this.conn, sb.ToString(), pars);
            return (reader);
        }

        #endregion

        #region Mask Method
        /// <summary>
        /// Function to create a mask clause
        /// </summary>
        /// <param name="columnName">Name of the column on the data base.</param>
        /// <param name="value">The desired value.</param>
        /// <returns>String with the mask clause.</returns>
        protected abstract string CreateMaskClause(string columnName, int value);
        #endregion
        #endregion

        #region MANAGEMENT COMMON
        /// <summary>
        /// This query is called to select the series availables of a device type.
        /// </summary>
        /// <param name="devicetypeID">Identifier of the device type.</param>
        /// <returns>DataReader</returns>
        public virtual DbDataReader GetDeviceTypeSeries(long devicetypeID)
        {
            if (this.conn == null)
                throw new System.InvalidOperationException("Connection member 'conn' cannot be null");

            StringBuilder sb = new StringBuilder();
            // Lists each family and display of a device type with its masks, sorted by display
            // name.
            sb.AppendLine("SELECT DISTINCT [DeviceFamily].[FamilyCode], [DeviceDisplay].[DisplayName], [DeviceGroups].[ZoneMask], [DeviceGroups].[ApplicationMask] ");
            sb.AppendLine("FROM ((( [DeviceFamily] INNER JOIN [DeviceModels] ON [DeviceModels].[FamilyCode] = [DeviceFamily].[FamilyCode] ) ");
            sb.AppendLine("INNER JOIN [DeviceModelName] ON [DeviceModels].[DeviceModelID] = [DeviceModelName].[DeviceModelID] ) ");
            sb.AppendLine("INNER JOIN [DeviceGroups] ON [DeviceGroups].[DeviceGroupID] = [DeviceModelName].[DeviceGroupID] ) ");
            sb.AppendLine("INNER JOIN [DeviceDisplay] ON [DeviceGroups].[DeviceDisplayID] = [DeviceDisplay].[DeviceDisplayID] ");
            sb.AppendLine("WHERE [DeviceFamily].[DeviceTypeID] = @DeviceTypeID ");
            sb.AppendLine("ORDER BY [DeviceDisplay].[DisplayName]");

            DbParameter[] pars = { CreateParameter("@DeviceTypeID", devicetypeID) };

            DbDataReader reader = this.ExecuteQuery(this.conn, sb.ToString(), pars);
            return (reader);// return it to the upper layer
        }

        /// <summary>
        /// This querie is called at the device identifier popup window.
        /// </summary>
        /// <param name="deviceType">Identifier of the device (device name selected).</param>
        /// <param name="series">Identifier of the device series.</param>
        /// <returns>DataReader</returns>
        public virtual DbDataReader IsSeriesNameVisible(long deviceType, string series)
        {
            if (this.conn == null)
                throw new System.InvalidOperationException("Connection member 'conn' cannot be null");

            StringBuilder sb = new StringBuilder();
            // Returns every device group of a family under a device type; no rows means the family
            // has no group under that type.
            sb.AppendLine("SELECT DISTINCT [DeviceGroups].* FROM (( [DeviceFamily] ");
            sb.AppendLine("INNER JOIN [DeviceModels] ON [DeviceModels].[FamilyCode] = [DeviceFamily].[FamilyCode])");
            sb.AppendLine("INNER JOIN [DeviceModelName] ON [DeviceModels].[DeviceModelID] = [DeviceModelName].[DeviceModelID])");
            sb.AppendLine("INNER JOIN [DeviceGroups] ON [DeviceGroups].[DeviceGroupID] = [DeviceModelName].[DeviceGroupID] ");
            sb.AppendLine("WHERE ([DeviceFamily].[DeviceTypeID] = @DeviceTypeID) AND ([DeviceFamily].[FamilyCode] = @FamilyCode)");
            sb.AppendLine("ORDER BY [DeviceGroups].[DeviceGroupID]");

            // series is compared with FamilyCode.
            DbParameter[] pars = { CreateParameter("@DeviceTypeID", deviceType), CreateParameter("@FamilyCode", series) };

            DbDataReader reader = this.ExecuteQuery(this.conn, sb.ToString(), pars);
            return (reader);// return it to the upper layer
        }

        #endregion

        #region DEBUGGING queries
        // Calls to this method are only compiled if the VIEWQUERIES symbol is defined.
        [Conditional("VIEWQUERIES")]
        private void ExecutePrintQueryName()
        {
            // Captures the current call stack, in which frame 0 is this method itself.
            StackTrace stack = new StackTrace();
            // The loop looks at frames 0 to 4 at most.
            int i = 0;
            do
            {
                StackFrame frame = stack.GetFrame(i++);
                string name = frame.GetMethod().Name;
                // Skips frames whose method name starts with "Execute", including this method. The
                // first other method up the stack is traced under the "Queries" category, and the
                // loop ends there.
                if (!name.StartsWith("Execute"))
                {
                    Trace.WriteLine("Called query " + frame.GetMethod().Name, "Queries");
                    return;
                }
                string file = stack.GetFrame(i).GetFileName();
            } while (i < 5);
        }
        #endregion
    }
}
