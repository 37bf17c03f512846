/*
 * Serves a device catalogue kept in a SQLite file. Each query method builds a SQL statement and
 * binds its values as named parameters through CreateParameter. It then runs the statement with
 * the inherited ExecuteQuery on the inherited Connection and returns the open DbDataReader, while
 * two methods load their rows into a DataTable instead. Most device queries walk one join chain
 * from family through models, groups, devices and option boards to connections, firmware and
 * config strings, then narrow it with caller-specific filters. Unsupported lookups throw
 * InvalidOperationException, and extension lookups go to an XML-loaded store.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Data.SQLite;
using System.Data;
using System.Globalization;

using Omron.Common.DataModel;
using Omron.Drives.Db.ExtTables;
using System.Data.OleDb;

namespace Omron.Drives.Db
{
	/// <summary>
	/// Database provider for SQLite that also implements the extension-table interface by
	/// forwarding to its own ExtDataProvider. Because the class is sealed, the overrides here are
	/// the final behaviour for this backend.
	/// </summary>
	public sealed class SqliteDataProvider : DatabaseDataProvider, IExtDataProvider
    {
        #region Instance

        /// <summary>
        /// Extension store created once per provider and never reassigned. Every extension method
        /// forwards to it, and in this class the only call that loads data into it is
        /// LoadDbExtension.
        /// </summary>
        private readonly ExtDataProvider externalDataProvider;

        /// <summary>
        /// Creates the extension store up front so the forwarding methods never meet a null field.
        /// No database file is opened here; that happens through Open.
        /// </summary>
        public SqliteDataProvider()
        {
            externalDataProvider = new ExtDataProvider();
        }

        #endregion Instance

        /// <summary>
        /// Name lookups are not served from the SQLite file. Both overloads throw
        /// InvalidOperationException at once instead of returning a reader, so callers must not use
        /// them on this provider.
        /// </summary>
        public override DbDataReader GetName(int nameId)
        {
            throw new InvalidOperationException("Table not accesible from SQLite");
        }

        /// <summary>
        /// Same refusal as the integer overload; the string id is not examined at all.
        /// </summary>
        public override DbDataReader GetName(string nameId)
        {
            throw new InvalidOperationException("Table not accesible from SQLite");
        }

        /// <summary>
        /// Option lookups by id also throw. Option records of the extension store are returned by
        /// GetExtOptions instead.
        /// </summary>
        public override DbDataReader GetOptions(long optionId)
        {
            throw new InvalidOperationException("Table not accesible from SQLite");
        }

        /// <summary>
        /// The language-specific overload refuses the same way, whatever language is passed.
        /// </summary>
        public override DbDataReader GetOptions(long optionId, string language)
        {
            throw new InvalidOperationException("Table not accesible from SQLite");
        }

        /// <summary>
        /// Lists each distinct combination of device type, connection code, application mask and
        /// zone mask that has a device behind it. The inner joins drop any type with no matching
        /// family, model, group, device, option board or connection row. Unlike most methods here,
        /// it does not check Connection for null before running.
        /// </summary>
        public override DbDataReader GetTypes()
        {
            // Built with AppendLine, so each fragment ends in a line break that also separates it
            // from the next keyword.
            StringBuilder sSQL = new StringBuilder();


            sSQL.AppendLine("SELECT DISTINCT [DeviceTypes].[DeviceTypeID], [DeviceTypes].[NameID], [Connections].[CodeID], [DeviceGroups].[ApplicationMask], [DeviceGroups].[ZoneMask]");
            // Joins are nested in parentheses, one opening bracket per join except the last, each
            // closed at the end of its own line. Adding or removing a join means changing that
            // bracket count as well.
            sSQL.AppendLine("FROM (((((([DeviceTypes] INNER JOIN [DeviceFamily] ON [DeviceTypes].[DeviceTypeID] = [DeviceFamily].[DeviceTypeID])");
            sSQL.AppendLine("INNER JOIN [DeviceModels] ON [DeviceFamily].[FamilyCode] = [DeviceModels].[FamilyCode])");
            sSQL.AppendLine("INNER JOIN [DeviceModelName] ON [DeviceModels].[DeviceModelID] = [DeviceModelName].[DeviceModelID])");
            sSQL.AppendLine("INNER JOIN [DeviceGroups] ON [DeviceModelName].[DeviceGroupID] = [DeviceGroups].[DeviceGroupID])");
            sSQL.AppendLine("INNER JOIN [Devices] ON [DeviceGroups].[DeviceGroupID] = [Devices].[DeviceGroupID])");
            sSQL.AppendLine("INNER JOIN [OptionBoards] ON [Devices].[OptionBoardID] = [OptionBoards].[OptionBoardID])");
            sSQL.AppendLine("INNER JOIN [Connections] ON [OptionBoards].[ConnectionID] = [Connections].[ConnectionID]");
            // Sorting by NameID first keeps all rows of one type together, then by connection code
            // and the two masks. A caller can therefore group rows by scanning them in order.
            sSQL.AppendLine("ORDER BY [DeviceTypes].[NameID], [Connections].[CodeID], [DeviceGroups].[ApplicationMask], [DeviceGroups].[ZoneMask] ");

            // The reader is returned open and nothing here closes it, so the caller owns it and
            // must dispose it after reading.
            return (DbDataReader)ExecuteQuery(Connection, sSQL.ToString());
        }
        
        /// <summary>
        /// Unit lookups by id are refused like the name and option lookups.
        /// </summary>
        public override DbDataReader GetUnits(long unitsId)
        {
            throw new InvalidOperationException("Table not accesible from SQLite");
        }

        /// <summary>
        /// The parameterless unit listing is refused as well.
        /// </summary>
        public override DbDataReader GetUnits()
        {
            throw new InvalidOperationException("Table not accesible from SQLite");
        }

        /// <summary>
        /// Factory for named SQLite parameters, used by every unqualified CreateParameter call in
        /// this class. A null name or value throws ArgumentNullException rather than binding SQL
        /// NULL, so a caller holding a possible null must substitute a value first, as the
        /// conversion queries do with string.Empty. Calls written as base.CreateParameter go to the
        /// inherited version and skip these checks.
        /// </summary>
        public override DbParameter CreateParameter(string name, object value)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name", "Parameter cannot be null");
            }

            if (value == null)
            {
                throw new ArgumentNullException("value", "Parameter cannot be null");
            }

            // The name keeps its '@' prefix so it matches the placeholder written into the
            // statement text, for example '@ErrorCodeID'.
            return new SQLiteParameter(name, value);
        }

        /// <summary>
        /// No wildcards are added; the caller's text is bound unchanged. Under LIKE, 'ABC%' then
        /// matches by prefix, while plain 'ABC' acts as a whole-value match, which SQLite compares
        /// ignoring ASCII case by default. A null value throws from CreateParameter.
        /// </summary>
        public override DbParameter CreatePattern(string name, string value)
        {
            return CreateParameter(name, value);
        }

        /// <summary>
        /// Fetches every column of the error rows whose code equals errorCode. A null errorCode
        /// throws ArgumentNullException from CreateParameter before the query runs.
        /// </summary>
        public override DbDataReader GetCommsErr(string errorCode, string language)
        {
            // Fails before any SQL is built when no connection is available. Most query methods in
            // this class start with the same guard and the same message.
            if (Connection == null)
            {
                throw new InvalidOperationException("Connection member 'conn' cannot be null");
            }

            StringBuilder sSQL = new StringBuilder();

            // Append adds no line break, so the trailing space before WHERE is what keeps the two
            // fragments apart.
            sSQL.Append("SELECT [Errors].* FROM [Errors] ");
            // The NOCASE collation makes the equality ignore ASCII case, so 'e01' finds a row
            // stored as 'E01'.
            sSQL.Append("WHERE [Errors].[ErrorCodeID] = @ErrorCodeID COLLATE NOCASE");

            DbParameter[] param = new DbParameter[] { this.CreateParameter("@ErrorCodeID", errorCode) };

            return (DbDataReader)ExecuteQuery(Connection, sSQL.ToString(), param);
        }
        
        /// <summary>
        /// Finds device rows compatible with a type, family, connection code, mode and option-board
        /// firmware, with voltage and motor as optional filters. Rows come back newest device
        /// firmware first, then newest fitting option-board firmware, so a caller can take the
        /// first row as the best match. Values are bound through base.CreateParameter, so the null
        /// checks of this class's CreateParameter do not apply here.
        /// </summary>
        public override DbDataReader GetCompatibleDeviceEV(string voltage, long motor,
			long devType, String seriesName, long connCodeId, long devMode,
			long optionBoardFirmware, int stdOrAdv, string language)
        {
            if (Connection == null)
            {
                throw new InvalidOperationException("Connection member 'conn' cannot be null");
            }

            StringBuilder sSQL = new StringBuilder();

            // Parameters are collected in a list because the optional voltage and motor filters
            // decide how many placeholders the statement ends up with.
            var parameter = new List<DbParameter>();
            
            sSQL.AppendLine("SELECT [DeviceFamily].[DeviceTypeID], [DeviceModels].*, [DeviceGroups].*, ");
            sSQL.AppendLine("[DeviceFirmwares].[FirmwareNumber] AS [DevFirmware], [DeviceFirmwares].[CASENumber], ");
            sSQL.AppendLine("[DeviceFirmwares].[CASEVersion], [DeviceFirmwares].[IsStandard], [Devices].[VariationGroupID], ");
            sSQL.AppendLine("[OptionBoards].[OptionBoardID], [OptionBoards].[OptionBoardMode], [OptionBoards].[OptionBoardName], [OptionBoards].[OptionBoardGroupID], ");
            sSQL.AppendLine("[OptionBoardVariations].[FirmwareNumber] AS [OptBoardFirmware], [DeviceConfigString].[ConfigString] AS [DeviceConfigString], ");
            sSQL.AppendLine("[Connections].*, [DeviceDisplay].[DisplayName], [DeviceDisplay].[DisplayType], [FunctionGroups].* ");
            // Selecting whole tables with '*' alongside renamed columns such as DevFirmware and
            // OptBoardFirmware keeps the two FirmwareNumber columns apart in the reader.
            sSQL.AppendLine("FROM ((((((((((([DeviceFamily] INNER JOIN [DeviceModels] ON [DeviceFamily].[FamilyCode] = [DeviceModels].[FamilyCode] ) ");
            sSQL.AppendLine("INNER JOIN [DeviceModelName] ON [DeviceModelName].[DeviceModelID] = [DeviceModels].[DeviceModelID] ) ");
            sSQL.AppendLine("INNER JOIN [DeviceGroups] ON [DeviceGroups].[DeviceGroupID] = [DeviceModelName].[DeviceGroupID] ) ");
            sSQL.AppendLine("INNER JOIN [DeviceDisplay] ON [DeviceDisplay].[DeviceDisplayID] = [DeviceGroups].[DeviceDisplayID] ) ");
            sSQL.AppendLine("INNER JOIN [Devices] ON [Devices].[DeviceGroupID] = [DeviceGroups].[DeviceGroupID] ) ");
            sSQL.AppendLine("INNER JOIN [FunctionGroups] ON [FunctionGroups].[FuncGroupID] = [Devices].[FuncGroupID] ) ");
            sSQL.AppendLine("INNER JOIN [DeviceFirmwareGroups] ON [DeviceFirmwareGroups].[VariationGroupID] = [Devices].[VariationGroupID] ) ");
            sSQL.AppendLine("INNER JOIN [DeviceFirmwares] ON [DeviceFirmwares].[VariationID] = [DeviceFirmwareGroups].[VariationID] ) ");
            sSQL.AppendLine("INNER JOIN [OptionBoards] ON [OptionBoards].[OptionBoardID] = [Devices].[OptionBoardID] ) ");
            sSQL.AppendLine("INNER JOIN [Connections] ON [Connections].[ConnectionID] = [OptionBoards].[ConnectionID] ) ");
            sSQL.AppendLine("INNER JOIN [OptionBoardVariations] ON [OptionBoardVariations].[OptionBoardGroupID] = [OptionBoards].[OptionBoardGroupID] ) ");
            sSQL.AppendLine("INNER JOIN [DeviceConfigString] ON [DeviceConfigString].[DeviceModelID] = [DeviceModels].[DeviceModelID] ");

            // The WHERE clause is assembled from fragments that each end in 'AND ', and a fixed
            // condition always follows any optional one. The statement therefore never ends on a
            // dangling AND, and new optional fragments must keep that shape.
            sSQL.AppendLine("WHERE [DeviceFamily].[DeviceTypeID] = @DeviceTypeID AND ");
            // Ties each function group to the option board running in the same mode, so a device
            // appears only in the combination its board supports.
            sSQL.AppendLine(" [FunctionGroups].[DeviceMode] = [OptionBoards].[OptionBoardMode]  AND ");
            sSQL.AppendLine(" [DeviceFamily].[FamilyCode] = @FamilyCode AND ");

            // The two mandatory filters are bound first; the optional ones below add their
            // parameters only when their text is appended.
            parameter.Add(base.CreateParameter("@DeviceTypeID", devType));
            parameter.Add(base.CreateParameter("@FamilyCode", seriesName));

            // Voltage filters only when given; null or empty leaves every voltage of the family in
            // the result.
            if (!string.IsNullOrEmpty(voltage))
            {
                sSQL.AppendLine("( [DeviceModels].[Voltage] = @Voltage ) AND ");
                parameter.Add(base.CreateParameter("@Voltage", voltage));
            }

            // A negative motor means no capacity filter: -1 skips it, while 0 filters for capacity
            // 0. Convert.ToInt32 throws OverflowException for a value outside the Int32 range, so
            // such a value fails before the query is sent.
            if (Convert.ToInt32(motor) >= 0)
            {
                sSQL.AppendLine("( [DeviceModels].[MotorCapacity] = @MotorCapacity ) AND ");
                parameter.Add( base.CreateParameter("@MotorCapacity", motor));
            }

            // These three conditions pick the config string row that belongs to the device's exact
            // group, option board and variation group. The join on model id alone would pair every
            // config string of the model with every device.
            sSQL.AppendLine(" [DeviceConfigString].[DeviceGroupID] = [Devices].[DeviceGroupID] AND ");
            sSQL.AppendLine(" [DeviceConfigString].[OptionBoardID] = [Devices].[OptionBoardID] AND ");
            sSQL.AppendLine(" [DeviceConfigString].[VariationGroupID] = [Devices].[VariationGroupID] AND ");

            // Standard firmware selects models with no Specifications value. Any other stdOrAdv
            // value selects models whose Specifications is one of the three listed codes, so
            // models with other codes never appear.
            if (stdOrAdv == (int)DeviceFirmwareType.Standard)
                sSQL.AppendLine(" [DeviceModels].[Specifications] IS NULL AND ");
            else
                sSQL.AppendLine(" [DeviceModels].[Specifications] IN ('M', 'MA', 'RM') AND ");

            // The connection is matched by its numeric CodeID, not by the text Code that
            // GetDeviceWithoutConnection uses.
            sSQL.AppendLine(" [Connections].[CodeID] = @ConnectionCodeID AND ");
            sSQL.AppendLine(" [FunctionGroups].[DeviceMode] = @DeviceMode AND ");
            // Option-board variations up to and including the given firmware qualify. Passing 3
            // keeps variations 1, 2 and 3 and drops 4.
            sSQL.AppendLine(" [OptionBoardVariations].[FirmwareNumber] <= @OptionBoardFirmware ");

            // Newest device firmware first, then newest option-board firmware, then TypeOption
            // ignoring case, then highest model id. In SQLite NULL sorts first under ASC, so
            // models without a TypeOption lead within equal firmware.
            sSQL.AppendLine("ORDER BY [DeviceFirmwares].[FirmwareNumber] DESC, [OptionBoardVariations].[FirmwareNumber] DESC, [DeviceModels].[TypeOption] COLLATE NOCASE ASC, [DeviceModels].[DeviceModelID] DESC");

            // Parameters are matched by name, not position, so adding them after the text is built
            // is fine. Every placeholder written into the statement must still have a parameter of
            // the same name.
            parameter.Add(base.CreateParameter("@ConnectionCodeID", connCodeId));
            parameter.Add(base.CreateParameter("@DeviceMode", devMode));
            parameter.Add(base.CreateParameter("@OptionBoardFirmware", optionBoardFirmware));

            // ToArray copies the list into the array form ExecuteQuery takes; the list itself is
            // not kept.
            return (DbDataReader)ExecuteQuery(Connection, sSQL.ToString(), parameter.ToArray());
        }

		/// <summary>
		/// Similar to GetCompatibleDeviceEV, but it takes an optional exact Specifications value
		/// instead of the standard/advanced switch. It also returns DISTINCT rows and has no final
		/// model-id tiebreak in its ordering. An empty specs string leaves Specifications
		/// unfiltered, NULL values included.
		/// </summary>
		public override DbDataReader GetCompatibleDeviceWithConnection(string voltage, long motorid,
			string specs, long devType, String seriesName, long connCodeId, long devMode,
			long optionBoardFirmware, string language)
		{
			if (Connection == null)
			{
				throw new InvalidOperationException("Connection member 'conn' cannot be null");
			}

			// Values are bound through base.CreateParameter here too, so nulls are not rejected by
			// this class's checks.
			var parameter = new List<DbParameter>();

			parameter.Add(base.CreateParameter("@DeviceTypeID", devType));
			parameter.Add(base.CreateParameter("@FamilyCode", seriesName));

			StringBuilder sSQL = new StringBuilder();

			sSQL.AppendLine("SELECT DISTINCT [DeviceFamily].[DeviceTypeID], [DeviceModels].*, [DeviceGroups].*, [DeviceFirmwares].[FirmwareNumber] AS [DevFirmware], [DeviceFirmwares].[CASENumber], ");
			sSQL.AppendLine("[DeviceFirmwares].[CASEVersion], [DeviceFirmwares].[IsStandard], [OptionBoards].[OptionBoardID], [OptionBoards].[OptionBoardMode], ");
			sSQL.AppendLine(" [OptionBoards].[OptionBoardName], [OptionBoards].[OptionBoardGroupID], [OptionBoardVariations].[FirmwareNumber] AS [OptBoardFirmware], ");
			sSQL.AppendLine("[DeviceConfigString].[ConfigString] AS [DeviceConfigString], [Connections].*, [DeviceDisplay].[DisplayName], ");
			sSQL.AppendLine("[DeviceDisplay].[DisplayType], [FunctionGroups].*, [Devices].[VariationGroupID]");
			sSQL.AppendLine("FROM ((((((((((([DeviceFamily] INNER JOIN [DeviceModels] ON [DeviceFamily].[FamilyCode] = [DeviceModels].[FamilyCode]) ");
			sSQL.AppendLine("INNER JOIN [DeviceModelName] ON [DeviceModels].[DeviceModelID] = [DeviceModelName].[DeviceModelID]) ");
			sSQL.AppendLine("INNER JOIN [DeviceGroups] ON [DeviceModelName].[DeviceGroupID] = [DeviceGroups].[DeviceGroupID]) ");
			sSQL.AppendLine("INNER JOIN [DeviceDisplay] ON [DeviceGroups].[DeviceDisplayID] = [DeviceDisplay].[DeviceDisplayID]) ");
			sSQL.AppendLine("INNER JOIN [Devices] ON [Devices].[DeviceGroupID] = [DeviceGroups].[DeviceGroupID]) ");
			sSQL.AppendLine("INNER JOIN [FunctionGroups] ON [Devices].[FuncGroupID] = [FunctionGroups].[FuncGroupID]) ");
			sSQL.AppendLine("INNER JOIN [DeviceFirmwareGroups] ON [Devices].[VariationGroupID] = [DeviceFirmwareGroups].[VariationGroupID]) ");
			sSQL.AppendLine("INNER JOIN [DeviceFirmwares] ON [DeviceFirmwareGroups].[VariationID] = [DeviceFirmwares].[VariationID]) ");
			sSQL.AppendLine("INNER JOIN [OptionBoards] ON [Devices].[OptionBoardID] = [OptionBoards].[OptionBoardID]) ");
			sSQL.AppendLine("INNER JOIN [OptionBoardVariations] ON [OptionBoards].[OptionBoardGroupID] = [OptionBoardVariations].[OptionBoardGroupID]) ");
			sSQL.AppendLine("INNER JOIN [Connections] ON [OptionBoards].[ConnectionID] = [Connections].[ConnectionID]) ");
			sSQL.AppendLine("INNER JOIN [DeviceConfigString] ON [DeviceModels].[DeviceModelID] = [DeviceConfigString].[DeviceModelID] ");
			// The whole WHERE body sits inside one outer parenthesis, which the last fixed
			// condition closes. Optional fragments are appended inside it.
			sSQL.AppendLine("WHERE ( ([DeviceFamily].[DeviceTypeID] = @DeviceTypeID ) AND ");
			sSQL.AppendLine(" ([DeviceFamily].[FamilyCode] = @FamilyCode) AND ([FunctionGroups].[DeviceMode] = [OptionBoards].[OptionBoardMode]) AND ");

			// Voltage filters only when given, exactly as in GetCompatibleDeviceEV.
			if (!String.IsNullOrEmpty(voltage))
			{
                sSQL.AppendLine(" ([DeviceModels].[Voltage] = @Voltage) AND ");
				parameter.Add(base.CreateParameter("@Voltage", voltage));
			}
			// As in GetCompatibleDeviceEV, a negative motorid disables the capacity filter. A
			// value outside the Int32 range throws OverflowException from Convert.ToInt32.
			if (Convert.ToInt32(motorid) >= 0)
			{
                sSQL.AppendLine(" ([DeviceModels].[MotorCapacity] = @MotorCapacity) AND ");
				parameter.Add(base.CreateParameter("@MotorCapacity", motorid));
			}

			// Specifications must equal specs exactly when one is given. The standard/advanced
			// code lists of the EV queries do not apply here.
			if (!String.IsNullOrEmpty(specs))
			{
                sSQL.AppendLine(" ([DeviceModels].[Specifications] = @Specifications) AND ");
				parameter.Add(base.CreateParameter("@Specifications", specs));
			}

			// These three are always bound because the conditions that use them are always
			// appended below. The connection placeholder is named @ConnectionCode here, not
			// @ConnectionCodeID.
			parameter.Add(base.CreateParameter("@ConnectionCode", connCodeId));
			parameter.Add(base.CreateParameter("@DeviceMode", devMode));
			parameter.Add(base.CreateParameter("@OptionBoardFirmware", optionBoardFirmware));

            sSQL.AppendLine(" ([Connections].[CodeID] = @ConnectionCode) AND ([FunctionGroups].[DeviceMode] = @DeviceMode) AND ");
			sSQL.AppendLine(" ([OptionBoardVariations].[FirmwareNumber] <= @OptionBoardFirmware) AND ");
			sSQL.AppendLine(" ([DeviceConfigString].[DeviceGroupID] = [Devices].[DeviceGroupID]) AND ");
			sSQL.AppendLine(" ([DeviceConfigString].[OptionBoardID] = [Devices].[OptionBoardID]) AND ");
			// The closing parenthesis after this condition ends the group opened right after
			// WHERE.
			sSQL.AppendLine(" ([DeviceConfigString].[VariationGroupID] = [Devices].[VariationGroupID]) ) ");

			// Rows that tie on all three keys have no further ordering rule.
			sSQL.AppendLine("ORDER BY [DeviceFirmwares].[FirmwareNumber] DESC, [OptionBoardVariations].[FirmwareNumber] DESC, [DeviceModels].[TypeOption] COLLATE NOCASE ASC ");

			return (DbDataReader)ExecuteQuery(Connection, sSQL.ToString(), parameter.ToArray());
		}

        /// <summary>
        /// Returns the connections available for one model name within one variation group. Each
        /// row also carries the comms name and properties recorded for that model on its option
        /// board.
        /// </summary>
        public override DbDataReader GetConnections(string modelCode, int varGroupId)
        {
            if (Connection == null)
            {
                throw new InvalidOperationException("Connection member 'conn' cannot be null");
            }

            // The join starts from DeviceModelName because the filter is on the model name, not on
            // the device type.
            StringBuilder sSQL = new StringBuilder();
            sSQL.AppendLine("SELECT DISTINCT [Connections].[Code], [Connections].[NameID], [Connections].[ConfigString], [Connections].[CodeID],");
			sSQL.AppendLine("[Connections].[AddressType], [OptionBoards].[OptionBoardName], [DeviceFamily].[DeviceTypeID], [DeviceModels].[DeviceModelID],");
			sSQL.AppendLine("[DeviceGroups].[ZoneMask], [DeviceGroups].[ApplicationMask], [OptionBoards].[OptionBoardID], [OptionBoards].[OptionBoardGroupID], [Devices].[FuncGroupID],");
			sSQL.AppendLine("[DeviceCommsName].[DeviceCommsName], [DeviceCommsName].[DeviceCommsProperties]");
			sSQL.AppendLine("FROM (((((([DeviceModelName] INNER JOIN [DeviceModels] ON [DeviceModelName].[DeviceModelID] = [DeviceModels].[DeviceModelID]) ");
			sSQL.AppendLine("INNER JOIN [DeviceFamily] ON [DeviceModels].[FamilyCode] = [DeviceFamily].[FamilyCode])");
			sSQL.AppendLine("INNER JOIN [DeviceGroups] ON [DeviceModelName].[DeviceGroupID] = [DeviceGroups].[DeviceGroupID])");
			sSQL.AppendLine("INNER JOIN [Devices] ON [Devices].[DeviceGroupID] = [DeviceGroups].[DeviceGroupID])");
			sSQL.AppendLine("INNER JOIN [OptionBoards] ON [Devices].[OptionBoardID] = [OptionBoards].[OptionBoardID])");
			sSQL.AppendLine("INNER JOIN [DeviceCommsName] ON [DeviceCommsName].[DeviceModelID] = [DeviceModels].[DeviceModelID])");
			sSQL.AppendLine("INNER JOIN [Connections] ON [Connections].[ConnectionID] = [OptionBoards].[ConnectionID]");
			// DeviceCommsName is joined on model only. This condition keeps just the comms name
			// row whose option board is the device's own board.
			sSQL.AppendLine("WHERE ([OptionBoards].[OptionBoardID] = [DeviceCommsName].[OptionBoardID]) AND");
			sSQL.AppendLine(" ([DeviceModelName].[ModelName] = @ModelName) AND");
			sSQL.AppendLine(" ([Devices].[VariationGroupID] = @VariationGroupID)");
			// Ordering by connection code, then model, masks and option-board group, places all
			// rows of one connection code next to each other.
			sSQL.AppendLine(" ORDER BY [Connections].[Code], [DeviceModels].[DeviceModelID], [DeviceGroups].[ZoneMask], [DeviceGroups].[ApplicationMask], [OptionBoards].[OptionBoardGroupID]");

            // A null modelCode throws ArgumentNullException from CreateParameter. varGroupId is an
            // int and is boxed as such.
            DbParameter[] param = new DbParameter[]{
                CreateParameter("@ModelName", modelCode),
		        CreateParameter("@VariationGroupID", varGroupId)
	        };

            return (DbDataReader)ExecuteQuery(Connection, sSQL.ToString(), param);
        }

		/// <summary>
		/// Returns the kVA conversion rows for one source and target family that start from the
		/// given source kVA value. Results come in conversion id order, and a null argument throws
		/// ArgumentNullException from CreateParameter.
		/// </summary>
		public override DbDataReader GetConversionKVA(string sourceKVA, string source, string target)
        {
            if (Connection == null)
            {
                throw new InvalidOperationException("Connection member 'conn' cannot be null");
            }

            StringBuilder sSQL = new StringBuilder();

            // Only ConversionsKVAs columns are returned; Conversions serves only to filter by the
            // two family codes.
            sSQL.AppendLine("SELECT [ConversionsKVAs].* FROM [Conversions] INNER JOIN [ConversionsKVAs] ON ");
			sSQL.AppendLine("[Conversions].[ConversionID] = [ConversionsKVAs].[ConversionID] ");
			sSQL.AppendLine("WHERE ([Conversions].[SourceFamilyCode] = @SourceFamilyCode) AND ");
			sSQL.AppendLine(" ([Conversions].[TargetFamilyCode] = @TargetFamilyCode) AND ");
			// The source kVA is compared as bound, so the caller's text must match the stored
			// value exactly.
			sSQL.AppendLine(" ([ConversionsKVAs].[SourceKVAValue] = @SourceKVAValue)");
			sSQL.AppendLine(" ORDER BY [ConversionsKVAs].[ConversionID]");
			
			// Argument order differs from the SQL order: sourceKVA comes first in the signature
			// but is bound last. Binding is by name, so the mismatch has no effect.
			DbParameter[] param = new DbParameter[]{
				CreateParameter("@SourceFamilyCode", source),
				CreateParameter("@TargetFamilyCode",target),
				CreateParameter("@SourceKVAValue", sourceKVA)
			};

            return (DbDataReader)ExecuteQuery(Connection, sSQL.ToString(), param);
        }
        
        /// <summary>
        /// Returns conversions from one family to another for a given source kVA and source motor
        /// name. Each row carries the target motor capacity, voltage and specs. Both ConversionID
        /// columns get dotted aliases so they stay apart in the reader.
        /// </summary>
        public override DbDataReader GetConversionKVAMotors(string sourceKVA, string source, string target, string sourceMotor)
        {
            if (Connection == null)
            {
                throw new InvalidOperationException("Connection member 'conn' cannot be null");
            }

            // Although the join is LEFT, the WHERE tests ConversionsKVAMotors columns. Only
            // conversions that have a matching motor row come back.
            string sSQL =
                " SELECT [Conversions].[ConversionID] AS 'Conversions.ConversionId',[Conversions].[SourceDeviceDisplayID], [Conversions].[TargetDeviceDisplayID], [Conversions].[SourceFamilyCode], [Conversions].[TargetFamilyCode], [Conversions].[ZoneMask], [ConversionsKVAMotors].[ConversionID] AS 'ConversionsKVAMotors.ConversionId', [ConversionsKVAMotors].[SourceKVAValue], [ConversionsKVAMotors].[SourceMotorName], [ConversionsKVAMotors].[TargetMotorCapacity], [ConversionsKVAMotors].[TargetVoltage], [ConversionsKVAMotors].[TargetSpecs], [ConversionsKVAMotors].[ConversionVariationID] " +
                " FROM [Conversions] LEFT JOIN [ConversionsKVAMotors] ON [Conversions].[ConversionID] = [ConversionsKVAMotors].[ConversionID] " +
                " WHERE ([SourceFamilyCode] = @SourceFamilyCode) AND ([TargetFamilyCode] = @TargetFamilyCode) AND ([SourceKVAValue] = @SourceKVAValue) AND ([SourceMotorName] = @SourceMotorName)";

            // Nulls become empty strings before binding because CreateParameter throws on null. An
            // empty value then matches only rows that store an empty string.
            DbParameter[] param = new DbParameter[]{
                CreateParameter("@SourceFamilyCode", source ?? string.Empty),
                CreateParameter("@TargetFamilyCode", target ?? string.Empty),
                CreateParameter("@SourceKVAValue", sourceKVA ?? string.Empty),
                CreateParameter("@SourceMotorName", sourceMotor ?? string.Empty)
            };

            return (DbDataReader)ExecuteQuery(Connection, sSQL, param);
        }

        /// <summary>
        /// Runs the GetConversionKVAMotors statement without the motor-name condition, so it
        /// returns every motor row for the source kVA. The argument order differs, with source and
        /// target first, and nulls become empty strings in the same way.
        /// </summary>
        public override DbDataReader GetConversionMotors(string source, string target, string sourceKVA)
        {
            if (Connection == null)
            {
                throw new InvalidOperationException("Connection member 'conn' cannot be null");
            }

            string sSQL =
                " SELECT [Conversions].[ConversionID] AS 'Conversions.ConversionId',[Conversions].[SourceDeviceDisplayID], [Conversions].[TargetDeviceDisplayID], [Conversions].[SourceFamilyCode], [Conversions].[TargetFamilyCode], [Conversions].[ZoneMask], [ConversionsKVAMotors].[ConversionID] AS 'ConversionsKVAMotors.ConversionId', [ConversionsKVAMotors].[SourceKVAValue], [ConversionsKVAMotors].[SourceMotorName], [ConversionsKVAMotors].[TargetMotorCapacity], [ConversionsKVAMotors].[TargetVoltage], [ConversionsKVAMotors].[TargetSpecs], [ConversionsKVAMotors].[ConversionVariationID] " +
                " FROM [Conversions] LEFT JOIN [ConversionsKVAMotors] ON [Conversions].[ConversionID] = [ConversionsKVAMotors].[ConversionID] " +
                " WHERE ([SourceFamilyCode] = @SourceFamilyCode) AND ([TargetFamilyCode] = @TargetFamilyCode) AND ([SourceKVAValue] = @SourceKVAValue)";

            DbParameter[] param = new DbParameter[]{
                CreateParameter("@SourceFamilyCode", source ?? string.Empty),
                CreateParameter("@TargetFamilyCode", target ?? string.Empty),
                CreateParameter("@SourceKVAValue", sourceKVA ?? string.Empty)
            };

            return (DbDataReader)ExecuteQuery(Connection, sSQL, param);
        }

        /// <summary>
        /// Finds the conversions whose source display name, source firmware, source kVA and source
        /// connection code all match. Each row carries the conversion id, both family codes, the
        /// target display name and the zone mask.
        /// </summary>
        public override DbDataReader GetConversionSeries(string sourcedisplayname, long sourcefirmware, string sourceKVA, long sourceconnection)
        {
            if (Connection == null)
            {
                throw new InvalidOperationException("Connection member 'conn' cannot be null");
            }

            // DeviceDisplay is joined twice. The plain name follows the target display id and
            // supplies DisplayName, while DeviceDisplay_1 follows the source id and is the one
            // filtered. The first half matches kVA through ConversionsKVAMotors, the second
            // through ConversionsKVAs. UNION merges both and drops identical rows, and GROUP BY
            // collapses the repeated joined rows into one per conversion.
            string sSQL =
                "SELECT [Conversions].[ConversionID] as 'ConversionID',[Conversions].[SourceFamilyCode] as 'SourceFamilyCode', [Conversions].[TargetFamilyCode] as 'TargetFamilyCode', [DeviceDisplay].[DisplayName] as 'DisplayName', [Conversions].[ZoneMask] as 'ZoneMask'" +
                "FROM (((([Conversions] INNER JOIN [ConversionsConnections] ON [Conversions].[ConversionID] = [ConversionsConnections].[ConversionID])  INNER JOIN [ConversionsKVAMotors] ON [Conversions].[ConversionID] = [ConversionsKVAMotors].[ConversionId]) INNER JOIN [ConversionsFirmwares] ON [Conversions].[ConversionID] = [ConversionsFirmwares].[ConversionID]) INNER JOIN [DeviceDisplay] ON [Conversions].[TargetDeviceDisplayID] = [DeviceDisplay].[DeviceDisplayID])  INNER JOIN [DeviceDisplay] AS [DeviceDisplay_1] ON [Conversions].[SourceDeviceDisplayID] = [DeviceDisplay_1].[DeviceDisplayID] " +
                "WHERE [DeviceDisplay_1].[DisplayName]=@SourceDisplayName AND  [ConversionsFirmwares].[SourceFirmwareNumber]=@SourceFirmwareNumber AND [ConversionsKVAMotors].[SourceKVAValue]=@SourceKVAValue AND  [ConversionsConnections].[SourceConnectionCodeID]=@SourceConnection  " +
                "GROUP BY [Conversions].[ConversionID], [Conversions].[SourceFamilyCode], [Conversions].[TargetFamilyCode], [DeviceDisplay].[DisplayName], [Conversions].[ZoneMask] " +
                "UNION " +
                "SELECT [Conversions].[ConversionID],[Conversions].[SourceFamilyCode], [Conversions].[TargetFamilyCode], [DeviceDisplay].[DisplayName], [Conversions].[ZoneMask] " +
                "FROM (((([Conversions] INNER JOIN [ConversionsConnections] ON [Conversions].[ConversionID] = [ConversionsConnections].[ConversionID])  INNER JOIN [ConversionsKVAs] ON [Conversions].[ConversionID] = [ConversionsKVAs].[ConversionId]) INNER JOIN [ConversionsFirmwares] ON [Conversions].[ConversionID] = [ConversionsFirmwares].[ConversionID]) INNER JOIN [DeviceDisplay] ON [Conversions].[TargetDeviceDisplayID] = [DeviceDisplay].[DeviceDisplayID])  INNER JOIN [DeviceDisplay] AS [DeviceDisplay_1] ON [Conversions].[SourceDeviceDisplayID] = [DeviceDisplay_1].[DeviceDisplayID] " +
                "WHERE [DeviceDisplay_1].[DisplayName]=@SourceDisplayName AND  [ConversionsFirmwares].[SourceFirmwareNumber]=@SourceFirmwareNumber AND [ConversionsKVAs].[SourceKVAValue]=@SourceKVAValue AND  [ConversionsConnections].[SourceConnectionCodeID]=@SourceConnection  GROUP BY [Conversions].[ConversionID], [Conversions].[SourceFamilyCode], [Conversions].[TargetFamilyCode], [DeviceDisplay].[DisplayName], [Conversions].[ZoneMask]; ";

            // All four values go through CreateParameter, so a null display name or kVA throws
            // ArgumentNullException. Each placeholder serves both halves of the UNION.
            DbParameter[] param = new DbParameter[]{
		        CreateParameter("@SourceDisplayName", sourcedisplayname),
                CreateParameter("@SourceFirmwareNumber", sourcefirmware),
                CreateParameter("@SourceKVAValue", sourceKVA),
                CreateParameter("@SourceConnection", sourceconnection)
	        };


            return (DbDataReader)ExecuteQuery(Connection, sSQL, param);
        }

		/// <summary>
		/// Returns the Connections rows with this id, every column, ordered by id.
		/// </summary>
		public override DbDataReader GetDeviceConnection(long connId)
		{
			if (Connection == null)
			{
				throw new InvalidOperationException("Connection member 'conn' cannot be null");
			}

			StringBuilder sSQL = new StringBuilder();

			// SELECT * keeps every column of Connections, so added columns show up in the reader
			// without changes here.
			sSQL.AppendLine("SELECT * FROM [Connections] ");
			sSQL.AppendLine("WHERE [Connections].[ConnectionID] = @ConnectionID ");
			sSQL.AppendLine("ORDER BY [ConnectionID]");

			DbParameter[] param = new DbParameter[]{
				CreateParameter("@ConnectionID", connId)
			};

			return (DbDataReader)ExecuteQuery(Connection, sSQL.ToString(), param);
		}

        /// <summary>
        /// Same lookup as GetDeviceConnection without the ORDER BY. Append is used instead of
        /// AppendLine, so each fragment carries its own trailing space to keep tokens apart.
        /// </summary>
        public override DbDataReader GetDeviceConnections(long connId, string sellangfield)
        {
            if (Connection == null)
            {
                throw new InvalidOperationException("Connection member 'conn' cannot be null");
            }

            StringBuilder sSQL = new StringBuilder();

            sSQL.Append("SELECT * FROM [Connections] ");
            sSQL.Append("WHERE [Connections].[ConnectionID] = @ConnectionID ");

            DbParameter[] param = new DbParameter[]{
                        CreateParameter("@ConnectionID", connId)
                };

            return (DbDataReader)ExecuteQuery(Connection, sSQL.ToString(), param);
        }

        /// <summary>
        /// Lists the distinct connection codes, address types and masks available for one device
        /// type and one display name. It uses the same join chain as the device queries.
        /// </summary>
        public override DbDataReader GetDeviceConnections(string sellangfield, long devicetypeId, string displayname)
        {
            if (Connection == null)
            {
                throw new InvalidOperationException("Connection member 'conn' cannot be null");
            }

            StringBuilder sSQL = new StringBuilder();

            sSQL.Append("SELECT DISTINCT [Connections].[Code], [Connections].[CodeID], [Connections].[AddressType], [Connections].[NameID], ");
            sSQL.Append("[DeviceGroups].[ZoneMask], [DeviceGroups].[ApplicationMask], [Connections].[GenericNameID] ");
            sSQL.Append("FROM (((((([DeviceFamily] INNER JOIN [DeviceModels] ON [DeviceFamily].[FamilyCode] = [DeviceModels].[FamilyCode] ) ");
            sSQL.Append("INNER JOIN [DeviceModelName] ON [DeviceModels].[DeviceModelID] = [DeviceModelName].[DeviceModelID] ) ");
            sSQL.Append("INNER JOIN [DeviceGroups] ON [DeviceModelName].[DeviceGroupID] = [DeviceGroups].[DeviceGroupID] ) ");
            sSQL.Append("INNER JOIN [DeviceDisplay] ON [DeviceGroups].[DeviceDisplayID] = [DeviceDisplay].[DeviceDisplayID] ) ");
            sSQL.Append("INNER JOIN [Devices] ON [DeviceGroups].[DeviceGroupID] = [Devices].[DeviceGroupID] ) ");
            sSQL.Append("INNER JOIN [OptionBoards] ON [Devices].[OptionBoardID] = [OptionBoards].[OptionBoardID] ) ");
            sSQL.Append("INNER JOIN [Connections] ON [Connections].[ConnectionID] = [OptionBoards].[ConnectionID] ");
            // The display name is bound with CreateParameter, so a null displayname throws
            // ArgumentNullException.
            sSQL.Append("WHERE ([DeviceFamily].[DeviceTypeID] = @DeviceTypeID) AND ([DeviceDisplay].[DisplayName] = @DisplayName) ");

            DbParameter[] param = new DbParameter[]{
				        CreateParameter("@DeviceTypeID", devicetypeId),
				        CreateParameter("@DisplayName", displayname)
			    };
            
			return (DbDataReader)ExecuteQuery(Connection, sSQL.ToString(), param);
        }

		/// <summary>
		/// Returns every current rating recorded for one device model, ordered by Code.
		/// </summary>
		public override DbDataReader GetDeviceCurrents(long deviceId, string selLangField)
		{
            if (Connection == null)
            {
                throw new InvalidOperationException("Connection member 'conn' cannot be null");
            }

			StringBuilder sSQL = new StringBuilder();

            sSQL.AppendLine("SELECT [DeviceCurrents].*");
            sSQL.AppendLine("FROM [DeviceCurrents]");
            sSQL.AppendLine("WHERE ([DeviceCurrents].[DeviceModelID]=@DeviceModelID)");
            sSQL.AppendLine("ORDER BY [DeviceCurrents].[Code]");

			// The trailing comma inside the array initializer is legal C# and adds no element.
			DbParameter[] param = new DbParameter[]{
				CreateParameter("@DeviceModelID", deviceId),
			};

			return (DbDataReader)ExecuteQuery(Connection, sSQL.ToString(), param);
		}

		/// <summary>
		/// Returns device rows for an exact voltage and motor capacity whose device firmware lies
		/// in a range. Unlike GetCompatibleDeviceEV, voltage and motor are always filtered here.
		/// Every value goes through CreateParameter, so a null seriesName or voltage throws
		/// ArgumentNullException.
		/// </summary>
		public override DbDataReader GetDeviceEV(long devType, string seriesName,
			string voltage, Int64 motor, long connCodeId, long devMode,
			long firmwareBase, long firmwareTop, long optionBoardFirmware, int stdOrAdv, string language)
        {
            if (Connection == null)
            {
                throw new InvalidOperationException("Connection member 'conn' cannot be null");
            }

            StringBuilder sSQL = new StringBuilder();

            sSQL.AppendLine("SELECT [DeviceFamily].[DeviceTypeID], [DeviceModels].*, [DeviceGroups].*, ");
            sSQL.AppendLine("[DeviceFirmwares].[FirmwareNumber] AS [DevFirmware], [DeviceFirmwares].[CASENumber], ");
            sSQL.AppendLine("[DeviceFirmwares].[CASEVersion], [DeviceFirmwares].[IsStandard], [OptionBoards].[OptionBoardID], [OptionBoards].[OptionBoardMode], ");
            sSQL.AppendLine("[OptionBoards].[OptionBoardName], [OptionBoards].[OptionBoardGroupID], [OptionBoardVariations].[FirmwareNumber] AS [OptBoardFirmware], ");
            sSQL.AppendLine("[DeviceConfigString].[ConfigString] AS [DeviceConfigString], [Devices].[VariationGroupID], ");
            sSQL.AppendLine("[Connections].*, [DeviceDisplay].[DisplayName], [DeviceDisplay].[DisplayType], [FunctionGroups].* ");
            sSQL.AppendLine("FROM ((((((((((([DeviceFamily] INNER JOIN [DeviceModels] ON [DeviceFamily].[FamilyCode] = [DeviceModels].[FamilyCode] ) ");
            sSQL.AppendLine("INNER JOIN [DeviceModelName] ON [DeviceModelName].[DeviceModelID] = [DeviceModels].[DeviceModelID] ) ");
            sSQL.AppendLine("INNER JOIN [DeviceGroups] ON [DeviceGroups].[DeviceGroupID] = [DeviceModelName].[DeviceGroupID] ) ");
            sSQL.AppendLine("INNER JOIN [DeviceDisplay] ON [DeviceDisplay].[DeviceDisplayID] = [DeviceGroups].[DeviceDisplayID] ) ");
            sSQL.AppendLine("INNER JOIN [Devices] ON [Devices].[DeviceGroupID] = [DeviceGroups].[DeviceGroupID] ) ");
            sSQL.AppendLine("INNER JOIN [FunctionGroups] ON [FunctionGroups].[FuncGroupID] = [Devices].[FuncGroupID] ) ");
            sSQL.AppendLine("INNER JOIN [DeviceFirmwareGroups] ON [DeviceFirmwareGroups].[VariationGroupID] = [Devices].[VariationGroupID] ) ");
            sSQL.AppendLine("INNER JOIN [DeviceFirmwares] ON [DeviceFirmwares].[VariationID] = [DeviceFirmwareGroups].[VariationID] ) ");
            sSQL.AppendLine("INNER JOIN [OptionBoards] ON [OptionBoards].[OptionBoardID] = [Devices].[OptionBoardID] ) ");
            sSQL.AppendLine("INNER JOIN [Connections] ON [Connections].[ConnectionID] = [OptionBoards].[ConnectionID] ) ");
            sSQL.AppendLine("INNER JOIN [OptionBoardVariations] ON [OptionBoardVariations].[OptionBoardGroupID] = [OptionBoards].[OptionBoardGroupID] ) ");
            sSQL.AppendLine("INNER JOIN [DeviceConfigString] ON [DeviceConfigString].[DeviceModelID] = [DeviceModels].[DeviceModelID] ");

            // The outer parenthesis opened here is closed after the option-board firmware test,
            // just before ORDER BY.
            sSQL.AppendLine("WHERE (([DeviceFamily].[DeviceTypeID] = @DeviceTypeID) AND ");
            sSQL.AppendLine(" ([FunctionGroups].[DeviceMode] = [OptionBoards].[OptionBoardMode]) AND ");
            sSQL.AppendLine(" ([DeviceFamily].[FamilyCode] = @FamilyCode) AND ");

            sSQL.AppendLine(" ([DeviceModels].[Voltage] = @Voltage) AND ");
            sSQL.AppendLine(" ([DeviceModels].[MotorCapacity] = @MotorCapacity) AND ");
            sSQL.AppendLine(" [DeviceConfigString].[DeviceGroupID] = [Devices].[DeviceGroupID] AND ");
            sSQL.AppendLine(" [DeviceConfigString].[OptionBoardID] = [Devices].[OptionBoardID] AND ");
            sSQL.AppendLine(" [DeviceConfigString].[VariationGroupID] = [Devices].[VariationGroupID] AND ");

            // Same standard/advanced rule as GetCompatibleDeviceEV: standard needs no
            // Specifications value, and anything else needs one of the three listed codes.
            if (stdOrAdv == (int)DeviceFirmwareType.Standard)
                sSQL.AppendLine(" [DeviceModels].[Specifications] IS NULL AND ");
            else
                sSQL.AppendLine(" [DeviceModels].[Specifications] IN ('M', 'MA', 'RM') AND ");

            sSQL.AppendLine(" ([Connections].[CodeID] = @ConnectionCodeID ) AND ");
            sSQL.AppendLine(" ([FunctionGroups].[DeviceMode] = @DeviceMode) AND ");
            // BETWEEN includes both ends: base 100 and top 200 keep firmware 100, 150 and 200. If
            // base is greater than top, nothing matches.
            sSQL.AppendLine(" ([DeviceFirmwares].[FirmwareNumber] BETWEEN @FirmwareBase AND @FirmwareTop) AND ");
            sSQL.AppendLine(" ([OptionBoardVariations].[FirmwareNumber] <= @OptionBoardFirmware )) ");

            // After the firmware and TypeOption keys, the model id and then the group id, both
            // descending, break the remaining ties.
            sSQL.AppendLine("ORDER BY [DeviceFirmwares].[FirmwareNumber] DESC, [OptionBoardVariations].[FirmwareNumber] DESC, [TypeOption] COLLATE NOCASE ASC, [DeviceModels].[DeviceModelID] DESC, [DeviceGroups].[DeviceGroupID] DESC ");

            // All nine parameters are fixed, because this statement has no optional fragments.
            DbParameter[] param = new DbParameter[]{
                CreateParameter("@DeviceTypeID", devType),
                CreateParameter("@FamilyCode", seriesName),
                CreateParameter("@Voltage", voltage),
                CreateParameter("@MotorCapacity", motor),
                CreateParameter("@ConnectionCodeID", connCodeId),
                CreateParameter("@DeviceMode", devMode),
                CreateParameter("@FirmwareBase", firmwareBase),
                CreateParameter("@FirmwareTop",  firmwareTop),
                CreateParameter("@OptionBoardFirmware", optionBoardFirmware)
            };

            return (DbDataReader)ExecuteQuery(Connection, sSQL.ToString(), param);
        }

		/// <summary>
		/// Returns the functions of one function group together with the application mask from
		/// their details. A function with several detail rows appears once per row, and rows come
		/// back by function id, then mode.
		/// </summary>
		public override DbDataReader GetDeviceFunctions(string group)
		{
			if (Connection == null)
			{
				throw new InvalidOperationException("Connection member 'conn' cannot be null");
			}

			StringBuilder sSQL = new StringBuilder();

			// Functions without any FunctionDetails row are dropped by the inner join.
			sSQL.AppendLine("SELECT [Functions].*, [FunctionDetails].[ApplicationMask] ");
			sSQL.AppendLine("FROM [Functions] INNER JOIN [FunctionDetails] ");
			sSQL.AppendLine("ON [FunctionDetails].[FuncID] = [Functions].[FuncID] ");
			sSQL.AppendLine("WHERE [Functions].[FuncGroupID] = @FunctionGroupID ");
			sSQL.AppendLine("ORDER BY [Functions].[FuncID] ASC, [Functions].[Mode] ASC");

			DbParameter[] param = new DbParameter[]{
				CreateParameter("@FunctionGroupID", group)
			};

			return (DbDataReader)ExecuteQuery(Connection, sSQL.ToString(), param);
		}

        /// <summary>
        /// Lists the motor specifications usable with one device current rating. Each row adds the
        /// overvelocity level and the availability code and name, and the list is sorted by motor
        /// name.
        /// </summary>
        public override DbDataReader GetDeviceMotors(long deviceCurrentId, string selLangField)
        {
            if (Connection == null)
            {
                throw new InvalidOperationException("Connection member 'conn' cannot be null");
            }

            StringBuilder sSQL = new StringBuilder();

            // Motors whose availability id has no DeviceMotorAvailabilities row are dropped by the
            // inner join.
            sSQL.AppendLine("SELECT [MotorSpecifications].*, [DeviceMotors].OvervelocityLevel, [DeviceMotorAvailabilities].Code, [DeviceMotorAvailabilities].[NameID]");
            sSQL.AppendLine("FROM (([DeviceMotors]");
            sSQL.AppendLine("INNER JOIN [MotorSpecifications] ON [DeviceMotors].[MotorSpecificationID] = [MotorSpecifications].[MotorSpecificationID])");
            sSQL.AppendLine("INNER JOIN [DeviceMotorAvailabilities] ON [DeviceMotors].[AvailabilityID] = [DeviceMotorAvailabilities].[AvailabilityID])");
            sSQL.AppendLine("WHERE ([DeviceMotors].[DeviceCurrentID]=@DeviceCurrentId)");
            sSQL.AppendLine("ORDER BY [MotorSpecifications].[MotorName]");

            DbParameter[] param = new DbParameter[]{
                        CreateParameter("@DeviceCurrentId", deviceCurrentId),
                    };

            return (DbDataReader)ExecuteQuery(Connection, sSQL.ToString(), param);
        }

		/// <summary>
		/// Lists the distinct series of one device type, each a family code with a display name,
		/// together with their zone and application masks.
		/// </summary>
		public override DbDataReader GetDeviceTypeSeries(long devicetypeID)
		{
			if (Connection == null)
			{
				throw new InvalidOperationException("Connection member 'conn' cannot be null");
			}

			StringBuilder sSQL = new StringBuilder();

			sSQL.AppendLine("SELECT DISTINCT [DeviceFamily].[FamilyCode], [DeviceDisplay].[DisplayName], [DeviceGroups].[ZoneMask], [DeviceGroups].[ApplicationMask] ");
			sSQL.AppendLine("FROM ((( [DeviceFamily] INNER JOIN [DeviceModels] ON [DeviceModels].[FamilyCode] = [DeviceFamily].[FamilyCode] ) ");
			sSQL.AppendLine("INNER JOIN [DeviceModelName] ON [DeviceModels].[DeviceModelID] = [DeviceModelName].[DeviceModelID] ) ");
			sSQL.AppendLine("INNER JOIN [DeviceGroups] ON [DeviceGroups].[DeviceGroupID] = [DeviceModelName].[DeviceGroupID] ) ");
			sSQL.AppendLine("INNER JOIN [DeviceDisplay] ON [DeviceGroups].[DeviceDisplayID] = [DeviceDisplay].[DeviceDisplayID] ");
			sSQL.AppendLine("WHERE [DeviceFamily].[DeviceTypeID] = @DeviceTypeID ");
			// The display name is sorted ignoring ASCII case, then by the two masks, so variants
			// of one series stay adjacent.
			sSQL.AppendLine("ORDER BY [DeviceDisplay].[DisplayName] COLLATE NOCASE, [DeviceGroups].[ZoneMask], [DeviceGroups].[ApplicationMask]");

			DbParameter[] param = new DbParameter[]{
				CreateParameter("@DeviceTypeID", devicetypeID)
			};

			return (DbDataReader)ExecuteQuery(Connection, sSQL.ToString(), param);
		}

		/// <summary>
		/// Loads every distinct combination of family, comms name, model name and masks into a
		/// DataTable. It has no Connection guard and returns null only when ExecuteQuery returns
		/// null.
		/// </summary>
		public override DataTable GetDevices()
		{
			DataTable deviceTable = null;
			StringBuilder sSQL = new StringBuilder();

			sSQL.AppendLine("SELECT DISTINCT [FamilyCode], [DeviceCommsName], [ModelName], [ApplicationMask], [ZoneMask]");
			sSQL.AppendLine("FROM (([DeviceModels] INNER JOIN [DeviceModelName] ON [DeviceModels].[DeviceModelID] = [DeviceModelName].[DeviceModelID])");
			sSQL.AppendLine("INNER JOIN [DeviceCommsName] ON [DeviceModels].[DeviceModelID] = [DeviceCommsName].[DeviceModelID])");
			sSQL.AppendLine("INNER JOIN [DeviceGroups] ON [DeviceModelName].[DeviceGroupID] = [DeviceGroups].[DeviceGroupID]");
			// The zone condition pairs each comms name only with groups in its own zone. A model
			// with names in two zones therefore gives separate rows per zone.
			sSQL.AppendLine("WHERE [DeviceGroups].[ZoneID] = [DeviceCommsName].[ZoneID] ORDER BY [FamilyCode] ASC , [DeviceCommsName] ASC, [ModelName] ASC, [ApplicationMask] ASC, [ZoneMask] ASC");

			DbDataReader reader = (DbDataReader)ExecuteQuery(Connection, sSQL.ToString());

			// deviceTable stays null when no reader comes back, and that null is returned to the
			// caller.
			if (reader != null)
			{
				deviceTable = new DataTable();
				// Load reads every row of the reader into the new table and takes its column set
				// from the reader's schema.
				deviceTable.Load(reader);
				// The sort repeats the SQL ORDER BY, but on the DataTable side. ToTable on the
				// sorted view copies the rows into a new table in that order, and the new table
				// replaces the first.
				deviceTable.DefaultView.Sort = "FamilyCode ASC, DeviceCommsName ASC, ModelName ASC, ApplicationMask ASC, ZoneMask ASC";
				deviceTable = deviceTable.DefaultView.ToTable();
			}

			return deviceTable;
		}

        /// <summary>
        /// Returns the devices of one display series and device type. Each row carries its option
        /// board, its function group and the config string that fits its group, board and
        /// variation.
        /// </summary>
        public override DbDataReader GetDevices(long devicetypeid, string displayserie)
        {
            if (Connection == null)
            {
                throw new InvalidOperationException("Connection member 'conn' cannot be null");
            }

            StringBuilder sSQL = new StringBuilder();

            // Both DeviceDisplayID columns are aliased with dotted names so the group's and the
            // display's ids stay apart in the reader.
            sSQL.AppendLine("SELECT DISTINCT [DeviceFamily].[DeviceTypeID], [DeviceModels].*, [DeviceGroups].[DeviceGroupID], [DeviceGroups].[ZoneID], [DeviceGroups].[ZoneMask], [DeviceGroups].[ApplicationMask], [DeviceGroups].[DeviceDisplayID] AS 'DeviceGroups.DeviceDisplayID', [OptionBoards].*, ");
            sSQL.AppendLine("[Devices].[VariationGroupID], [DeviceDisplay].[DeviceDisplayID] AS 'DeviceDisplay.DeviceDisplayID', [DeviceDisplay].[DisplayName], [DeviceDisplay].[DisplayType], [DeviceDisplay].[ConfigName], [FunctionGroups].*, [DeviceConfigString].[ConfigString] ");
            sSQL.AppendLine("FROM ((((((( [DeviceFamily] ");
            sSQL.AppendLine("INNER JOIN [DeviceModels] ON [DeviceFamily].[FamilyCode] = [DeviceModels].[FamilyCode] ) ");
            sSQL.AppendLine("INNER JOIN [DeviceModelName] ON [DeviceModels].[DeviceModelID] = [DeviceModelName].[DeviceModelID] ) ");
            sSQL.AppendLine("INNER JOIN [DeviceGroups] ON [DeviceGroups].[DeviceGroupID] = [DeviceModelName].[DeviceGroupID] ) ");
            sSQL.AppendLine("INNER JOIN [DeviceDisplay] ON [DeviceDisplay].[DeviceDisplayID] = [DeviceGroups].[DeviceDisplayID] ) ");
            sSQL.AppendLine("INNER JOIN [Devices] ON [Devices].[DeviceGroupID] = [DeviceGroups].[DeviceGroupID] ) ");
            sSQL.AppendLine("INNER JOIN [OptionBoards] ON [Devices].[OptionBoardID] = [OptionBoards].[OptionBoardID] ) ");
            sSQL.AppendLine("INNER JOIN [FunctionGroups] ON [Devices].[FuncGroupID] = [FunctionGroups].[FuncGroupID] ) ");
            sSQL.AppendLine("INNER JOIN [DeviceConfigString] ON [DeviceConfigString].[DeviceModelID] = [DeviceModels].[DeviceModelID] ");
            // The series is chosen by DeviceDisplay.DisplayName, not by family code.
            sSQL.AppendLine("WHERE ( [DeviceDisplay].[DisplayName] = @SerieDisplay ) AND ");
            sSQL.AppendLine("( [FunctionGroups].[DeviceMode] = [OptionBoards].[OptionBoardMode] ) AND ");
            sSQL.AppendLine("( [DeviceFamily].[DeviceTypeID] = @DeviceTypeID ) AND ");
            sSQL.AppendLine("( [DeviceConfigString].[DeviceGroupID] = [DeviceGroups].[DeviceGroupID] ) AND ");
            sSQL.AppendLine("( [DeviceConfigString].[OptionBoardID] = [Devices].[OptionBoardID] ) AND ");
            sSQL.AppendLine("( [DeviceConfigString].[VariationGroupID] = [Devices].[VariationGroupID] ) ");

            // Rows are ordered from family code through type option, voltage, motor,
            // specifications and connection to model id, so variants of one model line stay
            // together.
            sSQL.AppendLine("ORDER BY [DeviceModels].[FamilyCode], [TypeOption], [Voltage], [MotorCapacity], [Specifications], [SpecialSpecifications], [ConnectionID], [DeviceModelID]");

            // A null displayserie throws ArgumentNullException from CreateParameter.
            DbParameter[] param = new DbParameter[]{
			        CreateParameter("@SerieDisplay", displayserie),
				    CreateParameter("@DeviceTypeID", devicetypeid)
                };

            return (DbDataReader)ExecuteQuery(Connection, sSQL.ToString(), param);
        }

        /// <summary>
        /// Lists the connections reachable for one device type, each with every column of the group
        /// it belongs to. DISTINCT removes the repeats that the join chain produces.
        /// </summary>
        public override DbDataReader GetDeviceTypeConnections(long deviceType, string selLangField)
        {
            if (Connection == null)
            {
                throw new InvalidOperationException("Connection member 'conn' cannot be null");
            }

            StringBuilder sSQL = new StringBuilder();

            // NameID appears once explicitly and again inside Connections.*, so the reader has two
            // columns of that name.
            sSQL.AppendLine("SELECT DISTINCT [Connections].[NameID], [Connections].*, [DeviceGroups].* FROM ((((([DeviceFamily] ");
            sSQL.AppendLine("INNER JOIN [DeviceModels] ON [DeviceFamily].[FamilyCode] = [DeviceModels].[FamilyCode]) ");
            sSQL.AppendLine("INNER JOIN [DeviceModelName] ON [DeviceModels].[DeviceModelID] = [DeviceModelName].[DeviceModelID])");
            sSQL.AppendLine("INNER JOIN [DeviceGroups] ON [DeviceModelName].[DeviceGroupID] = [DeviceGroups].[DeviceGroupID])");
            sSQL.AppendLine("INNER JOIN [Devices] ON [DeviceGroups].[DeviceGroupID] = [Devices].[DeviceGroupID]) ");
            sSQL.AppendLine("INNER JOIN [OptionBoards] ON [Devices].[OptionBoardID] = [OptionBoards].[OptionBoardID]) ");
            sSQL.AppendLine("INNER JOIN [Connections] ON [OptionBoards].[ConnectionID] = [Connections].[ConnectionID] ");
            sSQL.AppendLine("WHERE [DeviceFamily].[DeviceTypeID] = @DeviceTypeID ");

            DbParameter[] param = new DbParameter[]{
                        CreateParameter("@DeviceTypeID", deviceType)
                    };

            return (DbDataReader)ExecuteQuery(Connection, sSQL.ToString(), param);
        }
        
        /// <summary>
        /// Returns every DeviceTypes row in table order, since no ORDER BY is given.
        /// </summary>
        public override DbDataReader GetDeviceTypes(string sellangfield)
        {
            if (Connection == null)
            {
                throw new InvalidOperationException("Connection member 'conn' cannot be null");
            }

            StringBuilder sSQL = new StringBuilder();

            sSQL.Append("SELECT [DeviceTypes].* FROM [DeviceTypes] ");

            return (DbDataReader)ExecuteQuery(Connection, sSQL.ToString());
        }

        /// <summary>
        /// Finds the device matching an identified unit: voltage, motor, connection code and mode
        /// must match exactly. Device firmware, CASE number, CASE version and option-board firmware
        /// are each bounded from above. Newest firmware comes first, so the first row is the
        /// closest version at or below the one reported.
        /// </summary>
        public override DbDataReader GetDeviceWithConnection(long firmwareNumber, long caseNumber,
            long caseVersion, string specs, long devType, String seriesName, string 
			voltage, long motor, long connCodeId, long devMode, long optionBoardFw)
        {
            if (Connection == null)
            {
                throw new InvalidOperationException("Connection member 'conn' cannot be null");
            }

			// Values are bound through base.CreateParameter, so nulls are not rejected by this
			// class's checks.
			var parameter = new List<DbParameter>();

			parameter.Add(base.CreateParameter("@DeviceTypeID", devType));
			parameter.Add(base.CreateParameter("@FamilyCode", seriesName));

            StringBuilder sSQL = new StringBuilder();
			sSQL.AppendLine("SELECT DISTINCT [DeviceFamily].[DeviceTypeID], [DeviceModels].*, [DeviceGroups].*, [DeviceFirmwareGroups].[VariationGroupID], [DeviceFirmwares].[FirmwareNumber] AS [DevFirmware], [DeviceFirmwares].[CASENumber],");
			sSQL.AppendLine("[DeviceFirmwares].[CASEVersion], [DeviceFirmwares].[IsStandard], [OptionBoards].[OptionBoardID], [OptionBoards].[OptionBoardMode], [OptionBoardVariations].[FirmwareNumber] AS [OptBoardFirmware],");
			sSQL.AppendLine("[OptionBoards].[OptionBoardName], [OptionBoards].[OptionBoardGroupID], [DeviceConfigString].[ConfigString] AS [DeviceConfigString], [Connections].*, [DeviceDisplay].[DisplayName], [DeviceDisplay].[DisplayType], [FunctionGroups].* ");
            sSQL.AppendLine("FROM ((((((((((([DeviceFamily] INNER JOIN [DeviceModels] ON [DeviceFamily].[FamilyCode] = [DeviceModels].[FamilyCode])");
			sSQL.AppendLine("INNER JOIN [DeviceModelName] ON [DeviceModels].[DeviceModelID] = [DeviceModelName].[DeviceModelID])");
			sSQL.AppendLine("INNER JOIN [DeviceGroups] ON [DeviceModelName].[DeviceGroupID] = [DeviceGroups].[DeviceGroupID])");
			sSQL.AppendLine("INNER JOIN [DeviceDisplay] ON [DeviceGroups].[DeviceDisplayID] = [DeviceDisplay].[DeviceDisplayID])");
			sSQL.AppendLine("INNER JOIN [Devices] ON [DeviceGroups].[DeviceGroupID] = [Devices].[DeviceGroupID])");
			sSQL.AppendLine("INNER JOIN [FunctionGroups] ON [Devices].[FuncGroupID] = [FunctionGroups].[FuncGroupID])");
			sSQL.AppendLine("INNER JOIN [OptionBoards] ON [Devices].[OptionBoardID] = [OptionBoards].[OptionBoardID])");
			sSQL.AppendLine("INNER JOIN [OptionBoardVariations] ON [OptionBoards].[OptionBoardGroupID] = [OptionBoardVariations].[OptionBoardGroupID])");
			sSQL.AppendLine("INNER JOIN [Connections] ON [OptionBoards].[ConnectionID] = [Connections].[ConnectionID])");
			sSQL.AppendLine("INNER JOIN [DeviceFirmwareGroups] ON [Devices].[VariationGroupID] = [DeviceFirmwareGroups].[VariationGroupID])");
			sSQL.AppendLine("INNER JOIN [DeviceFirmwares] ON [DeviceFirmwareGroups].[VariationID] = [DeviceFirmwares].[VariationID])");
			sSQL.AppendLine("INNER JOIN [DeviceConfigString] ON [DeviceModels].[DeviceModelID] = [DeviceConfigString].[DeviceModelID]");

			sSQL.AppendLine("WHERE ( ([DeviceFamily].[DeviceTypeID] = @DeviceTypeID) AND");
            sSQL.AppendLine(" ([DeviceFamily].[FamilyCode] = @FamilyCode) AND");
			sSQL.AppendLine(" ([FunctionGroups].[DeviceMode] = [OptionBoards].[OptionBoardMode]) AND");

			// A non-empty specs value must match exactly. An empty one leaves Specifications
			// unfiltered, NULL values included.
			if (!String.IsNullOrEmpty(specs))
			{
				sSQL.AppendLine(" ([DeviceModels].[Specifications] = @Specifications) AND");
				parameter.Add(base.CreateParameter("@Specifications", specs));
			}

			parameter.Add(base.CreateParameter("@Voltage", voltage));
			parameter.Add(base.CreateParameter("@MotorCapacity", motor));
			parameter.Add(base.CreateParameter("@ConnectionCode", connCodeId));
			parameter.Add(base.CreateParameter("@DeviceMode", devMode));


			sSQL.AppendLine(" ([DeviceModels].[Voltage] = @Voltage) AND");
			sSQL.AppendLine(" ([DeviceModels].[MotorCapacity] = @MotorCapacity) AND");
			sSQL.AppendLine(" ([Connections].[CodeID] = @ConnectionCode) AND");
			sSQL.AppendLine(" ([FunctionGroups].[DeviceMode] = @DeviceMode) AND");
			sSQL.AppendLine(" ([DeviceConfigString].[DeviceGroupID] = [Devices].[DeviceGroupID]) AND");
			sSQL.AppendLine(" ([DeviceConfigString].[OptionBoardID] = [Devices].[OptionBoardID]) AND");
			sSQL.AppendLine(" ([DeviceConfigString].[VariationGroupID] = [Devices].[VariationGroupID]) AND");

			// The firmware number bounds the match only when caseNumber is 0; otherwise the CASE
			// bounds alone apply. With caseNumber 0 and firmware 300, firmware up to 300 is kept.
			// With caseNumber 5, any firmware whose CASENumber is at most 5 qualifies.
			// Convert.ToInt32 throws OverflowException for a caseNumber outside the Int32 range.
			if (Convert.ToInt32(caseNumber) == 0)
			{
                sSQL.AppendLine(" ([DeviceFirmwares].[FirmwareNumber] <= @DevFirmware) AND");
				parameter.Add(base.CreateParameter("@DevFirmware", firmwareNumber));
			}
			
            // CASE number and version are each compared on their own, not as one version pair.
            // Limits 5 and 2 accept (4, 2) and (5, 1) but reject (4, 3), because 3 exceeds the
            // version limit even though 4 is below 5.
            sSQL.AppendLine(" ([DeviceFirmwares].[CASENumber] <= @CASENumber) AND");
			sSQL.AppendLine(" ([DeviceFirmwares].[CASEVersion] <= @CASEVersion) AND");
			sSQL.AppendLine(" ([OptionBoardVariations].[FirmwareNumber] <= @OptBoardFirmware) )");
            

			parameter.Add(base.CreateParameter("@CASENumber", caseNumber));
			parameter.Add(base.CreateParameter("@CASEVersion", caseVersion));
			parameter.Add(base.CreateParameter("@OptBoardFirmware", optionBoardFw));

			// Highest firmware first, then CASE number, CASE version and option-board firmware.
			// TypeOption and model id break the remaining ties.
			sSQL.AppendLine("ORDER BY [DeviceFirmwares].[FirmwareNumber] DESC, [DeviceFirmwares].[CASENumber] DESC, [DeviceFirmwares].[CASEVersion] DESC,");
			sSQL.AppendLine("[OptionBoardVariations].[FirmwareNumber] DESC, [DeviceModels].[TypeOption] ASC, [DeviceModels].[DeviceModelID]");

            return (DbDataReader)ExecuteQuery(Connection, sSQL.ToString(), parameter.ToArray());
        }

        /// <summary>
        /// Looks up devices by a comms name pattern in two steps. First the matching model ids are
        /// collected, then the full device query is limited to them with an IN list. Connection
        /// code, mode, device firmware and option-board firmware narrow the second step.
        /// </summary>
        public override DbDataReader GetDeviceWithConnection(long devType,
            string moveModel, long connCodeId, long devMode, long fw, long optionBoardFw)
        {
			if (Connection == null)
			{
				throw new InvalidOperationException("Connection member 'conn' cannot be null");
			}
			// This first lookup uses the ExecuteQuery overload that takes no explicit connection.
			// The LIKE pattern is the caller's text unchanged, and a null moveModel throws
			// ArgumentNullException from CreateParameter here.
			DbDataReader reader = ExecuteQuery("SELECT DISTINCT DeviceModelID FROM DeviceCommsName WHERE [DeviceCommsName] LIKE @DeviceCommsName", new DbParameter[] { 
									CreateParameter("@DeviceCommsName", moveModel)
								});
			// Ids are joined into a comma-separated list, so ids 12 and 15 give "12, 15"; the
			// ternary skips the separator before the first id. GetInt32 requires DeviceModelID to
			// read as a 32-bit integer.
			string modelId = string.Empty;
			while (reader.Read())
			{
				modelId += (string.IsNullOrEmpty(modelId) ? "" : ", ") + reader.GetInt32(reader.GetOrdinal("DeviceModelID")).ToString();
			}

			// The first reader is closed before the second statement is built and sent on the same
			// connection.
			reader.Close();

			StringBuilder sSQL = new StringBuilder();
			sSQL.AppendLine("SELECT DISTINCT [DeviceFamily].[DeviceTypeID], [DeviceModels].*, [DeviceGroups].*, [DeviceFirmwareGroups].[VariationGroupID], [DeviceFirmwares].[FirmwareNumber] AS [DevFirmware], [DeviceFirmwares].[CASENumber],");
			sSQL.AppendLine("[DeviceFirmwares].[CASEVersion], [DeviceFirmwares].[IsStandard], [OptionBoards].[OptionBoardID], [OptionBoards].[OptionBoardMode], [OptionBoardVariations].[FirmwareNumber] AS [OptBoardFirmware],");
			sSQL.AppendLine("[OptionBoards].[OptionBoardName], [OptionBoards].[OptionBoardGroupID], [DeviceConfigString].[ConfigString] AS [DeviceConfigString], [Connections].*, [DeviceDisplay].[DisplayName], [DeviceDisplay].[DisplayType], [FunctionGroups].*");
			sSQL.AppendLine("FROM (((((((((((([DeviceFamily] INNER JOIN [DeviceModels] ON [DeviceFamily].[FamilyCode] = [DeviceModels].[FamilyCode])");
			sSQL.AppendLine("INNER JOIN [DeviceModelName] ON [DeviceModels].[DeviceModelID] = [DeviceModelName].[DeviceModelID])");
			sSQL.AppendLine("INNER JOIN [DeviceGroups] ON [DeviceModelName].[DeviceGroupID] = [DeviceGroups].[DeviceGroupID])");
			sSQL.AppendLine("INNER JOIN [DeviceDisplay] ON [DeviceGroups].[DeviceDisplayID] = [DeviceDisplay].[DeviceDisplayID])");
			sSQL.AppendLine("INNER JOIN [Devices] ON [DeviceGroups].[DeviceGroupID] = [Devices].[DeviceGroupID])");
			sSQL.AppendLine("INNER JOIN [FunctionGroups] ON [Devices].[FuncGroupID] = [FunctionGroups].[FuncGroupID])");
			sSQL.AppendLine("INNER JOIN [OptionBoards] ON [Devices].[OptionBoardID] = [OptionBoards].[OptionBoardID])");
			sSQL.AppendLine("INNER JOIN [OptionBoardVariations] ON [OptionBoards].[OptionBoardGroupID] = [OptionBoardVariations].[OptionBoardGroupID])");
			sSQL.AppendLine("INNER JOIN [Connections] ON [OptionBoards].[ConnectionID] = [Connections].[ConnectionID])");
			sSQL.AppendLine("INNER JOIN [DeviceFirmwareGroups] ON [Devices].[VariationGroupID] = [DeviceFirmwareGroups].[VariationGroupID])");
			sSQL.AppendLine("INNER JOIN [DeviceFirmwares] ON [DeviceFirmwareGroups].[VariationID] = [DeviceFirmwares].[VariationID])");
			sSQL.AppendLine("INNER JOIN [DeviceCommsName] ON [DeviceModels].[DeviceModelID] = [DeviceCommsName].[DeviceModelID])");
			sSQL.AppendLine("INNER JOIN [DeviceConfigString] ON [DeviceModels].[DeviceModelID] = [DeviceConfigString].[DeviceModelID]");
			sSQL.AppendLine("WHERE ( ([DeviceFamily].[DeviceTypeID] = @DeviceTypeID) AND");
			// The ids are written into the text because one placeholder cannot stand for a list.
			// When no model matched, the text becomes 'IN ()', which SQLite accepts and which
			// matches no row.
			sSQL.AppendLine(" ([DeviceModels].[DeviceModelID] IN ("+ modelId +")) AND");
			sSQL.AppendLine(" ([FunctionGroups].[DeviceMode] = [OptionBoards].[OptionBoardMode]) AND");
			
			sSQL.AppendLine(" ([Connections].[CodeID] = @ConnectionCode) AND");
			sSQL.AppendLine(" ([FunctionGroups].[DeviceMode] = @DeviceMode) AND");
			sSQL.AppendLine(" ([DeviceConfigString].[DeviceGroupID] = [Devices].[DeviceGroupID]) AND");
			sSQL.AppendLine(" ([DeviceConfigString].[OptionBoardID] = [Devices].[OptionBoardID]) AND");
			sSQL.AppendLine(" ([DeviceConfigString].[VariationGroupID] = [Devices].[VariationGroupID]) AND");
			// DeviceCommsName is joined on model only. These two conditions keep the comms name
			// row of the device's own option board and zone.
			sSQL.AppendLine(" ([DeviceCommsName].[OptionBoardID] = [Devices].[OptionBoardID]) AND");
			sSQL.AppendLine(" ([DeviceCommsName].[ZoneID] = [DeviceGroups].[ZoneID]) AND");

			// Device firmware and option-board firmware are both upper bounds; there are no CASE
			// bounds in this overload.
			sSQL.AppendLine(" ([DeviceFirmwares].[FirmwareNumber] <= @DevFirmware) AND");
			sSQL.AppendLine(" ([OptionBoardVariations].[FirmwareNumber] <= @OptBoardFirmware) )");

			sSQL.AppendLine("ORDER BY [DeviceFirmwares].[FirmwareNumber] DESC, [DeviceFirmwares].[CASENumber] DESC, [DeviceFirmwares].[CASEVersion] DESC,");
			sSQL.AppendLine(" [OptionBoardVariations].[FirmwareNumber] DESC, [DeviceModels].[TypeOption] ASC");

			DbParameter[] param = new DbParameter[]{
				CreateParameter("@DeviceTypeID", devType),
				CreateParameter("@DeviceCommsName", moveModel),
				CreateParameter("@ConnectionCode", connCodeId),
				CreateParameter("@DeviceMode", devMode),
				CreateParameter("@DevFirmware", fw),
				CreateParameter("@OptBoardFirmware", optionBoardFw)
			};

			return (DbDataReader)ExecuteQuery(Connection, sSQL.ToString(), param);
		}

        /// <summary>
        /// Same search as the eleven-argument GetDeviceWithConnection, but the model is fixed by
        /// its id instead of family, voltage, motor and specs. Ties are ordered by TypeOption
        /// ignoring case.
        /// </summary>
        public override DbDataReader GetDeviceWithConnectionById(long firmwareNumber, long caseNumber, long caseVersion, long devType,
                        long devId, long connCodeId, long devMode, long optionBoardFw)
        {
            if (Connection == null)
            {
                throw new InvalidOperationException("Connection member 'conn' cannot be null");
            }

			// The four always-present values are bound up front; the firmware and CASE values are
			// added after their text.
			var parameter = new List<DbParameter>();
			parameter.Add(base.CreateParameter("@DeviceTypeID", devType));
            parameter.Add(base.CreateParameter("@DeviceModelID", devId));
            parameter.Add(base.CreateParameter("@ConnectionCode", connCodeId));
			parameter.Add(base.CreateParameter("@DeviceMode", devMode));

            StringBuilder sSQL = new StringBuilder();
            sSQL.AppendLine("SELECT DISTINCT [DeviceFamily].[DeviceTypeID], [DeviceModels].*, [DeviceGroups].*, [DeviceFirmwareGroups].[VariationGroupID], [DeviceFirmwares].[FirmwareNumber] AS [DevFirmware], [DeviceFirmwares].[CASENumber],");
            sSQL.AppendLine("[DeviceFirmwares].[CASEVersion], [DeviceFirmwares].[IsStandard], [OptionBoards].[OptionBoardID], [OptionBoards].[OptionBoardMode], [OptionBoards].[OptionBoardName], [OptionBoardVariations].[FirmwareNumber] AS [OptBoardFirmware],");
            sSQL.AppendLine("[OptionBoards].[OptionBoardGroupID], [DeviceConfigString].[ConfigString] AS [DeviceConfigString], [Connections].*, [DeviceDisplay].[DisplayName], [DeviceDisplay].[DisplayType], [FunctionGroups].*");
            sSQL.AppendLine("FROM ((((((((((([DeviceFamily]");
            sSQL.AppendLine("INNER JOIN [DeviceModels] ON [DeviceFamily].[FamilyCode] = [DeviceModels].[FamilyCode])");
            sSQL.AppendLine("INNER JOIN [DeviceModelName] ON [DeviceModels].[DeviceModelID] = [DeviceModelName].[DeviceModelID])");
            sSQL.AppendLine("INNER JOIN [DeviceGroups] ON [DeviceModelName].[DeviceGroupID] = [DeviceGroups].[DeviceGroupID])");
            sSQL.AppendLine("INNER JOIN [DeviceDisplay] ON [DeviceGroups].[DeviceDisplayID] = [DeviceDisplay].[DeviceDisplayID])");
            sSQL.AppendLine("INNER JOIN [Devices] ON [DeviceGroups].[DeviceGroupID] = [Devices].[DeviceGroupID])");
            sSQL.AppendLine("INNER JOIN [FunctionGroups] ON [Devices].[FuncGroupID] = [FunctionGroups].[FuncGroupID])");
            sSQL.AppendLine("INNER JOIN [OptionBoards] ON [Devices].[OptionBoardID] = [OptionBoards].[OptionBoardID])");
            sSQL.AppendLine("INNER JOIN [OptionBoardVariations] ON [OptionBoards].[OptionBoardGroupID] = [OptionBoardVariations].[OptionBoardGroupID])");
            sSQL.AppendLine("INNER JOIN [Connections] ON [OptionBoards].[ConnectionID] = [Connections].[ConnectionID])");
            sSQL.AppendLine("INNER JOIN [DeviceFirmwareGroups] ON [Devices].[VariationGroupID] = [DeviceFirmwareGroups].[VariationGroupID])");
            sSQL.AppendLine("INNER JOIN [DeviceFirmwares] ON [DeviceFirmwareGroups].[VariationID] = [DeviceFirmwares].[VariationID])");
            sSQL.AppendLine("INNER JOIN [DeviceConfigString] ON [DeviceModels].[DeviceModelID] = [DeviceConfigString].[DeviceModelID]");

			sSQL.AppendLine("WHERE ( ([DeviceFamily].[DeviceTypeID] = @DeviceTypeID) AND");
            sSQL.AppendLine(" ([DeviceModels].[DeviceModelID] = @DeviceModelID) AND");
            sSQL.AppendLine(" ([FunctionGroups].[DeviceMode] = [OptionBoards].[OptionBoardMode]) AND");
            
            sSQL.AppendLine(" ([Connections].[CodeID] = @ConnectionCode) AND");
            sSQL.AppendLine(" ([FunctionGroups].[DeviceMode] = @DeviceMode) AND");
            sSQL.AppendLine(" ([DeviceConfigString].[DeviceGroupID] = [Devices].[DeviceGroupID]) AND");
            sSQL.AppendLine(" ([DeviceConfigString].[OptionBoardID] = [Devices].[OptionBoardID]) AND");
            sSQL.AppendLine(" ([DeviceConfigString].[VariationGroupID] = [Devices].[VariationGroupID]) AND");
			
			// Same rule as the other overload: the firmware bound is added only when caseNumber is
			// 0. A value outside the Int32 range throws OverflowException.
			if (Convert.ToInt32(caseNumber) == 0)
			{
                sSQL.AppendLine(" ([DeviceFirmwares].[FirmwareNumber] <= @DevFirmware) AND");
				parameter.Add(base.CreateParameter("@DevFirmware", firmwareNumber));
			}
			
            sSQL.AppendLine(" ([DeviceFirmwares].[CASENumber] <= @CASENumber) AND");
            sSQL.AppendLine(" ([DeviceFirmwares].[CASEVersion] <= @CASEVersion) AND");
            sSQL.AppendLine(" ([OptionBoardVariations].[FirmwareNumber] <= @OptBoardFirmware) )");

			parameter.Add(base.CreateParameter("@CASENumber", caseNumber));
			parameter.Add(base.CreateParameter("@CASEVersion", caseVersion));
			parameter.Add(base.CreateParameter("@OptBoardFirmware", optionBoardFw));

            sSQL.AppendLine("ORDER BY [DeviceFirmwares].[FirmwareNumber] DESC, [DeviceFirmwares].[CASENumber] DESC, [DeviceFirmwares].[CASEVersion] DESC,");
            sSQL.AppendLine("[OptionBoardVariations].[FirmwareNumber] DESC, [DeviceModels].[TypeOption] COLLATE NOCASE ASC");

            return (DbDataReader)ExecuteQuery(Connection, sSQL.ToString(), parameter.ToArray());
        }
		
		/// <summary>
		/// Finds devices when the connection code id is not known. Family, voltage, motor and the
		/// CASE bounds are always applied, while connection code text, specs and option-board name
		/// narrow the search when given. An empty option-board name selects boards whose name is
		/// NULL.
		/// </summary>
		public override DbDataReader GetDeviceWithoutConnection(long caseNumber, 
			long caseVersion, long deviceTypeID, string seriesName, string voltage, 
			long motor, string opboardname, long opboardFW, string connectionCode, 
			string specs)
		{
			if (Connection == null)
			{
				throw new InvalidOperationException("Connection member 'conn' cannot be null");
			}

			var parameter = new List<DbParameter>();

			parameter.Add(base.CreateParameter("@DeviceTypeID", deviceTypeID));
			parameter.Add(base.CreateParameter("@FamilyCode", seriesName));
			parameter.Add(base.CreateParameter("@Voltage", voltage));
			parameter.Add(base.CreateParameter("@MotorCapacity", motor));
			parameter.Add(base.CreateParameter("@CASENumber", caseNumber));
			parameter.Add(base.CreateParameter("@CASEVersion", caseVersion));

			StringBuilder sSQL = new StringBuilder();

            // OptionBoards.ConnectionID is selected explicitly because no Connections columns are
            // returned here.
            sSQL.AppendLine("SELECT DISTINCT [DeviceFamily].[DeviceTypeID], [DeviceModels].*, [DeviceGroups].[DeviceGroupID], [DeviceGroups].[ZoneID], [DeviceGroups].[ZoneMask], [DeviceGroups].[ApplicationMask], [DeviceGroups].[DeviceDisplayID] AS 'DeviceGroups.DeviceDisplayID', [DeviceFirmwareGroups].[VariationGroupID], [DeviceFirmwares].[FirmwareNumber] AS [DevFirmware], [DeviceFirmwares].[CASENumber],");
			sSQL.AppendLine("[DeviceFirmwares].[CASEVersion], [DeviceFirmwares].[IsStandard], [OptionBoards].[OptionBoardID], [OptionBoards].[OptionBoardMode], [OptionBoards].[OptionBoardName], [OptionBoardVariations].[FirmwareNumber] AS [OptBoardFirmware],");
			sSQL.AppendLine("[OptionBoards].[OptionBoardGroupID], [OptionBoards].[ConnectionID], [DeviceConfigString].[ConfigString] AS [DeviceConfigString], [FunctionGroups].*, [DeviceDisplay].[DeviceDisplayID] AS 'DeviceDisplay.DeviceDisplayID', [DeviceDisplay].[DisplayName], [DeviceDisplay].[DisplayType], [DeviceDisplay].[ConfigName]");
			sSQL.AppendLine("FROM ((((((((((([DeviceFamily]");
			sSQL.AppendLine("INNER JOIN [DeviceModels] ON [DeviceFamily].[FamilyCode] = [DeviceModels].[FamilyCode])");
			sSQL.AppendLine("INNER JOIN [DeviceModelName] ON [DeviceModels].[DeviceModelID] = [DeviceModelName].[DeviceModelID])");
			sSQL.AppendLine("INNER JOIN [DeviceGroups] ON [DeviceModelName].[DeviceGroupID] = [DeviceGroups].[DeviceGroupID])");
			sSQL.AppendLine("INNER JOIN [DeviceDisplay] ON [DeviceDisplay].[DeviceDisplayID] = [DeviceGroups].[DeviceDisplayID])");
			sSQL.AppendLine("INNER JOIN [Devices] ON [DeviceGroups].[DeviceGroupID] = [Devices].[DeviceGroupID])");
			sSQL.AppendLine("INNER JOIN [FunctionGroups] ON [Devices].[FuncGroupID] = [FunctionGroups].[FuncGroupID])");
			sSQL.AppendLine("INNER JOIN [OptionBoards] ON [OptionBoards].[OptionBoardID] = [Devices].[OptionBoardID])");
			sSQL.AppendLine("INNER JOIN [OptionBoardVariations] ON [OptionBoardVariations].[OptionBoardGroupID] = [OptionBoards].[OptionBoardGroupID])");
			sSQL.AppendLine("INNER JOIN [DeviceFirmwareGroups] ON [Devices].[VariationGroupID] = [DeviceFirmwareGroups].[VariationGroupID])");
			sSQL.AppendLine("INNER JOIN [DeviceFirmwares] ON [DeviceFirmwareGroups].[VariationID] = [DeviceFirmwares].[VariationID])");
			sSQL.AppendLine("INNER JOIN [DeviceConfigString] ON [DeviceModels].[DeviceModelID] = [DeviceConfigString].[DeviceModelID])");
			sSQL.AppendLine("INNER JOIN [Connections] ON [OptionBoards].[ConnectionID] = [Connections].[ConnectionID]");

			sSQL.AppendLine("WHERE ( ([DeviceFamily].[DeviceTypeID] = @DeviceTypeID) AND");
			sSQL.AppendLine(" ([DeviceFamily].[FamilyCode] = @FamilyCode) AND");
			sSQL.AppendLine(" ([FunctionGroups].[DeviceMode] = [OptionBoards].[OptionBoardMode]) AND");

			sSQL.AppendLine(" ([DeviceModels].[Voltage] = @Voltage) AND");
			sSQL.AppendLine(" ([DeviceModels].[MotorCapacity] = @MotorCapacity) AND");
			sSQL.AppendLine(" ([DeviceFirmwares].[CASENumber] <= @CASENumber) AND");
			sSQL.AppendLine(" ([DeviceFirmwares].[CASEVersion] <= @CASEVersion) AND");

			// The connection is matched by its text Code here, not by CodeID as in the other
			// device queries.
			if (!String.IsNullOrEmpty(connectionCode))
			{
				sSQL.AppendLine(" ([Connections].[Code] = @Code) AND");
				parameter.Add(base.CreateParameter("@Code", connectionCode));
			}

			if (!String.IsNullOrEmpty(specs))
			{
				sSQL.AppendLine(" ([DeviceModels].[Specifications] = @Specs) AND");
				parameter.Add(base.CreateParameter("@Specs", specs));
			}

			// A SQL '=' test never matches NULL, so a missing board name must be written as IS
			// NULL to find boards without a name.
			if (String.IsNullOrEmpty(opboardname))
			{
                sSQL.AppendLine(" ([OptionBoards].[OptionBoardName] IS NULL) AND");
			}
			else
			{
				sSQL.AppendLine(" ([OptionBoards].[OptionBoardName] = @OptionBoardName) AND");
				parameter.Add(base.CreateParameter("@OptionBoardName", opboardname));
			}

			// Option-board firmware is an upper bound: opboardFW 2 keeps variations 1 and 2 but
			// not 3.
			sSQL.AppendLine(" ([OptionBoardVariations].[FirmwareNumber] <= @OptBoardFw) AND");
			sSQL.AppendLine(" ([DeviceConfigString].[DeviceGroupID] = [Devices].[DeviceGroupID]) AND");
			sSQL.AppendLine(" ([DeviceConfigString].[OptionBoardID] = [Devices].[OptionBoardID]) AND");
			sSQL.AppendLine(" ([DeviceConfigString].[VariationGroupID] = [Devices].[VariationGroupID]) )");

			// Newest device firmware and then newest option-board firmware come first; TypeOption
			// and model id break the remaining ties.
			sSQL.AppendLine("ORDER BY [DeviceFirmwares].[FirmwareNumber] DESC, [OptionBoardVariations].[FirmwareNumber] DESC, [TypeOption] ASC, [DeviceModelID]"); 

			// Bound last, after the text is complete. Order does not matter because parameters are
			// matched by name.
			parameter.Add(base.CreateParameter("@OptBoardFw", opboardFW));

			return (DbDataReader)ExecuteQuery(Connection, sSQL.ToString(), parameter.ToArray());
		}

        /// <summary>
        /// Lists each distinct display row of a device type that has at least one option board in
        /// the given mode. Results are ordered by display name ignoring ASCII case, then by display
        /// id.
        /// </summary>
        public override DbDataReader GetDevTypeSerOptBoards(
            int deviceType, int mode
        )
        {
            if (Connection == null)
            {
                throw new InvalidOperationException("Connection member 'conn' cannot be null");
            }

            StringBuilder sSQL = new StringBuilder();
            sSQL.AppendLine("SELECT DISTINCT [DeviceDisplay].*");
            sSQL.AppendLine("FROM (((((([DeviceFamily]");
            sSQL.AppendLine("INNER JOIN [DeviceModels] ON [DeviceFamily].[FamilyCode] = [DeviceModels].[FamilyCode])");
            sSQL.AppendLine("INNER JOIN [DeviceModelName] ON [DeviceModels].[DeviceModelID] = [DeviceModelName].[DeviceModelID])");
            sSQL.AppendLine("INNER JOIN [DeviceGroups] ON [DeviceModelName].[DeviceGroupID] = [DeviceGroups].[DeviceGroupID])");
            sSQL.AppendLine("INNER JOIN [DeviceDisplay] ON [DeviceDisplay].[DeviceDisplayID] = [DeviceGroups].[DeviceDisplayID])");
            sSQL.AppendLine("INNER JOIN [Devices] ON [DeviceGroups].[DeviceGroupID] = [Devices].[DeviceGroupID])");
            sSQL.AppendLine("INNER JOIN [OptionBoards] ON [OptionBoards].[OptionBoardID] = [Devices].[OptionBoardID])");
            sSQL.AppendLine("WHERE ( ([DeviceFamily].[DeviceTypeID] = @DeviceTypeID) AND");
            sSQL.AppendLine(" ([OptionBoards].[OptionBoardMode] = @OptBoardMode) )");
            sSQL.AppendLine("ORDER BY [DeviceDisplay].[DisplayName] COLLATE NOCASE, [DeviceDisplay].[DeviceDisplayID]");

            DbParameter[] param = new DbParameter[]{
                CreateParameter("@DeviceTypeID", deviceType),
                CreateParameter("@OptBoardMode", mode)
            };

            return (DbDataReader)ExecuteQuery(Connection, sSQL.ToString(), param);
        }

        /// <summary>
        /// Lists every firmware entry of the models matching family, voltage and motor, highest
        /// firmware number first and then by variation id.
        /// </summary>
        public override DbDataReader GetFirmwareNumber(string seriesName,
			string voltage, long motor)
        {
            if (Connection == null)
            {
                throw new InvalidOperationException("Connection member 'conn' cannot be null");
            }

            StringBuilder sSQL = new StringBuilder();

            // Only DeviceFirmwares columns are selected, so DISTINCT merges firmware rows reached
            // through several devices or groups.
            sSQL.AppendLine("SELECT DISTINCT [DeviceFirmwares].* ");
            sSQL.AppendLine("FROM ((([DeviceModels] ");
            sSQL.AppendLine("INNER JOIN [DeviceModelName] ON [DeviceModels].[DeviceModelID] = [DeviceModelName].[DeviceModelID] ) ");
            sSQL.AppendLine("INNER JOIN [Devices] ON [DeviceModelName].[DeviceGroupID] = [Devices].[DeviceGroupID] ) ");
            sSQL.AppendLine("INNER JOIN [DeviceFirmwareGroups] ON [Devices].[VariationGroupID] = [DeviceFirmwareGroups].[VariationGroupID] ) ");
            sSQL.AppendLine("INNER JOIN [DeviceFirmwares] ON [DeviceFirmwareGroups].[VariationID] = [DeviceFirmwares].[VariationID] ");
            sSQL.AppendLine("WHERE (([DeviceModels].[FamilyCode] = @FamilyCode) AND ");
            sSQL.AppendLine(" ([DeviceModels].[Voltage] = @Voltage) AND ");
            sSQL.AppendLine(" ([DeviceModels].[MotorCapacity] = @MotorCapacity)) ");
            sSQL.AppendLine("ORDER BY [DeviceFirmwares].[FirmwareNumber] DESC, [DeviceFirmwares].[VariationID]");

            DbParameter[] param = new DbParameter[]{
                    CreateParameter("@FamilyCode", seriesName),
                    CreateParameter("@Voltage", voltage),
                    CreateParameter("@MotorCapacity", motor)
            };

            return (DbDataReader)ExecuteQuery(Connection, sSQL.ToString(), param);
        }

        /// <summary>
        /// Lists the firmware, CASE data, connection code and masks available for one model id.
        /// Only option boards that have a comms name for that model are included.
        /// </summary>
        public override DbDataReader GetFirmwares(Int32 modelID)
        {
            if (Connection == null)
            {
                throw new InvalidOperationException("Connection member 'conn' cannot be null");
            }

            StringBuilder sSQL = new StringBuilder();

            sSQL.AppendLine("SELECT DISTINCT [Devices].[VariationGroupID], [DeviceFirmwares].[FirmwareNumber], [DeviceFirmwares].[CASENumber], [Connections].[CodeID],");
            sSQL.AppendLine("[DeviceFirmwares].[CASEVersion], [DeviceFirmwares].[IsStandard], [DeviceGroups].[ZoneMask], [DeviceGroups].[ApplicationMask]");
            sSQL.AppendLine("FROM (((((( [DeviceModelName] ");
            sSQL.AppendLine("INNER JOIN [DeviceGroups] ON [DeviceModelName].[DeviceGroupID] = [DeviceGroups].[DeviceGroupID])");
            sSQL.AppendLine("INNER JOIN [Devices] ON [DeviceGroups].[DeviceGroupID] = [Devices].[DeviceGroupID])");
            sSQL.AppendLine("INNER JOIN [DeviceFirmwareGroups] ON [Devices].[VariationGroupID] = [DeviceFirmwareGroups].[VariationGroupID])");
            sSQL.AppendLine("INNER JOIN [DeviceFirmwares] ON [DeviceFirmwareGroups].[VariationID] = [DeviceFirmwares].[VariationID])");
            sSQL.AppendLine("INNER JOIN [OptionBoards] ON [OptionBoards].[OptionBoardID] = [Devices].[OptionBoardID])");
            sSQL.AppendLine("INNER JOIN [Connections] ON [OptionBoards].[ConnectionID] = [Connections].[ConnectionID])");
            sSQL.AppendLine("INNER JOIN [DeviceCommsName] ON [DeviceCommsName].[OptionBoardID] = [OptionBoards].[OptionBoardID]");
            sSQL.AppendLine("WHERE ([DeviceModelName].[DeviceModelID] = @DeviceModelID) AND");
            // DeviceCommsName is joined on option board only; this condition ties it to the same
            // model.
            sSQL.AppendLine(" ([DeviceModelName].[DeviceModelID]=[DeviceCommsName].[DeviceModelID])");
            // Firmware is sorted ascending here, unlike most queries in this class, so the oldest
            // firmware comes first. CASE number and version descend within each firmware.
            sSQL.AppendLine("ORDER BY [DeviceFirmwares].[FirmwareNumber], [DeviceFirmwares].[CASENumber] DESC , [DeviceFirmwares].[CASEVersion] DESC, [Devices].[VariationGroupID], [Connections].[CodeID] ASC, [DeviceGroups].[ZoneMask] ASC, [DeviceGroups].[ApplicationMask] ASC");
            
            DbParameter[] param = new DbParameter[]{
                 CreateParameter("@DeviceModelID", modelID)
            };

            return (DbDataReader)ExecuteQuery(Connection, sSQL.ToString(), param);            
        }

        /// <summary>
        /// Lists firmware variations for a model described by display name, voltage and motor.
        /// Board name, specs, special specs and type option are each matched exactly, or as NULL
        /// when empty. With standardOnly set, only firmware flagged standard is kept.
        /// </summary>
        public override DbDataReader GetFirmwareVariations(string optboard, string spec,
            string specialSpec, string typeOption, bool standardOnly, 
			string displayName, string voltage, string dbmaxmotor)
        {
            if (Connection == null)
            {
                throw new InvalidOperationException("Connection member 'conn' cannot be null");
            }

			var parameter = new List<DbParameter>();
            StringBuilder sSQL = new StringBuilder();
			parameter.Add(base.CreateParameter("@DisplayName", displayName));
			parameter.Add(base.CreateParameter("@Voltage", voltage));
			// dbmaxmotor is parsed with Convert.ToInt32: null gives 0, text that is not a whole
			// number throws FormatException, and a value beyond Int32 throws OverflowException.
			parameter.Add(base.CreateParameter("@MotorCapacity", Convert.ToInt32(dbmaxmotor)));


            sSQL.AppendLine("SELECT DISTINCT [DeviceGroups].*, [FunctionGroups].*, [DeviceFirmwareGroups].[VariationGroupID], [DeviceFirmwares].*");
            sSQL.AppendLine("FROM ((((((([DeviceModels] ");
            sSQL.AppendLine("INNER JOIN [DeviceModelName] ON [DeviceModels].[DeviceModelID] = [DeviceModelName].[DeviceModelID])");
            sSQL.AppendLine("INNER JOIN [DeviceGroups] ON [DeviceModelName].[DeviceGroupID] = [DeviceGroups].[DeviceGroupID])");
            sSQL.AppendLine("INNER JOIN [DeviceDisplay] ON [DeviceDisplay].[DeviceDisplayID] = [DeviceGroups].[DeviceDisplayID])");
            sSQL.AppendLine("INNER JOIN [Devices] ON [Devices].[DeviceGroupID] = [DeviceGroups].[DeviceGroupID])");
            sSQL.AppendLine("INNER JOIN [OptionBoards] ON [OptionBoards].[OptionBoardID] = [Devices].[OptionBoardID])");
            sSQL.AppendLine("INNER JOIN [DeviceFirmwareGroups] ON [DeviceFirmwareGroups].[VariationGroupID] = [Devices].[VariationGroupID])");
            sSQL.AppendLine("INNER JOIN [DeviceFirmwares] ON [DeviceFirmwareGroups].[VariationID] = [DeviceFirmwares].[VariationID])");
			sSQL.AppendLine("INNER JOIN [FunctionGroups] ON [FunctionGroups].[FuncGroupID] = [Devices].[FuncGroupID]");

			// The double parenthesis opened here is closed by the ' ) ' that starts the ORDER BY
			// fragment.
			sSQL.AppendLine("WHERE (( [DeviceDisplay].[DisplayName] = @DisplayName ) AND");
            sSQL.AppendLine(" ([FunctionGroups].[DeviceMode] = [OptionBoards].[OptionBoardMode]) AND");
            sSQL.AppendLine(" ([DeviceModels].[Voltage] = @Voltage ) AND");
			sSQL.AppendLine(" ([DeviceModels].[MotorCapacity] = @MotorCapacity ) AND");
			
			// The column name is appended first and the branch completes the comparison, giving
			// either 'IS NULL ) AND' or '= @OptionBoardName ) AND'. An empty value cannot be bound
			// as an equality because '=' never matches NULL.
			sSQL.Append(" ([OptionBoards].[OptionBoardName] ");
			if (String.IsNullOrEmpty(optboard))
			{
				sSQL.AppendLine("IS NULL ) AND");
			}
			else 
			{
				sSQL.AppendLine("= @OptionBoardName ) AND");
				parameter.Add(base.CreateParameter("@OptionBoardName", optboard) );
			}

			// Same NULL-or-equal pattern for Specifications: an empty spec selects models with no
			// Specifications value, not all models.
			sSQL.Append(" ([DeviceModels].[Specifications] ");
			if (String.IsNullOrEmpty(spec))
			{
				sSQL.AppendLine("IS NULL ) AND");
			}
			else
			{
				sSQL.AppendLine(" = @Specifications ) AND");
				parameter.Add(base.CreateParameter("@Specifications", spec) );
			}

			// SpecialSpecifications follows the same rule, so every one of these four filters is
			// always active.
			sSQL.Append(" ([DeviceModels].[SpecialSpecifications] ");
			if (String.IsNullOrEmpty(specialSpec))
			{
				sSQL.AppendLine("IS NULL ) AND");
			}
			else
			{
				sSQL.AppendLine(" = @SpecialSpecifications ) AND");
				parameter.Add(base.CreateParameter("@SpecialSpecifications", specialSpec) );
			}

			// This is the last fixed condition, so its branches end without AND; the optional
			// IsStandard test below begins with its own AND.
			sSQL.Append(" ( [DeviceModels].[TypeOption] ");
			if (String.IsNullOrEmpty(typeOption))
			{
				sSQL.AppendLine("IS NULL) ");
			}
			else
			{
				sSQL.AppendLine("= @TypeOption) ");
				parameter.Add(base.CreateParameter("@TypeOption", typeOption) );
			}

			// IsStandard is bound as true, so only rows stored with that value match. When
			// standardOnly is false, standard and other firmware both come back.
			if (standardOnly)
			{
				sSQL.Append("AND ( [DeviceFirmwares].[IsStandard] = @IsStandard )");
				parameter.Add(base.CreateParameter("@IsStandard", standardOnly));
			}

            // The leading ')' closes the parenthesis opened after WHERE. Highest firmware, CASE
            // number and version come first, and group id breaks ties.
            sSQL.AppendLine(" ) ORDER BY [FirmwareNumber] DESC, [CASENumber] DESC , [CASEVersion] DESC, [DeviceGroups].[DeviceGroupID]");

            return (DbDataReader)ExecuteQuery(Connection, sSQL.ToString(), parameter.ToArray());
        }

        /// <summary>
        /// Returns the arguments of one function block command. It includes those tied to an option
        /// variation valid for the given block group, plus those with no option variation at all.
        /// </summary>
        public override DbDataReader GetFunctionBlockArguments(Int32 functionBlockId, Int32 functionBlockGroupId, string language)
        {
            if (Connection == null)
            {
                throw new InvalidOperationException("Connection member 'conn' cannot be null");
            }

            StringBuilder sSQL = new StringBuilder();

			//BlockCommandArguments With OptionVariationID
			sSQL.AppendLine("SELECT [FunctionBlockCommandArguments].[FunctionBlockCommandID] AS [FunctionBlockCommandID], [FunctionBlockArguments].[FunctionBlockArgumentID] AS [FunctionBlockArgumentID], [FunctionBlockOptions].[OptionID] AS [OptionID],");
			sSQL.AppendLine(" [FunctionBlockArguments].[Code] AS [Code], [FunctionBlockArguments].[RangeLower] AS [RangeLower], [FunctionBlockArguments].[RangeUpper] AS [RangeUpper],");
			sSQL.AppendLine("[FunctionBlockCommandArguments].[BitOffset] AS [BitOffset],");
			sSQL.AppendLine(" [FunctionBlockCommandArguments].[BitLength] AS [BitLength], [FunctionBlockCommandArguments].[Default] AS [Default], ");
			sSQL.AppendLine(" [FunctionBlockArguments].[Type] AS [Type], [FunctionBlockArguments].[Visible] AS [Visible], [FunctionBlockArguments].[Role] AS [Role], [FunctionBlockCommandArguments].[ArgumentNumber] AS [ArgumentNumber], [FunctionBlockArguments].[NameID] AS [NameID], [FunctionBlockArguments].[UnitID] AS [UnitID], [Categories].[NameID] AS [CategoryName]");
			sSQL.AppendLine("FROM ((([Categories] INNER JOIN [FunctionBlockArguments] ON [Categories].[CategoryID] = [FunctionBlockArguments].[CategoryID]) ");
			sSQL.AppendLine("INNER JOIN [FunctionBlockCommandArguments] ON [FunctionBlockArguments].[FunctionBlockArgumentID] = [FunctionBlockCommandArguments].[FunctionBlockArgumentID])");
			sSQL.AppendLine("INNER JOIN [FunctionBlocks] ON [FunctionBlocks].[FunctionBlockCommandID] = [FunctionBlockCommandArguments].[FunctionBlockCommandID])");
			// This join has two conditions: the option must match the argument's variation and
			// belong to the same block group as the block. Options from other groups therefore
			// never attach.
			sSQL.AppendLine("INNER JOIN [FunctionBlockOptions] on [FunctionBlockOptions].[OptionVariationID] = [FunctionBlockArguments].[OptionVariationID] and [FunctionBlockOptions].[FunctionBlockGroupID] = [FunctionBlocks].[FunctionBlockGroupID]");
			sSQL.AppendLine("WHERE [FunctionBlockCommandArguments].[FunctionBlockCommandID]=@FunctionBlockID ");
			sSQL.AppendLine("AND [FunctionBlockOptions].[FunctionBlockGroupID]=@FunctionBlockGroupId ");
			// UNION merges the two halves and removes identical rows. An argument with an option
			// variation never appears in the second half, because that half requires
			// OptionVariationID IS NULL.
			sSQL.AppendLine("UNION");
			//UNION with BlockCommandArguments Without OptionVariationID
			sSQL.AppendLine("SELECT [FunctionBlockCommandArguments].[FunctionBlockCommandID], [FunctionBlockArguments].[FunctionBlockArgumentID], null,");
			sSQL.AppendLine(" [FunctionBlockArguments].[Code], [FunctionBlockArguments].[RangeLower], [FunctionBlockArguments].[RangeUpper],");
			sSQL.AppendLine(" [FunctionBlockCommandArguments].[BitOffset],");
			sSQL.AppendLine(" [FunctionBlockCommandArguments].[BitLength], [FunctionBlockCommandArguments].[Default], ");
			sSQL.AppendLine(" [FunctionBlockArguments].[Type], [FunctionBlockArguments].[Visible], [FunctionBlockArguments].[Role], [FunctionBlockCommandArguments].[ArgumentNumber], [FunctionBlockArguments].[NameID] AS [NameID], [FunctionBlockArguments].[UnitID] AS [UnitID], [Categories].[NameID] AS [CategoryName]");
			sSQL.AppendLine("FROM (([Categories] INNER JOIN [FunctionBlockArguments] ON [Categories].[CategoryID] = [FunctionBlockArguments].[CategoryID]) ");
			sSQL.AppendLine("INNER JOIN [FunctionBlockCommandArguments] ON [FunctionBlockArguments].[FunctionBlockArgumentID] = [FunctionBlockCommandArguments].[FunctionBlockArgumentID])");
			sSQL.AppendLine("WHERE ([FunctionBlockCommandArguments].[FunctionBlockCommandID]=@FunctionBlockID ");
			sSQL.AppendLine("AND [FunctionBlockArguments].[OptionVariationID] IS NULL )");
			// This ORDER BY sorts the whole union, by argument number and then argument id, using
			// the names from the first SELECT.
			sSQL.AppendLine("ORDER BY [ArgumentNumber], [FunctionBlockArgumentID]");


            // @FunctionBlockID appears in both halves but is bound once; @FunctionBlockGroupId is
            // used only in the first half.
            DbParameter[] param = new DbParameter[] {
				CreateParameter("@FunctionBlockID", functionBlockId),
				CreateParameter("@FunctionBlockGroupId", functionBlockGroupId)
			};

            return (DbDataReader)ExecuteQuery(Connection, sSQL.ToString(), param);
        }

        /// <summary>
        /// Returns the commands of one function block group, each with its images, category name id
        /// and help id.
        /// </summary>
        public override DbDataReader GetFunctionBlocksGroup(Int32 functionBlockGroup, string language)
        {
            if (Connection == null)
            {
                throw new InvalidOperationException("Connection member 'conn' cannot be null");
            }

            StringBuilder sSQL = new StringBuilder();

			sSQL.AppendLine("SELECT [FunctionBlockCommands].[FunctionBlockCommandID], [FunctionBlocks].[VariationContext], [FunctionBlockCommands].[Autocomplete], ");
            sSQL.AppendLine("[FunctionBlockCommands].[Code], [FunctionBlockCommands].[Token], [FunctionBlockCommands].[Snippet], [FunctionBlockCommands].[IndentationProperty], ");
            sSQL.AppendLine("[FunctionBlockCommands].[OperatorDisplay], [FunctionBlockCommands].[Command], [FunctionBlockCommands].[Type], ");
            sSQL.AppendLine("[FunctionBlockImages].[Image], [FunctionBlockImages].[SmallImage], [FunctionBlockCommands].[Length], ");
            sSQL.AppendLine("[Categories].[NameID] AS CategoryNameID, [FunctionBlockCommands].[NameID] AS FuncBlockNameID, ");
            sSQL.AppendLine("[FunctionBlockCommands].[HelpID] AS HelpNameID ");
            sSQL.AppendLine("FROM ((([FunctionBlocks] INNER JOIN [FunctionBlockCommands] ON [FunctionBlocks].[FunctionBlockCommandID] = [FunctionBlockCommands].[FunctionBlockCommandID])");
            sSQL.AppendLine("INNER JOIN [Categories] ON [FunctionBlockCommands].[CategoryID] = [Categories].[CategoryID])");
			// Each command needs an image row; a command whose ImageID has no FunctionBlockImages
			// row is dropped by the inner join.
			sSQL.AppendLine("INNER JOIN [FunctionBlockImages] ON [FunctionBlockCommands].[ImageID] = [FunctionBlockImages].[FunctionBlockImageID])");
            sSQL.AppendLine("WHERE [FunctionBlocks].[FunctionBlockGroupId] = @FunctionGroupID");
            // Sorted by category order, then command text, then command id, which gives a stable
            // listing within each category.
            sSQL.AppendLine("ORDER BY [Categories].[CategoryOrder], [FunctionBlockCommands].[Command], [FunctionBlockCommands].[FunctionBlockCommandID] ASC");
            
            DbParameter[] param = new DbParameter[]{
                        CreateParameter("@FunctionGroupID",functionBlockGroup)
                    };


            return (DbDataReader)ExecuteQuery(Connection, sSQL.ToString(),param);
        }

        /// <summary>
        /// Returns the graphs of one graph group, each with the group's variation context and its
        /// diagram's rule.
        /// </summary>
        public override DbDataReader GetGraphs(long graphGroup, string selLangField)
        {
            if (Connection == null)
            {
                throw new InvalidOperationException("Connection member 'conn' cannot be null");
            }

			StringBuilder sSQL = new StringBuilder();

			sSQL.Append("SELECT [GraphGroups].[VariationContext], [Graphs].*, [Diagrams].[DiagramRule] ");
			sSQL.Append("FROM (([GraphGroups] INNER JOIN [Graphs] ON [GraphGroups].[GraphID] = [Graphs].[GraphID])");
			// Append adds no separators; the closing parentheses and spaces inside each fragment
			// keep the tokens apart.
			sSQL.Append("INNER JOIN [Diagrams] ON [Graphs].[DiagramID] = [Diagrams].[DiagramID])") ;
			sSQL.Append("WHERE ([GraphGroups].[GraphGroupID] = @GraphGroupID ) ");

			DbParameter[] param = new DbParameter[]{
				CreateParameter("@GraphGroupID", graphGroup)
			};

			return (DbDataReader)ExecuteQuery(Connection, sSQL.ToString(), param);
        }

        /// <summary>
        /// Help text is not served by this provider, and every call throws.
        /// </summary>
        public override DbDataReader GetHelp(long helpId)
        {
            throw new InvalidOperationException("Table not accesible from SQLite");
        }

        /// <summary>
        /// Finds the distinct option board ids and device type ids for one series config name and
        /// connection code, in option board id order.
        /// </summary>
        public override DbDataReader GetOptBoardAndTypeID(string modelname, string conncode)
		{
			if (Connection == null)
			{
				throw new InvalidOperationException("Connection member 'conn' cannot be null");
			}

			StringBuilder sSQL = new StringBuilder();

			sSQL.AppendLine("SELECT DISTINCT [Devices].[OptionBoardID], [DeviceFamily].[DeviceTypeID]");
			sSQL.AppendLine("FROM ((((((([DeviceFamily] INNER JOIN [DeviceModels] ON [DeviceFamily].[FamilyCode] = [DeviceModels].[FamilyCode])");
			sSQL.AppendLine("INNER JOIN [DeviceModelName] ON [DeviceModels].[DeviceModelID] = [DeviceModelName].[DeviceModelID])");
			sSQL.AppendLine("INNER JOIN [DeviceGroups] ON [DeviceModelName].[DeviceGroupID] = [DeviceGroups].[DeviceGroupID])");
			sSQL.AppendLine("INNER JOIN [DeviceDisplay] ON [DeviceGroups].[DeviceDisplayID] = [DeviceDisplay].[DeviceDisplayID])");
			sSQL.AppendLine("INNER JOIN [Devices] ON [DeviceGroups].[DeviceGroupID] = [Devices].[DeviceGroupID])");
			sSQL.AppendLine("INNER JOIN [FunctionGroups] ON [Devices].[FuncGroupID] = [FunctionGroups].[FuncGroupID])");
			sSQL.AppendLine("INNER JOIN [OptionBoards] ON [Devices].[OptionBoardID] = [OptionBoards].[OptionBoardID])");
			sSQL.AppendLine("INNER JOIN [Connections] ON [OptionBoards].[ConnectionID] = [Connections].[ConnectionID]");
			sSQL.AppendLine("WHERE ( ([DeviceDisplay].[ConfigName] = @ConfigName) AND");
			// The mode condition keeps only devices whose function group runs in the same mode as
			// their option board.
			sSQL.AppendLine("([FunctionGroups].[DeviceMode] = [OptionBoards].[OptionBoardMode]) AND");
			sSQL.AppendLine("([Connections].[Code] = @Code) )");
            sSQL.AppendLine("ORDER BY [OptionBoards].[OptionBoardID]");

			DbParameter[] param = new DbParameter[]{
				CreateParameter("@ConfigName", modelname),
				CreateParameter("@Code", conncode)
			};

			return (DbDataReader)ExecuteQuery(Connection, sSQL.ToString(), param);
		}

		/// <summary>
		/// Returns option boards with an exact name, or the unnamed ones when opboardName is empty.
		/// Rows are ordered lowest id first and, within an id, highest mode first.
		/// </summary>
		public override DbDataReader GetOptionBoardID(string opboardName)
		{
			if (Connection == null)
			{
				throw new InvalidOperationException("Connection member 'conn' cannot be null");
			}

			var parameter = new List<DbParameter>();
			StringBuilder sSQL = new StringBuilder();

		    sSQL.AppendLine("SELECT * FROM [OptionBoards] ");

			// The NULL branch binds nothing, so the parameter list may be empty when it reaches
			// ExecuteQuery.
			if (String.IsNullOrEmpty(opboardName))
			{
				sSQL.AppendLine("WHERE [OptionBoards].[OptionBoardName] IS NULL ");
			}
			else
			{
				sSQL.AppendLine("WHERE [OptionBoards].[OptionBoardName] = @OptionBoardName");
				parameter.Add(base.CreateParameter("@OptionBoardName", opboardName));
			}

            sSQL.AppendLine("ORDER BY OptionBoardID ASC, [OptionBoards].[OptionBoardMode] DESC");


            return (DbDataReader)ExecuteQuery(Connection, sSQL.ToString(), parameter.ToArray());
        }

        /// <summary>
        /// Picks the option board variation for a board group and firmware number. A variation
        /// written for the given base parameter group is preferred over the generic one stored with
        /// 0.
        /// </summary>
        public override DbDataReader GetOptionBoardVariation(long optionBoardGroup, long fw, long baseParamGroup)
        {
            if (Connection == null)
            {
                throw new InvalidOperationException("Connection member 'conn' cannot be null");
            }

            StringBuilder sSQL = new StringBuilder();
            
            sSQL.AppendLine("SELECT * FROM [OptionBoardVariations] ");
            sSQL.AppendLine("WHERE ([OptionBoardGroupID] = @OpBoardGroupID)");
            sSQL.AppendLine(" AND ([FirmwareNumber] = @FirmwareNumber)");
            // With baseParamGroup 7, rows for 7 and 0 match and 7 sorts first; with 0, only the
            // generic rows match.
            sSQL.AppendLine(" AND ([BaseParameterGroupID] IN (0, @BaseParameterGroupID))");
			// Within the same base group, the highest variation id comes first.
			sSQL.AppendLine("ORDER BY [BaseParameterGroupID] DESC, [OptionBoardVariations].[VariationID] DESC");

            DbParameter[] param = new DbParameter[]{
		        CreateParameter("@OpBoardGroupID", optionBoardGroup),
		        CreateParameter("@FirmwareNumber", fw),
		        CreateParameter("@BaseParameterGroupID", baseParamGroup)
	        };

            return (DbDataReader)ExecuteQuery(Connection, sSQL.ToString(), param);
        }
        
        /// <summary>
        /// Returns parameters of one group and address type, with their address and category. For
        /// each parameter, the category row of the requested zone is used when there is one,
        /// otherwise the zone 0 row. zoneId also decides which parameter rows appear.
        /// </summary>
        public override DbDataReader GetParameters(long zoneId, long paramGroup, long addressType, string language, int zone)
        {
            if (Connection == null)
            {
                throw new InvalidOperationException("Connection member 'conn' cannot be null");
            }		

			StringBuilder sSQL = new StringBuilder();

		    sSQL.AppendLine("SELECT [Parameters].*, ");
			sSQL.AppendLine("[ParameterCategories].[CategoryID], [ParameterCategories].[SubCategoryID], [ParameterAddresses].* FROM (([Parameters]");
			sSQL.AppendLine("INNER JOIN [ParameterAddresses] ON [Parameters].[AddressID] =  [ParameterAddresses].[AddressId])");
			sSQL.AppendLine("INNER JOIN [ParameterCategories] ON [Parameters].[ParameterID] = [ParameterCategories].[ParameterID])");
			sSQL.AppendLine("WHERE ([Parameters].[ParameterGroupID] = @ParameterGroupID AND [ParameterAddresses].[AddressType] = @AddressType) ");
			// The subquery picks the highest ZoneID among 0 and zone for each parameter. With zone
			// 3 and category rows for zones 0 and 3, the zone 3 row is kept; with only a zone 0
			// row, that row is kept. zone is written into the text, not bound.
			sSQL.AppendFormat(" AND [ParameterCategories].[ZoneID] = (SELECT MAX(PC.[ZoneID]) FROM [ParameterCategories] AS PC WHERE PC.[ParameterID] = [Parameters].[ParameterID] AND PC.[ZoneID] IN (0,{0})) ", zone);

			// zoneId 1 keeps only zone 1 parameters, while any other id keeps that zone plus zone
			// 1. zoneId 4 returns zone 4 and zone 1 rows, with the zone 4 row first when both
			// share a parameter code.
			if (zoneId == 1)
            {
				sSQL.AppendFormat(CultureInfo.InvariantCulture, " AND ([Parameters].[ZoneID] = {0}) ORDER BY [Parameters].[ParameterCode] COLLATE NOCASE", zoneId );
            }
            else
            {
				sSQL.AppendFormat(CultureInfo.InvariantCulture, " AND (([Parameters].[ZoneID] = {0}) OR ([Parameters].[ZoneID] = 1)) ORDER BY [Parameters].[ParameterCode] COLLATE NOCASE, [Parameters].[ZoneID] DESC", zoneId);
            }

			// Only group and address type are bound; both zone values are part of the text.
			DbParameter[] param = new DbParameter[]{
				CreateParameter("@ParameterGroupID", paramGroup),
				CreateParameter("@AddressType", addressType)
			};

			return (DbDataReader)ExecuteQuery(Connection, sSQL.ToString(), param);
        }

        /// <summary>
        /// Returns parameters of one group and address type with their address but without
        /// categories, using the same zone rule as the five-argument overload.
        /// </summary>
        public override DbDataReader GetParameters(long zoneId, long paramGroup, long addressType)
        {
            if (Connection == null)
            {
                throw new InvalidOperationException("Connection member 'conn' cannot be null");
            }

            string sOrderBy;
            if (zoneId == 1)
            {
                // zoneId 1 keeps only zone 1 rows; any other id also takes zone 1 rows, listed
                // after the requested zone's row for the same code.
                sOrderBy = String.Format(" AND ([Parameters].[ZoneID] = {0}) ORDER BY [Parameters].[ParameterCode] COLLATE NOCASE ", zoneId.ToString());
            }
            else
            {
                sOrderBy = String.Format(" AND (([Parameters].[ZoneID] = {0}) OR ([Parameters].[ZoneID] = 1)) ORDER BY [Parameters].[ParameterCode] COLLATE NOCASE , [Parameters].[ZoneID] DESC", zoneId.ToString());
            }

            // paramGroup and addressType are written into the statement as text, so it carries no
            // parameters. The AddressType test in WHERE applies to the joined address, so a
            // parameter with no address row is not returned.
            string sSQL = "SELECT * FROM ([Parameters] LEFT JOIN [ParameterAddresses] ON [Parameters].[AddressId] =  [ParameterAddresses].[AddressId]) WHERE ([Parameters].[ParameterGroupID] = " +
                paramGroup + " AND [ParameterAddresses].[AddressType] = " + addressType.ToString() + ") " + sOrderBy;

            return (DbDataReader)ExecuteQuery(Connection, sSQL);            
        }

        /// <summary>
        /// Lists the distinct display names and types of a family that have a function group in the
        /// given mode.
        /// </summary>
        public override DbDataReader GetDisplayName(string series, long mode)
        {
            if (Connection == null)
            {
                throw new InvalidOperationException("Connection member 'conn' cannot be null");
            }

            StringBuilder sSQL = new StringBuilder();

            sSQL.AppendLine("SELECT DISTINCT [DeviceModels].[FamilyCode], [DeviceDisplay].[DisplayName], [DeviceDisplay].[DisplayType] ");
            sSQL.AppendLine("FROM (((( [DeviceModels] INNER JOIN [DeviceModelName] ON [DeviceModels].[DeviceModelID] = [DeviceModelName].[DeviceModelID] ) ");
            sSQL.AppendLine("INNER JOIN [DeviceGroups] ON [DeviceGroups].[DeviceGroupID] = [DeviceModelName].[DeviceGroupID] ) ");
            sSQL.AppendLine("INNER JOIN [DeviceDisplay] ON [DeviceGroups].[DeviceDisplayID] = [DeviceDisplay].[DeviceDisplayID] ) ");
            sSQL.AppendLine("INNER JOIN [Devices] ON [Devices].[DeviceGroupID] = [DeviceGroups].[DeviceGroupID] ) ");
            sSQL.AppendLine("INNER JOIN [FunctionGroups] ON [FunctionGroups].[FuncGroupID] = [Devices].[FuncGroupID] ");
            sSQL.AppendLine("WHERE ( [DeviceModels].[FamilyCode] = @FamilyCode ) AND ");
            sSQL.AppendLine("( [FunctionGroups].[DeviceMode] = @DeviceMode ) ORDER BY [DeviceDisplay].[DisplayName], [DeviceDisplay].[DisplayType]");
            
            DbParameter[] param = new DbParameter[]{
                        CreateParameter("@FamilyCode", series),
                        CreateParameter("@DeviceMode", mode)
                    };

            return (DbDataReader)ExecuteQuery(Connection, sSQL.ToString(), param);
        }

        /// <summary>
        /// Lists the series of one device type with family code, family series, config name, masks,
        /// display type and connection code. Results are ordered by display name ignoring ASCII
        /// case.
        /// </summary>
        public override DbDataReader GetFamilies(int typeId)
        {
            if (Connection == null)
            {
                throw new InvalidOperationException("Connection member 'conn' cannot be null");
            }

			StringBuilder sSQL = new StringBuilder();

			sSQL.AppendLine("SELECT DISTINCT [DeviceDisplay].[DisplayName] , [DeviceFamily].[FamilyCode], [DeviceFamily].[FamilySeries], [DeviceDisplay].[ConfigName], [DeviceGroups].[ZoneMask], [DeviceGroups].[ApplicationMask], [DeviceDisplay].[DisplayType], [Connections].[CodeID]");
			sSQL.AppendLine("FROM (((((([DeviceFamily]");
			sSQL.AppendLine("INNER JOIN [DeviceModels] ON [DeviceFamily].[FamilyCode] = [DeviceModels].[FamilyCode])");
			sSQL.AppendLine("INNER JOIN [DeviceModelName] ON [DeviceModels].[DeviceModelID] = [DeviceModelName].[DeviceModelID])");
			sSQL.AppendLine("INNER JOIN [DeviceGroups] ON [DeviceModelName].[DeviceGroupID] = [DeviceGroups].[DeviceGroupID])");
			sSQL.AppendLine("INNER JOIN [DeviceDisplay] ON [DeviceDisplay].[DeviceDisplayID] = [DeviceGroups].[DeviceDisplayID])");
			sSQL.AppendLine("INNER JOIN [Devices] ON [DeviceGroups].[DeviceGroupID] = [Devices].[DeviceGroupID])");
			sSQL.AppendLine("INNER JOIN [OptionBoards] ON [Devices].[OptionBoardID] = [OptionBoards].[OptionBoardID])");
			sSQL.AppendLine("INNER JOIN [Connections] ON [OptionBoards].[ConnectionID] = [Connections].[ConnectionID]");
			sSQL.AppendLine("WHERE [DeviceFamily].[DeviceTypeID] = @DeviceTypeID");
			// GROUP BY on the same columns as DISTINCT yields the same rows; either one alone
			// removes the duplicates from the join chain.
			sSQL.AppendLine("GROUP BY [DeviceDisplay].[DisplayName] , [DeviceFamily].[FamilyCode], [DeviceFamily].[FamilySeries], [DeviceDisplay].[ConfigName], [DeviceGroups].[ZoneMask], [DeviceGroups].[ApplicationMask], [DeviceDisplay].[DisplayType], [Connections].[CodeID]");
			sSQL.AppendLine("ORDER BY [DeviceDisplay].[DisplayName] COLLATE NOCASE");
			
			DbParameter[] param = new DbParameter[]{
				CreateParameter("@DeviceTypeID", typeId)
			};

			return (DbDataReader)ExecuteQuery(Connection, sSQL.ToString(), param);
        }

        /// <summary>
        /// Returns the parameter variations of one parameter that are marked special for one device
        /// model.
        /// </summary>
        public override DbDataReader GetParametersSpecialVariations(long paramId, long devId, string selLangField)
        {
            if (Connection == null)
            {
                throw new InvalidOperationException("Connection member 'conn' cannot be null");
            }

			StringBuilder sSQL = new StringBuilder();

			sSQL.AppendLine("SELECT [ParameterVariations].*");
			sSQL.AppendLine("FROM [ParameterVariations]");
			sSQL.AppendLine("INNER JOIN [SpecialVariations] ON [ParameterVariations].[ParameterVariationID] = [SpecialVariations].[ParameterVariationID]");
			sSQL.AppendLine("WHERE (([ParameterVariations].[ParameterID] = @ParameterID) AND");
			sSQL.AppendLine("([SpecialVariations].[DeviceModelID] = @DeviceModelID ))");

			DbParameter[] param = new DbParameter[]{
				CreateParameter("@ParameterID", paramId),
				CreateParameter("@DeviceModelID", devId)
			};

			return (DbDataReader)ExecuteQuery(Connection, sSQL.ToString(), param);
        }

        /// <summary>
        /// Same shape as the three-argument GetParameters but reads ParametersControl, with group
        /// and address type bound as parameters. zoneId is formatted into the text.
        /// </summary>
        public override DbDataReader GetParametersControl(long zoneId, long paramGroup, long addressType)
        {
            if (Connection == null)
            {
                throw new InvalidOperationException("Connection member 'conn' cannot be null");
            }

            string sOrderBy;
            if (zoneId == 1)
            {
                // zoneId 1 limits the result to zone 1. Other ids add zone 1, with the requested
                // zone's row first for each parameter code.
                sOrderBy = String.Format(" AND ([ParametersControl].[ZoneID] = {0}) ORDER BY [ParametersControl].[ParameterCode] COLLATE NOCASE", zoneId);
            }
            else
            {
                sOrderBy = String.Format(" AND (([ParametersControl].[ZoneID] = {0}) OR ([ParametersControl].[ZoneID] = 1)) ORDER BY [ParametersControl].[ParameterCode]  COLLATE NOCASE, [ParametersControl].[ZoneID] DESC", zoneId);
            }
            string sSQL = "SELECT * FROM ([ParametersControl] LEFT JOIN [ParameterAddresses] ON [ParametersControl].[AddressId] =  [ParameterAddresses].[AddressId]) WHERE ([ParametersControl].[ParameterGroupID] = @paramgroup AND [ParameterAddresses].[AddressType] = @addresstype) " +
                sOrderBy;

            DbParameter[] param = new DbParameter[]{
                        CreateParameter("@paramgroup", paramGroup),
                        CreateParameter("@addresstype", addressType)
                    };


            return (DbDataReader)ExecuteQuery(Connection, sSQL, param);
        }

        /// <summary>
        /// Monitor counterpart of GetParametersControl, with the same zone rule and the same
        /// binding of group and address type.
        /// </summary>
        public override DbDataReader GetParametersMonitor(long zoneId, long paramGroup, long addressType)
        {
            if (Connection == null)
            {
                throw new InvalidOperationException("Connection member 'conn' cannot be null");
            }

			string sOrderBy;
            if (zoneId == 1)
            {
                   sOrderBy = String.Format(" AND ([ParametersMonitor].[ZoneID] = {0}) ORDER BY [ParametersMonitor].[ParameterCode] COLLATE NOCASE", zoneId.ToString());
            }
            else
            {
                sOrderBy = String.Format(" AND (([ParametersMonitor].[ZoneID] = {0}) OR ([ParametersMonitor].[ZoneID] = 1)) ORDER BY [ParametersMonitor].[ParameterCode] COLLATE NOCASE, [ParametersMonitor].[ZoneID] DESC", zoneId.ToString());
            }

            // As with the control table, the AddressType test in WHERE means rows without an
            // address are not returned despite the LEFT JOIN.
            string sSQL = "SELECT * FROM ([ParametersMonitor] LEFT JOIN [ParameterAddresses] ON [ParametersMonitor].[AddressId] =  [ParameterAddresses].[AddressId]) WHERE ([ParametersMonitor].[ParameterGroupID] = @paramgroup AND [ParameterAddresses].[AddressType] = @addresstype) " +
                sOrderBy;


            DbParameter[] param = new DbParameter[]{
                        CreateParameter("@paramgroup", paramGroup),
                        CreateParameter("@addresstype", addressType)
                    };


            return (DbDataReader)ExecuteQuery(Connection, sSQL, param);
        }

        /// <summary>
        /// Returns the category of one parameter for a zone, or its subcategory when isCategory is
        /// false. The zone's own row comes before the zone 0 row.
        /// </summary>
        public override DbDataReader GetParameterCategories(long zone, long parId, bool isCategory, string selLangField)
        {
            if (Connection == null)
            {
                throw new InvalidOperationException("Connection member 'conn' cannot be null");
            }

            StringBuilder sSQL = new StringBuilder();

            if ( isCategory ) 
			{
				sSQL.AppendLine("SELECT [Categories].*");
				sSQL.AppendLine("FROM [Categories]");
				sSQL.AppendLine("INNER JOIN [ParameterCategories] ON [Categories].[CategoryID] = [ParameterCategories].[CategoryID]");
				// Zone 0 rows act as the default, so IN (0, @ZoneID) with ZoneID DESC puts a
				// zone-specific row first. Zone 2 gives the zone 2 row, then the zone 0 row.
				sSQL.AppendLine("WHERE ([ParameterCategories].[ParameterID] = @ParameterID) AND ([ParameterCategories].[ZoneID] IN (0, @ZoneID))");
				sSQL.AppendLine("ORDER BY [ParameterCategories].[ZoneID] DESC");
			}
			else
			{
				sSQL.AppendLine("SELECT [SubCategories].*");
				sSQL.AppendLine("FROM [SubCategories]");
				sSQL.AppendLine("INNER JOIN ParameterCategories ON [SubCategories].[SubCategoryID] = [ParameterCategories].[SubCategoryID]");
				sSQL.AppendLine("WHERE ([ParameterCategories].[ParameterID] = @ParameterID) AND ([ParameterCategories].[ZoneID] IN (0, @ZoneID))");
				sSQL.AppendLine("ORDER BY [ParameterCategories].[ZoneID] DESC");
			}

			// Both branches use the same two placeholders, so one parameter array serves either
			// statement.
			DbParameter[] param = new DbParameter[]{
		        CreateParameter("@ParameterID",parId),

		        CreateParameter("@ZoneID", zone)
	        };

            return (DbDataReader)ExecuteQuery(Connection, sSQL.ToString(), param);
        }

        /// <summary>
        /// Lists the models of one device type and series config name, each with model name, comms
        /// name, masks, connection code and zone.
        /// </summary>
        public override DbDataReader GetModels(Int32 devType, string famCode)
        {
            if (Connection == null)
            {
                throw new InvalidOperationException("Connection member 'conn' cannot be null");
            }

            StringBuilder sSQL = new StringBuilder();

			sSQL.AppendLine("SELECT DISTINCT [DeviceModelName].[ModelName], [DeviceCommsName].[DeviceCommsName], [DeviceFamily].[DeviceTypeID], ");
			sSQL.AppendLine("[DeviceModels].*, [DeviceGroups].[ZoneMask], [DeviceGroups].[ApplicationMask], [Connections].[CodeID], [DeviceGroups].[ZoneID]");
			sSQL.AppendLine("FROM ((((((([DeviceFamily]");
			sSQL.AppendLine("INNER JOIN [DeviceModels] ON [DeviceFamily].[FamilyCode] = [DeviceModels].[FamilyCode])");
			sSQL.AppendLine("INNER JOIN [DeviceModelName] ON [DeviceModels].[DeviceModelID] = [DeviceModelName].[DeviceModelID])");
			sSQL.AppendLine("INNER JOIN [DeviceGroups] ON [DeviceModelName].[DeviceGroupID] = [DeviceGroups].[DeviceGroupID])");
			sSQL.AppendLine("INNER JOIN [DeviceDisplay] ON [DeviceGroups].[DeviceDisplayID] = [DeviceDisplay].[DeviceDisplayID])");
			sSQL.AppendLine("INNER JOIN [Devices] ON [DeviceGroups].[DeviceGroupID] = [Devices].[DeviceGroupID])");
			sSQL.AppendLine("INNER JOIN [OptionBoards] ON [Devices].[OptionBoardID] = [OptionBoards].[OptionBoardID])");
			sSQL.AppendLine("INNER JOIN [Connections] ON [OptionBoards].[ConnectionID] = [Connections].[ConnectionID])");
			sSQL.AppendLine("INNER JOIN [DeviceCommsName] ON [DeviceCommsName].[DeviceModelID] = [DeviceModels].[DeviceModelID]");
			sSQL.AppendLine("WHERE ( ([DeviceFamily].[DeviceTypeID] = @DeviceTypeID) AND");
			sSQL.AppendLine(" ([DeviceDisplay].[ConfigName] = @ConfigName) AND");
			// Keeps only the comms name recorded for the device's own option board.
			sSQL.AppendLine(" ([DeviceCommsName].[OptionBoardID] = [Devices].[OptionBoardID]) )");
			sSQL.AppendLine("ORDER BY [DeviceModelName].[ModelName] ASC, [DeviceModels].[DeviceModelID] ASC,  [DeviceGroups].[ZoneMask] ASC, [DeviceGroups].[ApplicationMask] ASC, [Connections].[CodeID] ASC");

			DbParameter[] param = new DbParameter[]{
				CreateParameter("@DeviceTypeID", devType),
				CreateParameter("@ConfigName", famCode)
			};


			return (DbDataReader)ExecuteQuery(Connection, sSQL.ToString(), param);
        }

        /// <summary>
        /// Finds models whose model name or comms name matches a LIKE pattern, together with type,
        /// family series, display and connection data.
        /// </summary>
        public override DbDataReader GetModels(string modelName)
        {
            if (Connection == null)
            {
                throw new InvalidOperationException("Connection member 'conn' cannot be null");
            }

            StringBuilder sSQL = new StringBuilder();
            
            sSQL.AppendLine("SELECT DISTINCT [DeviceTypes].*, [DeviceFamily].[FamilySeries], [DeviceModels].*, [DeviceGroups].[ZoneID], [DeviceGroups].[ZoneMask],");
            sSQL.AppendLine("[DeviceModelName].[ModelName], [DeviceCommsName].[DeviceCommsName], [DeviceGroups].[ApplicationMask], [DeviceDisplay].*, [Connections].[CodeID]");
            sSQL.AppendLine("FROM ((((((((( [DeviceTypes] INNER JOIN [DeviceFamily] ON [DeviceTypes].[DeviceTypeID] = [DeviceFamily].[DeviceTypeID])");
            sSQL.AppendLine("INNER JOIN [DeviceModels] ON [DeviceFamily].[FamilyCode] = [DeviceModels].[FamilyCode])");
            sSQL.AppendLine("INNER JOIN [DeviceModelName] ON [DeviceModels].[DeviceModelID] = [DeviceModelName].[DeviceModelID])");
            sSQL.AppendLine("INNER JOIN [DeviceGroups] ON [DeviceModelName].[DeviceGroupID] = [DeviceGroups].[DeviceGroupID])");
            sSQL.AppendLine("INNER JOIN [DeviceDisplay] ON [DeviceGroups].[DeviceDisplayID] = [DeviceDisplay].[DeviceDisplayID])");
            sSQL.AppendLine("INNER JOIN [DeviceCommsName] ON [DeviceCommsName].[DeviceModelID] = [DeviceModels].[DeviceModelID])");
            sSQL.AppendLine("INNER JOIN [OptionBoards] ON [OptionBoards].[OptionBoardID] = [DeviceCommsName].[OptionBoardID])");
            sSQL.AppendLine("INNER JOIN [Devices] ON [Devices].[OptionBoardID] = [OptionBoards].[OptionBoardID])");
            sSQL.AppendLine("INNER JOIN [Connections] ON [Connections].[ConnectionID] = [OptionBoards].[ConnectionID])");
            
            // The parentheses group the two LIKE tests so that the zone and group conditions apply
            // to either match. Without them, AND would bind only to the second LIKE.
            sSQL.AppendLine("WHERE (([DeviceModelName].[ModelName] LIKE @ModelPattern ) OR");
            sSQL.AppendLine(" ([DeviceCommsName].[DeviceCommsName] LIKE @ModelPattern )) AND");
            sSQL.AppendLine(" [DeviceCommsName].[ZoneID] = [DeviceGroups].[ZoneID] AND");
            // Devices is reached through the option board, not the group; this condition ties each
            // device back to the same group.
            sSQL.AppendLine(" [Devices].[DeviceGroupID] = [DeviceGroups].[DeviceGroupID]");
            
            sSQL.AppendLine("ORDER BY [DeviceModels].[DeviceModelID], [DeviceGroups].[ZoneID], [DeviceGroups].[ZoneMask], [DeviceCommsName].[DeviceCommsName], [DeviceGroups].[ApplicationMask], [DeviceDisplay].[DeviceDisplayID], [Connections].[CodeID]");
			
			// CreatePattern binds the text unchanged, so the caller supplies any % or _ wildcards;
			// a null modelName throws ArgumentNullException.
			DbParameter[] param = new DbParameter[]{
		        CreatePattern("@ModelPattern", modelName)
	        };


			return (DbDataReader)ExecuteQuery(Connection, sSQL.ToString(), param);
        }

		/// <summary>
		/// Finds models by an option board name pattern, keeping the comms name of that board in
		/// the group's zone. Results are ordered by family series and model id.
		/// </summary>
		public override DbDataReader GetModelsFromOptionBoardName(string optionBoardName)
		{
            if (Connection == null)
            {
                throw new InvalidOperationException("Connection member 'conn' cannot be null");
            }

			StringBuilder sSQL = new StringBuilder();

            sSQL.AppendLine("SELECT DISTINCT [DeviceTypes].*, [DeviceFamily].[FamilySeries], [DeviceModels].*, [DeviceGroups].[ZoneID], [DeviceGroups].[ZoneMask],");
			sSQL.AppendLine("[DeviceModelName].[ModelName], [DeviceCommsName].[DeviceCommsName], [DeviceGroups].[ApplicationMask], [DeviceDisplay].*, [Connections].[CodeID]");
			sSQL.AppendLine("FROM (((((((( [DeviceTypes] INNER JOIN [DeviceFamily] ON [DeviceTypes].[DeviceTypeID] = [DeviceFamily].[DeviceTypeID])");
			sSQL.AppendLine("INNER JOIN [DeviceModels] ON [DeviceFamily].[FamilyCode] = [DeviceModels].[FamilyCode])");
			sSQL.AppendLine("INNER JOIN [DeviceModelName] ON [DeviceModels].[DeviceModelID] = [DeviceModelName].[DeviceModelID])");
			sSQL.AppendLine("INNER JOIN [DeviceGroups] ON [DeviceModelName].[DeviceGroupID] = [DeviceGroups].[DeviceGroupID])");
			sSQL.AppendLine("INNER JOIN [DeviceDisplay] ON [DeviceGroups].[DeviceDisplayID] = [DeviceDisplay].[DeviceDisplayID])");
			sSQL.AppendLine("INNER JOIN [Devices] ON [Devices].[DeviceGroupID] = [DeviceGroups].[DeviceGroupID])");
			sSQL.AppendLine("INNER JOIN [OptionBoards] ON [OptionBoards].[OptionBoardID] = [Devices].[OptionBoardID])");
			sSQL.AppendLine("INNER JOIN [Connections] ON [Connections].[ConnectionID] = [OptionBoards].[ConnectionID])");
			sSQL.AppendLine("INNER JOIN [DeviceCommsName] ON [DeviceCommsName].[DeviceModelID] = [DeviceModels].[DeviceModelID]");
			sSQL.AppendLine("WHERE ([OptionBoards].[OptionBoardName] LIKE @OptionBoard) AND");
			sSQL.AppendLine(" [DeviceCommsName].[ZoneID] = [DeviceGroups].[ZoneID] AND");
			// This pairs each comms name with the board matched by the pattern; the join alone
			// links comms names only by model.
			sSQL.AppendLine(" [DeviceCommsName].[OptionBoardID] = [OptionBoards].[OptionBoardID]");
			sSQL.AppendLine(" ORDER BY [DeviceFamily].[FamilySeries], [DeviceModels].[DeviceModelID] ASC, [DeviceGroups].[ZoneMask], [DeviceGroups].[ApplicationMask]");

			DbParameter[] param = new DbParameter[]{
				    CreatePattern("@OptionBoard", optionBoardName)
	        };


			return (DbDataReader)ExecuteQuery(Connection, sSQL.ToString(), param);
		}
		
        /// <summary>
        /// Returns the id, language field id and name id of one language.
        /// </summary>
        public override DbDataReader GetLanguage(Int32 languageIdentifier)
        {
            if (Connection == null)
            {
                throw new InvalidOperationException("Connection member 'conn' cannot be null");
            }

            StringBuilder sSQL = new StringBuilder();

            sSQL.AppendLine("SELECT [Languages].[LanguageID], [Languages].[LanguageFieldID], [Languages].[NameID] FROM [Languages] ");
            sSQL.AppendLine("WHERE [Languages].[LanguageID] = @langID ");
            sSQL.AppendLine("ORDER BY [Languages].[LanguageID]");

            DbParameter[] param = new DbParameter[]{
		        CreateParameter("@langID", languageIdentifier)
	        };

            return (DbDataReader)ExecuteQuery(Connection, sSQL.ToString(), param);
        }

        /// <summary>
        /// Returns all language rows or a fixed subset of columns. An enum value matching neither
        /// case keeps the plain SELECT * without ordering.
        /// </summary>
        public override DbDataReader GetLanguages(LanguageDataRequired datarequired, string selLangField)
		{
			if (Connection == null)
			{
				throw new InvalidOperationException("Connection member 'conn' cannot be null");
			}

			string query = "SELECT * FROM [Languages]";
			switch (datarequired)
			{
				case LanguageDataRequired.AllLanguageData:

					// The full listing is ordered by LanguageID; the column subset below has no
					// ORDER BY.
					query = "SELECT [Languages].* FROM [Languages] ORDER BY [LanguageID]";
					break;

				case LanguageDataRequired.SelLanguageData:

					query = "SELECT [LanguageID], [LCID], [NameID], [LanguageToken], [LanguageFieldID] FROM [Languages]";
					break;
			}

			return (DbDataReader)ExecuteQuery(Connection, query);
		}

        /// <summary>
        /// Loads all motor capacities into a DataTable ordered by family, display type, code
        /// ignoring ASCII case, and capacity. It has no Connection guard, and null comes back only
        /// when ExecuteQuery returns null.
        /// </summary>
        public override DataTable GetMotorCapacities()
        {
            DataTable capacitiesTable = null;
            StringBuilder sSQL = new StringBuilder();

            sSQL.AppendLine("SELECT * FROM [DeviceMotorCapacities] ORDER BY [FamilyCode] ASC, [DisplayType] ASC, [Code] COLLATE NOCASE ASC, [MotorCapacity] ASC");

            DbDataReader reader = (DbDataReader)ExecuteQuery(Connection, sSQL.ToString());
            if (reader != null)
            {
                capacitiesTable = new DataTable();
                capacitiesTable.Load(reader);
            }

            return capacitiesTable;
        }

        public override DbDataReader GetMotorCapacities(string famCode)
        {
            if (Connection == null)
            {
                throw new InvalidOperationException("Connection member 'conn' cannot be null");
            }

            // MotorCapacity is renamed Caption and Comment is renamed Description, so the reader
            // exposes Code, Caption and Description columns.
            string SQL = "SELECT [Code], [MotorCapacity] AS [Caption], [Comment] AS [Description], [DisplayType], [FamilyCode], [RelatedVoltage], [Hidden] FROM [DeviceMotorCapacities] WHERE ([DeviceMotorCapacities].[FamilyCode] = @FamCode) ORDER BY [DisplayType], [Code] COLLATE NOCASE";

            DbParameter[] param = new DbParameter[]{
                        CreateParameter("@FamCode", famCode),
                    };

            // ToString on a string returns the same text, so the statement passes unchanged.
            return (DbDataReader)ExecuteQuery(Connection, SQL.ToString(), param);
        }
        
       /// <summary>
       /// Finds the motor capacity rows of a family and display type for one code. Rows with no
       /// related voltage, or with the given voltage, are accepted.
       /// </summary>
       public override DbDataReader GetMotorCapacityFromCode(string seriesName, long displayType, string code, string voltage)
        {
            if (Connection == null)
            {
                throw new InvalidOperationException("Connection member 'conn' cannot be null");
            }

            StringBuilder SQL = new StringBuilder();

            SQL.AppendLine("SELECT * FROM [DeviceMotorCapacities] ");
            SQL.AppendLine("WHERE (([DeviceMotorCapacities].[FamilyCode] = @FamilyCode) AND ");
            SQL.AppendLine("([DeviceMotorCapacities].[DisplayType] = @DisplayType) AND ");
            SQL.AppendLine("([DeviceMotorCapacities].[Code] = @Code) AND ");
            SQL.AppendLine("(([DeviceMotorCapacities].[RelatedVoltage] IS NULL) OR ");
            SQL.AppendLine("([DeviceMotorCapacities].[RelatedVoltage] = @Voltage)) ) ");
            // In SQLite NULL sorts last under DESC, so a row tied to the given voltage comes
            // before a generic NULL row. Within each, the highest capacity comes first.
            SQL.AppendLine("ORDER BY [DeviceMotorCapacities].[RelatedVoltage] DESC, [DeviceMotorCapacities].[MotorCapacity] DESC");
            
            DbParameter[] param = new DbParameter[]{
                        CreateParameter("@FamilyCode", seriesName),
                        CreateParameter("@DisplayType", displayType),
                        CreateParameter("@Code", code),
						CreateParameter("@Voltage", voltage),
                    };
            
            return (DbDataReader)ExecuteQuery(Connection, SQL.ToString(), param);
        }

        /// <summary>
        /// Reverse of GetMotorCapacityFromCode: it looks up by capacity and swaps the aliases, so
        /// Code holds the capacity and Caption holds the code.
        /// </summary>
        public override DbDataReader GetMotorCapacityFromVoltageAndCapacity(
            string seriesName, long displayType, int capacity, string voltage
        )
		{
			if (Connection == null)
			{
				throw new InvalidOperationException("Connection member 'conn' cannot be null");
			}

			StringBuilder sSQL = new StringBuilder();
			sSQL.AppendLine("SELECT [MotorCapacity] AS [Code], [Code] AS [Caption], [Comment] AS [Description],");
			sSQL.AppendLine("[DisplayType], [FamilyCode] FROM [DeviceMotorCapacities] ");

			sSQL.AppendLine("WHERE (([DeviceMotorCapacities].[FamilyCode] = @FamilyCode) AND ");
			sSQL.AppendLine("([DeviceMotorCapacities].[DisplayType] = @DisplayType) AND ");
			sSQL.AppendLine("([DeviceMotorCapacities].[MotorCapacity] = @MotorCapacity) AND ");
			sSQL.AppendLine("(([DeviceMotorCapacities].[RelatedVoltage] IS NULL) OR ");
			sSQL.AppendLine("([DeviceMotorCapacities].[RelatedVoltage] = @Voltage)) ) ");
			// Caption here is the alias of the Code column, so ties within a voltage rank are
			// broken by code, highest first. Voltage-specific rows precede NULL ones, as in
			// GetMotorCapacityFromCode.
			sSQL.AppendLine("ORDER BY [DeviceMotorCapacities].[RelatedVoltage] DESC, [Caption] DESC");

			
			DbParameter[] param = new DbParameter[]{
						CreateParameter("@FamilyCode", seriesName),
						CreateParameter("@DisplayType", displayType),
						CreateParameter("@MotorCapacity", capacity),
						CreateParameter("@Voltage", voltage)
					};

			return (DbDataReader)ExecuteQuery(Connection, sSQL.ToString(), param);
		}

		/// <summary>
		/// Looks up the visible capacity rows for a capacity number and voltage. It is not an
		/// override, so it is called on this class rather than through the base type.
		/// </summary>
		public DbDataReader GetMotorCapacityStr(
            string seriesName, long displayType, long motor, 
            string voltage
        )
        {
			if (Connection == null)
			{
				throw new InvalidOperationException("Connection member 'conn' cannot be null");
			}

			StringBuilder sSQL = new StringBuilder();
			sSQL.AppendLine("SELECT * FROM [DeviceMotorCapacities] ");
			sSQL.AppendLine("WHERE (([DeviceMotorCapacities].[FamilyCode] = @FamilyCode) AND ");
			sSQL.AppendLine("([DeviceMotorCapacities].[DisplayType] = @DisplayType) AND ");
			sSQL.AppendLine("([DeviceMotorCapacities].[MotorCapacity] = @MotorCapacity) AND ");
			// @Hidden is bound to false, so rows flagged hidden are left out.
			sSQL.AppendLine("([DeviceMotorCapacities].[Hidden] = @Hidden ) AND ");
			sSQL.AppendLine("(([DeviceMotorCapacities].[RelatedVoltage] IS NULL) OR ");
			sSQL.AppendLine("([DeviceMotorCapacities].[RelatedVoltage] = @Voltage)) ) ");
			sSQL.AppendLine("ORDER BY [DeviceMotorCapacities].[RelatedVoltage] DESC, [Code] DESC");

			DbParameter[] param = new DbParameter[]{
						CreateParameter("@FamilyCode", seriesName),
						CreateParameter("@DisplayType", displayType),
						CreateParameter("@MotorCapacity", motor),
						CreateParameter("@Hidden", false),
						CreateParameter("@Voltage", voltage)
					};

			return (DbDataReader)ExecuteQuery(Connection, sSQL.ToString(), param);
        }

        /// <summary>
        /// Returns one kind of motor data, chosen by motordata, for a motor series and code. Each
        /// case reads a different table and binds the series plus that table's own code column.
        /// </summary>
        public override DbDataReader GetMotorData(string series, 
            string code, MotorDataType motordata)
        {
            if (Connection == null)
            {
                throw new InvalidOperationException("Connection member 'conn' cannot be null");
            }

			var parameter = new List<DbParameter>(); 
            StringBuilder SQL = new StringBuilder();


            switch (motordata)
            {
				// InfoSeriesName ignores series and code and returns every Motors row.
				case MotorDataType.InfoSeriesName:
					
					SQL.AppendLine("SELECT * FROM [Motors]");

                    break;
                // InfoData filters Motors by series only; code is not used in this case.
                case MotorDataType.InfoData:
                    SQL.AppendLine("SELECT * FROM [Motors]");
					SQL.AppendLine("WHERE [Motors].[SeriesName] = @SeriesName");

					parameter.Add(base.CreateParameter("@SeriesName", series));

                    break;
                case MotorDataType.InfoCapacity:
					SQL.AppendLine("SELECT * FROM [MotorCapacities] ");
					SQL.AppendLine("WHERE ([MotorCapacities].[SeriesName] = @SeriesName AND");
                    SQL.AppendLine(" [MotorCapacities].[CapacityCode] = @CapacityCode)");

					parameter.Add(base.CreateParameter("@SeriesName", series));
					parameter.Add(base.CreateParameter("@CapacityCode", code));
					break;
				case MotorDataType.InfoVoltage:
					SQL.AppendLine("SELECT * FROM [MotorVoltages] ");
					SQL.AppendLine("WHERE ([MotorVoltages].[SeriesName] = @SeriesName AND");
                    SQL.AppendLine(" [MotorVoltages].[VoltageCode] = @VoltageCode)");

					parameter.Add(base.CreateParameter("@SeriesName", series));
					parameter.Add(base.CreateParameter("@VoltageCode", code));
					break;

				case MotorDataType.InfoEncoder:
      				SQL.AppendLine("SELECT * FROM [MotorSerialEncoder]");
					SQL.AppendLine("WHERE ([MotorSerialEncoder].[SeriesName] = @SeriesName AND");
                    SQL.AppendLine(" [MotorSerialEncoder].[EncoderCode] = @EncoderCode)");

					parameter.Add(base.CreateParameter("@SeriesName", series));
					parameter.Add(base.CreateParameter("@EncoderCode", code));
					break;

				case MotorDataType.InfoDesignProc:
					SQL.AppendLine("SELECT * FROM [MotorDesignRevision]");
					SQL.AppendLine("WHERE ([MotorDesignRevision].[SeriesName] = @SeriesName AND");
                    SQL.AppendLine(" [MotorDesignRevision].[DesignRevisionCode] = @DesignRevisionCode)");

					parameter.Add(base.CreateParameter("@SeriesName", series));
					parameter.Add(base.CreateParameter("@DesignRevisionCode", code));
					break;

				case MotorDataType.InfoGearRatio:
					SQL.AppendLine("SELECT * FROM [MotorGearRatio] ");
					SQL.AppendLine("WHERE ([MotorGearRatio].[SeriesName] = @SeriesName AND");
					SQL.AppendLine("[MotorGearRatio].[GearRatioCode] = @GearRatioCode)");
					
					parameter.Add(base.CreateParameter("@SeriesName", series));
					parameter.Add(base.CreateParameter("@GearRatioCode", code));
					break;
			
				case MotorDataType.InfoGearType:
					SQL.AppendLine("SELECT * FROM [MotorGearType]");
					SQL.AppendLine("WHERE ([MotorGearType].[SeriesName] = @SeriesName AND");
					SQL.AppendLine("[MotorGearType].[GearTypeCode] = @GearTypeCode)");
					
					parameter.Add(base.CreateParameter("@SeriesName", series));
					parameter.Add(base.CreateParameter("@GearTypeCode", code));
					break;

				case MotorDataType.InfoShaftEnd:
					SQL.AppendLine("SELECT * FROM [MotorShaftEndSpec]");
					SQL.AppendLine("WHERE ([MotorShaftEndSpec].[SeriesName] = @SeriesName");
					SQL.AppendLine("AND [MotorShaftEndSpec].[ShaftEndSpecCode] = @ShaftEndSpecCode)");
					
					parameter.Add(base.CreateParameter("@SeriesName", series));
					parameter.Add(base.CreateParameter("@ShaftEndSpecCode", code));
					break;

				case MotorDataType.InfoBrake:
					SQL.AppendLine("SELECT * FROM [MotorBrakeSpec]");
					SQL.AppendLine("WHERE ([MotorBrakeSpec].[SeriesName] = @SeriesName");
                    SQL.AppendLine(" AND [MotorBrakeSpec].[BrakeSpecCode] = @BrakeSpecCode)");


					parameter.Add(base.CreateParameter("@SeriesName", series));
					parameter.Add(base.CreateParameter("@BrakeSpecCode", code));
					break;

				case MotorDataType.InfoConnector:
					SQL.AppendLine("SELECT * FROM [MotorConnectorSpecs]");
					SQL.AppendLine("WHERE ([MotorConnectorSpecs].[SeriesName] = @SeriesName");
                    SQL.AppendLine(" AND [MotorConnectorSpecs].[ConnectorSpecCode] = @ConnectorSpecCode)");

					parameter.Add(base.CreateParameter("@SeriesName", series));
					parameter.Add(base.CreateParameter("@ConnectorSpecCode", code)); 
					break;

				case MotorDataType.InfoOptionalSpecs:
					SQL.AppendLine("SELECT * FROM [MotorOptionalSpecs]");
					SQL.AppendLine("WHERE ([MotorOptionalSpecs].[SeriesName] = @SeriesName");
                    SQL.AppendLine(" AND [MotorOptionalSpecs].[OptionalSpecsCode] = @OptionalSpecsCode)");

					parameter.Add(base.CreateParameter("@SeriesName", series));
					parameter.Add(base.CreateParameter("@OptionalSpecsCode", code));
					break;

				case MotorDataType.SpecialRpm:
					SQL.AppendLine("SELECT * FROM [MotorSpecialRPM]");
					SQL.AppendLine("WHERE ([MotorSpecialRPM].[SeriesName] = @SeriesName");
                    SQL.AppendLine(" AND [MotorSpecialRPM].[SpecialRPMCode] = @SpecialRPMCode)");

					parameter.Add(base.CreateParameter("@SeriesName", series));
					parameter.Add(base.CreateParameter("@SpecialRPMCode", code));
					break;

				case MotorDataType.OptTypeDescr:
					SQL.AppendLine("SELECT * FROM [MotorOptTypeDescr]");
					SQL.AppendLine("WHERE ([MotorOptTypeDescr].[SeriesName] = @SeriesName");
                    SQL.AppendLine(" AND [MotorOptTypeDescr].[Code] = @Code)");

					parameter.Add(base.CreateParameter("@SeriesName", series));
					parameter.Add(base.CreateParameter("@Code", code));
					break;
			}


			// A motordata value with no case leaves the builder empty, and an empty statement with
			// no parameters is passed to ExecuteQuery.
			return (DbDataReader)ExecuteQuery(Connection, SQL.ToString(), parameter.ToArray());
        }

        /// <summary>
        /// Returns the status entries of one status group, each with the group's variation context.
        /// </summary>
        public override DbDataReader GetStatus(long statusGroup, string selLangField)
        {
            if (Connection == null)
            {
                throw new InvalidOperationException("Connection member 'conn' cannot be null");
            }

			StringBuilder sSQL = new StringBuilder();
			sSQL.Append("SELECT [StatusGroups].[VariationContext], [Status].* ");
			sSQL.Append("FROM ([StatusGroups] INNER JOIN [Status] ON [StatusGroups].[StatusID] = [Status].[StatusID]) ");
			sSQL.Append("WHERE ([StatusGroups].[StatusGroupID] = @StatusGroupID) ");


			DbParameter[] param = new DbParameter[]{
				CreateParameter("@StatusGroupID", statusGroup)
			};

			return (DbDataReader)ExecuteQuery(Connection, sSQL.ToString(), param);
        }

        /// <summary>
        /// Returns the voltages of a family for one code, lowest voltage first and, within a
        /// voltage, highest display type first.
        /// </summary>
        public override DbDataReader GetVoltageFromCode(long displayType, string seriesName, string code)
        {

            if (Connection == null)
            {
                throw new InvalidOperationException("Connection member 'conn' cannot be null");
            }

            StringBuilder SQL = new StringBuilder();

            SQL.AppendLine("SELECT * FROM [DeviceVoltages] WHERE (([DeviceVoltages].[FamilyCode] = @FamilyCode) AND");
            SQL.AppendLine(" ([DeviceVoltages].[Code] = @Code)) ORDER BY [DeviceVoltages].[Voltage] ASC, [DeviceVoltages].[DisplayType] DESC");
 			
			DbParameter[] param = new DbParameter[]{
				CreateParameter("@FamilyCode", seriesName),
				CreateParameter("@Code", code)
			};

			return (DbDataReader)ExecuteQuery(Connection, SQL.ToString(), param);
        }

        /// <summary>
        /// Returns the descriptions for one family, display type and voltage, with Voltage renamed
        /// Caption and sorted by description ignoring ASCII case.
        /// </summary>
        public override DbDataReader GetVoltageDescription(string seriesName, long displayType, string voltage) 
        {
            if (Connection == null)
            {
                throw new InvalidOperationException("Connection member 'conn' cannot be null");
            }

			StringBuilder sSQL = new StringBuilder();
			
			sSQL.AppendLine("SELECT [Voltage] AS [Caption], [DeviceVoltages].[FamilyCode],[DeviceVoltages].[DisplayType],[DeviceVoltages].[Code],[DeviceVoltages].[Description] FROM [DeviceVoltages] ");
			sSQL.AppendLine("WHERE (([DeviceVoltages].[FamilyCode] = @FamilyCode)");

			sSQL.AppendLine(" AND ([DeviceVoltages].[DisplayType] = @DisplayType)");
			
			sSQL.AppendLine(" AND ([DeviceVoltages].[Voltage] = @Voltage))");
			sSQL.AppendLine("ORDER BY [DeviceVoltages].[Description] COLLATE NOCASE ASC");

			DbParameter[] param = new DbParameter[]{
				CreateParameter("@FamilyCode", seriesName),
				CreateParameter("@DisplayType", displayType),
				CreateParameter("@Voltage", voltage)
			};

			return (DbDataReader)ExecuteQuery(Connection, sSQL.ToString(), param);
        }

        /// <summary>
        /// Returns one zone by id if it is not hidden; a hidden zone gives an empty reader.
        /// </summary>
        public override DbDataReader GetZone(int zoneIdentifier)
        {
            if (Connection == null)
            {
                throw new InvalidOperationException("Connection member 'conn' cannot be null");
            }

			StringBuilder sSQL = new StringBuilder();
			
			sSQL.AppendLine("SELECT [Zones].[ZoneID], [Zones].[Name], [Zones].[NameID] FROM [Zones] ");			
			sSQL.AppendLine("WHERE [Zones].[Hidden] = @Hidden AND [Zones].[ZoneID] = @ZoneID ");
			sSQL.AppendLine("ORDER BY [Zones].[ZoneID]");

			DbParameter[] param = new DbParameter[]{
				CreateParameter("@Hidden", false),
				CreateParameter("@ZoneID", zoneIdentifier)
			};

			return (DbDataReader)ExecuteQuery(Connection, sSQL.ToString(), param);
        }

        /// <summary>
        /// Lists the zones not marked hidden, by id. Like GetTypes, it has no Connection guard.
        /// </summary>
        public override DbDataReader GetZones()
        {
            StringBuilder sSQL = new StringBuilder();

            sSQL.AppendLine("SELECT [Zones].[ZoneID], [Zones].[NameID], [Zones].[Name]");
            sSQL.AppendLine("FROM [Zones]");
            sSQL.AppendLine("WHERE [Zones].[Hidden] = @Hidden ORDER BY [Zones].[ZoneID]");
            
			DbDataReader reader = ExecuteQuery(Connection, sSQL.ToString(), 
                    new DbParameter[] { CreateParameter("@Hidden", false) });

            return reader;
        }

        /// <summary>
        /// Returns the firmware and device rows of the models matching family, voltage and motor,
        /// highest firmware first. Rows are limited to comms names and config strings that belong
        /// to each device's board, zone, group and variation.
        /// </summary>
        public override DbDataReader IsFirmwareNumberServo(string seriesName, 
			string voltage, long motor)
        {
            if (Connection == null)
            {
                throw new InvalidOperationException("Connection member 'conn' cannot be null");
            }

            StringBuilder sSQL = new StringBuilder();

            sSQL.AppendLine("SELECT DISTINCT [DeviceModels].*, [DeviceModelName].[ModelName], [DeviceCommsName].[DeviceCommsName], [DeviceFirmwares].*, [Devices].*,");
            sSQL.AppendLine("[DeviceGroups].[ZoneID], [DeviceGroups].[ZoneMask], [DeviceGroups].[ApplicationMask]");
            sSQL.AppendLine("FROM (((((( [DeviceModels] INNER JOIN [DeviceModelName] ON [DeviceModels].[DeviceModelID] = [DeviceModelName].[DeviceModelID])");
            sSQL.AppendLine("INNER JOIN [DeviceGroups] ON [DeviceModelName].[DeviceGroupID] = [DeviceGroups].[DeviceGroupID])");
            sSQL.AppendLine("INNER JOIN [Devices] ON [DeviceGroups].[DeviceGroupID] = [Devices].[DeviceGroupID])");
            sSQL.AppendLine("INNER JOIN [DeviceFirmwareGroups] ON [Devices].[VariationGroupID] = [DeviceFirmwareGroups].[VariationGroupID])");
            sSQL.AppendLine("INNER JOIN [DeviceFirmwares] ON [DeviceFirmwareGroups].[VariationID] = [DeviceFirmwares].[VariationID])");
            sSQL.AppendLine("INNER JOIN [DeviceCommsName] ON [DeviceModels].[DeviceModelID] = [DeviceCommsName].[DeviceModelID])");
            sSQL.AppendLine("INNER JOIN [DeviceConfigString] ON [DeviceModels].[DeviceModelID] = [DeviceConfigString].[DeviceModelID]");
            sSQL.AppendLine("WHERE (([DeviceModels].[FamilyCode] = @FamilyCode) AND");
            sSQL.AppendLine(" ([DeviceModels].[Voltage] = @Voltage) AND");
            sSQL.AppendLine(" ([DeviceModels].[MotorCapacity] = @MotorCapacity) AND");
            sSQL.AppendLine(" ([DeviceCommsName].[OptionBoardID] = [Devices].[OptionBoardID]) AND");
            sSQL.AppendLine(" ([DeviceCommsName].[ZoneID] = [DeviceGroups].[ZoneID]) AND");
            sSQL.AppendLine(" ([DeviceConfigString].[DeviceGroupID] = [Devices].[DeviceGroupID]) AND");
            sSQL.AppendLine(" ([DeviceConfigString].[OptionBoardID] = [Devices].[OptionBoardID]) AND");
            sSQL.AppendLine(" ([DeviceConfigString].[VariationGroupID] = [Devices].[VariationGroupID]))");
            sSQL.AppendLine("ORDER BY [DeviceFirmwares].[FirmwareNumber] DESC, [DeviceFirmwares].[VariationID]");

			DbParameter[] param = new DbParameter[]{
				CreateParameter("@FamilyCode", seriesName),
				CreateParameter("@Voltage", voltage),
				CreateParameter("@MotorCapacity", motor)
			};

			return (DbDataReader)ExecuteQuery(Connection, sSQL.ToString(), param);
        }

        /// <summary>
        /// Matches devices by a comms name pattern, connection code and mode, returning firmware
        /// and board data newest first. The connection's NameID is also exposed as ConnNameID.
        /// </summary>
        public override DbDataReader IsFirmwareNumberInverter(string moveModel, 
			long connCodeId, long devMode)
        {
            if (Connection == null)
            {
                throw new InvalidOperationException("Connection member 'conn' cannot be null");
            }

            StringBuilder sSQL = new StringBuilder();

			sSQL.AppendLine("SELECT [DeviceFamily].[DeviceTypeID], [DeviceModels].*, [DeviceGroups].*, [DeviceFirmwares].[FirmwareNumber] AS [DevFirmware], [DeviceFirmwares].[CASENumber], ");
			sSQL.AppendLine("[DeviceFirmwares].[CASEVersion], [DeviceFirmwares].[IsStandard], [OptionBoards].[OptionBoardID], [OptionBoards].[OptionBoardMode], ");
			sSQL.AppendLine("[OptionBoards].[OptionBoardName], [OptionBoardVariations].[FirmwareNumber] AS [OptBoardFirmware], [DeviceConfigString].[ConfigString] AS [DeviceConfigString], ");
			sSQL.AppendLine("[OptionBoards].[OptionBoardGroupID], [Connections].*, [Connections].[NameID] AS ConnNameID ");
			sSQL.AppendLine("FROM ((((((((((([DeviceFamily] INNER JOIN [DeviceModels] ON [DeviceFamily].[FamilyCode] = [DeviceModels].[FamilyCode])");
			sSQL.AppendLine("INNER JOIN [DeviceModelName] ON [DeviceModels].[DeviceModelID] = [DeviceModelName].[DeviceModelID])");
			sSQL.AppendLine("INNER JOIN [DeviceGroups] ON [DeviceModelName].[DeviceGroupID] = [DeviceGroups].[DeviceGroupID])");
			sSQL.AppendLine("INNER JOIN [Devices] ON [DeviceGroups].[DeviceGroupID] = [Devices].[DeviceGroupID])");
			sSQL.AppendLine("INNER JOIN [FunctionGroups] ON [Devices].[FuncGroupID] = [FunctionGroups].[FuncGroupID])");
			sSQL.AppendLine("INNER JOIN [DeviceCommsName] ON [DeviceModels].[DeviceModelID] = [DeviceCommsName].[DeviceModelID])");
			sSQL.AppendLine("INNER JOIN [DeviceFirmwareGroups] ON [Devices].[VariationGroupID] = [DeviceFirmwareGroups].[VariationGroupID])");
			sSQL.AppendLine("INNER JOIN [DeviceFirmwares] ON [DeviceFirmwareGroups].[VariationID] = [DeviceFirmwares].[VariationID])");
			sSQL.AppendLine("INNER JOIN [OptionBoards] ON [Devices].[OptionBoardID] = [OptionBoards].[OptionBoardID])");
			sSQL.AppendLine("INNER JOIN [OptionBoardVariations] ON [OptionBoardVariations].[OptionBoardGroupID] = [OptionBoards].[OptionBoardGroupID])");
			sSQL.AppendLine("INNER JOIN [Connections] ON [OptionBoards].[ConnectionID] = [Connections].[ConnectionID])");
			sSQL.AppendLine("INNER JOIN [DeviceConfigString] ON [DeviceModels].[DeviceModelID] = [DeviceConfigString].[DeviceModelID]");
			sSQL.AppendLine("WHERE ( ([DeviceCommsName].[DeviceCommsName] LIKE @ModelName ) AND");
			sSQL.AppendLine(" ([FunctionGroups].[DeviceMode] = [OptionBoards].[OptionBoardMode]) AND");
			sSQL.AppendLine(" ([Connections].[CodeID] = @CodeID) AND");
			sSQL.AppendLine(" ([FunctionGroups].[DeviceMode] = @DeviceMode) AND");
			sSQL.AppendLine(" ([DeviceCommsName].[OptionBoardID] = [Devices].[OptionBoardID]) AND");
			sSQL.AppendLine(" ([DeviceCommsName].[ZoneID] = [DeviceGroups].[ZoneID]) AND");
			sSQL.AppendLine(" ([DeviceConfigString].[DeviceGroupID] = [Devices].[DeviceGroupID]) AND ");
			sSQL.AppendLine(" ([DeviceConfigString].[OptionBoardID] = [Devices].[OptionBoardID]) AND ");
			sSQL.AppendLine(" ([DeviceConfigString].[VariationGroupID] = [Devices].[VariationGroupID]))");
			sSQL.AppendLine("ORDER BY [DeviceFirmwares].[FirmwareNumber] DESC, [OptionBoardVariations].[FirmwareNumber] DESC, [DeviceModels].[TypeOption]  COLLATE NOCASE ASC");

			DbParameter[] param = new DbParameter[]{
				CreateParameter("@ModelName", moveModel),
				CreateParameter("@CodeID", connCodeId),
				CreateParameter("@DeviceMode", devMode)
			};

			return (DbDataReader)ExecuteQuery(Connection, sSQL.ToString(), param);
        }

        
        #region Ext Database implementation
        /// <summary>
        /// Closes this provider's database connection first and then the extension provider.
        /// </summary>
        public override void ForcedClose()
        {
            this.Close();
            // This closes the provider reached through the static DbExtDataProvider.Instance, not
            // the externalDataProvider field of this object.
            DbExtDataProvider.Instance.Close();
        }

        /// <summary>
        /// Returns the extension text for a key in the named table by forwarding to the extension
        /// store.
        /// </summary>
        public string GetExtText(int key, ExtTableName tableName)
        {
            return externalDataProvider.GetExtText(key, tableName);
        }

        /// <summary>
        /// Reports whether the named extension table holds the key, as answered by the extension
        /// store.
        /// </summary>
        public bool ExternalTableContainsKey(int key, ExtTableName tableName)
        {
            return externalDataProvider.ExternalTableContainsKey(key, tableName);
        }

        /// <summary>
        /// Forwards to the extension store for the option records of one option id.
        /// </summary>
        public IEnumerable<ICAOptionExtRecord> GetExtOptions(int optionId)
        {
            return externalDataProvider.GetExtOptions(optionId);
        }

        /// <summary>
        /// Forwards to the extension store for one unit record.
        /// </summary>
        public ICAUnitExtRecord GetExtUnit(int key)
        {
            return externalDataProvider.GetExtUnit(key);
        }

        /// <summary>
        /// Loads extension data from an XML source at databasePath for one language. A null or
        /// empty path throws CAException before any object is built.
        /// </summary>
        public void LoadDbExtension(string databasePath, LanguageType language)
        {
            if (string.IsNullOrEmpty(databasePath))
            {
                throw new CAException("Empty database path");
            }

            // A new XML implementor is created on each call and handed to the extension store
            // together with the language.
            IExtImplementor implementor = new XmlExtImplementor(databasePath, language);

            externalDataProvider.LoadDbExtension(implementor, language);
        }

        #endregion

        #region Abstracts

        /// <summary>
        /// Opens the SQLite file read-only unless toBeUpdated is set, and checks that it can be
        /// read before returning the open connection.
        /// </summary>
        protected override DbConnection Open(string filename, string pwd, bool toBeUpdated)
		{
			// A null or empty name throws ArgumentNullException, even though an empty string is
			// not null.
			if (String.IsNullOrEmpty(filename))
			{
				throw new ArgumentNullException("filename", "Database name cannot be null");
			}

			// A missing file fails here with FileNotFoundException, which carries the path.
			if (!File.Exists(filename))
			{
				throw new FileNotFoundException("Cannot find database " + filename + ".", filename);
			}

			// toBeUpdated true gives 'Read Only=False' and false gives 'Read Only=True'.
			String readOnly = String.Empty;
			if (toBeUpdated)
			{
				readOnly = "False";
			}
			else
			{
				readOnly = "True";
			}

			// Version=3 selects the SQLite 3 format, and New=False tells the provider not to
			// create a new file.
			String connectionString = String.Format("Data Source={0};Version=3;New=False;Read Only={1};Password=DATABASE_PASSWORD", filename, readOnly);

			DbConnection conn = null;
			try
			{
				conn = new SQLiteConnection(connectionString);
				conn.Open();
				// SQLite reads the file at its first statement, not at Open, so one runs here to
				// find a file that is no database keyed with this password.
				new SQLiteCommand("SELECT COUNT(*) FROM sqlite_master", (SQLiteConnection)conn).ExecuteScalar();
			}
			catch (System.Exception e)
			{
				// Any failure while opening or probing disposes the connection, so it is not left
				// open.
				if (conn != null)
				{
					conn.Dispose();
				}

				// The exception goes only to the console. Callers receive an UpgradeException with
				// a fixed message and no inner exception.
				System.Console.WriteLine(e.ToString());
				throw new UpgradeException("The database isn't in a correct SQLite format.");
			}

			return conn;
		}

        /// <summary>
        /// Builds a SQL test for one bit of a mask column, counting bits from 1. Value 1 tests bit
        /// value 1, and value 3 gives 1 &lt;&lt; 2 = 4 and '[ZoneMask] &amp; 4 &lt;&gt; 0'. In
        /// SQLite '&amp;' binds tighter than '&lt;&gt;', so the mask is applied before the
        /// comparison.
        /// </summary>
        protected override string CreateMaskClause(string columnName, int value)
        {
            // C# keeps only the low five bits of an int shift count. Value 32 therefore gives 1 <<
            // 31 = -2147483648, and value 0 also shifts by 31.
            int bitwiseBit = 1 << (value - 1);
            // The column name is wrapped in brackets as given, and the bit value is written into
            // the text rather than bound.
            return String.Format("[{0}] & {1} <> 0", columnName, bitwiseBit);
        }

        #endregion
    }
}
