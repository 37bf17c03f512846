/*
 * Reads a device-configuration database through two connections opened on one file. Each lookup
 * builds its SQL text, binds values through named parameters and returns the provider's data
 * reader to the caller. Open must run first: it creates conn and msgConn through the subclass's
 * Open(fileName, pwd) override, and most query methods throw InvalidOperationException while conn
 * is still null. Subclasses also decide how parameters and LIKE patterns are made, through
 * CreateParameter and CreatePattern. Every Get and Is method ends in the protected ExecuteQuery,
 * which returns null instead of a reader when the chosen connection is not open, so callers must
 * check for null.
 */
using Omron.Drives.Db;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Diagnostics;
using System.Text;

namespace Omron.Drives.Db
{
    /// <summary>
    /// Base class for providers that differ only in how a connection is opened and how parameters
    /// are made. Subclasses implement Open(fileName, pwd), CreateParameter and CreatePattern, while
    /// every query text is built here. An instance holds two connections to the same file and an
    /// open flag. No lock guards these fields, so concurrent calls share them as they are.
    /// </summary>
    public abstract class MicrosoftDataProvider : IDataProvider
    {
        /// <summary>
        /// Password handed to the abstract Open(fileName, pwd) for both connections. Callers of
        /// Open(path) have no way to supply a different one.
        /// </summary>
        private const string Pwd = "c783";
        protected const long DEFAULTFIRMWARE = 0;
        /// <summary>
        /// Main connection used by nearly every query. It is null until the first Open. Close
        /// leaves the object in place in the Closed state, so the next Open replaces it with a
        /// freshly opened one.
        /// </summary>
        private DbConnection conn;
        /// <summary>
        /// Path from the most recent Open call. Open only replaces a connection that is null or
        /// Closed, so a connection that is still open can point at an earlier path than the one
        /// stored here.
        /// </summary>
        private string fileName;
        /// <summary>
        /// Second connection to the same file, opened with the same password. GetDeviceFunctions,
        /// GetHelp and both GetName overloads read through it, which keeps their readers on a
        /// different connection from the readers returned on conn.
        /// </summary>
        private DbConnection msgConn;
        /// <summary>
        /// Set by Open and cleared by Close. Nothing else updates it, so it does not follow the
        /// connection's own State.
        /// </summary>
        private bool isOpen;
        /// <summary>
        /// Protected and empty. A new instance has no connections at all until Open is called, and
        /// every Get method that checks conn throws until then.
        /// </summary>
        protected MicrosoftDataProvider()
        {
            return;
        }

        /// <summary>
        /// Returns the flag, not conn.State. A connection that the provider closes or breaks on its
        /// own still reads as open here, while ExecuteQuery would already return null for it.
        /// </summary>
        public bool IsOpen
        {
            get
            {
                return this.isOpen;
            }
        }

        /// <summary>
        /// Hands out the main connection object itself, which is null before the first Open.
        /// Closing or disposing it from outside affects every query in this class, since they all
        /// reuse this object.
        /// </summary>
        public DbConnection Connection
        {
            get
            {
                return this.conn;
            }
        }

        /// <summary>
        /// Implemented by the subclass to build a provider-specific parameter. Every query here
        /// binds its values through it, passing long, int, bool or string values, so an
        /// implementation has to accept all four.
        /// </summary>
        public abstract DbParameter CreateParameter(
            string name,
            object value);
        /// <summary>
        /// Used only for the LIKE filters in GetModels(string) and GetModelsFromOptionBoardName.
        /// The subclass decides how the plain value becomes a pattern.
        /// </summary>
        public abstract DbParameter CreatePattern(
            string name,
            string value);

        /// <summary>
        /// Rejects a null or empty path before touching any field, then opens both connections on
        /// the same file with the same password. Only a connection that is null or Closed is
        /// replaced. Example: Open("a"), Close(), Open("b") yields two new connections on b,
        /// whereas Open("a") followed by Open("b") keeps both on a while fileName reads b. If the
        /// subclass Open throws for conn, msgConn and isOpen stay as they were.
        /// </summary>
        public void Open(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                throw new System.
                    ArgumentNullException("path", "Path cannot be null or empty");
            }
            this.fileName = path;

            // A connection in any state other than Closed, such as Open, Connecting, Executing,
            // Fetching or Broken, is left untouched and reused.
            if ((this.conn == null) ||
                ((this.conn != null) &&
                (this.conn.State == ConnectionState.Closed)))
            {
                this.conn = this.Open(this.fileName, Pwd);
            }
            // msgConn gets a separate connection object of its own rather than sharing conn, under
            // the same null-or-Closed test.
            if ((this.msgConn == null) ||
                 ((this.msgConn != null) &&
                 (this.msgConn.State == ConnectionState.Closed)))
            {
                this.msgConn = this.Open(this.fileName, Pwd);
            }
            // Reached only after both opens returned normally; an exception from either leaves the
            // flag unchanged.
            this.isOpen = true;
            return;
        }

        /// <summary>
        /// The subclass creates a connection to fileName using pwd. Open(path) stores the returned
        /// object as is. The queries expect it to be already open, because ExecuteQuery returns
        /// null for every state but Open.
        /// </summary>
        protected abstract DbConnection Open(string fileName, string pwd);

        /// <summary>
        /// Closes whichever connections exist and clears the flag. The objects are kept, so a later
        /// Open reopens them because their State is Closed. Calling Close before any Open, or twice
        /// in a row, passes, because the null connections are simply skipped.
        /// </summary>
        public void Close()
        {
            if (this.conn != null)
            {
                this.conn.Close();
            }
            if (this.msgConn != null)
            {
                this.msgConn.Close();
            }
            this.isOpen = false;
            return;
        }

        /// <summary>
        /// Runs a statement that returns no rows on conn. It throws ArgumentNullException for a
        /// null or empty stmt, and InvalidOperationException when conn is null or Closed. pars may
        /// be null, in which case no parameters are attached. The affected row count goes to Trace
        /// output and is not returned to the caller.
        /// </summary>
        public void ExecuteNonQuery(string stmt, DbParameter[] pars)
        {
            if (string.IsNullOrEmpty(stmt))
            {
                throw new System.
                    ArgumentNullException("stmt", "Command cannot be null or empty");
            }
            if (this.conn == null)
            {
                throw new System.InvalidOperationException(
                    "Connection member 'conn' cannot be null");
            }
            else if ((this.conn.State == ConnectionState.Closed) ||
                    (this.conn.State == ConnectionState.Closed))
            {
                throw new System.
                    InvalidOperationException(
                    "Connection member 'conn' must be opened");
            }

            this.ExecuteNonQuery(this.conn, stmt, pars);
            return;
        }

        /// <summary>
        /// Runs cmdstr as a stored procedure on conn and returns its reader. Unlike
        /// ExecuteNonQuery, it requires State to be exactly Open, so a Broken or Connecting
        /// connection is refused as well. The reader is handed over open, and the caller owns it
        /// from then on.
        /// </summary>
        public DbDataReader ExecuteProcedure(string cmdstr,
            DbParameter[] pars)
        {
            if (string.IsNullOrEmpty(cmdstr))
            {
                throw new System.
                    ArgumentNullException("cmdstr",
                    "Command cannot be null or empty");
            }
            // Checked here because the protected ExecuteProcedure passes pars straight to AddRange
            // without a null test. An empty array is accepted and runs the procedure with no
            // arguments.
            if (pars == null)
            {
                throw new System.
                    ArgumentNullException("pars",
                    "Procedure parameters list cannot be null");
            }
            if (this.conn == null)
            {
                throw new System.InvalidOperationException(
                    "Connection member 'conn' cannot be null");
            }
            else if (this.conn.State != ConnectionState.Open)
            {
                throw new System.InvalidOperationException(
                    "Connection member 'conn' must be opened");
            }
            return this.ExecuteProcedure(this.conn, cmdstr, pars);
        }

        /// <summary>
        /// Runs free SQL text on conn with optional parameters. This entry point throws for any
        /// state but Open, while the protected ExecuteQuery would silently return null. Through
        /// this method a caller therefore gets either a reader or an exception, never null.
        /// </summary>
        public DbDataReader ExecuteQuery(string sql, DbParameter[] pars)
        {
            if (string.IsNullOrEmpty(sql))
            {
                throw new System.
                    ArgumentNullException("sql",
                    "Command cannot be null or empty");
            }
            if (this.conn == null)
            {
                throw new System.InvalidOperationException(
                    "Connection member 'conn' cannot be null");
            }
            else if (this.conn.State != ConnectionState.Open)
            {
                throw new System.InvalidOperationException(
                    "Connection member 'conn' must be opened");
            }
            return this.ExecuteQuery(this.conn, sql, pars);
        }

        /// <summary>
        /// Checks only for a null conn. A closed conn gets null back from ExecuteQuery rather than
        /// an exception; the lookups below follow the same rule unless they state otherwise.
        /// </summary>
        public DbDataReader GetApplications()
        {
            if (this.conn == null)
            {
                throw new System.InvalidOperationException(
                    "Connection member 'conn' cannot be null");
            }

            return this.ExecuteQuery(this.conn,
                "SELECT [ID], [Code] FROM [Applications]");
        }

        public DbDataReader GetCommsErr(string errorCode, string language)
        {
            if (this.conn == null)
            {
                throw new System.InvalidOperationException(
                    "Connection member 'conn' cannot be null");
            }

            // The first fragment ends with a space, so the ON clause appended next does not run
            // into the table name.
            string stmt = string.Format(
               "SELECT [Errors].*, [ErrorsDescriptions].[{0}] FROM [Errors] INNER JOIN [ErrorsDescriptions] ",
               language);
            // The WHERE clause filters on Errors only; the description column chosen by language
            // comes from the joined ErrorsDescriptions row.
            stmt +=
                "ON [Errors].[DescriptionID] = [ErrorsDescriptions].[DescriptionID] WHERE [Errors].[ErrorCodeID] = @ErrorCodeID";
            return this.ExecuteQuery(this.conn,
                stmt,
                new DbParameter[] {
                    this.CreateParameter("@ErrorCodeID",
                    errorCode),
                });
        }

        /// <summary>
        /// Finds the device rows compatible with the given type, family, connection code, mode and
        /// option-board firmware, in one statement over the model, group, firmware, option board,
        /// connection and config-string tables. voltage and motor are optional filters: an empty
        /// voltage or a negative motor drops that condition. stdOrAdv chooses between models
        /// without Specifications and models with one of three listed codes. Rows come with the
        /// highest device firmware first, then the highest option-board firmware, then TypeOption
        /// ascending.
        /// </summary>
        public DbDataReader GetCompatibleDeviceEV(
            string voltage,
            long motor,
            long devType,
            string seriesName,
            long connCodeId,
            long devMode,
            long optionBoardFirmware,
            int stdOrAdv,
            string language)
        {
            if (this.conn == null)
            {
                throw new System.InvalidOperationException(
                    "Connection member 'conn' cannot be null");
            }

            // stmt and procedurePars grow together, and each parameter takes the same position in
            // the list as its placeholder in the text. That keeps the pairing right even for a
            // provider that binds parameters by position rather than by name.
            StringBuilder stmt = new StringBuilder();
            List<DbParameter> procedurePars
                = new List<DbParameter>();

            stmt.AppendLine(
                "SELECT [DeviceFamily].[DeviceTypeID], [DeviceModels].*, [DeviceGroups].*, ");
            stmt.AppendLine(
                 "[DeviceFirmwares].[FirmwareNumber] AS [DevFirmware], [DeviceFirmwares].[CASENumber], ");
            stmt.AppendLine(
                 "[DeviceFirmwares].[CASEVersion], [DeviceFirmwares].[IsStandard], [Devices].[VariationGroupID], ");
            stmt.AppendLine(
                "[OptionBoards].[OptionBoardID], [OptionBoards].[OptionBoardMode], [OptionBoards].[OptionBoardName], [OptionBoards].[OptionBoardGroupID], ");
            stmt.AppendLine(
                "[OptionBoardVariations].[FirmwareNumber] AS [OptBoardFirmware], [DeviceConfigString].[ConfigString] AS [DeviceConfigString], ");
            // AppendFormat adds no line break, so the trailing space is what separates the select
            // list from the FROM on the next line. language becomes a column of Names in the text
            // and must exist there.
            stmt.AppendFormat(
                "[Connections].*, [Names].[{0}], [DeviceDisplay].[DisplayName], [DeviceDisplay].[DisplayType], [FunctionGroups].* ",
                language);
            // The opening parentheses after FROM must equal the number of joins that end in ')'.
            // The final join, to DeviceConfigString, closes none, so adding or removing a join
            // means changing both the opening run and that join's closing parenthesis.
            stmt.AppendLine(
                   "FROM (((((((((((([DeviceFamily] INNER JOIN [DeviceModels] ON [DeviceFamily].[FamilyCode] = [DeviceModels].[FamilyCode] ) ");
            stmt.AppendLine(
                   "INNER JOIN [DeviceModelName] ON [DeviceModelName].[DeviceModelID] = [DeviceModels].[DeviceModelID] ) ");
            stmt.AppendLine(
                   "INNER JOIN [DeviceGroups] ON [DeviceGroups].[DeviceGroupID] = [DeviceModelName].[DeviceGroupID] ) ");
            stmt.AppendLine(
                   "INNER JOIN [DeviceDisplay] ON [DeviceDisplay].[DeviceDisplayID] = [DeviceGroups].[DeviceDisplayID] ) ");
            stmt.AppendLine(
                   "INNER JOIN [Devices] ON [Devices].[DeviceGroupID] = [DeviceGroups].[DeviceGroupID] ) ");
            stmt.AppendLine(
                   "INNER JOIN [FunctionGroups] ON [FunctionGroups].[FuncGroupID] = [Devices].[FuncGroupID] ) ");
            stmt.AppendLine(
                   "INNER JOIN [DeviceFirmwareGroups] ON [DeviceFirmwareGroups].[VariationGroupID] = [Devices].[VariationGroupID] ) ");
            stmt.AppendLine(
                   "INNER JOIN [DeviceFirmwares] ON [DeviceFirmwares].[VariationID] = [DeviceFirmwareGroups].[VariationID] ) ");
            stmt.AppendLine(
                   "INNER JOIN [OptionBoards] ON [OptionBoards].[OptionBoardID] = [Devices].[OptionBoardID] ) ");
            stmt.AppendLine(
                   "INNER JOIN [Connections] ON [Connections].[ConnectionID] = [OptionBoards].[ConnectionID] ) ");
            stmt.AppendLine(
                   "INNER JOIN [OptionBoardVariations] ON [OptionBoardVariations].[OptionBoardGroupID] = [OptionBoards].[OptionBoardGroupID] ) ");
            stmt.AppendLine(
                   "INNER JOIN [Names] ON [Connections].[NameID] = [Names].[NameID] ) ");
            stmt.AppendLine(
                   "INNER JOIN [DeviceConfigString] ON [DeviceConfigString].[DeviceModelID] = [DeviceModels].[DeviceModelID] ");
            // Every condition line ends in AND, so the optional conditions can be inserted in the
            // middle. Only the OptionBoardFirmware condition, the last one, is left without it.
            stmt.AppendLine(
                "WHERE [DeviceFamily].[DeviceTypeID] = @DeviceTypeID AND ");
            // Pins the function group's mode to the option board's own mode. The requested mode is
            // compared separately further down, so both must agree.
            stmt.AppendLine(
                " [FunctionGroups].[DeviceMode] = [OptionBoards].[OptionBoardMode]  AND ");
            stmt.AppendLine(
                " [DeviceFamily].[FamilyCode] = @FamilyCode AND ");
            // @DeviceTypeID and @FamilyCode are added before any optional parameter, because their
            // placeholders are the first two in the text.
            procedurePars.Add(this.
                        CreateParameter("@DeviceTypeID", devType));
            procedurePars.Add(this.
                        CreateParameter("@FamilyCode", seriesName));
            // An empty or null voltage leaves the voltage unconstrained. It does not mean that the
            // Voltage column must be NULL.
            if (!string.IsNullOrEmpty(voltage))
            {
                stmt.AppendLine(
                "( [DeviceModels].[Voltage] = @Voltage ) AND ");
                procedurePars.Add(this.
                        CreateParameter("@Voltage", voltage));
            }

            // Example: motor = -1 adds no MotorCapacity filter, while motor = 0 adds MotorCapacity
            // = 0. Convert.ToInt32 throws OverflowException if motor lies outside the Int32 range.
            if (System.Convert.ToInt32(motor) >= 0)
            {
                stmt.AppendLine(
               "( [DeviceModels].[MotorCapacity] = @MotorCapacity ) AND ");
                procedurePars.Add(this.
                                    CreateParameter("@MotorCapacity", motor));
            }
            // The join to DeviceConfigString matches only on DeviceModelID. These three equalities
            // then tie that row to the same group, option board and variation group as the Devices
            // row.
            stmt.AppendLine(
                " [DeviceConfigString].[DeviceGroupID] = [Devices].[DeviceGroupID] AND ");
            stmt.AppendLine(
                " [DeviceConfigString].[OptionBoardID] = [Devices].[OptionBoardID] AND ");
            stmt.AppendLine(
                " [DeviceConfigString].[VariationGroupID] = [Devices].[VariationGroupID] AND ");
            // Any stdOrAdv other than StandardOnly, including a value that is not in the enum,
            // takes the branch with the three listed codes.
            stmt.AppendLine(stdOrAdv == (int)StandardAdvanced.StandardOnly
                    ? " [DeviceModels].[Specifications] IS NULL AND "
                    : " [DeviceModels].[Specifications] IN ('M', 'MA', 'RM') AND ");
            stmt.AppendLine(
                " [Connections].[CodeID] = @ConnectionCodeID AND ");
            stmt.AppendLine(
                " [FunctionGroups].[DeviceMode] = @DeviceMode AND ");
            // Option-board firmware at or below the requested number qualifies, so older board
            // firmware matches too. The ORDER BY then places the highest qualifying board firmware
            // first.
            stmt.AppendLine(
                       " [OptionBoardVariations].[FirmwareNumber] <= @OptionBoardFirmware ");
            stmt.AppendLine("ORDER BY [DeviceFirmwares].[FirmwareNumber] DESC, [OptionBoardVariations].[FirmwareNumber] DESC, [DeviceModels].[TypeOption] ASC");

            // Added after the optional parameters because @ConnectionCodeID, @DeviceMode and
            // @OptionBoardFirmware appear after @Voltage and @MotorCapacity in the finished text.
            procedurePars.Add(this.
                CreateParameter("@ConnectionCodeID", connCodeId));
            procedurePars.Add(this.CreateParameter("@DeviceMode", devMode));
            procedurePars.Add(this.
CreateParameter("@OptionBoardFirmware",
                optionBoardFirmware));

            return this.ExecuteQuery(this.conn, stmt.ToString(),
                procedurePars.ToArray());
        }

        /// <summary>
        /// Uses the same join chain and ordering as GetCompatibleDeviceEV, but without the
        /// standard/advanced switch. specs is instead an optional exact match on Specifications.
        /// voltage, motorid and specs each drop their condition when empty or negative. The WHERE
        /// body is wrapped in one pair of parentheses, opened on the first condition line and
        /// closed after the last config-string equality.
        /// </summary>
        public DbDataReader GetCompatibleDeviceWithConnection(
            string voltage,
            long motorid,
            string specs,
            long devType,
            string seriesName,
            long connCodeId,
            long devMode,
            long optionBoardFirmware,
            string language)
        {
            if (this.conn == null)
            {
                throw new System.InvalidOperationException(
                    "Connection member 'conn' cannot be null");
            }
            // Parameters are listed in placeholder order; @DeviceTypeID and @FamilyCode come first
            // because the text uses them first.
            List<DbParameter> parameterList = new List<DbParameter>();
            parameterList
                .Add(this.CreateParameter("@DeviceTypeID", devType));
            parameterList
                .Add(this.CreateParameter("@FamilyCode", seriesName));

            var commandText = new StringBuilder();
            commandText.AppendLine("SELECT [DeviceFamily].[DeviceTypeID], [DeviceModels].*, [DeviceGroups].*, [DeviceFirmwares].[FirmwareNumber] AS [DevFirmware], [DeviceFirmwares].[CASENumber], ");
            commandText.AppendLine("[DeviceFirmwares].[CASEVersion], [DeviceFirmwares].[IsStandard], [OptionBoards].[OptionBoardID], [OptionBoards].[OptionBoardMode], ");
            commandText.AppendLine(" [OptionBoards].[OptionBoardName], [OptionBoards].[OptionBoardGroupID], [OptionBoardVariations].[FirmwareNumber] AS [OptBoardFirmware], ");
            // No line break follows this AppendFormat; the next appended line continues after the
            // trailing comma and space.
            commandText.AppendFormat(
                "[DeviceConfigString].[ConfigString] AS [DeviceConfigString], [Connections].*, [Names].[{0}], [DeviceDisplay].[DisplayName], ",
                language);
            commandText.AppendLine("[DeviceDisplay].[DisplayType], [FunctionGroups].*, [Devices].[VariationGroupID]");
            // Every join is INNER, so a device missing any one linked row, for instance a model
            // with no config string, is dropped from the result entirely.
            commandText.AppendLine("FROM (((((((((((([DeviceFamily] INNER JOIN [DeviceModels] ON [DeviceFamily].[FamilyCode] = [DeviceModels].[FamilyCode]) ");
            commandText.AppendLine("INNER JOIN [DeviceModelName] ON [DeviceModels].[DeviceModelID] = [DeviceModelName].[DeviceModelID]) ");
            commandText.AppendLine("INNER JOIN [DeviceGroups] ON [DeviceModelName].[DeviceGroupID] = [DeviceGroups].[DeviceGroupID]) ");
            commandText.AppendLine("INNER JOIN [DeviceDisplay] ON [DeviceGroups].[DeviceDisplayID] = [DeviceDisplay].[DeviceDisplayID]) ");
            commandText.AppendLine("INNER JOIN [Devices] ON [Devices].[DeviceGroupID] = [DeviceGroups].[DeviceGroupID]) ");
            commandText.AppendLine("INNER JOIN [FunctionGroups] ON [Devices].[FuncGroupID] = [FunctionGroups].[FuncGroupID]) ");
            commandText.AppendLine("INNER JOIN [DeviceFirmwareGroups] ON [Devices].[VariationGroupID] = [DeviceFirmwareGroups].[VariationGroupID]) ");
            commandText.AppendLine("INNER JOIN [DeviceFirmwares] ON [DeviceFirmwareGroups].[VariationID] = [DeviceFirmwares].[VariationID]) ");
            commandText.AppendLine("INNER JOIN [OptionBoards] ON [Devices].[OptionBoardID] = [OptionBoards].[OptionBoardID]) ");
            commandText.AppendLine("INNER JOIN [OptionBoardVariations] ON [OptionBoards].[OptionBoardGroupID] = [OptionBoardVariations].[OptionBoardGroupID]) ");
            commandText.AppendLine("INNER JOIN [Connections] ON [OptionBoards].[ConnectionID] = [Connections].[ConnectionID]) ");
            commandText.AppendLine("INNER JOIN [Names] ON [Connections].[NameID] = [Names].[NameID]) ");
            commandText.AppendLine("INNER JOIN [DeviceConfigString] ON [DeviceModels].[DeviceModelID] = [DeviceConfigString].[DeviceModelID] ");
            commandText.AppendLine("WHERE ( ([DeviceFamily].[DeviceTypeID] = @DeviceTypeID ) AND ");
            commandText.AppendLine(" ([DeviceFamily].[FamilyCode] = @FamilyCode) AND ([FunctionGroups].[DeviceMode] = [OptionBoards].[OptionBoardMode]) AND ");

            if (!string.IsNullOrEmpty(voltage))
            {
                commandText.AppendLine(" ([DeviceModels].[Voltage] = @Voltage) AND ");
                parameterList.Add(this.CreateParameter("@Voltage", voltage));
            }
            // Example: motorid = 5 adds MotorCapacity = 5, while motorid = -1 skips the condition.
            // A value outside Int32 makes Convert.ToInt32 throw OverflowException.
            if (System.Convert.ToInt32(motorid) >= 0)
            {
                commandText.AppendLine(" ([DeviceModels].[MotorCapacity] = @MotorCapacity) AND ");
                parameterList.Add(this.
                    CreateParameter("@MotorCapacity", motorid));
            }
            // Here an empty specs means no filter on Specifications at all. In
            // GetFirmwareVariations, by contrast, an empty value means the column must be NULL.
            if (!string.IsNullOrEmpty(specs))
            {
                commandText.AppendLine(" ([DeviceModels].[Specifications] = @Specifications) AND ");
                parameterList.Add(this.
                    CreateParameter("@Specifications", specs));
            }
            // These three are added after the optional parameters and before their text is
            // appended. That matches where @ConnectionCode, @DeviceMode and @OptionBoardFirmware
            // sit in the final statement.
            parameterList.Add(this.CreateParameter("@ConnectionCode", connCodeId));
            parameterList.Add(this.CreateParameter("@DeviceMode", devMode));
            parameterList.Add(this.
        CreateParameter(
        "@OptionBoardFirmware", optionBoardFirmware));
            commandText.AppendLine(" ([Connections].[CodeID] = @ConnectionCode) AND ([FunctionGroups].[DeviceMode] = @DeviceMode) AND ");
            commandText.AppendLine(" ([OptionBoardVariations].[FirmwareNumber] <= @OptionBoardFirmware) AND ");
            commandText.AppendLine(" ([DeviceConfigString].[DeviceGroupID] = [Devices].[DeviceGroupID]) AND ");
            commandText.AppendLine(" ([DeviceConfigString].[OptionBoardID] = [Devices].[OptionBoardID]) AND ");
            // Closes the parenthesis opened right after WHERE, so this line has to remain the last
            // condition.
            commandText.AppendLine(" ([DeviceConfigString].[VariationGroupID] = [Devices].[VariationGroupID]) ) ");
            commandText
                .AppendLine("ORDER BY [DeviceFirmwares].[FirmwareNumber] DESC, [OptionBoardVariations].[FirmwareNumber] DESC, [DeviceModels].[TypeOption] ASC");
            return this.ExecuteQuery(this.conn, commandText.ToString(),
                    parameterList.ToArray());
        }

        /// <summary>
        /// Lists the distinct connections reachable from one model name within one variation group,
        /// together with the option board, device type, model ID, masks and function group.
        /// DeviceCommsName is joined by model only, and the WHERE clause limits it to the same
        /// option board. Only connections of boards listed for that model's comms name therefore
        /// appear. DISTINCT removes the repeats that the joins produce when several rows share all
        /// selected columns.
        /// </summary>
        public DbDataReader GetConnections(string modelCode,
            int varGroupId)
        {
            if (this.conn == null)
            {
                throw new System.InvalidOperationException(
                    "Connection member 'conn' cannot be null");
            }

            StringBuilder connCommand = new StringBuilder();
            connCommand.AppendLine(
                "SELECT DISTINCT [Connections].[Code], [Connections].[NameID], [Connections].[ConfigString], [Connections].[CodeID],");
            connCommand.AppendLine(
                "[Connections].[AddressType], [OptionBoards].[OptionBoardName], [DeviceFamily].[DeviceTypeID], [DeviceModels].[DeviceModelID],");
            connCommand.AppendLine(
                "[DeviceGroups].[ZoneMask], [DeviceGroups].[ApplicationMask], [OptionBoards].[OptionBoardID], [OptionBoards].[OptionBoardGroupID], [Devices].[FuncGroupID]");
            connCommand.AppendLine(
                "FROM (((((([DeviceModelName] INNER JOIN [DeviceModels] ON [DeviceModelName].[DeviceModelID] = [DeviceModels].[DeviceModelID]) ");
            connCommand.AppendLine(
                "INNER JOIN [DeviceFamily] ON [DeviceModels].[FamilyCode] = [DeviceFamily].[FamilyCode])");
            connCommand.AppendLine(
                "INNER JOIN [DeviceGroups] ON [DeviceModelName].[DeviceGroupID] = [DeviceGroups].[DeviceGroupID])");
            connCommand.AppendLine(
                "INNER JOIN [Devices] ON [Devices].[DeviceGroupID] = [DeviceGroups].[DeviceGroupID])");
            connCommand.AppendLine(
                "INNER JOIN [OptionBoards] ON [Devices].[OptionBoardID] = [OptionBoards].[OptionBoardID])");
            connCommand.AppendLine(
                "INNER JOIN [DeviceCommsName] ON [DeviceCommsName].[DeviceModelID] = [DeviceModels].[DeviceModelID])");
            connCommand.AppendLine(
                "INNER JOIN [Connections] ON [Connections].[ConnectionID] = [OptionBoards].[ConnectionID]");
            // Without this condition every comms-name row of the model would pair with every
            // option board of the group, multiplying the rows before DISTINCT.
            connCommand.AppendLine(
                "WHERE ([OptionBoards].[OptionBoardID] = [DeviceCommsName].[OptionBoardID]) AND");
            connCommand.AppendLine(
                " ([DeviceModelName].[ModelName] = @ModelName) AND");
            connCommand.AppendLine(
                " ([Devices].[VariationGroupID] = @VariationGroupID)");
            DbParameter[] connCommandPars;

            connCommandPars = new[]
                {
                    this.CreateParameter("@ModelName", modelCode),
                    this.CreateParameter("@VariationGroupID", varGroupId)
                };
            return this.ExecuteQuery(this.conn, connCommand.ToString(),
                connCommandPars);
        }

        /// <summary>
        /// Looks up how one source connection code maps when converting between a source family and
        /// a target family. All three values must match exactly, and only the
        /// ConversionsConnections columns are returned.
        /// </summary>
        public DbDataReader GetConversionConnection(string source,
            string target,
            long sourceConnID)
        {
            if (this.conn == null)
            {
                throw new System.InvalidOperationException(
                    "Connection member 'conn' cannot be null");
            }

            StringBuilder connCommand = new StringBuilder();
            connCommand.AppendLine(
                "SELECT [ConversionsConnections].*");
            connCommand.AppendLine(
                "FROM [Conversions] INNER JOIN [ConversionsConnections]");
            connCommand.AppendLine(
                "ON [Conversions].[ConversionID] = [ConversionsConnections].[ConversionID]");
            connCommand.AppendLine(
                "WHERE ([Conversions].[SourceFamilyCode] = @SourceFamilyCode) AND");
            connCommand.AppendLine(
                " ([Conversions].[TargetFamilyCode] = @TargetFamilyCode) AND");
            connCommand.AppendLine(
                " ([ConversionsConnections].[SourceConnectionCodeID] = @SourceConnectionCodeID)");

            DbParameter[] connCommandPars;

            connCommandPars = new[]
                {
                    this.CreateParameter("@SourceFamilyCode", source),
                    this.CreateParameter("@TargetFamilyCode", target),
                    this.CreateParameter("@SourceConnectionCodeID", sourceConnID)
                };
            return this.ExecuteQuery(this.conn, connCommand.ToString(),
                connCommandPars);
        }

        /// <summary>
        /// Finds the conversion firmware rows for an exact source firmware number, CASE number and
        /// CASE version between two families. There is no range and no fallback, so a combination
        /// that is not listed returns no rows.
        /// </summary>
        public DbDataReader GetConversionFirmwares(string source,
            string target,
            long fwnumber,
            long casenumber,
            long caseversion)
        {
            if (this.conn == null)
            {
                throw new System.InvalidOperationException(
                    "Connection member 'conn' cannot be null");
            }

            StringBuilder connCommand = new StringBuilder();
            connCommand.AppendLine(
                "SELECT [ConversionsFirmwares].* FROM [Conversions] INNER JOIN [ConversionsFirmwares] ON ");
            connCommand.AppendLine(
                "[Conversions].[ConversionID] = [ConversionsFirmwares].[ConversionID] ");
            connCommand.AppendLine(
                " WHERE ([Conversions].[SourceFamilyCode] = @SourceFamilyCode) AND ");
            connCommand.AppendLine(
                "([Conversions].[TargetFamilyCode] = @TargetFamilyCode) AND ");
            connCommand.AppendLine(
                "([ConversionsFirmwares].[SourceFirmwareNumber] = @SourceFirmwareNumber) AND ");
            connCommand.AppendLine(
                "([ConversionsFirmwares].[SourceCASENumber] = @SourceCASENumber) AND ");
            connCommand.AppendLine(
                "([ConversionsFirmwares].[SourceCASEVersion] = @SourceCASEVersion)");
            DbParameter[] connCommandPars;

            connCommandPars = new[]
                {
                    this.CreateParameter("@SourceFamilyCode", source),
                    this.CreateParameter("@TargetFamilyCode", target),
                    this.CreateParameter("@SourceFirmwareNumber", fwnumber),
                    this.CreateParameter("@SourceCASENumber", casenumber),
                    this.CreateParameter("@SourceCASEVersion", caseversion),
                };
            return this.ExecuteQuery(this.conn, connCommand.ToString(),
                connCommandPars);
        }

        /// <summary>
        /// Maps one source KVA value to its conversion rows for a source and target family pair.
        /// The parameters are created in placeholder order, source, target and then KVA, which
        /// differs from the order of the method's arguments.
        /// </summary>
        public DbDataReader GetConversionKVA(
        string sourceKVA,
        string source,
        string target)
        {
            if (this.conn == null)
            {
                throw new System.InvalidOperationException(
                    "Connection member 'conn' cannot be null");
            }

            StringBuilder connCommand = new StringBuilder();
            connCommand.AppendLine(
                "SELECT [ConversionsKVAs].* FROM [Conversions] INNER JOIN [ConversionsKVAs] ON ");
            connCommand.AppendLine(
                "[Conversions].[ConversionID] = [ConversionsKVAs].[ConversionID] ");
            connCommand.AppendLine(
               "WHERE ([Conversions].[SourceFamilyCode] = @SourceFamilyCode) AND ");
            connCommand.AppendLine(
               " ([Conversions].[TargetFamilyCode] = @TargetFamilyCode) AND ");
            connCommand.AppendLine(
                " ([ConversionsKVAs].[SourceKVAValue] = @SourceKVAValue)");
            DbParameter[] connCommandPars;
            connCommandPars = new[]
                {
                    this.CreateParameter("@SourceFamilyCode", source),
                    this.CreateParameter("@TargetFamilyCode", target),
                    this.CreateParameter("@SourceKVAValue", sourceKVA),
                };
            return this.ExecuteQuery(this.conn, connCommand.ToString(),
                connCommandPars);
        }

        /// <summary>
        /// Joins each conversion to its KVA and motor rows with LEFT JOIN, then filters on the
        /// family pair, the KVA value and the source motor name. Each null argument is replaced by
        /// an empty string before binding, so with a null sourceMotor the filter compares
        /// SourceMotorName against the empty string. The WHERE columns carry no table prefix, so
        /// each name must belong to only one of the two joined tables.
        /// </summary>
        public DbDataReader GetConversionKVAMotors(
            string sourceKVA,
            string source,
            string target,
            string sourceMotor)
        {
            if (this.conn == null)
            {
                throw new System.InvalidOperationException(
                    "Connection member 'conn' cannot be null");
            }

            string stmt =
                "SELECT * FROM [Conversions] LEFT JOIN [ConversionsKVAMotors] ON [Conversions].[ConversionID] = [ConversionsKVAMotors].[ConversionID] WHERE ([SourceFamilyCode] = @SourceFamilyCode" +
                ") AND ([TargetFamilyCode] = @TargetFamilyCode" +
                ") AND ([SourceKVAValue] = @SourceKVAValue) AND ([SourceMotorName] = @SourceMotorName)";
            return this.ExecuteQuery(this.conn, stmt,
                new DbParameter[] {
                    this.CreateParameter("@SourceFamilyCode", source ?? string.Empty),
                    this.CreateParameter("@TargetFamilyCode", target ?? string.Empty),
                    this.CreateParameter("@SourceKVAValue", sourceKVA ?? string.Empty),
                    this.CreateParameter("@SourceMotorName", sourceMotor ?? string.Empty),
                });
        }

        /// <summary>
        /// Returns the questions of one conversion rule, ordered by QuestionCode.
        /// </summary>
        public DbDataReader GetConversionQuestions(long conRuleID)
        {
            if (this.conn == null)
            {
                throw new System.InvalidOperationException(
                    "Connection member 'conn' cannot be null");
            }

            return this.ExecuteQuery(this.conn,
                "SELECT * FROM [ConversionsQuestions] WHERE [ConversionsRuleID] = @ConversionsRuleID ORDER BY [QuestionCode]",
                new DbParameter[] {
                   this.CreateParameter("@ConversionsRuleID",
                   conRuleID),
                });
        }

        /// <summary>
        /// Same statement as GetConversionKVAMotors without the motor-name condition, so it returns
        /// every motor row recorded for that KVA value. Null arguments again become empty strings
        /// before binding.
        /// </summary>
        public DbDataReader GetConversionMotors(
            string source,
            string target,
            string sourceKVA)
        {
            if (this.conn == null)
            {
                throw new System.InvalidOperationException(
                    "Connection member 'conn' cannot be null");
            }

            string stmt =
                "SELECT * FROM [Conversions] LEFT JOIN [ConversionsKVAMotors] ON [Conversions].[ConversionID] = [ConversionsKVAMotors].[ConversionID] WHERE ([SourceFamilyCode] = @SourceFamilyCode" +
                ") AND ([TargetFamilyCode] = @TargetFamilyCode" +
                ") AND ([SourceKVAValue] = @SourceKVAValue)";
            return this.ExecuteQuery(this.conn, stmt,
                new DbParameter[] {
                    this.CreateParameter("@SourceFamilyCode", source ?? string.Empty),
                    this.CreateParameter("@TargetFamilyCode", target ?? string.Empty),
                    this.CreateParameter("@SourceKVAValue", sourceKVA ?? string.Empty),
                });
        }

        /// <summary>
        /// Returns the rule rows of one rule ID ordered by ParameterCode. The text is split across
        /// two literals, and the first one ends in a space before the placeholder.
        /// </summary>
        public DbDataReader GetConversionRules(long conRuleId)
        {
            if (this.conn == null)
            {
                throw new System.InvalidOperationException(
                    "Connection member 'conn' cannot be null");
            }
            string stmt =
                "SELECT * FROM [ConversionsRules] WHERE [ConversionsRuleID] = " +
                "@ConversionsRuleID ORDER BY [ParameterCode]";
            return this.ExecuteQuery(this.conn, stmt,
                new DbParameter[] {
                   this.CreateParameter("@ConversionsRuleID",
                   conRuleId)
                });
        }

        /// <summary>
        /// Lists every conversion whose source family is seriesname, whatever its target family.
        /// </summary>
        public DbDataReader GetConversionSeries(string seriesname)
        {
            if (this.conn == null)
            {
                throw new System.InvalidOperationException(
                    "Connection member 'conn' cannot be null");
            }
            string stmt =
                "SELECT * FROM [Conversions] WHERE [SourceFamilyCode] = @FamilyCode";
            return this.ExecuteQuery(this.conn, stmt,
                new DbParameter[] {
                    this.CreateParameter("@FamilyCode", seriesname),
                });
        }

        /// <summary>
        /// Reads one conversion variation; the ORDER BY uses the same column as the filter.
        /// </summary>
        public DbDataReader GetConversionVariation(long conVarID)
        {
            if (this.conn == null)
            {
                throw new System.InvalidOperationException(
                    "Connection member 'conn' cannot be null");
            }

            string stmt =
                "SELECT * FROM [ConversionsVariations] WHERE [VariationID] = @VariationID ORDER BY [VariationID]";
            return this.ExecuteQuery(this.conn, stmt,
                new DbParameter[] {
                    this.CreateParameter("@VariationID",
                    conVarID),
                });
        }

        /// <summary>
        /// Fetches one connection row joined to its names. SELECT * spans both tables, so every
        /// language column of Names comes back with the row.
        /// </summary>
        public DbDataReader GetDeviceConnection(long connID)
        {
            if (this.conn == null)
            {
                throw new System.InvalidOperationException(
                    "Connection member 'conn' cannot be null");
            }
            StringBuilder connCommand = new StringBuilder();
            connCommand.AppendLine(
                "SELECT * FROM [Connections] INNER JOIN [Names] ");
            connCommand.AppendLine(
                "ON [Connections].[NameID] = [Names].[NameID] ");
            connCommand.AppendLine(
                "WHERE [Connections].[ConnectionID] = @ConnectionID ");
            connCommand.AppendLine("ORDER BY [ConnectionID]");
            return this.ExecuteQuery(this.conn, connCommand.ToString(),
                new DbParameter[] {
                    this.CreateParameter("@ConnectionID", connID),
                });
        }

        /// <summary>
        /// Like GetDeviceConnection, but returns only the Names column chosen by sellangfield. That
        /// value is written into the text twice: once in the select list and once, without a table
        /// prefix, in ORDER BY. It must name a Names column that no column of Connections also has,
        /// or the ORDER BY would be ambiguous.
        /// </summary>
        public DbDataReader GetDeviceConnections(long connId,
            string sellangfield)
        {
            if (this.conn == null)
            {
                throw new System.InvalidOperationException(
                    "Connection member 'conn' cannot be null");
            }
            StringBuilder connCommand = new StringBuilder();

            // AppendFormat leaves no line break; the trailing space after [Names] keeps it apart
            // from the ON that starts the next fragment.
            connCommand.AppendFormat(
                "SELECT [Connections].*, [Names].[{0}] FROM [Connections] INNER JOIN [Names] ",
                sellangfield);
            connCommand.AppendLine(
                "ON [Connections].[NameID] = [Names].[NameID] WHERE [Connections].[ConnectionID] = @ConnectionID ");
            connCommand.AppendFormat(
                "ORDER BY [{0}]",
                sellangfield);
            return this.ExecuteQuery(this.conn, connCommand.ToString(),
                            new DbParameter[] {this.CreateParameter("@ConnectionID",
                            connId)});
        }

        /// <summary>
        /// Lists the distinct connections offered by devices shown under one display name within a
        /// device type, with zone and application masks, the generic name ID and the localized name
        /// from sellangfield. The joins run from family through model, name, group, display, device
        /// and option board to connection, and the result is sorted by the localized name.
        /// </summary>
        public DbDataReader GetDeviceConnections(
            string sellangfield,
            long devicetypeID,
            string displayname)
        {
            if (this.conn == null)
            {
                throw new System.InvalidOperationException(
                    "Connection member 'conn' cannot be null");
            }

            StringBuilder connCommand = new StringBuilder();
            connCommand.AppendFormat(
                "SELECT DISTINCT [Connections].[Code], [Connections].[CodeID], [Connections].[AddressType], [Names].[{0}], ",
                sellangfield);
            connCommand.AppendLine(
                "[DeviceGroups].[ZoneMask], [DeviceGroups].[ApplicationMask], [Connections].[GenericNameID] ");
            connCommand.AppendLine(
                "FROM ((((((([DeviceFamily] INNER JOIN [DeviceModels] ON [DeviceFamily].[FamilyCode] = [DeviceModels].[FamilyCode] ) ");
            connCommand.AppendLine(
                "INNER JOIN [DeviceModelName] ON [DeviceModels].[DeviceModelID] = [DeviceModelName].[DeviceModelID] ) ");
            connCommand.AppendLine(
                "INNER JOIN [DeviceGroups] ON [DeviceModelName].[DeviceGroupID] = [DeviceGroups].[DeviceGroupID] ) ");
            connCommand.AppendLine(
                "INNER JOIN [DeviceDisplay] ON [DeviceGroups].[DeviceDisplayID] = [DeviceDisplay].[DeviceDisplayID] ) ");
            connCommand.AppendLine(
                "INNER JOIN [Devices] ON [DeviceGroups].[DeviceGroupID] = [Devices].[DeviceGroupID] ) ");
            connCommand.AppendLine(
                "INNER JOIN [OptionBoards] ON [Devices].[OptionBoardID] = [OptionBoards].[OptionBoardID] ) ");
            connCommand.AppendLine(
                "INNER JOIN [Connections] ON [Connections].[ConnectionID] = [OptionBoards].[ConnectionID] ) ");
            connCommand.AppendLine(
                "INNER JOIN [Names] ON [Connections].[NameID] = [Names].[NameID] ");
            connCommand.AppendLine(
                "WHERE ([DeviceFamily].[DeviceTypeID] = @DeviceTypeID) AND ([DeviceDisplay].[DisplayName] = @DisplayName) ");
            connCommand.AppendFormat(
                "ORDER BY [Names].[{0}]",
                sellangfield);
            return this.ExecuteQuery(this.conn, connCommand.ToString(),
                            new DbParameter[] {this.CreateParameter("@DeviceTypeID",
                            devicetypeID),
                            this.CreateParameter("@DisplayName", displayname),
                            });
        }

        /// <summary>
        /// A fixed-filter form of GetCompatibleDeviceEV. voltage and motor are always required, and
        /// device firmware must lie between firmwareBase and firmwareTop inclusive, since BETWEEN
        /// includes both ends. Example: firmwareBase 100 and firmwareTop 199 accept firmware
        /// numbers 100 through 199. The whole WHERE body sits in one pair of parentheses, opened
        /// after WHERE and closed on the option-board firmware line.
        /// </summary>
        public DbDataReader GetDeviceEV(
            long devType,
            string seriesName,
            string voltage,
            long motor,
            long connCodeId,
            long devMode,
            long firmwareBase,
            long firmwareTop,
            long optionBoardFirmware,
            int stdOrAdv,
            string language)
        {
            if (this.conn == null)
            {
                throw new System.InvalidOperationException(
                    "Connection member 'conn' cannot be null");
            }

            StringBuilder stmt = new StringBuilder();
            stmt.AppendLine(
                "SELECT [DeviceFamily].[DeviceTypeID], [DeviceModels].*, [DeviceGroups].*, ");
            stmt.AppendLine(
                "[DeviceFirmwares].[FirmwareNumber] AS [DevFirmware], [DeviceFirmwares].[CASENumber], ");
            stmt.AppendLine(
                "[DeviceFirmwares].[CASEVersion], [DeviceFirmwares].[IsStandard], [OptionBoards].[OptionBoardID], [OptionBoards].[OptionBoardMode], ");
            stmt.AppendLine(
                "[OptionBoards].[OptionBoardName], [OptionBoards].[OptionBoardGroupID], [OptionBoardVariations].[FirmwareNumber] AS [OptBoardFirmware], ");
            stmt.AppendLine(
                "[DeviceConfigString].[ConfigString] AS [DeviceConfigString], [Devices].[VariationGroupID], ");
            stmt.AppendFormat(
                "[Connections].*,[Names].[{0}], [DeviceDisplay].[DisplayName], [DeviceDisplay].[DisplayType], [FunctionGroups].* ",
                language);
            stmt.AppendLine(
                "FROM (((((((((((([DeviceFamily] INNER JOIN [DeviceModels] ON [DeviceFamily].[FamilyCode] = [DeviceModels].[FamilyCode] ) ");
            stmt.AppendLine(
                "INNER JOIN [DeviceModelName] ON [DeviceModelName].[DeviceModelID] = [DeviceModels].[DeviceModelID] ) ");
            stmt.AppendLine(
                "INNER JOIN [DeviceGroups] ON [DeviceGroups].[DeviceGroupID] = [DeviceModelName].[DeviceGroupID] ) ");
            stmt.AppendLine(
                "INNER JOIN [DeviceDisplay] ON [DeviceDisplay].[DeviceDisplayID] = [DeviceGroups].[DeviceDisplayID] ) ");
            stmt.AppendLine(
                "INNER JOIN [Devices] ON [Devices].[DeviceGroupID] = [DeviceGroups].[DeviceGroupID] ) ");
            stmt.AppendLine(
                "INNER JOIN [FunctionGroups] ON [FunctionGroups].[FuncGroupID] = [Devices].[FuncGroupID] ) ");
            stmt.AppendLine(
                "INNER JOIN [DeviceFirmwareGroups] ON [DeviceFirmwareGroups].[VariationGroupID] = [Devices].[VariationGroupID] ) ");
            stmt.AppendLine(
                "INNER JOIN [DeviceFirmwares] ON [DeviceFirmwares].[VariationID] = [DeviceFirmwareGroups].[VariationID] ) ");
            stmt.AppendLine(
                "INNER JOIN [OptionBoards] ON [OptionBoards].[OptionBoardID] = [Devices].[OptionBoardID] ) ");
            stmt.AppendLine(
                "INNER JOIN [Connections] ON [Connections].[ConnectionID] = [OptionBoards].[ConnectionID] ) ");
            stmt.AppendLine(
                "INNER JOIN [OptionBoardVariations] ON [OptionBoardVariations].[OptionBoardGroupID] = [OptionBoards].[OptionBoardGroupID] ) ");
            stmt.AppendLine(
                "INNER JOIN [Names] ON [Connections].[NameID] = [Names].[NameID] ) ");
            stmt.AppendLine(
                "INNER JOIN [DeviceConfigString] ON [DeviceConfigString].[DeviceModelID] = [DeviceModels].[DeviceModelID] ");
            stmt.AppendLine(
                "WHERE (([DeviceFamily].[DeviceTypeID] = @DeviceTypeID) AND ");
            stmt.AppendLine(
                " ([FunctionGroups].[DeviceMode] = [OptionBoards].[OptionBoardMode]) AND ");
            stmt.AppendLine(
                " ([DeviceFamily].[FamilyCode] = @FamilyCode) AND ");
            // Here an empty voltage or a negative motor is bound as is and still compared. Unlike
            // GetCompatibleDeviceEV, it does not drop the condition.
            stmt.AppendLine(
                " ([DeviceModels].[Voltage] = @Voltage) AND ");
            stmt.AppendLine(
                " ([DeviceModels].[MotorCapacity] = @MotorCapacity) AND ");
            stmt.AppendLine(
                " [DeviceConfigString].[DeviceGroupID] = [Devices].[DeviceGroupID] AND ");
            stmt.AppendLine(
                " [DeviceConfigString].[OptionBoardID] = [Devices].[OptionBoardID] AND ");
            stmt.AppendLine(
                " [DeviceConfigString].[VariationGroupID] = [Devices].[VariationGroupID] AND ");
            // The same standard/advanced switch as GetCompatibleDeviceEV: StandardOnly requires a
            // NULL Specifications, and any other value requires one of the three listed codes.
            stmt.AppendLine(stdOrAdv == (int)StandardAdvanced.StandardOnly
                ? " [DeviceModels].[Specifications] IS NULL AND "
                : " [DeviceModels].[Specifications] IN ('M', 'MA', 'RM') AND ");
            stmt.AppendLine(
                " ([Connections].[CodeID] = @ConnectionCodeID ) AND ");
            stmt.AppendLine(
                " ([FunctionGroups].[DeviceMode] = @DeviceMode) AND ");
            stmt.AppendLine(
                " ([DeviceFirmwares].[FirmwareNumber] BETWEEN @FirmwareBase AND @Firmwaretop) AND ");
            stmt.AppendLine(
                " ([OptionBoardVariations].[FirmwareNumber] <= @OptionBoardFirmware )) ");
            stmt.AppendLine("ORDER BY [DeviceFirmwares].[FirmwareNumber] DESC, [OptionBoardVariations].[FirmwareNumber] DESC, [TypeOption] ASC");

            // The array lists its parameters in the same order as their placeholders appear in the
            // text.
            return this.ExecuteQuery(this.conn, stmt.ToString(),
                new DbParameter[] {
                    this.CreateParameter("@DeviceTypeID", devType),
                    this.CreateParameter("@FamilyCode", seriesName),
                    this.CreateParameter("@Voltage", voltage),
                    this.CreateParameter("@MotorCapacity", motor),
                    this.CreateParameter("@ConnectionCodeID", connCodeId),
                    this.CreateParameter("@DeviceMode", devMode),
                    this.CreateParameter("@FirmwareBase", firmwareBase),
                    this.CreateParameter("@FirmwareTop", firmwareTop),
                    this.CreateParameter("@OptionBoardFirmware",
                        optionBoardFirmware),
                });
        }

        /// <summary>
        /// Lists the functions of one function group by ascending FuncID. It runs on msgConn, so
        /// its reader sits on the second connection that Open created, and group is bound as a
        /// string.
        /// </summary>
        public DbDataReader GetDeviceFunctions(string group)
        {
            if (this.conn == null)
            {
                throw new System.InvalidOperationException(
                    "Connection member 'conn' cannot be null");
            }
            StringBuilder connCommand = new StringBuilder();
            connCommand.AppendLine(
                "SELECT * FROM [Functions] ");
            connCommand.AppendLine(
                "WHERE [Functions].[FuncGroupID] = @FunctionGroupID ");
            connCommand.AppendLine("ORDER BY [FuncID] ASC");
            return this.ExecuteQuery(this.msgConn, connCommand.ToString(),
                new DbParameter[] {
                    this.CreateParameter("@FunctionGroupID", group),
                });
        }

        /// <summary>
        /// Loads the whole model list into a DataTable in one step: family, comms name, model name
        /// and masks for every model whose comms-name zone equals its group's zone. When the
        /// connection is not open, ExecuteQuery returns null and this method returns null rather
        /// than an empty table.
        /// </summary>
        public DataTable GetDevices()
        {
            DataTable dtable = null;
            StringBuilder commd = new StringBuilder();
            commd.AppendLine(
                "SELECT DISTINCT [FamilyCode], [DeviceCommsName], [ModelName], [ApplicationMask], [ZoneMask]");
            commd.AppendLine(
                "FROM (([DeviceModels] INNER JOIN [DeviceModelName] ON [DeviceModels].[DeviceModelID] = [DeviceModelName].[DeviceModelID])");
            commd.AppendLine(
                "INNER JOIN [DeviceCommsName] ON [DeviceModels].[DeviceModelID] = [DeviceCommsName].[DeviceModelID])");
            commd.AppendLine(
                "INNER JOIN [DeviceGroups] ON [DeviceModelName].[DeviceGroupID] = [DeviceGroups].[DeviceGroupID]");
            commd.AppendLine(
                "WHERE [DeviceGroups].[ZoneID] = [DeviceCommsName].[ZoneID] ORDER BY [FamilyCode], [DeviceCommsName], [ModelName]");
            // The text has no parameters, so the two-argument ExecuteQuery passes a null array and
            // nothing is bound.
            DbDataReader reader = this.ExecuteQuery(this.conn, commd.ToString());
            if (reader != null)
            {
                dtable = new DataTable();
                // DataTable.Load reads the rows into the table, so the caller receives data rather
                // than a reader to manage.
                dtable.Load(reader);
            }
            return dtable;
        }

        /// <summary>
        /// Copies every row of DeviceVoltages into a new DataTable. It is virtual, so a subclass
        /// can replace it, and it returns null when ExecuteQuery returns null.
        /// </summary>
        public virtual DataTable GetVoltages()
        {
            DataTable dtable = null;
            StringBuilder commd = new StringBuilder();
            commd.AppendLine(
                "SELECT * FROM [DeviceVoltages]");
            DbDataReader reader = this.ExecuteQuery(this.conn, commd.ToString());
            if (reader != null)
            {
                dtable = new DataTable();
                dtable.Load(reader);
            }
            return dtable;
        }

        /// <summary>
        /// Same pattern for DeviceMotorCapacities: all columns and all rows, or null when the
        /// connection is not open.
        /// </summary>
        public virtual DataTable GetMotorCapacities()
        {
            DataTable dtable = null;
            StringBuilder commd = new StringBuilder();
            commd.AppendLine(
                "SELECT * FROM [DeviceMotorCapacities]");
            DbDataReader reader = this.ExecuteQuery(this.conn, commd.ToString());
            if (reader != null)
            {
                dtable = new DataTable();
                dtable.Load(reader);
            }
            return dtable;
        }

        /// <summary>
        /// Builds a flat table with one row for each combination of model, group, device, firmware
        /// variation, option board and connection that the joins allow. Only rows whose comms-name
        /// entry carries the group's zone and the device's option board are kept. Nothing filters
        /// by type or family, so the table covers every device type.
        /// </summary>
        public virtual DataTable GetCompleteDevices()
        {
            DataTable dtable = null;
            StringBuilder commd = new StringBuilder();
            commd.AppendLine(
                "SELECT [DeviceModels].[DeviceModelID], [DeviceModels].[FamilyCode], [DeviceModels].[TypeOption],");
            commd.AppendLine(
                "[DeviceModels].[Voltage], [DeviceModels].[MotorCapacity], [DeviceModels].[Specifications], [DeviceModels].[SpecialSpecifications],");
            commd.AppendLine(
                "[Devices].[VariationGroupID], [Connections].[ConnectionID], [OptionBoards].[OptionBoardID], [DeviceGroups].[ZoneID],");
            commd.AppendLine(
                "[DeviceGroups].[ZoneMask], [DeviceCommsName].[DeviceCommsName], [DeviceModelName].[ModelName], [DeviceGroups].[ApplicationMask],");
            commd.AppendLine(
                "[DeviceFirmwares].[VariationID], [DeviceFirmwares].[FirmwareNumber], [DeviceFirmwares].[CASENumber], [DeviceFirmwares].[CASEVersion],");
            commd.AppendLine(
                "[Connections].[CodeID] FROM (((((((((( [DeviceTypes] INNER JOIN [DeviceFamily] ON [DeviceTypes].[DeviceTypeID] = [DeviceFamily].[DeviceTypeID] )");
            commd.AppendLine(
                "INNER JOIN [DeviceModels] ON [DeviceModels].[FamilyCode] = [DeviceFamily].[FamilyCode] )");
            commd.AppendLine(
                "INNER JOIN [DeviceModelName] ON [DeviceModelName].[DeviceModelID] = [DeviceModels].[DeviceModelID] )");
            commd.AppendLine(
                "INNER JOIN [DeviceGroups] ON [DeviceGroups].[DeviceGroupID] = [DeviceModelName].[DeviceGroupID] )");
            commd.AppendLine(
                "INNER JOIN [Devices] ON [Devices].[DeviceGroupID] = [DeviceGroups].DeviceGroupID )");
            commd.AppendLine(
                "INNER JOIN [DeviceFirmwareGroups] ON [DeviceFirmwareGroups].[VariationGroupID] = [Devices].[VariationGroupID] )");
            commd.AppendLine(
                "INNER JOIN [DeviceFirmwares] ON [DeviceFirmwares].[VariationID] = [DeviceFirmwareGroups].[VariationID] )");
            commd.AppendLine(
                "INNER JOIN [OptionBoards] ON [OptionBoards].[OptionBoardID] = [Devices].[OptionBoardID] )");
            commd.AppendLine(
                "INNER JOIN [Connections] ON [Connections].[ConnectionID] = [OptionBoards].[ConnectionID] )");
            commd.AppendLine(
                "INNER JOIN [DeviceCommsName] ON [DeviceCommsName].[DeviceModelID] = [DeviceModels].[DeviceModelID] )");
            // These two equalities are what tie DeviceCommsName, joined only by model, to the
            // matching zone and option board; without them each model would repeat once for every
            // comms-name row.
            commd.AppendLine(
                "WHERE ([DeviceCommsName].[ZoneID] = [DeviceGroups].[ZoneID] AND");
            commd.AppendLine(
                "[DeviceCommsName].[OptionBoardID] = [OptionBoards].[OptionBoardID] )");
            DbDataReader reader = this.ExecuteQuery(this.conn, commd.ToString());
            if (reader != null)
            {
                dtable = new DataTable();
                dtable.Load(reader);
            }
            return dtable;
        }

        /// <summary>
        /// Returns the distinct device configurations for one display name and device type,
        /// including the option board, display, function group and config string columns. The
        /// config-string row must match the group, option board and variation group, and the
        /// function group's mode must equal the option board's mode. Rows are sorted by family,
        /// type option, voltage, motor capacity, specifications, special specifications and
        /// connection ID.
        /// </summary>
        public DbDataReader GetDevices(long devicetypeid, string displayserie)
        {
            if (this.conn == null)
            {
                throw new System.InvalidOperationException(
                    "Connection member 'conn' cannot be null");
            }
            StringBuilder devCommand = new StringBuilder();
            devCommand.AppendLine(
                "SELECT DISTINCT [DeviceFamily].[DeviceTypeID], [DeviceModels].*, [DeviceGroups].*, [OptionBoards].*, ");
            devCommand.AppendLine(
                "[Devices].[VariationGroupID], [DeviceDisplay].*, [FunctionGroups].*, [DeviceConfigString].[ConfigString] ");
            devCommand.AppendLine(
                "FROM ((((((( [DeviceFamily] ");
            devCommand.AppendLine(
                "INNER JOIN [DeviceModels] ON [DeviceFamily].[FamilyCode] = [DeviceModels].[FamilyCode] ) ");
            devCommand.AppendLine(
                "INNER JOIN [DeviceModelName] ON [DeviceModels].[DeviceModelID] = [DeviceModelName].[DeviceModelID] ) ");
            devCommand.AppendLine(
                "INNER JOIN [DeviceGroups] ON [DeviceGroups].[DeviceGroupID] = [DeviceModelName].[DeviceGroupID] ) ");
            devCommand.AppendLine(
                "INNER JOIN [DeviceDisplay] ON [DeviceDisplay].[DeviceDisplayID] = [DeviceGroups].[DeviceDisplayID] ) ");
            devCommand.AppendLine(
                "INNER JOIN [Devices] ON [Devices].[DeviceGroupID] = [DeviceGroups].[DeviceGroupID] ) ");
            devCommand.AppendLine(
                "INNER JOIN [OptionBoards] ON [Devices].[OptionBoardID] = [OptionBoards].[OptionBoardID] ) ");
            devCommand.AppendLine(
                "INNER JOIN [FunctionGroups] ON [Devices].[FuncGroupID] = [FunctionGroups].[FuncGroupID] ) ");
            devCommand.AppendLine(
                "INNER JOIN [DeviceConfigString] ON [DeviceConfigString].[DeviceModelID] = [DeviceModels].[DeviceModelID] ");

            devCommand.AppendLine(
                "WHERE ( [DeviceDisplay].[DisplayName] = @SerieDisplay ) AND ");
            devCommand.AppendLine(
                "( [FunctionGroups].[DeviceMode] = [OptionBoards].[OptionBoardMode] ) AND ");
            devCommand.AppendLine(
                "( [DeviceFamily].[DeviceTypeID] = @DeviceTypeID ) AND ");
            devCommand.AppendLine(
                "( [DeviceConfigString].[DeviceGroupID] = [DeviceGroups].[DeviceGroupID] ) AND ");
            devCommand.AppendLine(
                "( [DeviceConfigString].[OptionBoardID] = [Devices].[OptionBoardID] ) AND ");
            devCommand.AppendLine(
                "( [DeviceConfigString].[VariationGroupID] = [Devices].[VariationGroupID] ) ");
            devCommand.AppendLine("ORDER BY [DeviceModels].[FamilyCode], [TypeOption], [Voltage], [MotorCapacity], [Specifications], [SpecialSpecifications], [ConnectionID]");
            DbParameter[] devCommandPars;

            // @SerieDisplay is listed first because its placeholder comes first in the WHERE
            // clause, ahead of @DeviceTypeID.
            devCommandPars = new[]
                {
                    this.CreateParameter("@SerieDisplay", displayserie),
                    this.CreateParameter("@DeviceTypeID", devicetypeid)
                };
            return this.ExecuteQuery(this.conn, devCommand.ToString(), devCommandPars);
        }

        /// <summary>
        /// Resolves a display name to its display type and to the device type and family codes
        /// behind it. DISTINCT removes the repeats that several models under the same display would
        /// otherwise produce.
        /// </summary>
        public DbDataReader GetDeviceType(
            string displayName)
        {
            if (this.conn == null)
            {
                throw new System.InvalidOperationException(
                    "Connection member 'conn' cannot be null");
            }
            StringBuilder stmt = new StringBuilder();
            stmt.AppendLine(
                "SELECT DISTINCT [DeviceDisplay].[DisplayName], [DeviceDisplay].[DisplayType], [DeviceFamily].[DeviceTypeID], [DeviceFamily].[FamilyCode] ");
            stmt.AppendLine(
                "FROM (((([DeviceDisplay] INNER JOIN [DeviceGroups] ON [DeviceDisplay].[DeviceDisplayID] = [DeviceGroups].[DeviceDisplayID]) ");
            stmt.AppendLine(
                "INNER JOIN [DeviceModelName] ON [DeviceGroups].[DeviceGroupID] = [DeviceModelName].[DeviceGroupID]) ");
            stmt.AppendLine(
                "INNER JOIN [DeviceModels] ON [DeviceModels].[DeviceModelID] = [DeviceModelName].[DeviceModelID]) ");
            stmt.AppendLine(
                "INNER JOIN [DeviceFamily] ON [DeviceFamily].[FamilyCode] = [DeviceModels].[FamilyCode]) ");
            stmt.AppendLine(
                "WHERE [DeviceDisplay].[DisplayName] = @DisplayName");
            return this.ExecuteQuery(this.conn, stmt.ToString(),
                            new DbParameter[] {
                                this.CreateParameter("@DisplayName",
                                displayName)
                            });
        }

        /// <summary>
        /// Lists the distinct connection and device-group rows available to one device type, with
        /// the name column chosen by selLangField. The format call ends inside FROM without a line
        /// break, so the first joined line follows directly after [DeviceFamily] and its trailing
        /// space.
        /// </summary>
        public DbDataReader GetDeviceTypeConnections(
            long deviceType,
            string selLangField)
        {
            if (this.conn == null)
            {
                throw new System.InvalidOperationException(
                    "Connection member 'conn' cannot be null");
            }
            StringBuilder command = new StringBuilder();
            command.AppendFormat(
                "SELECT DISTINCT [Names].[{0}], [Connections].*, [DeviceGroups].* FROM (((((([DeviceFamily] ",
                selLangField);
            command.AppendLine(
                            "INNER JOIN [DeviceModels] ON [DeviceFamily].[FamilyCode] = [DeviceModels].[FamilyCode]) ");
            command.AppendLine(
                "INNER JOIN [DeviceModelName] ON [DeviceModels].[DeviceModelID] = [DeviceModelName].[DeviceModelID])");
            command.AppendLine(
                "INNER JOIN [DeviceGroups] ON [DeviceModelName].[DeviceGroupID] = [DeviceGroups].[DeviceGroupID])");
            command.AppendLine(
                "INNER JOIN [Devices] ON [DeviceGroups].[DeviceGroupID] = [Devices].[DeviceGroupID]) ");
            command.AppendLine(
                "INNER JOIN [OptionBoards] ON [Devices].[OptionBoardID] = [OptionBoards].[OptionBoardID]) ");
            command.AppendLine(
                "INNER JOIN [Connections] ON [OptionBoards].[ConnectionID] = [Connections].[ConnectionID]) ");
            command.AppendLine(
                "INNER JOIN [Names] ON [Connections].[NameID] = [Names].[NameID] ");
            command.AppendLine(
                "WHERE [DeviceFamily].[DeviceTypeID] = @DeviceTypeID");
            return this.ExecuteQuery(this.conn, command.ToString(),
                            new DbParameter[] {
                                this.CreateParameter("@DeviceTypeID",
                                deviceType)
                            });
        }

        /// <summary>
        /// Lists all device types with one localized name column, sorted by that column.
        /// selLangField is written into both the select list and the ORDER BY, where it appears
        /// without a table prefix.
        /// </summary>
        public DbDataReader GetDeviceTypes(string sellangfield)
        {
            if (this.conn == null)
            {
                throw new System.InvalidOperationException(
                    "Connection member 'conn' cannot be null");
            }
            StringBuilder deviceTypesCommand = new StringBuilder();
            deviceTypesCommand.AppendFormat(
                "SELECT [DeviceTypes].*, [Names].[{0}] ",
                                sellangfield);
            deviceTypesCommand.AppendLine(
                "FROM ([DeviceTypes] INNER JOIN [Names] ");
            deviceTypesCommand.AppendLine(
                "ON [DeviceTypes].[NameID] = [Names].[NameID]) ");
            deviceTypesCommand.AppendFormat(
                "ORDER BY [{0}]",
                                sellangfield);
            return this.ExecuteQuery(this.conn, deviceTypesCommand.ToString());
        }

        /// <summary>
        /// Lists the distinct family codes and display names for a device type, along with the zone
        /// and application masks of their groups, sorted by display name. A family appears once for
        /// each distinct combination of display and masks.
        /// </summary>
        public DbDataReader GetDeviceTypeSeries(
            long devicetypeID)
        {
            if (this.conn == null)
            {
                throw new System.InvalidOperationException(
                    "Connection member 'conn' cannot be null");
            }
            StringBuilder commnad = new StringBuilder();
            commnad.AppendLine(
                "SELECT DISTINCT [DeviceFamily].[FamilyCode], [DeviceDisplay].[DisplayName], [DeviceGroups].[ZoneMask], [DeviceGroups].[ApplicationMask] ");
            commnad.AppendLine(
                "FROM ((( [DeviceFamily] INNER JOIN [DeviceModels] ON [DeviceModels].[FamilyCode] = [DeviceFamily].[FamilyCode] ) ");
            commnad.AppendLine(
               "INNER JOIN [DeviceModelName] ON [DeviceModels].[DeviceModelID] = [DeviceModelName].[DeviceModelID] ) ");
            commnad.AppendLine(
               "INNER JOIN [DeviceGroups] ON [DeviceGroups].[DeviceGroupID] = [DeviceModelName].[DeviceGroupID] ) ");
            commnad.AppendLine(
               "INNER JOIN [DeviceDisplay] ON [DeviceGroups].[DeviceDisplayID] = [DeviceDisplay].[DeviceDisplayID] ");
            commnad.AppendLine(
                "WHERE [DeviceFamily].[DeviceTypeID] = @DeviceTypeID ");
            commnad.AppendLine(
                "ORDER BY [DeviceDisplay].[DisplayName]");
            return this.ExecuteQuery(this.conn, commnad.ToString(),
                            new DbParameter[] {
                                this.CreateParameter("@DeviceTypeID",
                                devicetypeID),
                            });
        }

        /// <summary>
        /// Finds the firmware variation matching an exact firmware number, CASE number and CASE
        /// version within one variation group. No ordering is applied, so a duplicate match would
        /// come back in the database's own order.
        /// </summary>
        public DbDataReader GetDeviceVariation(
            long devGroup,
            long fw,
            long caseNum,
            long caseVer)
        {
            if (this.conn == null)
            {
                throw new System.InvalidOperationException(
                    "Connection member 'conn' cannot be null");
            }

            DbParameter[] devVariationPars;
            // The parameter array is built before the text, yet its order still matches the
            // placeholders: group, firmware, CASE number, CASE version.
            devVariationPars = new[]
                {
                    this.CreateParameter("@VariationGroupID", devGroup),
                    this.CreateParameter("@FirmwareNumber", fw),
                    this.CreateParameter("@CASENumber", caseNum),
                    this.CreateParameter("@CASEVersion", caseVer),
                };
            StringBuilder devVariationCmnd = new StringBuilder();
            devVariationCmnd.AppendLine(
                "SELECT [DeviceFirmwareGroups].[VariationGroupID], [DeviceFirmwares].* FROM [DeviceFirmwareGroups] ");
            devVariationCmnd.AppendLine(
                "INNER JOIN [DeviceFirmwares] ON [DeviceFirmwareGroups].[VariationID] = [DeviceFirmwares].[VariationID] ");
            devVariationCmnd.AppendLine(
                "WHERE [DeviceFirmwareGroups].[VariationGroupID] = @VariationGroupID ");
            devVariationCmnd.AppendLine(
                "AND [DeviceFirmwares].[FirmwareNumber] = @FirmwareNumber ");
            devVariationCmnd.AppendLine(
                "AND [DeviceFirmwares].[CASENumber] = @CASENumber ");
            devVariationCmnd.AppendLine(
                "AND [DeviceFirmwares].[CASEVersion] = @CASEVersion");
            return this.ExecuteQuery(this.conn, devVariationCmnd.ToString(),
                            devVariationPars);
        }

        /// <summary>
        /// Reads firmware rows by VariationID alone, without regard to any variation group.
        /// </summary>
        public DbDataReader GetDeviceVariation(long varId)
        {
            if (this.conn == null)
            {
                throw new System.InvalidOperationException(
                    "Connection member 'conn' cannot be null");
            }
            string devVariationCmnd = "SELECT * FROM [DeviceFirmwares] WHERE [DeviceFirmwares].[VariationID] = @VariationID ";
            return this.ExecuteQuery(this.conn, devVariationCmnd,
                            new DbParameter[] {
                                this.CreateParameter("@VariationID", varId),
                            });
        }

        /// <summary>
        /// Finds devices matching type, family, voltage, motor, connection code and mode, with an
        /// optional exact specifications, and picks firmware no newer than the given one. When
        /// caseNumber is 0 the firmware number itself bounds the result; otherwise firmwareNumber
        /// is ignored, and only the CASE number and version bound it. Rows are sorted by firmware,
        /// CASE number and CASE version descending, so the first row is the latest allowed
        /// variation.
        /// </summary>
        public DbDataReader GetDeviceWithConnection(
            long firmwareNumber,
            long caseNumber,
            long caseVersion,
            string specs,
            long devType,
            string seriesName,
            string voltage,
            long motor,
            long connCodeId,
            long devMode,
            long optionBoardFw)
        {
            if (this.conn == null)
            {
                throw new System.InvalidOperationException(
                    "Connection member 'conn' cannot be null");
            }

            List<DbParameter> parameterList = new List<DbParameter>();
            parameterList
                    .Add(this.CreateParameter("@DeviceTypeID", devType));
            parameterList.Add(this.CreateParameter("@FamilyCode", seriesName));

            StringBuilder devWithConnCommand = new StringBuilder();
            devWithConnCommand.AppendLine(
                "SELECT [DeviceFamily].[DeviceTypeID], [DeviceModels].*, [DeviceGroups].*, [DeviceFirmwareGroups].[VariationGroupID], [DeviceFirmwares].[FirmwareNumber] AS [DevFirmware], [DeviceFirmwares].[CASENumber],");
            devWithConnCommand.AppendLine(
                "[DeviceFirmwares].[CASEVersion], [DeviceFirmwares].[IsStandard], [OptionBoards].[OptionBoardID], [OptionBoards].[OptionBoardMode], [OptionBoardVariations].[FirmwareNumber] AS [OptBoardFirmware],");
            devWithConnCommand.AppendLine(
                "[OptionBoards].[OptionBoardName], [OptionBoards].[OptionBoardGroupID], [DeviceConfigString].[ConfigString] AS [DeviceConfigString], [Connections].*,[Names].*, [DeviceDisplay].[DisplayName], [DeviceDisplay].[DisplayType], [FunctionGroups].*");
            devWithConnCommand.AppendLine(
                "FROM (((((((((((([DeviceFamily] INNER JOIN [DeviceModels] ON [DeviceFamily].[FamilyCode] = [DeviceModels].[FamilyCode])");
            devWithConnCommand.AppendLine(
                "INNER JOIN [DeviceModelName] ON [DeviceModels].[DeviceModelID] = [DeviceModelName].[DeviceModelID])");
            devWithConnCommand.AppendLine(
                "INNER JOIN [DeviceGroups] ON [DeviceModelName].[DeviceGroupID] = [DeviceGroups].[DeviceGroupID])");
            devWithConnCommand.AppendLine(
                "INNER JOIN [DeviceDisplay] ON [DeviceGroups].[DeviceDisplayID] = [DeviceDisplay].[DeviceDisplayID])");
            devWithConnCommand.AppendLine(
                "INNER JOIN [Devices] ON [DeviceGroups].[DeviceGroupID] = [Devices].[DeviceGroupID])");
            devWithConnCommand.AppendLine(
                "INNER JOIN [FunctionGroups] ON [Devices].[FuncGroupID] = [FunctionGroups].[FuncGroupID])");
            devWithConnCommand.AppendLine(
                "INNER JOIN [OptionBoards] ON [Devices].[OptionBoardID] = [OptionBoards].[OptionBoardID])");
            devWithConnCommand.AppendLine(
                "INNER JOIN [OptionBoardVariations] ON [OptionBoards].[OptionBoardGroupID] = [OptionBoardVariations].[OptionBoardGroupID])");
            devWithConnCommand.AppendLine(
                "INNER JOIN [Connections] ON [OptionBoards].[ConnectionID] = [Connections].[ConnectionID])");
            devWithConnCommand.AppendLine(
                "INNER JOIN [Names] ON [Connections].[NameID] = [Names].[NameID])");
            devWithConnCommand.AppendLine(
                "INNER JOIN [DeviceFirmwareGroups] ON [Devices].[VariationGroupID] = [DeviceFirmwareGroups].[VariationGroupID])");
            devWithConnCommand.AppendLine(
                "INNER JOIN [DeviceFirmwares] ON [DeviceFirmwareGroups].[VariationID] = [DeviceFirmwares].[VariationID])");
            devWithConnCommand.AppendLine(
                "INNER JOIN [DeviceConfigString] ON [DeviceModels].[DeviceModelID] = [DeviceConfigString].[DeviceModelID]");
            devWithConnCommand.AppendLine(
                "WHERE ( ([DeviceFamily].[DeviceTypeID] = @DeviceTypeID) AND");
            devWithConnCommand.AppendLine(
                " ([DeviceFamily].[FamilyCode] = @FamilyCode) AND");
            devWithConnCommand.AppendLine(
                " ([FunctionGroups].[DeviceMode] = [OptionBoards].[OptionBoardMode]) AND");
            // Example: a null or empty specs adds nothing, so models of any specification match.
            if (!string.IsNullOrEmpty(specs))
            {
                devWithConnCommand.AppendLine(
                " ([DeviceModels].[Specifications] = @Specifications) AND");
                parameterList.Add(this.CreateParameter("@Specifications",
                        specs));
            }
            // Voltage and motor are always bound here, unlike GetCompatibleDeviceWithConnection,
            // where they can be left out.
            parameterList.Add(this.CreateParameter("@Voltage", voltage));
            parameterList.Add(this.CreateParameter("@MotorCapacity", motor));
            parameterList
                    .Add(this.CreateParameter("@ConnectionCode", connCodeId));
            parameterList.Add(this.CreateParameter("@DeviceMode", devMode));
            devWithConnCommand.AppendLine(
                " ([DeviceModels].[Voltage] = @Voltage) AND");
            devWithConnCommand.AppendLine(
                " ([DeviceModels].[MotorCapacity] = @MotorCapacity) AND");
            devWithConnCommand.AppendLine(
                " ([Connections].[CodeID] = @ConnectionCode) AND");
            devWithConnCommand.AppendLine(
                " ([FunctionGroups].[DeviceMode] = @DeviceMode) AND");
            devWithConnCommand.AppendLine(
                " ([DeviceConfigString].[DeviceGroupID] = [Devices].[DeviceGroupID]) AND");
            devWithConnCommand.AppendLine(
                " ([DeviceConfigString].[OptionBoardID] = [Devices].[OptionBoardID]) AND");
            devWithConnCommand.AppendLine(
                " ([DeviceConfigString].[VariationGroupID] = [Devices].[VariationGroupID]) AND");
            // Example: caseNumber 0 with firmwareNumber 120 keeps rows with firmware up to 120 and
            // CASE number 0. caseNumber 2 keeps any firmware number with CASE number up to 2.
            // Convert.ToInt32 throws OverflowException for a caseNumber outside the Int32 range.
            if (System.Convert.ToInt32(caseNumber) == 0)
            {
                devWithConnCommand.AppendLine(
                " ([DeviceFirmwares].[FirmwareNumber] <= @DevFirmware) AND");
                parameterList
                            .Add(this.CreateParameter("@DevFirmware",
                            firmwareNumber));
            }
            // @CASENumber and @CASEVersion are added after the optional @DevFirmware, because
            // their conditions follow it in the text.
            parameterList
                        .Add(this.CreateParameter("@CASENumber", caseNumber));
            parameterList
                        .Add(this.CreateParameter("@CASEVersion", caseVersion));
            parameterList
                        .Add(this.
                        CreateParameter("@OptBoardFirmware", optionBoardFw));
            devWithConnCommand.AppendLine(
                " ([DeviceFirmwares].[CASENumber] <= @CASENumber) AND");
            devWithConnCommand.AppendLine(
                " ([DeviceFirmwares].[CASEVersion] <= @CASEVersion) AND");
            devWithConnCommand.AppendLine(
                " ([OptionBoardVariations].[FirmwareNumber] <= @OptBoardFirmware) )");
            // Sorting on all three firmware parts, each descending, puts the latest variation
            // within the bounds in the first row.
            devWithConnCommand.AppendLine(
                "ORDER BY [DeviceFirmwares].[FirmwareNumber] DESC, [DeviceFirmwares].[CASENumber] DESC, [DeviceFirmwares].[CASEVersion] DESC,");
            devWithConnCommand.AppendLine("[OptionBoardVariations].[FirmwareNumber] DESC, [DeviceModels].[TypeOption] ASC");
            return this.ExecuteQuery(this.conn, devWithConnCommand.ToString(),
                    parameterList.ToArray());
        }

        /// <summary>
        /// Looks a device up by a comms-name match instead of by family, voltage and motor. It uses
        /// LIKE on DeviceCommsName and requires the comms-name row to share the device's option
        /// board and the group's zone. Device firmware and option-board firmware are both upper
        /// bounds. The LIKE value is passed to CreateParameter as given rather than to
        /// CreatePattern, so moveModel must already hold any wildcard the caller wants.
        /// </summary>
        public DbDataReader GetDeviceWithConnection(
    long devType,
   string moveModel,
   long connCodeId,
   long devMode,
   long fw,
   long optionBoardFw)
        {
            if (this.conn == null)
            {
                throw new System.InvalidOperationException(
                    "Connection member 'conn' cannot be null");
            }
            StringBuilder devWithConnCommand = new StringBuilder();
            devWithConnCommand.AppendLine(
                "SELECT DISTINCT [DeviceFamily].[DeviceTypeID], [DeviceModels].*, [DeviceGroups].*, [DeviceFirmwareGroups].[VariationGroupID], [DeviceFirmwares].[FirmwareNumber] AS [DevFirmware], [DeviceFirmwares].[CASENumber],");
            devWithConnCommand.AppendLine(
                "[DeviceFirmwares].[CASEVersion], [DeviceFirmwares].[IsStandard], [OptionBoards].[OptionBoardID], [OptionBoards].[OptionBoardMode], [OptionBoardVariations].[FirmwareNumber] AS [OptBoardFirmware],");
            devWithConnCommand.AppendLine(
                "[OptionBoards].[OptionBoardName], [OptionBoards].[OptionBoardGroupID], [DeviceConfigString].[ConfigString] AS [DeviceConfigString], [Connections].*,[Names].*, [DeviceDisplay].[DisplayName], [DeviceDisplay].[DisplayType], [FunctionGroups].*");
            devWithConnCommand.AppendLine(
                "FROM ((((((((((((([DeviceFamily] INNER JOIN [DeviceModels] ON [DeviceFamily].[FamilyCode] = [DeviceModels].[FamilyCode])");
            devWithConnCommand.AppendLine(
                "INNER JOIN [DeviceModelName] ON [DeviceModels].[DeviceModelID] = [DeviceModelName].[DeviceModelID])");
            devWithConnCommand.AppendLine(
                "INNER JOIN [DeviceGroups] ON [DeviceModelName].[DeviceGroupID] = [DeviceGroups].[DeviceGroupID])");
            devWithConnCommand.AppendLine(
                "INNER JOIN [DeviceDisplay] ON [DeviceGroups].[DeviceDisplayID] = [DeviceDisplay].[DeviceDisplayID])");
            devWithConnCommand.AppendLine(
                "INNER JOIN [Devices] ON [DeviceGroups].[DeviceGroupID] = [Devices].[DeviceGroupID])");
            devWithConnCommand.AppendLine(
                "INNER JOIN [FunctionGroups] ON [Devices].[FuncGroupID] = [FunctionGroups].[FuncGroupID])");
            devWithConnCommand.AppendLine(
                "INNER JOIN [OptionBoards] ON [Devices].[OptionBoardID] = [OptionBoards].[OptionBoardID])");
            devWithConnCommand.AppendLine(
                "INNER JOIN [OptionBoardVariations] ON [OptionBoards].[OptionBoardGroupID] = [OptionBoardVariations].[OptionBoardGroupID])");
            devWithConnCommand.AppendLine(
                "INNER JOIN [Connections] ON [OptionBoards].[ConnectionID] = [Connections].[ConnectionID])");
            devWithConnCommand.AppendLine(
                "INNER JOIN [Names] ON [Connections].[NameID] = [Names].[NameID])");
            devWithConnCommand.AppendLine(
                "INNER JOIN [DeviceFirmwareGroups] ON [Devices].[VariationGroupID] = [DeviceFirmwareGroups].[VariationGroupID])");
            devWithConnCommand.AppendLine(
                "INNER JOIN [DeviceFirmwares] ON [DeviceFirmwareGroups].[VariationID] = [DeviceFirmwares].[VariationID])");
            devWithConnCommand.AppendLine(
                "INNER JOIN [DeviceCommsName] ON [DeviceModels].[DeviceModelID] = [DeviceCommsName].[DeviceModelID])");
            devWithConnCommand.AppendLine(
                "INNER JOIN [DeviceConfigString] ON [DeviceModels].[DeviceModelID] = [DeviceConfigString].[DeviceModelID]");
            devWithConnCommand.AppendLine(
                "WHERE ( ([DeviceFamily].[DeviceTypeID] = @DeviceTypeID) AND");
            // LIKE matches the value exactly when it holds no wildcard characters, so a plain
            // comms name behaves like an equality test here.
            devWithConnCommand.AppendLine(
                " ([DeviceCommsName].[DeviceCommsName] LIKE @DeviceCommsName) AND");
            devWithConnCommand.AppendLine(
                " ([FunctionGroups].[DeviceMode] = [OptionBoards].[OptionBoardMode]) AND");
            devWithConnCommand.AppendLine(
                " ([Connections].[CodeID] = @ConnectionCode) AND");
            devWithConnCommand.AppendLine(
                " ([FunctionGroups].[DeviceMode] = @DeviceMode) AND");
            devWithConnCommand.AppendLine(
                " ([DeviceConfigString].[DeviceGroupID] = [Devices].[DeviceGroupID]) AND");
            devWithConnCommand.AppendLine(
                " ([DeviceConfigString].[OptionBoardID] = [Devices].[OptionBoardID]) AND");
            devWithConnCommand.AppendLine(
                " ([DeviceConfigString].[VariationGroupID] = [Devices].[VariationGroupID]) AND");
            devWithConnCommand.AppendLine(
                " ([DeviceCommsName].[OptionBoardID] = [Devices].[OptionBoardID]) AND");
            devWithConnCommand.AppendLine(
                " ([DeviceCommsName].[ZoneID] = [DeviceGroups].[ZoneID]) AND");
            devWithConnCommand.AppendLine(
                " ([DeviceFirmwares].[FirmwareNumber] <= @DevFirmware) AND");
            devWithConnCommand.AppendLine(
                " ([OptionBoardVariations].[FirmwareNumber] <= @OptBoardFirmware) )");
            devWithConnCommand.AppendLine(
              "ORDER BY [DeviceFirmwares].[FirmwareNumber] DESC, [DeviceFirmwares].[CASENumber] DESC, [DeviceFirmwares].[CASEVersion] DESC,");
            devWithConnCommand.AppendLine(
                " [OptionBoardVariations].[FirmwareNumber] DESC, [DeviceModels].[TypeOption] ASC");
            DbParameter[] devWithConnParms;

            // Array order follows the placeholders: type, comms name, connection code, mode,
            // device firmware, board firmware.
            devWithConnParms = new[]
                 {
                    this.CreateParameter("@DeviceTypeID", devType),
                    this.CreateParameter("@DeviceCommsName", moveModel),
                    this.CreateParameter("@ConnectionCode", connCodeId),
                    this.CreateParameter("@DeviceMode", devMode),
                    this.CreateParameter("@DevFirmware", fw),
                    this.CreateParameter("@OptBoardFirmware", optionBoardFw)
                };
            return this.ExecuteQuery(this.conn, devWithConnCommand.ToString(),
                            devWithConnParms);
        }

        /// <summary>
        /// Applies the same selection and firmware rules as the eleven-argument
        /// GetDeviceWithConnection, but the model is fixed by DeviceModelID. Family, voltage, motor
        /// and specifications are therefore not needed. caseNumber 0 again switches on the
        /// firmware-number bound, and DISTINCT drops repeated rows.
        /// </summary>
        public DbDataReader GetDeviceWithConnectionById(
    long firmwareNumber,
    long caseNumber,
    long caseVersion,
    long devType,
    long devId,
   long connCodeId,
   long devMode,
   long optionBoardFw)
        {
            if (this.conn == null)
            {
                throw new System.InvalidOperationException(
                    "Connection member 'conn' cannot be null");
            }

            // The four fixed parameters go first, in the order their conditions appear, ahead of
            // the optional @DevFirmware.
            List<DbParameter> parameterList = new List<DbParameter>();
            parameterList.Add(this.CreateParameter("@DeviceTypeID", devType));
            parameterList.Add(this.CreateParameter("@DeviceModelID", devId));
            parameterList
                    .Add(this.CreateParameter("@ConnectionCode", connCodeId));
            parameterList.Add(this.CreateParameter("@DeviceMode", devMode));
            StringBuilder devWithConnCommand = new StringBuilder();
            devWithConnCommand.AppendLine(
                "SELECT DISTINCT [DeviceFamily].[DeviceTypeID], [DeviceModels].*, [DeviceGroups].*, [DeviceFirmwareGroups].[VariationGroupID], [DeviceFirmwares].[FirmwareNumber] AS [DevFirmware], [DeviceFirmwares].[CASENumber],");
            devWithConnCommand.AppendLine(
                "[DeviceFirmwares].[CASEVersion], [DeviceFirmwares].[IsStandard], [OptionBoards].[OptionBoardID], [OptionBoards].[OptionBoardMode], [OptionBoards].[OptionBoardName], [OptionBoardVariations].[FirmwareNumber] AS [OptBoardFirmware],");
            devWithConnCommand.AppendLine(
                "[OptionBoards].[OptionBoardGroupID], [DeviceConfigString].[ConfigString] AS [DeviceConfigString], [Connections].*,[Names].*, [DeviceDisplay].[DisplayName], [DeviceDisplay].[DisplayType], [FunctionGroups].*");
            devWithConnCommand.AppendLine(
                "FROM (((((((((((([DeviceFamily]");
            devWithConnCommand.AppendLine(
                "INNER JOIN [DeviceModels] ON [DeviceFamily].[FamilyCode] = [DeviceModels].[FamilyCode])");
            devWithConnCommand.AppendLine(
                "INNER JOIN [DeviceModelName] ON [DeviceModels].[DeviceModelID] = [DeviceModelName].[DeviceModelID])");
            devWithConnCommand.AppendLine(
                "INNER JOIN [DeviceGroups] ON [DeviceModelName].[DeviceGroupID] = [DeviceGroups].[DeviceGroupID])");
            devWithConnCommand.AppendLine(
                "INNER JOIN [DeviceDisplay] ON [DeviceGroups].[DeviceDisplayID] = [DeviceDisplay].[DeviceDisplayID])");
            devWithConnCommand.AppendLine(
                "INNER JOIN [Devices] ON [DeviceGroups].[DeviceGroupID] = [Devices].[DeviceGroupID])");
            devWithConnCommand.AppendLine(
                "INNER JOIN [FunctionGroups] ON [Devices].[FuncGroupID] = [FunctionGroups].[FuncGroupID])");
            devWithConnCommand.AppendLine(
                "INNER JOIN [OptionBoards] ON [Devices].[OptionBoardID] = [OptionBoards].[OptionBoardID])");
            devWithConnCommand.AppendLine(
                "INNER JOIN [OptionBoardVariations] ON [OptionBoards].[OptionBoardGroupID] = [OptionBoardVariations].[OptionBoardGroupID])");
            devWithConnCommand.AppendLine(
                "INNER JOIN [Connections] ON [OptionBoards].[ConnectionID] = [Connections].[ConnectionID])");
            devWithConnCommand.AppendLine(
                "INNER JOIN [Names] ON [Connections].[NameID] = [Names].[NameID])");
            devWithConnCommand.AppendLine(
                "INNER JOIN [DeviceFirmwareGroups] ON [Devices].[VariationGroupID] = [DeviceFirmwareGroups].[VariationGroupID])");
            devWithConnCommand.AppendLine(
                "INNER JOIN [DeviceFirmwares] ON [DeviceFirmwareGroups].[VariationID] = [DeviceFirmwares].[VariationID])");
            devWithConnCommand.AppendLine(
                "INNER JOIN [DeviceConfigString] ON [DeviceModels].[DeviceModelID] = [DeviceConfigString].[DeviceModelID]");
            devWithConnCommand.AppendLine(
                "WHERE ( ([DeviceFamily].[DeviceTypeID] = @DeviceTypeID) AND");
            devWithConnCommand.AppendLine(
                " ([DeviceModels].[DeviceModelID] = @DeviceModelID) AND");
            devWithConnCommand.AppendLine(
                " ([FunctionGroups].[DeviceMode] = [OptionBoards].[OptionBoardMode]) AND");
            devWithConnCommand.AppendLine(
                " ([Connections].[CodeID] = @ConnectionCode) AND");
            devWithConnCommand.AppendLine(
                " ([FunctionGroups].[DeviceMode] = @DeviceMode) AND");
            devWithConnCommand.AppendLine(
                " ([DeviceConfigString].[DeviceGroupID] = [Devices].[DeviceGroupID]) AND");
            devWithConnCommand.AppendLine(
                " ([DeviceConfigString].[OptionBoardID] = [Devices].[OptionBoardID]) AND");
            devWithConnCommand.AppendLine(
                " ([DeviceConfigString].[VariationGroupID] = [Devices].[VariationGroupID]) AND");
            // Example: caseNumber 0 with firmwareNumber 50 bounds firmware at 50; any other
            // caseNumber leaves firmwareNumber unused. A value outside Int32 makes Convert.ToInt32
            // throw.
            if (System.Convert.ToInt32(caseNumber) == 0)
            {
                devWithConnCommand.AppendLine(
                " ([DeviceFirmwares].[FirmwareNumber] <= @DevFirmware) AND");
                parameterList
                            .Add(this.CreateParameter("@DevFirmware",
                            firmwareNumber));
            }
            parameterList
                        .Add(this.CreateParameter("@CASENumber", caseNumber));
            parameterList
                        .Add(this.CreateParameter("@CASEVersion", caseVersion));
            parameterList
                        .Add(this.
                        CreateParameter("@OptBoardFirmware", optionBoardFw));
            devWithConnCommand.AppendLine(
                " ([DeviceFirmwares].[CASENumber] <= @CASENumber) AND");
            devWithConnCommand.AppendLine(
                " ([DeviceFirmwares].[CASEVersion] <= @CASEVersion) AND");
            devWithConnCommand.AppendLine(
                " ([OptionBoardVariations].[FirmwareNumber] <= @OptBoardFirmware) )");
            devWithConnCommand.AppendLine(
              "ORDER BY [DeviceFirmwares].[FirmwareNumber] DESC, [DeviceFirmwares].[CASENumber] DESC, [DeviceFirmwares].[CASEVersion] DESC,");
            devWithConnCommand.AppendLine(
                "[OptionBoardVariations].[FirmwareNumber] DESC, [DeviceModels].[TypeOption] ASC");
            return this.ExecuteQuery(this.conn, devWithConnCommand.ToString(),
                    parameterList.ToArray());
        }

        /// <summary>
        /// Finds devices by type, family, voltage, motor, CASE bounds and option board without
        /// requiring a connection code, though connectionCode can still narrow the result by
        /// Connections.Code. The optional strings behave differently: an empty connectionCode or
        /// specs drops that filter, while an empty opboardname means the option board must have no
        /// name. The option-board firmware bound applies in every case.
        /// </summary>
        public DbDataReader GetDeviceWithoutConnection(
            long caseNumber,
            long caseVersion,
            long deviceTypeID,
            string seriesName,
            string voltage,
            long motor,
            string opboardname,
            long opboardFW,
            string connectionCode,
            string specs)
        {
            if (this.conn == null)
            {
                throw new System.InvalidOperationException(
                    "Connection member 'conn' cannot be null");
            }

            // The six parameters that are always present go in first, in the order of their
            // conditions.
            List<DbParameter> parameterList = new List<DbParameter>();
            parameterList
                .Add(this.CreateParameter("@DeviceTypeID", deviceTypeID));
            parameterList
                .Add(this.CreateParameter("@FamilyCode", seriesName));
            parameterList.Add(this.CreateParameter("@Voltage", voltage));
            parameterList.Add(this.CreateParameter("@MotorCapacity", motor));
            parameterList.Add(this.CreateParameter("@CASENumber", caseNumber));
            parameterList.Add(this.CreateParameter("@CASEVersion", caseVersion));
            StringBuilder devWithoutConnCommand = new StringBuilder();
            devWithoutConnCommand.AppendLine(
                "SELECT DISTINCT [DeviceFamily].[DeviceTypeID], [DeviceModels].*, [DeviceGroups].*, [DeviceFirmwareGroups].[VariationGroupID], [DeviceFirmwares].[FirmwareNumber] AS [DevFirmware], [DeviceFirmwares].[CASENumber],");
            devWithoutConnCommand.AppendLine(
                "[DeviceFirmwares].[CASEVersion], [DeviceFirmwares].[IsStandard], [OptionBoards].[OptionBoardID], [OptionBoards].[OptionBoardMode], [OptionBoards].[OptionBoardName], [OptionBoardVariations].[FirmwareNumber] AS [OptBoardFirmware],");
            devWithoutConnCommand.AppendLine(
                "[OptionBoards].[OptionBoardGroupID], [OptionBoards].[ConnectionID], [DeviceConfigString].[ConfigString] AS [DeviceConfigString], [FunctionGroups].*, [DeviceDisplay].*");
            devWithoutConnCommand.AppendLine(
                "FROM ((((((((((([DeviceFamily]");
            devWithoutConnCommand.AppendLine(
                "INNER JOIN [DeviceModels] ON [DeviceFamily].[FamilyCode] = [DeviceModels].[FamilyCode])");
            devWithoutConnCommand.AppendLine(
                "INNER JOIN [DeviceModelName] ON [DeviceModels].[DeviceModelID] = [DeviceModelName].[DeviceModelID])");
            devWithoutConnCommand.AppendLine(
                "INNER JOIN [DeviceGroups] ON [DeviceModelName].[DeviceGroupID] = [DeviceGroups].[DeviceGroupID])");
            devWithoutConnCommand.AppendLine(
                "INNER JOIN [DeviceDisplay] ON [DeviceDisplay].[DeviceDisplayID] = [DeviceGroups].[DeviceDisplayID])");
            devWithoutConnCommand.AppendLine(
                "INNER JOIN [Devices] ON [DeviceGroups].[DeviceGroupID] = [Devices].[DeviceGroupID])");
            devWithoutConnCommand.AppendLine(
                "INNER JOIN [FunctionGroups] ON [Devices].[FuncGroupID] = [FunctionGroups].[FuncGroupID])");
            devWithoutConnCommand.AppendLine(
                "INNER JOIN [OptionBoards] ON [OptionBoards].[OptionBoardID] = [Devices].[OptionBoardID])");
            devWithoutConnCommand.AppendLine(
                "INNER JOIN [OptionBoardVariations] ON [OptionBoardVariations].[OptionBoardGroupID] = [OptionBoards].[OptionBoardGroupID])");
            devWithoutConnCommand.AppendLine(
                "INNER JOIN [DeviceFirmwareGroups] ON [Devices].[VariationGroupID] = [DeviceFirmwareGroups].[VariationGroupID])");
            devWithoutConnCommand.AppendLine(
                "INNER JOIN [DeviceFirmwares] ON [DeviceFirmwareGroups].[VariationID] = [DeviceFirmwares].[VariationID])");
            devWithoutConnCommand.AppendLine(
                "INNER JOIN [DeviceConfigString] ON [DeviceModels].[DeviceModelID] = [DeviceConfigString].[DeviceModelID])");
            // This is the one join that closes no parenthesis, so it has to stay last in the
            // chain; here that is Connections rather than DeviceConfigString.
            devWithoutConnCommand.AppendLine(
                "INNER JOIN [Connections] ON [OptionBoards].[ConnectionID] = [Connections].[ConnectionID]");
            devWithoutConnCommand.AppendLine(
                "WHERE ( ([DeviceFamily].[DeviceTypeID] = @DeviceTypeID) AND");
            devWithoutConnCommand.AppendLine(
               " ([DeviceFamily].[FamilyCode] = @FamilyCode) AND");
            devWithoutConnCommand.AppendLine(
               " ([FunctionGroups].[DeviceMode] = [OptionBoards].[OptionBoardMode]) AND");
            devWithoutConnCommand.AppendLine(
                " ([DeviceModels].[Voltage] = @Voltage) AND");
            devWithoutConnCommand.AppendLine(
               " ([DeviceModels].[MotorCapacity] = @MotorCapacity) AND");
            devWithoutConnCommand.AppendLine(
               " ([DeviceFirmwares].[CASENumber] <= @CASENumber) AND");
            devWithoutConnCommand.AppendLine(
               " ([DeviceFirmwares].[CASEVersion] <= @CASEVersion) AND");
            // An empty connectionCode leaves every connection of the matching devices in the
            // result.
            if (!string.IsNullOrEmpty(connectionCode))
            {
                devWithoutConnCommand.AppendLine(
                " ([Connections].[Code] = @Code) AND");
                parameterList.Add(this.CreateParameter("@Code", connectionCode));
            }
            if (!string.IsNullOrEmpty(specs))
            {
                devWithoutConnCommand.AppendLine(
                " ([DeviceModels].[Specifications] = @Specs) AND");
                parameterList.Add(this.CreateParameter("@Specs", specs));
            }
            // Example: opboardname "" adds OptionBoardName IS NULL and binds nothing, while
            // opboardname "X" adds an equality and binds @OptionBoardName.
            if (string.IsNullOrEmpty(opboardname))
            {
                devWithoutConnCommand.AppendLine(" ([OptionBoards].[OptionBoardName] IS NULL) AND");
            }
            else
            {
                devWithoutConnCommand.AppendLine(
                " ([OptionBoards].[OptionBoardName] = @OptionBoardName) AND");
                parameterList
                    .Add(this.CreateParameter("@OptionBoardName", opboardname));
            }
            devWithoutConnCommand.AppendLine(
               " ([OptionBoardVariations].[FirmwareNumber] <= @OptBoardFw) AND");
            devWithoutConnCommand.AppendLine(
               " ([DeviceConfigString].[DeviceGroupID] = [Devices].[DeviceGroupID]) AND");
            devWithoutConnCommand.AppendLine(
               " ([DeviceConfigString].[OptionBoardID] = [Devices].[OptionBoardID]) AND");
            devWithoutConnCommand.AppendLine(
               " ([DeviceConfigString].[VariationGroupID] = [Devices].[VariationGroupID]) )");
            devWithoutConnCommand.AppendLine(
              "ORDER BY [DeviceFirmwares].[FirmwareNumber] DESC, [OptionBoardVariations].[FirmwareNumber] DESC, [TypeOption] ASC");
            // Bound last because @OptBoardFw is the last placeholder in the text, after every
            // optional one; moving it up would break the placeholder order kept everywhere else.
            parameterList.Add(this.CreateParameter("@OptBoardFw", opboardFW));
            return this.ExecuteQuery(this.conn, devWithoutConnCommand.ToString(),
                parameterList.ToArray());
        }

        /// <summary>
        /// Lists the distinct display rows of a device type that have at least one device whose
        /// option board runs in the given mode, sorted by display name.
        /// </summary>
        public DbDataReader GetDevTypeSerOptBoards(int deviceType, int mode)
        {
            if (this.conn == null)
            {
                throw new System.InvalidOperationException(
                    "Connection member 'conn' cannot be null");
            }
            StringBuilder command = new StringBuilder();
            command.AppendLine(
                "SELECT DISTINCT [DeviceDisplay].*");
            command.AppendLine(
                "FROM (((((([DeviceFamily]");
            command.AppendLine(
               "INNER JOIN [DeviceModels] ON [DeviceFamily].[FamilyCode] = [DeviceModels].[FamilyCode])");
            command.AppendLine(
               "INNER JOIN [DeviceModelName] ON [DeviceModels].[DeviceModelID] = [DeviceModelName].[DeviceModelID])");
            command.AppendLine(
               "INNER JOIN [DeviceGroups] ON [DeviceModelName].[DeviceGroupID] = [DeviceGroups].[DeviceGroupID])");
            command.AppendLine(
                "INNER JOIN [DeviceDisplay] ON [DeviceDisplay].[DeviceDisplayID] = [DeviceGroups].[DeviceDisplayID])");
            command.AppendLine(
               "INNER JOIN [Devices] ON [DeviceGroups].[DeviceGroupID] = [Devices].[DeviceGroupID])");
            command.AppendLine(
               "INNER JOIN [OptionBoards] ON [OptionBoards].[OptionBoardID] = [Devices].[OptionBoardID])");
            command.AppendLine(
               "WHERE ( ([DeviceFamily].[DeviceTypeID] = @DeviceTypeID) AND");
            command.AppendLine(
               " ([OptionBoards].[OptionBoardMode] = @OptBoardMode) )");
            command.AppendLine(
               "ORDER BY [DeviceDisplay].[DisplayName]");

            return this.ExecuteQuery(this.conn, command.ToString(),
                            new DbParameter[] {
                                this.CreateParameter(
            "@DeviceTypeID", deviceType),
                                this.CreateParameter("@OptBoardMode", mode)
                            });
        }

        /// <summary>
        /// Returns the distinct display names and types for one family whose function groups use
        /// the given device mode.
        /// </summary>
        public DbDataReader GetDisplayName(
            string series,
            long mode)
        {
            if (this.conn == null)
            {
                throw new System.InvalidOperationException(
                    "Connection member 'conn' cannot be null");
            }
            StringBuilder namesCommand = new StringBuilder();
            namesCommand.AppendLine(
                "SELECT DISTINCT [DeviceModels].[FamilyCode], [DeviceDisplay].[DisplayName], [DeviceDisplay].[DisplayType] ");
            namesCommand.AppendLine(
                "FROM (((( [DeviceModels] INNER JOIN [DeviceModelName] ON [DeviceModels].[DeviceModelID] = [DeviceModelName].[DeviceModelID] ) ");
            namesCommand.AppendLine(
                "INNER JOIN [DeviceGroups] ON [DeviceGroups].[DeviceGroupID] = [DeviceModelName].[DeviceGroupID] ) ");
            namesCommand.AppendLine(
                "INNER JOIN [DeviceDisplay] ON [DeviceGroups].[DeviceDisplayID] = [DeviceDisplay].[DeviceDisplayID] ) ");
            namesCommand.AppendLine(
                "INNER JOIN [Devices] ON [Devices].[DeviceGroupID] = [DeviceGroups].[DeviceGroupID] ) ");
            namesCommand.AppendLine(
                "INNER JOIN [FunctionGroups] ON [FunctionGroups].[FuncGroupID] = [Devices].[FuncGroupID] ");
            namesCommand.AppendLine(
                "WHERE ( [DeviceModels].[FamilyCode] = @FamilyCode ) AND ");
            namesCommand.AppendLine(
                "( [FunctionGroups].[DeviceMode] = @DeviceMode )");
            DbParameter[] namesCommandPars;

            namesCommandPars = new[]
                {
                    this.CreateParameter("@FamilyCode", series),
                    this.CreateParameter("@DeviceMode", mode)
                };
            return this.ExecuteQuery(this.conn, namesCommand.ToString(),
                namesCommandPars);
        }

        /// <summary>
        /// Returns the DeviceVoltages rows of a family and display type that have one Voltage
        /// value.
        /// </summary>
        public DbDataReader GetDisplayVoltage(
            string seriesname,
            long displayType,
            string voltage)
        {
            if (this.conn == null)
            {
                throw new System.InvalidOperationException(
                    "Connection member 'conn' cannot be null");
            }
            DbParameter[] voltCommndPars;
            StringBuilder voltageCommnad = new StringBuilder();
            voltageCommnad.AppendLine(
                "SELECT * FROM [DeviceVoltages] ");
            voltageCommnad.AppendLine(
                "WHERE (([DeviceVoltages].[FamilyCode] = @FamilyCode) AND ");
            voltageCommnad.AppendLine(
                "([DeviceVoltages].[DisplayType] = @DisplayType) AND ");
            voltageCommnad.AppendLine(
                "([DeviceVoltages].[Voltage] = @Voltage) )");
            voltCommndPars = new[]
                {
                    this.CreateParameter("@FamilyCode", seriesname),
                    this.CreateParameter("@DisplayType", displayType),
                    this.CreateParameter("@Voltage", voltage),
                };
            return this.ExecuteQuery(this.conn, voltageCommnad.ToString(),
                    voltCommndPars);
        }

        /// <summary>
        /// The same lookup as GetDisplayVoltage, keyed on Code instead of Voltage.
        /// </summary>
        public DbDataReader GetDisplayVoltageCode(
    string seriesname,
    long displayType,
   string code)
        {
            if (this.conn == null)
            {
                throw new System.InvalidOperationException(
                    "Connection member 'conn' cannot be null");
            }
            DbParameter[] voltCommndPars;
            StringBuilder voltageCommnad = new StringBuilder();
            voltageCommnad.AppendLine(
                "SELECT * FROM [DeviceVoltages] ");
            voltageCommnad.AppendLine(
               "WHERE (([DeviceVoltages].[FamilyCode] = @FamilyCode) AND ");
            voltageCommnad.AppendLine(
               "([DeviceVoltages].[DisplayType] = @DisplayType) AND ");
            voltageCommnad.AppendLine(
               "([DeviceVoltages].[Code] = @Code) )");
            voltCommndPars = new[]
                {
                    this.CreateParameter("@FamilyCode", seriesname),
                    this.CreateParameter("@DisplayType", displayType),
                    this.CreateParameter("@Code", code),
                };
            return this.ExecuteQuery(this.conn, voltageCommnad.ToString(),
                    voltCommndPars);
        }

        /// <summary>
        /// Lists the displays and families of one device type with their config names, masks,
        /// display type and connection code. The GROUP BY names every selected column, so each
        /// combination appears once, sorted by display name. A family offered with several
        /// connection codes yields one row per code.
        /// </summary>
        public DbDataReader GetFamilies(int typeId)
        {
            if (this.conn == null)
            {
                throw new System.InvalidOperationException(
                    "Connection member 'conn' cannot be null");
            }
            StringBuilder command = new StringBuilder();
            command.AppendLine(
                "SELECT DISTINCT [DeviceDisplay].[DisplayName] , [DeviceFamily].[FamilyCode], [DeviceFamily].[FamilySeries], [DeviceDisplay].[ConfigName], [DeviceGroups].[ZoneMask], [DeviceGroups].[ApplicationMask], [DeviceDisplay].[DisplayType], [Connections].[CodeID]");
            command.AppendLine(
                "FROM (((((([DeviceFamily]");
            command.AppendLine(
                "INNER JOIN [DeviceModels] ON [DeviceFamily].[FamilyCode] = [DeviceModels].[FamilyCode])");
            command.AppendLine(
                "INNER JOIN [DeviceModelName] ON [DeviceModels].[DeviceModelID] = [DeviceModelName].[DeviceModelID])");
            command.AppendLine(
                "INNER JOIN [DeviceGroups] ON [DeviceModelName].[DeviceGroupID] = [DeviceGroups].[DeviceGroupID])");
            command.AppendLine(
                "INNER JOIN [DeviceDisplay] ON [DeviceDisplay].[DeviceDisplayID] = [DeviceGroups].[DeviceDisplayID])");
            command.AppendLine(
                "INNER JOIN [Devices] ON [DeviceGroups].[DeviceGroupID] = [Devices].[DeviceGroupID])");
            command.AppendLine(
                "INNER JOIN [OptionBoards] ON [Devices].[OptionBoardID] = [OptionBoards].[OptionBoardID])");
            command.AppendLine(
                "INNER JOIN [Connections] ON [OptionBoards].[ConnectionID] = [Connections].[ConnectionID]");
            command.AppendLine(
                "WHERE [DeviceFamily].[DeviceTypeID] = @DeviceTypeID");
            command.AppendLine(
                "GROUP BY [DeviceDisplay].[DisplayName] , [DeviceFamily].[FamilyCode], [DeviceFamily].[FamilySeries], [DeviceDisplay].[ConfigName], [DeviceGroups].[ZoneMask], [DeviceGroups].[ApplicationMask], [DeviceDisplay].[DisplayType], [Connections].[CodeID]");
            command.AppendLine("ORDER BY [DeviceDisplay].[DisplayName]");
            return this.ExecuteQuery(this.conn, command.ToString(),
                            new DbParameter[] {
                                this.CreateParameter("@DeviceTypeID", typeId)
                            });
        }

        /// <summary>
        /// Lists all firmware variations in one variation group. The highest firmware number comes
        /// first, and within one firmware number the highest CASE number and version come first.
        /// </summary>
        public DbDataReader GetFirmwareNumber(
            long varGroup)
        {
            if (this.conn == null)
            {
                throw new System.InvalidOperationException(
                    "Connection member 'conn' cannot be null");
            }
            StringBuilder getFWCommand = new StringBuilder();
            getFWCommand.AppendLine(
                "SELECT [DeviceFirmwares].*");
            getFWCommand.AppendLine(
                "FROM [DeviceFirmwareGroups] INNER JOIN [DeviceFirmwares]");
            getFWCommand.AppendLine(
                "ON [DeviceFirmwareGroups].[VariationID] = [DeviceFirmwares].[VariationID]");
            getFWCommand.AppendLine(
                "WHERE [DeviceFirmwareGroups].[VariationGroupID] = @VariationGroupID");
            getFWCommand.AppendLine(
                "ORDER BY [FirmwareNumber] DESC, [CASENumber] DESC, [CASEVersion] DESC");
            return this.ExecuteQuery(this.conn, getFWCommand.ToString(),
                                new DbParameter[] {
                                    this.CreateParameter("VariationGroupID",
                                    varGroup)
                                });
        }

        /// <summary>
        /// Collects the distinct firmware variations reachable from the models of one family,
        /// voltage and motor capacity, newest firmware number first.
        /// </summary>
        public DbDataReader GetFirmwareNumber(
            string seriesName,
            string voltage,
            long motor)
        {
            if (this.conn == null)
            {
                throw new System.InvalidOperationException(
                    "Connection member 'conn' cannot be null");
            }
            StringBuilder getFWCommand = new StringBuilder();
            getFWCommand.AppendLine(
                "SELECT DISTINCT [DeviceFirmwares].* ");
            getFWCommand.AppendLine(
                "FROM ((([DeviceModels] ");
            getFWCommand.AppendLine(
                "INNER JOIN [DeviceModelName] ON [DeviceModels].[DeviceModelID] = [DeviceModelName].[DeviceModelID] ) ");
            getFWCommand.AppendLine(
                "INNER JOIN [Devices] ON [DeviceModelName].[DeviceGroupID] = [Devices].[DeviceGroupID] ) ");
            getFWCommand.AppendLine(
                "INNER JOIN [DeviceFirmwareGroups] ON [Devices].[VariationGroupID] = [DeviceFirmwareGroups].[VariationGroupID] ) ");
            getFWCommand.AppendLine(
                "INNER JOIN [DeviceFirmwares] ON [DeviceFirmwareGroups].[VariationID] = [DeviceFirmwares].[VariationID] ");
            getFWCommand.AppendLine(
                "WHERE (([DeviceModels].[FamilyCode] = @FamilyCode) AND ");
            getFWCommand.AppendLine(
                " ([DeviceModels].[Voltage] = @Voltage) AND ");
            getFWCommand.AppendLine(
                " ([DeviceModels].[MotorCapacity] = @MotorCapacity)) ");
            getFWCommand.AppendLine(
                "ORDER BY [DeviceFirmwares].[FirmwareNumber] DESC");
            return this.ExecuteQuery(this.conn, getFWCommand.ToString(),
                            new DbParameter[] {
                                this.CreateParameter("@FamilyCode", seriesName),
                                this.CreateParameter("@Voltage", voltage),
                                this.CreateParameter("@MotorCapacity", motor)
                            });
        }

        /// <summary>
        /// Lists the distinct firmware variations for a model name under a device type and config
        /// name, along with the group masks. Firmware numbers sort ascending, while CASE number and
        /// version sort descending within each firmware number. famCode is compared with
        /// DeviceDisplay.ConfigName.
        /// </summary>
        public DbDataReader GetFirmwares(
    int devType,
    string modelCode,
    string famCode)
        {
            if (this.conn == null)
            {
                throw new System.InvalidOperationException(
                    "Connection member 'conn' cannot be null");
            }
            StringBuilder firmCommand = new StringBuilder();
            firmCommand.AppendLine(
                "SELECT DISTINCT [Devices].[VariationGroupID], [DeviceFirmwares].[FirmwareNumber], [DeviceFirmwares].[CASENumber],");
            firmCommand.AppendLine(
                "[DeviceFirmwares].[CASEVersion], [DeviceFirmwares].[IsStandard], [DeviceGroups].[ZoneMask], [DeviceGroups].[ApplicationMask]");
            firmCommand.AppendLine(
                "FROM (((((( [DeviceFamily] INNER JOIN [DeviceModels] ON [DeviceFamily].[FamilyCode] = [DeviceModels].[FamilyCode])");
            firmCommand.AppendLine(
                "INNER JOIN [DeviceModelName] ON [DeviceModels].[DeviceModelID] = [DeviceModelName].[DeviceModelID])");
            firmCommand.AppendLine(
                "INNER JOIN [DeviceGroups] ON [DeviceModelName].[DeviceGroupID] = [DeviceGroups].[DeviceGroupID])");
            firmCommand.AppendLine(
                "INNER JOIN [DeviceDisplay] ON [DeviceGroups].[DeviceDisplayID] = [DeviceDisplay].[DeviceDisplayID])");
            firmCommand.AppendLine(
                "INNER JOIN [Devices] ON [DeviceGroups].[DeviceGroupID] = [Devices].[DeviceGroupID])");
            firmCommand.AppendLine(
                "INNER JOIN [DeviceFirmwareGroups] ON [Devices].[VariationGroupID] = [DeviceFirmwareGroups].[VariationGroupID])");
            firmCommand.AppendLine(
                "INNER JOIN [DeviceFirmwares] ON [DeviceFirmwareGroups].[VariationID] = [DeviceFirmwares].[VariationID]");
            firmCommand.AppendLine(
                "WHERE (([DeviceFamily].[DeviceTypeID] = @DeviceTypeID) AND");
            firmCommand.AppendLine(
                " ([DeviceModelName].[ModelName]=@ModelName) AND");
            firmCommand.AppendLine(
                " ([DeviceDisplay].[ConfigName] = @ConfigName))");
            firmCommand.AppendLine(
                "ORDER BY [DeviceFirmwares].[FirmwareNumber], [DeviceFirmwares].[CASENumber] DESC , [DeviceFirmwares].[CASEVersion] DESC");
            return this.ExecuteQuery(this.conn, firmCommand.ToString(),
                            new DbParameter[] {
                                this.CreateParameter(
                "@DeviceTypeID",
                devType),
                                this.CreateParameter("@ModelName", modelCode),
                                        this.CreateParameter("@ConfigName", famCode)
                            });
        }

        /// <summary>
        /// Finds the firmware variations of devices matching a display name, voltage and motor
        /// capacity, plus an exact option board, specifications, special specifications and type
        /// option. For those four strings an empty value requires the column to be NULL; it never
        /// means any value. standardOnly true keeps only IsStandard rows, while false keeps both
        /// kinds. Results come newest firmware, CASE number and version first.
        /// </summary>
        public DbDataReader GetFirmwareVariations(
            string optboard,
            string spec,
            string specialSpec,
            string typeOption,
            bool standardOnly,
            string displayName,
            string voltage,
            string dbmaxmotor)
        {
            if (this.conn == null)
            {
                throw new System.InvalidOperationException(
                    "Connection member 'conn' cannot be null");
            }

            List<DbParameter> parameterList = new List<DbParameter>();
            parameterList.Add(this.CreateParameter("@DisplayName", displayName));
            parameterList.Add(this.CreateParameter("@Voltage", voltage));
            // dbmaxmotor arrives as text and is converted here. Convert.ToInt32 turns null into 0
            // and throws FormatException for non-numeric text or OverflowException outside the
            // Int32 range. Example: "15" binds 15.
            parameterList
                    .Add(this.CreateParameter("@MotorCapacity",
                    System.Convert.ToInt32(dbmaxmotor)));
            StringBuilder command = new StringBuilder();
            command.AppendLine(
                "SELECT [DeviceGroups].*, [FunctionGroups].*, [DeviceFirmwareGroups].[VariationGroupID], [DeviceFirmwares].*");
            command.AppendLine(
                "FROM ((((((([DeviceModels] ");
            command.AppendLine(
                "INNER JOIN [DeviceModelName] ON [DeviceModels].[DeviceModelID] = [DeviceModelName].[DeviceModelID])");
            command.AppendLine(
                "INNER JOIN [DeviceGroups] ON [DeviceModelName].[DeviceGroupID] = [DeviceGroups].[DeviceGroupID])");
            command.AppendLine(
                "INNER JOIN [DeviceDisplay] ON [DeviceDisplay].[DeviceDisplayID] = [DeviceGroups].[DeviceDisplayID])");
            command.AppendLine(
                "INNER JOIN [Devices] ON [Devices].[DeviceGroupID] = [DeviceGroups].[DeviceGroupID])");
            command.AppendLine(
                "INNER JOIN [OptionBoards] ON [OptionBoards].[OptionBoardID] = [Devices].[OptionBoardID])");
            command.AppendLine(
                "INNER JOIN [DeviceFirmwareGroups] ON [DeviceFirmwareGroups].[VariationGroupID] = [Devices].[VariationGroupID])");
            command.AppendLine(
                "INNER JOIN [DeviceFirmwares] ON [DeviceFirmwareGroups].[VariationID] = [DeviceFirmwares].[VariationID])");
            command.AppendLine(
                "INNER JOIN [FunctionGroups] ON [FunctionGroups].[FuncGroupID] = [Devices].[FuncGroupID]");
            command.AppendLine(
                "WHERE (( [DeviceDisplay].[DisplayName] = @DisplayName ) AND");
            command.AppendLine(
                " ([FunctionGroups].[DeviceMode] = [OptionBoards].[OptionBoardMode]) AND");
            command.AppendLine(
                " ([DeviceModels].[Voltage] = @Voltage ) AND");
            command.AppendLine(
                " ([DeviceModels].[MotorCapacity] = @MotorCapacity ) AND");
            // Uses Append, not AppendLine, so the IS NULL or the equality appended next completes
            // this condition on the same line; the same pattern repeats for the next three
            // columns.
            command.Append(
                " ([OptionBoards].[OptionBoardName] ");
            if (string.IsNullOrEmpty(optboard))
            {
                command.AppendLine("IS NULL ) AND");
            }
            else
            {
                command.AppendLine(
                "= @OptionBoardName ) AND");
                parameterList
                        .Add(this.CreateParameter("@OptionBoardName", optboard));
            }
            command.Append(
              " ([DeviceModels].[Specifications] ");
            if (string.IsNullOrEmpty(spec))
            {
                command.AppendLine("IS NULL ) AND");
            }
            else
            {
                command.AppendLine(
                " = @Specifications ) AND");
                parameterList.Add(this.CreateParameter("@Specifications", spec));
            }
            command.Append(
                " ([DeviceModels].[SpecialSpecifications] ");
            if (string.IsNullOrEmpty(specialSpec))
            {
                command.AppendLine("IS NULL ) AND");
            }
            else
            {
                command.AppendLine(
                " = @SpecialSpecifications ) AND");
                parameterList.Add(this.CreateParameter(
                "@SpecialSpecifications",
                                specialSpec));
            }
            command.Append(
                " ( [DeviceModels].[TypeOption] ");
            if (string.IsNullOrEmpty(typeOption))
            {
                command.AppendLine("IS NULL) ");
            }
            else
            {
                command.AppendLine("= @TypeOption) ");
                parameterList.Add(this.CreateParameter("@TypeOption", typeOption));
            }
            if (standardOnly)
            {
                // Appended without a line break, this condition follows the TypeOption line. The
                // next AppendLine begins with ' )', which closes the parenthesis opened right
                // after WHERE in both cases.
                command.Append(
                    "AND ( [DeviceFirmwares].[IsStandard] = @IsStandard )");
                parameterList.Add(this.CreateParameter("@IsStandard", true));
            }
            command.AppendLine(
                " ) ORDER BY FirmwareNumber DESC, CASENumber DESC, CASEVersion DESC");
            return this.ExecuteQuery(this.conn, command.ToString(),
                    parameterList.ToArray());
        }

        /// <summary>
        /// Lists the arguments of one function-block command in ArgumentNumber order, with ranges,
        /// bit offset and length, defaults, and the localized name, category and unit. Names is
        /// joined twice, under N1 and N2: once for the argument's name and once for its category's
        /// name. language is inserted three times and must be a column of both Names and Units.
        /// </summary>
        public DbDataReader GetFunctionBlockArguments(int functionBlockId,
            string language)
        {
            if (this.conn == null)
            {
                throw new System.InvalidOperationException(
                    "Connection member 'conn' cannot be null");
            }
            StringBuilder argsCommand = new StringBuilder();
            argsCommand.AppendLine(
                "SELECT [FunctionBlockCommandArguments].[FunctionBlockCommandID], [FunctionBlockArguments].[FunctionBlockArgumentID], [FunctionBlockArguments].[OptionID],");
            argsCommand.AppendLine(
                " [FunctionBlockArguments].[Code], [FunctionBlockArguments].[RangeLower], [FunctionBlockArguments].[RangeUpper],");
            // No line break follows; the next fragment begins with a space to keep the column list
            // separated.
            argsCommand.AppendFormat(
                " N1.[{0}] AS [Name], N2.[{0}] AS [Category], [Units].[{0}] AS [Unit], [FunctionBlockCommandArguments].[BitOffset],",
                                language);
            argsCommand.AppendLine(
                " [FunctionBlockCommandArguments].[BitLength], [FunctionBlockCommandArguments].[Default], ");
            argsCommand.AppendLine(
                " [FunctionBlockArguments].[Type], [FunctionBlockArguments].[Visible], [FunctionBlockArguments].[Role], [FunctionBlockCommandArguments].[ArgumentNumber]");
            argsCommand.AppendLine(
                "FROM (((([Categories] INNER JOIN [FunctionBlockArguments] ON [Categories].[CategoryID] = [FunctionBlockArguments].[CategoryID]) ");
            argsCommand.AppendLine(
                "INNER JOIN [FunctionBlockCommandArguments] ON [FunctionBlockArguments].[FunctionBlockArgumentID] = [FunctionBlockCommandArguments].[FunctionBlockArgumentID])");
            argsCommand.AppendLine(
                "INNER JOIN [Names] AS N1 ON N1.[NameID] = [FunctionBlockArguments].[NameID])");
            argsCommand.AppendLine(
                "INNER JOIN [Units] ON [Units].[UnitID] = [FunctionBlockArguments].[UnitID])");
            argsCommand.AppendLine(
                "INNER JOIN [Names] AS N2 ON N2.[NameID] = [Categories].[NameID]");
            argsCommand.AppendLine(
               "WHERE ([FunctionBlockCommandArguments].[FunctionBlockCommandID]=@FunctionBlockID) ");
            argsCommand.AppendLine(
               "ORDER BY [FunctionBlockCommandArguments].[ArgumentNumber]");
            return this.ExecuteQuery(this.conn, argsCommand.ToString(),
                        new DbParameter[] {
                            this.CreateParameter(
                            "@FunctionBlockID", functionBlockId),
                        });
        }

        /// <summary>
        /// Lists the commands in one function-block group with their code, token, snippet, images,
        /// length and the localized name, category and help text. They are ordered by category
        /// order and then by command. Names is joined twice, as N1 and N2, for the command name and
        /// the category name, and language must be a column of both Names and Helps.
        /// </summary>
        public DbDataReader GetFunctionBlocksGroup(
    int functionBlockGroup,
    string language)
        {

            if (this.conn == null)
            {
                throw new System.InvalidOperationException(
                    "Connection member 'conn' cannot be null");
            }
            StringBuilder commandfb = new StringBuilder();
            commandfb.AppendLine(
                "SELECT [FunctionBlockCommands].[FunctionBlockCommandID], [FunctionBlocks].[VariationContext], [FunctionBlockCommands].[Autocomplete], ");
            commandfb.AppendLine(
                "[FunctionBlockCommands].[Code], [FunctionBlockCommands].[Token], [FunctionBlockCommands].[Snippet], [FunctionBlockCommands].[IndentationProperty], ");
            commandfb.AppendLine(
                " [FunctionBlockCommands].[OperatorDisplay], [FunctionBlockCommands].[Command], [FunctionBlockCommands].[Type], ");
            commandfb.AppendFormat(
                "N1.[{0}] AS [Name], N2.[{0}] AS [Category], [Helps].[{0}] AS [Help], ",
                language);
            commandfb.AppendLine(
                "[FunctionBlockImages].[Image], [FunctionBlockImages].[SmallImage], [FunctionBlockCommands].[Length]");
            commandfb.AppendLine(
                "FROM (((((([FunctionBlocks] INNER JOIN [FunctionBlockCommands] ON [FunctionBlocks].[FunctionBlockCommandID] = [FunctionBlockCommands].[FunctionBlockCommandID])");
            commandfb.AppendLine(
                "INNER JOIN [Categories] ON [FunctionBlockCommands].[CategoryID] = [Categories].[CategoryID])");
            commandfb.AppendLine(
                "INNER JOIN [FunctionBlockImages] ON [FunctionBlockCommands].[ImageID] = [FunctionBlockImages].[FunctionBlockImageID])");
            commandfb.AppendLine(
                "INNER JOIN [Names] AS N1 ON N1.[NameID] = [FunctionBlockCommands].[NameID])");
            commandfb.AppendLine(
                "INNER JOIN [Helps] ON [Helps].[HelpID] = [FunctionBlockCommands].[HelpID])");
            commandfb.AppendLine(
                "INNER JOIN [Names] AS N2 ON N2.[NameID] = [Categories].[NameID])");
            commandfb.AppendLine(
                "WHERE [FunctionBlocks].[FunctionBlockGroupId] = @FunctionGroupID");
            commandfb.AppendLine(
                "ORDER BY [Categories].[CategoryOrder], [FunctionBlockCommands].[Command]");
            return this.ExecuteQuery(this.conn, commandfb.ToString(),
                        new DbParameter[] {
                            this.CreateParameter(
                            "@FunctionGroupID", functionBlockGroup)
                        });
        }

        /// <summary>
        /// Lists the graphs in one graph group with their diagram rule and localized name, sorted
        /// by that name. selLangField appears both in the select list and in the ORDER BY.
        /// </summary>
        public DbDataReader GetGraphs(
            long graphGroup,
            string selLangField)
        {
            if (this.conn == null)
            {
                throw new System.InvalidOperationException(
                    "Connection member 'conn' cannot be null");
            }

            StringBuilder graphsCmnd = new StringBuilder();
            graphsCmnd.AppendFormat(

                "SELECT [GraphGroups].[VariationContext], [Graphs].*, [Names].[{0}], [Diagrams].[DiagramRule] ",
                                 selLangField);
            graphsCmnd.AppendLine(
                "FROM ((([GraphGroups] INNER JOIN [Graphs] ON [GraphGroups].[GraphID] = [Graphs].[GraphID])");
            graphsCmnd.AppendLine(
                "INNER JOIN [Diagrams] ON [Graphs].[DiagramID] = [Diagrams].[DiagramID])");
            graphsCmnd.AppendLine(
                "INNER JOIN [Names] ON [Graphs].[NameID] = [Names].[NameID])");
            graphsCmnd.AppendFormat(
                "WHERE ([GraphGroups].[GraphGroupID] = @GraphGroupID ) ORDER BY [Names].[{0}]",
                selLangField);
            return this.ExecuteQuery(this.conn, graphsCmnd.ToString(),
                         new DbParameter[] {
                             this.CreateParameter("@GraphGroupID", graphGroup),
                    });
        }

        /// <summary>
        /// The only lookup that checks msgConn and then runs on it. It returns the Helps row for
        /// one ID with every language column.
        /// </summary>
        public DbDataReader GetHelp(
            long helpId)
        {
            if (this.msgConn == null)
            {
                throw new System.InvalidOperationException(
                    "Connection member 'msgConn' cannot be null");
            }
            string stmt = "SELECT * FROM [Helps] WHERE [HelpID] = @HelpID";
            return this.ExecuteQuery(this.msgConn, stmt,
                new DbParameter[] {
                   this.CreateParameter("@HelpID", helpId),
                });
        }

        /// <summary>
        /// Returns the IsStandard flag of the variation matching the group, firmware number, CASE
        /// number and CASE version exactly. No row means that combination is not recorded for the
        /// group.
        /// </summary>
        public DbDataReader GetIsFirmwareStandard(long deviceGroup,
            long firmwareNumber,
            long caseNumber, long caseVersion)
        {
            if (this.conn == null)
            {
                throw new System.InvalidOperationException(
                    "Connection member 'conn' cannot be null");
            }
            StringBuilder getFIC = new StringBuilder();
            getFIC.AppendLine(
                "SELECT [DeviceFirmwares].[IsStandard] FROM [DeviceFirmwares] ");
            getFIC.AppendLine(
                "INNER JOIN [DeviceFirmwareGroups] ON [DeviceFirmwareGroups].[VariationID] = [DeviceFirmwares].[VariationID]");
            getFIC.AppendLine(
                "WHERE (([DeviceFirmwareGroups].[VariationGroupID] = @VariationGroupID)");
            getFIC.AppendLine(
                "AND ([DeviceFirmwares].[FirmwareNumber] = @fwnumber ) ");
            getFIC.AppendLine(
                "AND ([DeviceFirmwares].[CASENumber] =  @casenumber ) ");
            getFIC.AppendLine(
                "AND ([DeviceFirmwares].[CASEVersion] = @caseversion ))");
            DbParameter[] getFICPars;

            getFICPars = new[]
                {
                    this.CreateParameter("@VariationGroupID", deviceGroup),
                    this.CreateParameter("@fwnumber", firmwareNumber),
                    this.CreateParameter("@casenumber", caseNumber),
                    this.CreateParameter("@caseversion", caseVersion),
                };
            return this.ExecuteQuery(this.conn, getFIC.ToString(), getFICPars);
        }

        /// <summary>
        /// Chooses one of three statements by datarequired. AllLanguageData adds the localized name
        /// from selLangField and orders by LanguageID. SelLanguageData lists five fixed columns.
        /// Any other value keeps SELECT * on Languages. selLangField is read only in the
        /// AllLanguageData case, where it is concatenated into the text as a column name.
        /// </summary>
        public DbDataReader GetLanguages(
            LanguageDataRequired datarequired, string selLangField)
        {
            if (this.conn == null)
            {
                throw new System.InvalidOperationException(
                    "Connection member 'conn' cannot be null");
            }
            string stmt = "SELECT * FROM [Languages]";
            switch (datarequired)
            {
                case LanguageDataRequired.AllLanguageData:
                    stmt = "SELECT [Languages].*, [Names].[" + selLangField +
                        "] FROM [Languages] INNER JOIN [Names] ON [Languages].[NameID] = [Names].[NameID] ORDER BY [LanguageID]";
                    break;
                case LanguageDataRequired.SelLanguageData:
                    stmt =
                        "SELECT [LanguageID], [LCID], [NameID], [LanguageToken], [LanguageFieldID] FROM [Languages]";
                    break;
                default:
                    break;
            }
            return this.ExecuteQuery(this.conn, stmt);
        }

        /// <summary>
        /// Lists the distinct models for a device type and config name with comms name, masks and
        /// connection code, sorted by model name. The comms-name row must belong to the same option
        /// board as the device, or it is dropped.
        /// </summary>
        public DbDataReader GetModels(
            int devType,
            string famCode)
        {
            if (this.conn == null)
            {
                throw new System.InvalidOperationException(
                    "Connection member 'conn' cannot be null");
            }
            StringBuilder command = new StringBuilder();
            command.AppendLine(
                "SELECT DISTINCT [DeviceModelName].[ModelName], [DeviceCommsName].[DeviceCommsName], [DeviceFamily].[DeviceTypeID], ");
            command.AppendLine(
                "[DeviceModels].*, [DeviceGroups].[ZoneMask], [DeviceGroups].[ApplicationMask], [Connections].[CodeID]");
            command.AppendLine(
                "FROM ((((((([DeviceFamily]");
            command.AppendLine(
                "INNER JOIN [DeviceModels] ON [DeviceFamily].[FamilyCode] = [DeviceModels].[FamilyCode])");
            command.AppendLine(
                "INNER JOIN [DeviceModelName] ON [DeviceModels].[DeviceModelID] = [DeviceModelName].[DeviceModelID])");
            command.AppendLine(
                "INNER JOIN [DeviceGroups] ON [DeviceModelName].[DeviceGroupID] = [DeviceGroups].[DeviceGroupID])");
            command.AppendLine(
                "INNER JOIN [DeviceDisplay] ON [DeviceGroups].[DeviceDisplayID] = [DeviceDisplay].[DeviceDisplayID])");
            command.AppendLine(
                "INNER JOIN [Devices] ON [DeviceGroups].[DeviceGroupID] = [Devices].[DeviceGroupID])");
            command.AppendLine(
                "INNER JOIN [OptionBoards] ON [Devices].[OptionBoardID] = [OptionBoards].[OptionBoardID])");
            command.AppendLine(
                "INNER JOIN [Connections] ON [OptionBoards].[ConnectionID] = [Connections].[ConnectionID])");
            command.AppendLine(
                "INNER JOIN [DeviceCommsName] ON [DeviceCommsName].[DeviceModelID] = [DeviceModels].[DeviceModelID]");
            command.AppendLine(
                "WHERE ( ([DeviceFamily].[DeviceTypeID] = @DeviceTypeID) AND");
            command.AppendLine(
                " ([DeviceDisplay].[ConfigName] = @ConfigName) AND");
            command.AppendLine(
                " ([DeviceCommsName].[OptionBoardID] = [Devices].[OptionBoardID]) )");
            command.AppendLine(
                "ORDER BY [DeviceModelName].[ModelName]");
            return this.ExecuteQuery(this.conn, command.ToString(),
                            new DbParameter[] {
                                this.CreateParameter(
                    "@DeviceTypeID", devType),
                                this.CreateParameter("@ConfigName", famCode)
                            });
        }

        public DbDataReader GetModels(
            string modelName)
        {
            if (this.conn == null)
            {
                throw new System.InvalidOperationException(
                    "Connection member 'conn' cannot be null");
            }
            StringBuilder command = new StringBuilder();
            command.AppendLine(
                "SELECT DISTINCT [DeviceTypes].*, [DeviceFamily].[FamilySeries], [DeviceModels].*, [DeviceGroups].[ZoneID], [DeviceGroups].[ZoneMask],");
            command.AppendLine(
                "[DeviceModelName].[ModelName], [DeviceCommsName].[DeviceCommsName], [DeviceGroups].[ApplicationMask], [DeviceDisplay].*");
            command.AppendLine(
                "FROM ((((( [DeviceTypes] INNER JOIN [DeviceFamily] ON [DeviceTypes].[DeviceTypeID] = [DeviceFamily].[DeviceTypeID])");
            command.AppendLine(
                "INNER JOIN [DeviceModels] ON [DeviceFamily].[FamilyCode] = [DeviceModels].[FamilyCode])");
            command.AppendLine(
                "INNER JOIN [DeviceModelName] ON [DeviceModels].[DeviceModelID] = [DeviceModelName].[DeviceModelID])");
            command.AppendLine(
                "INNER JOIN [DeviceGroups] ON [DeviceModelName].[DeviceGroupID] = [DeviceGroups].[DeviceGroupID])");
            command.AppendLine(
                "INNER JOIN [DeviceDisplay] ON [DeviceGroups].[DeviceDisplayID] = [DeviceDisplay].[DeviceDisplayID])");
            command.AppendLine(
                "INNER JOIN [DeviceCommsName] ON [DeviceCommsName].[DeviceModelID] = [DeviceModels].[DeviceModelID]");
            command.AppendLine(
                "WHERE (([DeviceModelName].[ModelName] LIKE @ModelPattern ) OR");
            command.AppendLine(
                " ([DeviceCommsName].[DeviceCommsName] LIKE @ModelPattern )) AND");
            command.AppendLine(
                " [DeviceCommsName].[ZoneID] = [DeviceGroups].[ZoneID]");
            return this.ExecuteQuery(this.conn, command.ToString(),
                            new DbParameter[] {
                                this.CreatePattern("@ModelPattern", modelName)
                            });
        }

        /// <summary>
        /// Returns the motor capacities of one family with Code as the value and MotorCapacity
        /// aliased as Caption, the reverse of the aliases in
        /// GetMotorCapacityFromVoltageAndCapacity.
        /// </summary>
        public DbDataReader GetMotorCapacities(string famCode)
        {
            if (this.conn == null)
            {
                throw new System.InvalidOperationException(
                    "Connection member 'conn' cannot be null");
            }

            string capacityCommnad =
                "SELECT [Code], [MotorCapacity] AS [Caption], [Comment] AS [Description], [DisplayType], [FamilyCode], [RelatedVoltage], [Hidden] FROM [DeviceMotorCapacities] WHERE ([DeviceMotorCapacities].[FamilyCode] = @FamCode)";
            return this.ExecuteQuery(this.conn, capacityCommnad,
                            new DbParameter[] {
                                this.CreateParameter("@FamCode", famCode),
                            });
        }

        /// <summary>
        /// Looks up a capacity by its numeric MotorCapacity and returns it with the aliases
        /// swapped: MotorCapacity comes back as Code, and Code as Caption. Rows without a
        /// RelatedVoltage count for every voltage, while rows that have one must match voltage.
        /// Where the database sorts NULL as the lowest value, the descending order puts a
        /// voltage-specific row ahead of the generic one.
        /// </summary>
        public DbDataReader GetMotorCapacityFromVoltageAndCapacity(
            string seriesName,
            long displayType,
            int capacity,
            string voltage)
        {
            if (this.conn == null)
            {
                throw new System.InvalidOperationException(
                    "Connection member 'conn' cannot be null");
            }
            StringBuilder capCommand = new StringBuilder();
            capCommand.AppendLine(
                "SELECT [MotorCapacity] AS [Code], [Code] AS [Caption], [Comment] AS [Description],");
            capCommand.AppendLine(
                        "[DisplayType], [FamilyCode] FROM [DeviceMotorCapacities] ");
            capCommand.AppendLine(
                "WHERE (([DeviceMotorCapacities].[FamilyCode] = @FamilyCode) AND ");
            capCommand.AppendLine(
                "([DeviceMotorCapacities].[DisplayType] = @DisplayType) AND ");
            capCommand.AppendLine(
                "([DeviceMotorCapacities].[MotorCapacity] = @MotorCapacity) AND ");
            capCommand.AppendLine(
                "(([DeviceMotorCapacities].[RelatedVoltage] IS NULL) OR ");
            capCommand.AppendLine(
                "([DeviceMotorCapacities].[RelatedVoltage] = @Voltage)) ) ");
            capCommand.AppendLine(
                "ORDER BY [DeviceMotorCapacities].[RelatedVoltage] DESC");
            return this.ExecuteQuery(this.conn, capCommand.ToString(),
                        new DbParameter[] {
                            this.CreateParameter("@FamilyCode", seriesName),
                            this.CreateParameter("@DisplayType", displayType),
                            this.CreateParameter("@MotorCapacity", capacity),
                            this.CreateParameter("@Voltage", voltage),
                        });
        }

        /// <summary>
        /// Lists the distinct visible motor capacities of a family and display type that some model
        /// of the device type, config name and voltage actually uses. family is compared with
        /// ConfigName and series with FamilyCode. Hidden is bound as false, so hidden capacities
        /// never appear. The join to DeviceMotorCapacities matches on the capacity value alone, and
        /// the family filter is applied in WHERE.
        /// </summary>
        public DbDataReader GetMotorCapacityFromFamilyAndVoltage(
            string family,
            string series,
            string voltage,
            int devType,
            int displayType)
        {
            if (this.conn == null)
            {
                throw new System.InvalidOperationException(
                    "Connection member 'conn' cannot be null");
            }
            StringBuilder capCommnad = new StringBuilder();
            capCommnad.AppendLine(
                "SELECT DISTINCT [DeviceMotorCapacities].[Code], [DeviceMotorCapacities].[MotorCapacity] AS [Caption], [Comment] AS [Description], [DeviceMotorCapacities].[DisplayType],");
            capCommnad.AppendLine(
                "[DeviceMotorCapacities].[FamilyCode], [DeviceMotorCapacities].[RelatedVoltage], [DeviceMotorCapacities].[Hidden] FROM (((( [DeviceFamily]");
            capCommnad.AppendLine(
                "INNER JOIN [DeviceModels] ON [DeviceFamily].[FamilyCode] = [DeviceModels].[FamilyCode])");
            capCommnad.AppendLine(
                "INNER JOIN [DeviceMotorCapacities] ON [DeviceModels].[MotorCapacity] = [DeviceMotorCapacities].[MotorCapacity])");
            capCommnad.AppendLine(
                "INNER JOIN [DeviceModelName] ON [DeviceModels].[DeviceModelID] = [DeviceModelName].[DeviceModelID])");
            capCommnad.AppendLine(
                "INNER JOIN [DeviceGroups] ON [DeviceModelName].[DeviceGroupID] = [DeviceGroups].[DeviceGroupID])");
            capCommnad.AppendLine(
                "INNER JOIN [DeviceDisplay] ON [DeviceGroups].[DeviceDisplayID] = [DeviceDisplay].[DeviceDisplayID]");
            capCommnad.AppendLine(
                "WHERE ( ([DeviceFamily].[DeviceTypeID] = @DeviceTypeID) AND");
            capCommnad.AppendLine(
                " ([DeviceMotorCapacities].[FamilyCode] = @FamilyCode) AND");
            capCommnad.AppendLine(
                " ([DeviceMotorCapacities].[DisplayType] = @DisplayType) AND");
            capCommnad.AppendLine(
                " ([DeviceMotorCapacities].[Hidden] = @Hidden) AND");
            capCommnad.AppendLine(
                " ([DeviceDisplay].[ConfigName] = @ConfigName) AND");
            capCommnad.AppendLine(
                " ([DeviceModels].[Voltage] = @Voltage) )");
            // The array follows the placeholders: type, family code, display type, hidden flag,
            // config name, voltage.
            return this.ExecuteQuery(this.conn, capCommnad.ToString(),
                            new DbParameter[] {
                                this.CreateParameter("@DeviceTypeID", devType),
                                this.CreateParameter("@FamilyCode", series),
                                this.CreateParameter(
                "@DisplayType", displayType),
                                this.CreateParameter("@Hidden", false),
                                this.CreateParameter("@ConfigName", family),
                                this.CreateParameter("@Voltage", voltage)
                            });
        }

        /// <summary>
        /// Uses the same voltage rule and ordering as GetMotorCapacityFromVoltageAndCapacity, keyed
        /// on Code, and returns all columns without aliases.
        /// </summary>
        public DbDataReader GetMotorCapacityFromCode(
            string seriesName,
            long displayType,
            string code,
            string voltage)
        {
            if (this.conn == null)
            {
                throw new System.InvalidOperationException(
                    "Connection member 'conn' cannot be null");
            }

            StringBuilder capCommand = new StringBuilder();
            capCommand.AppendLine(
                "SELECT * FROM [DeviceMotorCapacities] ");
            capCommand.AppendLine(
                "WHERE (([DeviceMotorCapacities].[FamilyCode] = @FamilyCode) AND ");
            capCommand.AppendLine(
                "([DeviceMotorCapacities].[DisplayType] = @DisplayType) AND ");
            capCommand.AppendLine(
                "([DeviceMotorCapacities].[Code] = @Code) AND ");
            capCommand.AppendLine(
                "(([DeviceMotorCapacities].[RelatedVoltage] IS NULL) OR ");
            capCommand.AppendLine(
                "([DeviceMotorCapacities].[RelatedVoltage] = @Voltage)) ) ");
            capCommand.AppendLine(
                "ORDER BY [DeviceMotorCapacities].[RelatedVoltage] DESC");
            return this.ExecuteQuery(this.conn, capCommand.ToString(),
                               new DbParameter[] {
                                    this.CreateParameter("@FamilyCode", seriesName),
                                    this.CreateParameter("@DisplayType", displayType),
                                    this.CreateParameter("@Code", code),
                                     this.CreateParameter("@Voltage", voltage)
                               });
        }

        /// <summary>
        /// Builds the same family, voltage and motor firmware list as GetFirmwareNumber(string,
        /// string, long), but joins through DeviceGroups instead of going straight from
        /// DeviceModelName to Devices, so a model name without a group row drops out.
        /// </summary>
        public DbDataReader GetFirmwareNumberWithRevision(
            string seriesName,
            string voltage,
            long motor,
            long revisionNumber,
            long fw)
        {
            if (this.conn == null)
            {
                throw new System.InvalidOperationException(
                    "Connection member 'conn' cannot be null");
            }
            StringBuilder getFWCommand = new StringBuilder();
            getFWCommand.AppendLine(
                "SELECT DISTINCT [DeviceFirmwares].* FROM (((( [DeviceModels]");
            getFWCommand.AppendLine(
                "INNER JOIN [DeviceModelName] ON [DeviceModels].[DeviceModelID] = [DeviceModelName].[DeviceModelID])");
            getFWCommand.AppendLine(
                "INNER JOIN [DeviceGroups] ON [DeviceModelName].[DeviceGroupID] = [DeviceGroups].[DeviceGroupID])");
            getFWCommand.AppendLine(
                "INNER JOIN [Devices] ON [DeviceGroups].[DeviceGroupID] = [Devices].[DeviceGroupID])");
            getFWCommand.AppendLine(
                "INNER JOIN [DeviceFirmwareGroups] ON [Devices].[VariationGroupID] = [DeviceFirmwareGroups].[VariationGroupID])");
            getFWCommand.AppendLine(
                "INNER JOIN [DeviceFirmwares] ON [DeviceFirmwareGroups].[VariationID] = [DeviceFirmwares].[VariationID]");
            getFWCommand.AppendLine(
                "WHERE ( ([DeviceModels].[FamilyCode] = @FamilyCode) AND");
            getFWCommand.AppendLine(
                " ([DeviceModels].[Voltage] = @Voltage) AND");
            getFWCommand.AppendLine(
                " ([DeviceModels].[MotorCapacity] = @MotorCapacity))");
            getFWCommand.AppendLine(
                "ORDER BY [DeviceFirmwares].[FirmwareNumber] DESC");
            return this.ExecuteQuery(this.conn, getFWCommand.ToString(),
                            new DbParameter[] {
                                this.CreateParameter("@FamilyCode", seriesName),
                                this.CreateParameter("@Voltage", voltage),
                                this.CreateParameter("@MotorCapacity", motor)
                            });
        }

        /// <summary>
        /// Looks up capacity rows by numeric MotorCapacity, like
        /// GetMotorCapacityFromVoltageAndCapacity. It returns all columns unaliased and drops
        /// hidden rows by binding Hidden to false.
        /// </summary>
        public DbDataReader GetMotorCapacityStr(
            string seriesName,
            long displayType,
            long motor,
            string voltage)
        {
            if (this.conn == null)
            {
                throw new System.InvalidOperationException(
                    "Connection member 'conn' cannot be null");
            }
            StringBuilder capCommand = new StringBuilder();
            capCommand.AppendLine(
                "SELECT * FROM [DeviceMotorCapacities] ");
            capCommand.AppendLine(
                "WHERE (([DeviceMotorCapacities].[FamilyCode] = @FamilyCode) AND ");
            capCommand.AppendLine(
                "([DeviceMotorCapacities].[DisplayType] = @DisplayType) AND ");
            capCommand.AppendLine(
                "([DeviceMotorCapacities].[MotorCapacity] = @MotorCapacity) AND ");
            capCommand.AppendLine(
                "([DeviceMotorCapacities].[Hidden] = @Hidden ) AND ");
            capCommand.AppendLine(
                "(([DeviceMotorCapacities].[RelatedVoltage] IS NULL) OR ");
            capCommand.AppendLine(
                "([DeviceMotorCapacities].[RelatedVoltage] = @Voltage)) ) ");
            capCommand.AppendLine(
                "ORDER BY [DeviceMotorCapacities].[RelatedVoltage] DESC");
            return this.ExecuteQuery(this.conn, capCommand.ToString(),
                        new DbParameter[] {
                            this.CreateParameter("@FamilyCode", seriesName),
                            this.CreateParameter("@DisplayType", displayType),
                            this.CreateParameter("@MotorCapacity", motor),
                            this.CreateParameter("@Hidden", false),
                            this.CreateParameter("@Voltage", voltage)
                        });
        }

        /// <summary>
        /// Picks one table by motordata and filters it by series name and one code. InfoSeriesName
        /// reads all of Motors and binds nothing, and InfoData filters Motors by series only. Every
        /// other listed case matches SeriesName plus that table's code column. Cases that join
        /// Names return every language column with the row. A value the switch does not handle
        /// leaves both the command text and the parameter list empty.
        /// </summary>
        public DbDataReader GetMotorData(
            string series, string code,
            MotorDataType motordata)
        {
            if (this.conn == null)
            {
                throw new System.InvalidOperationException(
                    "Connection member 'conn' cannot be null");
            }
            List<DbParameter> parameterList = new List<DbParameter>();
            StringBuilder command = new StringBuilder();
            switch (motordata)
            {
                // No WHERE clause and no parameters, so series and code are not read in this case.
                case MotorDataType.InfoSeriesName:
                    command.AppendLine(
                        "SELECT * FROM [Motors]");
                    break;
                // Filters on series only; code is ignored in this case.
                case MotorDataType.InfoData:
                    command.AppendLine(
                        "SELECT * FROM ([Motors] INNER JOIN [Names] ");
                    command.AppendLine(
                        "ON [Motors].[NameID] = [Names].[NameID]) ");
                    command.AppendLine(
                        "WHERE [Motors].[SeriesName] = @SeriesName");
                    parameterList.Add(this.CreateParameter("@SeriesName", series));
                    break;
                case MotorDataType.InfoCapacity:
                    command.AppendLine(
                        "SELECT * FROM [MotorCapacities] ");
                    command.AppendLine(
                        "WHERE ([MotorCapacities].[SeriesName] = @SeriesName AND");
                    command.AppendLine(
                        " [MotorCapacities].[CapacityCode] = @CapacityCode)");
                    parameterList.Add(this.CreateParameter("@SeriesName", series));
                    parameterList
                                .Add(this.CreateParameter("@CapacityCode",
                                code));
                    break;
                case MotorDataType.InfoVoltage:
                    command.AppendLine(
                        "SELECT * FROM [MotorVoltages] ");
                    command.AppendLine(
                        "WHERE ([MotorVoltages].[SeriesName] = @SeriesName AND");
                    command.AppendLine(
                        " [MotorVoltages].[VoltageCode] = @VoltageCode)");
                    parameterList.Add(this.CreateParameter("@SeriesName", series));
                    parameterList.Add(this.CreateParameter("@VoltageCode", code));
                    break;
                case MotorDataType.InfoEncoder:
                    command.AppendLine(
                        "SELECT * FROM ([MotorSerialEncoder] INNER JOIN [Names]");
                    command.AppendLine(
                        "ON [MotorSerialEncoder].[NameID] = [Names].[NameID])");
                    command.AppendLine(
                        "WHERE ([MotorSerialEncoder].[SeriesName] = @SeriesName AND");
                    command.AppendLine(
                        " [MotorSerialEncoder].[EncoderCode] = @EncoderCode)");
                    parameterList.Add(this.CreateParameter("@SeriesName", series));
                    parameterList
                                .Add(this.CreateParameter("@EncoderCode", code));
                    break;
                case MotorDataType.InfoDesignProc:
                    command.AppendLine(
                        "SELECT * FROM ([MotorDesignRevision] INNER JOIN [Names] ");
                    command.AppendLine(
                        "ON [MotorDesignRevision].[NameID] = [Names].[NameID]) ");
                    command.AppendLine(
                        "WHERE ([MotorDesignRevision].[SeriesName] = @SeriesName AND");
                    command.AppendLine(
                        " [MotorDesignRevision].[DesignRevisionCode] = @DesignRevisionCode)");
                    parameterList.Add(this.CreateParameter("@SeriesName", series));
                    parameterList
                                .Add(this.CreateParameter("@DesignRevisionCode",
                                code));
                    break;
                case MotorDataType.InfoGearRatio:
                    command.AppendLine(
                        "SELECT * FROM [MotorGearRatio] ");
                    command.AppendLine(
                        "WHERE ([MotorGearRatio].[SeriesName] = @SeriesName AND");
                    command.AppendLine(
                        "[MotorGearRatio].[GearRatioCode] = @GearRatioCode)");
                    parameterList.Add(this.CreateParameter("@SeriesName", series));
                    parameterList
                                .Add(this.CreateParameter("@GearRatioCode", code));
                    break;
                case MotorDataType.InfoGearType:
                    command.AppendLine(
                        "SELECT * FROM ([MotorGearType] INNER JOIN [Names] ");
                    command.AppendLine(
                        "ON [MotorGearType].[NameID] = [Names].[NameID]) ");
                    command.AppendLine(
                        "WHERE ([MotorGearType].[SeriesName] = @SeriesName AND");
                    command.AppendLine(
                        "[MotorGearType].[GearTypeCode] = @GearTypeCode)");
                    parameterList.Add(this.CreateParameter("@SeriesName", series));
                    parameterList
                                .Add(this.CreateParameter("@GearTypeCode", code));
                    break;
                case MotorDataType.InfoShaftEnd:
                    command.AppendLine(
                        "SELECT * FROM ([MotorShaftEndSpec] INNER JOIN [Names] ");
                    command.AppendLine(
                        "ON [MotorShaftEndSpec].[NameID] = [Names].[NameID]) ");
                    command.AppendLine(
    "WHERE ([MotorShaftEndSpec].[SeriesName] = @SeriesName");
                    command.AppendLine(
                        "AND [MotorShaftEndSpec].[ShaftEndSpecCode] = @ShaftEndSpecCode)");
                    parameterList.Add(this.CreateParameter("@SeriesName", series));
                    parameterList
                                .Add(this.CreateParameter("@ShaftEndSpecCode",
                                code));
                    break;
                case MotorDataType.InfoBrake:
                    command.AppendLine(
                        "SELECT * FROM ([MotorBrakeSpec] INNER JOIN [Names] ");
                    command.AppendLine("ON [MotorBrakeSpec].[NameID] = [Names].[NameID]) ");
                    command.AppendLine(
                        "WHERE ([MotorBrakeSpec].[SeriesName] = @SeriesName");
                    command.AppendLine(
                        " AND [MotorBrakeSpec].[BrakeSpecCode] = @BrakeSpecCode)");
                    parameterList.Add(this.CreateParameter("@SeriesName", series));
                    parameterList
                                .Add(this.CreateParameter("@BrakeSpecCode", code));
                    break;
                case MotorDataType.InfoConnector:
                    command.AppendLine(
                        "SELECT * FROM ([MotorConnectorSpecs] INNER JOIN [Names] ");
                    command.AppendLine(
                        "ON [MotorConnectorSpecs].[NameID] = [Names].[NameID]) ");
                    command.AppendLine(
                        "WHERE ([MotorConnectorSpecs].[SeriesName] = @SeriesName");
                    command.AppendLine(
                        " AND [MotorConnectorSpecs].[ConnectorSpecCode] = @ConnectorSpecCode)");
                    parameterList.Add(this.CreateParameter("@SeriesName", series));
                    parameterList
                                .Add(this.CreateParameter("@ConnectorSpecCode",
                                code));
                    break;
                case MotorDataType.InfoOptionalSpecs:
                    command.AppendLine(
                        "SELECT * FROM ([MotorOptionalSpecs] INNER JOIN [Names] ");
                    command.AppendLine(
                        "ON [MotorOptionalSpecs].[NameID] = [Names].[NameID]) ");
                    command.AppendLine(
                        "WHERE ([MotorOptionalSpecs].[SeriesName] = @SeriesName");
                    command.AppendLine(
                        " AND [MotorOptionalSpecs].[OptionalSpecsCode] = @OptionalSpecsCode)");
                    parameterList.Add(this.CreateParameter("@SeriesName", series));
                    parameterList
                                .Add(this.CreateParameter("@OptionalSpecsCode",
                                code));
                    break;
                case MotorDataType.SpecialRpm:
                    command.AppendLine(
                        "SELECT * FROM ([MotorSpecialRPM] INNER JOIN [Names] ");
                    command.AppendLine(
                        "ON [MotorSpecialRPM].[NameID] = [Names].[NameID]) ");
                    command.AppendLine(
                        "WHERE ([MotorSpecialRPM].[SeriesName] = @SeriesName");
                    command.AppendLine(
                        " AND [MotorSpecialRPM].[SpecialRPMCode] = @SpecialRPMCode)");
                    parameterList.Add(this.CreateParameter("@SeriesName", series));
                    parameterList
                                .Add(this.CreateParameter("@SpecialRPMCode",
                                code));
                    break;
                case MotorDataType.OptTypeDescr:
                    command.AppendLine(
                        "SELECT * FROM ([MotorOptTypeDescr] INNER JOIN [Names] ");
                    command.AppendLine(
                        "ON [MotorOptTypeDescr].[NameID] = [Names].[NameID]) ");
                    command.AppendLine(
                        "WHERE ([MotorOptTypeDescr].[SeriesName] = @SeriesName");
                    command.AppendLine(
                        " AND [MotorOptTypeDescr].[Code] = @Code)");
                    parameterList.Add(this.CreateParameter("@SeriesName", series));
                    parameterList.Add(this.CreateParameter("@Code", code));
                    break;
            }

            return this.ExecuteQuery(this.conn, command.ToString(),
                        parameterList.ToArray());
        }

        /// <summary>
        /// Reads one Names row with every language column, running on msgConn.
        /// </summary>
        public DbDataReader GetName(int nameId)
        {
            if (this.conn == null)
            {
                throw new System.InvalidOperationException(
                    "Connection member 'conn' cannot be null");
            }
            string stmt = "SELECT * FROM [Names] WHERE [NameID] = @NameID";
            return this.ExecuteQuery(this.msgConn, stmt,
                new DbParameter[] {
                   this.CreateParameter("@NameID", nameId),
                });
        }

        /// <summary>
        /// Parses nameId with Convert.ToInt32 before binding. null becomes 0, non-numeric text
        /// throws FormatException, and values outside Int32 throw OverflowException.
        /// </summary>
        public DbDataReader GetName(string nameId)
        {
            if (this.conn == null)
            {
                throw new System.InvalidOperationException(
                    "Connection member 'conn' cannot be null");
            }
            string stmt = "SELECT * FROM [Names] WHERE [NameID] = @NameID";
            return this.ExecuteQuery(this.msgConn, stmt,
                new DbParameter[] {
                   this.CreateParameter("@NameID", System.Convert.ToInt32(nameId))
                });
        }

        /// <summary>
        /// Matches one encoder row by motor code, voltage code, encoder ID and display type, all
        /// bound as strings. It is virtual, so a subclass can replace it.
        /// </summary>
        public virtual DbDataReader GetOldMotorEncoder(
    string motorCode,
    string voltageCode,
    string encoderId,
    string displayType)
        {
            if (this.conn == null)
            {
                throw new System.InvalidOperationException(
                    "Connection member 'conn' cannot be null");
            }

            StringBuilder cmd = new StringBuilder();
            cmd.AppendLine(
                "SELECT * FROM [OldMotorsEncoderType] ");
            cmd.AppendLine(
                "WHERE ([OldMotorsEncoderType].[MotorCodeID] = @MotorCodeID");
            cmd.AppendLine(
                " AND [OldMotorsEncoderType].[VoltageCodeID] = @VoltageCodeID");
            cmd.AppendLine(
                " AND [OldMotorsEncoderType].[EncoderID] = @EncoderID ");
            cmd.AppendLine(
                " AND [OldMotorsEncoderType].[DisplayType] = @DisplayType)");
            return this.ExecuteQuery(this.conn, cmd.ToString(),
                       new DbParameter[] {
                            this.CreateParameter("@MotorCodeID", motorCode),
                           this.CreateParameter("@VoltageCodeID", voltageCode),
                           this.CreateParameter("@EncoderID", encoderId),
                           this.CreateParameter("@DisplayType", displayType)
                       });
        }

        /// <summary>
        /// Matches size rows by motor code, size code and display type, all bound as strings.
        /// </summary>
        public virtual DbDataReader GetOldMotorSizes(string motorId, string sizeId,
            string displayType)
        {
            if (this.conn == null)
            {
                throw new System.InvalidOperationException(
                    "Connection member 'conn' cannot be null");
            }

            StringBuilder cmd = new StringBuilder();
            cmd.AppendLine(
                "SELECT * FROM [OldMotorsSizes] ");
            cmd.AppendLine(
                "WHERE ([OldMotorsSizes].[MotorCodeID] = @MotorCodeID");
            cmd.AppendLine(
                " AND [OldMotorsSizes].[CodeID] = @CodeID ");
            cmd.AppendLine(
                " AND [OldMotorsSizes].[DisplayType] = @DisplayType )");
            return this.ExecuteQuery(this.conn, cmd.ToString(),
                       new DbParameter[] {
                           this.CreateParameter("@MotorCodeID", motorId),
                           this.CreateParameter("@CodeID", sizeId),
                           this.CreateParameter("@DisplayType", displayType)
                       });
        }

        /// <summary>
        /// Returns the OldMotors rows for a code and display type. A null codeId is bound as an
        /// empty string, so the filter still receives a string.
        /// </summary>
        public virtual DbDataReader GetOldMotorTypeInfo(
            string codeId, string displayType)
        {
            if (this.conn == null)
            {
                throw new System.InvalidOperationException(
                    "Connection member 'conn' cannot be null");
            }
            string cmd =
                    "SELECT * FROM [OldMotors] WHERE ([OldMotors].[CodeID] = @CodeID" +
                    "  AND [OldMotors].[DisplayType] = @DisplayType)";
            return this.ExecuteQuery(this.conn, cmd,
                       new DbParameter[] {
                           this.CreateParameter("@CodeID", codeId ?? string.Empty),
                           this.CreateParameter("@DisplayType", displayType)
                       });
        }

        /// <summary>
        /// Returns the voltage rows for a voltage code and display type. A null voltagecodeId is
        /// bound as an empty string, while displayType is bound as given.
        /// </summary>
        public virtual DbDataReader GetOldMotorVoltages(
            string voltagecodeId, string displayType)
        {
            if (this.conn == null)
            {
                throw new System.InvalidOperationException(
                    "Connection member 'conn' cannot be null");
            }
            string cmd =
            "SELECT * FROM [OldMotorsVoltages]  WHERE ([OldMotorsVoltages].[CodeID] = @CodeID" +
                    "  AND [OldMotorsvoltages].[DisplayType] = @DisplayType)";
            return this.ExecuteQuery(this.conn, cmd,
                       new DbParameter[] {
                           this.CreateParameter("@CodeID", voltagecodeId ?? string.Empty),
                           this.CreateParameter("@DisplayType", displayType)
                       });
        }

        /// <summary>
        /// Returns the distinct option board and device type for devices under a config name that
        /// offer a given connection code, where the function group's mode matches the board's mode.
        /// modelname is compared with DeviceDisplay.ConfigName, and conncode with Connections.Code.
        /// </summary>
        public DbDataReader GetOptBoardAndTypeID(
            string modelname,
            string conncode)
        {
            if (this.conn == null)
            {
                throw new System.InvalidOperationException(
                    "Connection member 'conn' cannot be null");
            }
            StringBuilder command = new StringBuilder();
            command.AppendLine(
                "SELECT DISTINCT [Devices].[OptionBoardID], [DeviceFamily].[DeviceTypeID]");
            command.AppendLine(
                "FROM ((((((([DeviceFamily] INNER JOIN [DeviceModels] ON [DeviceFamily].[FamilyCode] = [DeviceModels].[FamilyCode])");
            command.AppendLine(
                "INNER JOIN [DeviceModelName] ON [DeviceModels].[DeviceModelID] = [DeviceModelName].[DeviceModelID])");
            command.AppendLine(
                "INNER JOIN [DeviceGroups] ON [DeviceModelName].[DeviceGroupID] = [DeviceGroups].[DeviceGroupID])");
            command.AppendLine(
                "INNER JOIN [DeviceDisplay] ON [DeviceGroups].[DeviceDisplayID] = [DeviceDisplay].[DeviceDisplayID])");
            command.AppendLine(
                "INNER JOIN [Devices] ON [DeviceGroups].[DeviceGroupID] = [Devices].[DeviceGroupID])");
            command.AppendLine(
                "INNER JOIN [FunctionGroups] ON [Devices].[FuncGroupID] = [FunctionGroups].[FuncGroupID])");
            command.AppendLine(
                "INNER JOIN [OptionBoards] ON [Devices].[OptionBoardID] = [OptionBoards].[OptionBoardID])");
            command.AppendLine(
                "INNER JOIN [Connections] ON [OptionBoards].[ConnectionID] = [Connections].[ConnectionID]");
            command.AppendLine(
                "WHERE ( ([DeviceDisplay].[ConfigName] = @ConfigName) AND");
            command.AppendLine(
                "([FunctionGroups].[DeviceMode] = [OptionBoards].[OptionBoardMode]) AND");
            command.AppendLine("([Connections].[Code] = @Code) )");
            return this.ExecuteQuery(this.conn, command.ToString(),
                            new DbParameter[] {
                                this.CreateParameter("@ConfigName", modelname),
                                this.CreateParameter("@Code", conncode)
                            });
        }

        /// <summary>
        /// Lists the firmware numbers and comments of the variations available to one option board
        /// in one mode, in VariationID order.
        /// </summary>
        public DbDataReader GetOptionBoardFirmwareVariations(
    long optionBoardID,
    int optionBoardMode)
        {
            if (this.conn == null)
            {
                throw new System.InvalidOperationException(
                    "Connection member 'conn' cannot be null");
            }
            DbParameter[] devWhereParms;
            StringBuilder devWhereCmd = new StringBuilder();
            devWhereCmd.AppendLine(
                        "SELECT [OptionBoardVariations].[FirmwareNumber],[OptionBoardVariations].[Comment]");
            devWhereCmd.AppendLine(
                "FROM ([OptionBoards] INNER JOIN [OptionBoardVariations] ");
            devWhereCmd.AppendLine(
                "ON [OptionBoards].[OptionBoardGroupID] = [OptionBoardVariations].[OptionBoardGroupID]) ");
            devWhereCmd.AppendLine(
                "WHERE (([OptionBoards].[OptionBoardID] = @OptionBoardID ) AND ");
            devWhereCmd.AppendLine(
                "([OptionBoards].[OptionBoardMode] = @OptionBoardMode ))");
            devWhereCmd.AppendLine(
                "ORDER BY [OptionBoardVariations].[VariationID]");
            devWhereParms = new[]
                {
                    this.CreateParameter("@OptionBoardID", optionBoardID),
                    this.CreateParameter("@OptionBoardMode", optionBoardMode)
                };
            return this.ExecuteQuery(this.conn, devWhereCmd.ToString(),
                 devWhereParms);
        }

        /// <summary>
        /// Finds option boards by name, or the boards without a name when opboardName is null or
        /// empty, lowest ID first. In the empty case no parameter is bound, and an empty array goes
        /// to ExecuteQuery.
        /// </summary>
        public DbDataReader GetOptionBoardID(
            string opboardName)
        {
            if (this.conn == null)
            {
                throw new System.InvalidOperationException(
                    "Connection member 'conn' cannot be null");
            }

            List<DbParameter> parameterList = new List<DbParameter>();
            StringBuilder boardCommand = new StringBuilder();
            boardCommand.AppendLine(
                "SELECT * FROM [OptionBoards] ");
            if (string.IsNullOrEmpty(opboardName))
            {
                boardCommand.AppendLine(
                "WHERE [OptionBoards].[OptionBoardName] IS NULL ");
            }
            else
            {
                boardCommand.AppendLine(
                "WHERE [OptionBoards].[OptionBoardName] = @OptionBoardName");
                parameterList.Add(this.CreateParameter("@OptionBoardName",
                                opboardName));
            }
            boardCommand.AppendLine("ORDER BY OptionBoardID ASC");
            return this.ExecuteQuery(this.conn, boardCommand.ToString(),
                    parameterList.ToArray());
        }

        /// <summary>
        /// Reads one option-board variation by its VariationID.
        /// </summary>
        public DbDataReader GetOptionBoardVariation(long varId)
        {
            if (this.conn == null)
            {
                throw new System.InvalidOperationException(
                    "Connection member 'conn' cannot be null");
            }
            string deviceWhere =
                    "SELECT * FROM [OptionBoardVariations] WHERE [OptionBoardVariations].[VariationID] = @VariationID";
            return this.ExecuteQuery(this.conn, deviceWhere,
                            new DbParameter[] {
                                this.CreateParameter("@VariationID", varId),
                            });
        }

        /// <summary>
        /// Finds the variation of an option-board group for an exact firmware number, accepting
        /// both the given base parameter group and the generic group 0. The DESC ordering puts the
        /// specific group first. Example: with baseParamGroup 4, a row for group 4 comes before a
        /// row for 0, and if only 0 exists it becomes the first row.
        /// </summary>
        public DbDataReader GetOptionBoardVariation(
            long optionBoardGroup,
            long fw,
            long baseParamGroup)
        {
            if (this.conn == null)
            {
                throw new System.InvalidOperationException(
                    "Connection member 'conn' cannot be null");
            }
            DbParameter[] devWhereParms;
            StringBuilder devWhereCmd = new StringBuilder();
            devWhereCmd.AppendLine(
                "SELECT * FROM [OptionBoardVariations] ");
            devWhereCmd.AppendLine(
                "WHERE ([OptionBoardGroupID] = @OpBoardGroupID)");
            devWhereCmd.AppendLine(
                " AND ([FirmwareNumber] = @FirmwareNumber)");
            devWhereCmd.AppendLine(
                " AND ([BaseParameterGroupID] IN (0, @BaseParameterGroupID))");
            devWhereCmd.AppendLine(
                "ORDER BY [BaseParameterGroupID] DESC");
            devWhereParms = new[]
                {
                    this.CreateParameter("@OpBoardGroupID", optionBoardGroup),
                    this.CreateParameter("@FirmwareNumber", fw),
                    this.CreateParameter("@BaseParameterGroupID", baseParamGroup)
                };
            return this.ExecuteQuery(this.conn, devWhereCmd.ToString(),
                 devWhereParms);
        }

        /// <summary>
        /// Lists every column of the options in one option set, in OptionOrder.
        /// </summary>
        public DbDataReader GetOptions(
            long optionID)
        {
            if (this.conn == null)
            {
                throw new System.InvalidOperationException(
                    "Connection member 'conn' cannot be null");
            }
            return this.ExecuteQuery(this.conn,
                "SELECT * FROM [Options] WHERE [Options].[OptionID] = @OptionID ORDER BY [OptionOrder]",
                new DbParameter[] {
                    this.CreateParameter("@OptionID", optionID),
                });
        }

        /// <summary>
        /// Returns only OptionNumber and the column named by language. That column must exist in
        /// Options itself, since no Names join is involved. Rows come in OptionOrder.
        /// </summary>
        public DbDataReader GetOptions(
            long optionID, string language)
        {
            if (this.conn == null)
            {
                throw new System.InvalidOperationException(
                    "Connection member 'conn' cannot be null");
            }
            return this.ExecuteQuery(this.conn,
                string.Format(
                "SELECT [OptionNumber], [{0}] FROM [Options] WHERE [Options].[OptionID] = @OptionID ORDER BY [OptionOrder]",
                language),
                new DbParameter[] {
                    this.CreateParameter("@OptionID", optionID),
                });
        }

        /// <summary>
        /// Returns the category rows of one parameter, or its subcategory rows when isCategory is
        /// false, each with the localized name from selLangField. Rows for zone 0 and for the given
        /// zone both qualify, and ZoneID DESC puts the zone-specific row first. Example: zone 3
        /// with rows for 0 and 3 gives the zone-3 row, then the zone-0 row; zone 0 matches only
        /// zone-0 rows.
        /// </summary>
        public DbDataReader GetParameterCategories(
            long zone,
            long parID,
            bool isCategory,
            string selLangField)
        {
            if (this.conn == null)
            {
                throw new System.InvalidOperationException(
                    "Connection member 'conn' cannot be null");
            }
            StringBuilder categoryCommand = new StringBuilder();

            // Both branches end with the same ZoneID condition and ordering, and they share the
            // parameter array built after the if.
            if (isCategory)
            {
                categoryCommand.AppendFormat(
             "SELECT [Categories].*, [Names].[{0}] ",
             selLangField);
                categoryCommand.AppendLine(
                "FROM ([Categories] INNER JOIN [Names] ON [Categories].[NameID] = [Names].[NameID])");
                categoryCommand.AppendLine(
                "INNER JOIN [ParameterCategories] ON [Categories].[CategoryID] = [ParameterCategories].[CategoryID]");
                categoryCommand.AppendLine(
                    "WHERE ([ParameterCategories].[ParameterID] = @ParameterID) AND ([ParameterCategories].[ZoneID] IN (0, @ZoneID))");
                categoryCommand.AppendLine(
                "ORDER BY [ParameterCategories].[ZoneID] DESC");
            }
            else
            {
                categoryCommand.AppendFormat(
                "SELECT [SubCategories].*, [Names].[{0}] ",
                selLangField);
                categoryCommand.AppendLine(
                "FROM ([SubCategories] INNER JOIN [Names] ON [SubCategories].[NameID] = [Names].[NameID])");
                categoryCommand.AppendLine(
                "INNER JOIN ParameterCategories ON [SubCategories].[SubCategoryID] = [ParameterCategories].[SubCategoryID]");
                categoryCommand.AppendLine(
                    "WHERE ([ParameterCategories].[ParameterID] = @ParameterID) AND ([ParameterCategories].[ZoneID] IN (0, @ZoneID))");
                categoryCommand.AppendLine(
                "ORDER BY [ParameterCategories].[ZoneID] DESC");
            }
            DbParameter[] commmandPars;

            // Array order follows the placeholders: ParameterID comes before ZoneID in the WHERE
            // clause.
            commmandPars = new[]
                {
                    this.CreateParameter("@ParameterID", parID),
                    this.CreateParameter("@ZoneID", zone),
                };
            return this.ExecuteQuery(this.conn, categoryCommand.ToString(),
                        commmandPars);
        }

        /// <summary>
        /// Applies the same zone rule as GetParameterCategories, but returns the raw
        /// ParameterCategories rows without names.
        /// </summary>
        public DbDataReader GetParameterCategoriesID(long zone,
            long parID)
        {
            if (this.conn == null)
            {
                throw new System.InvalidOperationException(
                    "Connection member 'conn' cannot be null");
            }
            StringBuilder categoryCommand = new StringBuilder();
            categoryCommand.AppendLine(
                "SELECT * FROM [ParameterCategories] WHERE ([ParameterCategories].[ParameterID] = @ParameterID) AND ");
            categoryCommand.AppendLine(
                "([ParameterCategories].[ZoneID] IN (0, @ZoneID)) ORDER BY [ParameterCategories].[ZoneID] DESC");
            DbParameter[] commmandPars;

            commmandPars = new[]
            {
                    this.CreateParameter(
                "@ParameterID",
                parID),
                    this.CreateParameter("@ZoneID", zone)
                };
            return this.ExecuteQuery(this.conn, categoryCommand.ToString(),
                        commmandPars);
        }

        /// <summary>
        /// Lists the parameters of one group for one address type, with localized name, unit,
        /// address row and one category row each. zone chooses which category row is joined, and
        /// zoneId chooses which parameter rows are kept; the two are independent. language must be
        /// a column of both Names and Units.
        /// </summary>
        public virtual DbDataReader GetParameters(long zoneId, long paramGroup,
            long addressType, string language, int zone)
        {
            if (this.conn == null)
            {
                throw new System.InvalidOperationException(
                    "Connection member 'conn' cannot be null");
            }

            StringBuilder list = new StringBuilder();
            list.AppendFormat(
                "SELECT [Parameters].*, [Names].[{0}] AS [Name], [Units].[UnitType], [Units].[{0}] AS [Unit], ",
                        language);
            list.AppendLine(
                "[ParameterCategories].[CategoryID], [ParameterCategories].[SubCategoryID], [ParameterAddresses].* FROM (((([Parameters]");
            list.AppendLine(
                "INNER JOIN [Names] ON [Parameters].[NameID] = [Names].[NameID])");
            list.AppendLine(
                "INNER JOIN [Units] ON [Parameters].[UnitID] = [Units].[UnitID])");
            list.AppendLine(
                "INNER JOIN [ParameterAddresses] ON [Parameters].[AddressID] =  [ParameterAddresses].[AddressId])");
            list.AppendLine(
                "INNER JOIN [ParameterCategories] ON [Parameters].[ParameterID] = [ParameterCategories].[ParameterID])");
            list.AppendLine(
                "WHERE ([Parameters].[ParameterGroupID] = @ParameterGroupID AND [ParameterAddresses].[AddressType] = @AddressType) ");
            // zone is formatted into the text as a number. The subquery takes the highest ZoneID
            // among the parameter's category rows in zone 0 and zone, so that zone's row wins when
            // both exist. Example: zone 5 with category rows in zones 0 and 5 keeps the zone-5
            // row; with only a zone-0 row, MAX is 0 and that row is kept.
            list.AppendFormat(
                " AND [ParameterCategories].[ZoneID] = (SELECT MAX(PC.[ZoneID]) FROM [ParameterCategories] AS PC WHERE PC.[ParameterID] = [Parameters].[ParameterID] AND PC.[ZoneID] IN (0,{0})) ",
                zone);
            // zoneId 1 keeps only zone-1 parameters. Any other zoneId keeps its own rows plus the
            // zone-1 rows, sorted by code and then ZoneID descending, so for a code present in
            // both zones the zoneId row comes first whenever zoneId is above 1. Example: zoneId 3
            // with a code in zones 1 and 3 lists the zone-3 row first.
            if (zoneId == 1)
            {
                list.AppendFormat(
                        " AND ([Parameters].[ZoneID] = {0}) ORDER BY [Parameters].[ParameterCode]",
                        zoneId.ToString());
            }
            else
            {
                list.AppendFormat(
                        " AND (([Parameters].[ZoneID] = {0}) OR ([Parameters].[ZoneID] = 1)) ORDER BY [Parameters].[ParameterCode], [Parameters].[ZoneID] DESC",
                        zoneId.ToString());
            }
            // Only the group and address type are bound; zone and zoneId are already part of the
            // text.
            return this.ExecuteQuery(this.conn, list.ToString(),
                    new DbParameter[] {
                        this.CreateParameter("@ParameterGroupID", paramGroup),
                        this.CreateParameter("@AddressType", addressType)
                    });
        }

        /// <summary>
        /// Applies the same zoneId rule to Parameters with LEFT JOINs, so a parameter without a
        /// name or unit row still appears. The AddressType test in WHERE still needs a matching
        /// address row. paramGroup and addressType are written into the text as numbers rather than
        /// bound.
        /// </summary>
        public virtual DbDataReader GetParameters(long zoneId, long paramGroup,
            long addressType)
        {
            if (this.conn == null)
            {
                throw new System.InvalidOperationException(
                    "Connection member 'conn' cannot be null");
            }

            string where;
            if (zoneId == 1)
            {
                where = string.Format(
                    " AND ([Parameters].[ZoneID] = {0}) ORDER BY [Parameters].[ParameterCode]",
                    zoneId.ToString());
            }
            else
            {
                where = string.Format(
                " AND (([Parameters].[ZoneID] = {0}) OR ([Parameters].[ZoneID] = 1)) ORDER BY [Parameters].[ParameterCode], [Parameters].[ZoneID] DESC",
                            zoneId.ToString());
            }
            string stmt =
                "SELECT * FROM ((([Parameters] LEFT JOIN [Names] ON [Parameters].[NameID] = [Names].[NameID]) " +
                        "LEFT JOIN [Units] ON [Parameters].[UnitID] = [Units].[UnitID]) " +
                        "LEFT JOIN [ParameterAddresses] ON [Parameters].[AddressId] =  [ParameterAddresses].[AddressId]) WHERE ([Parameters].[ParameterGroupID] = " +
                        paramGroup + " AND [ParameterAddresses].[AddressType] = " + addressType + ") " + where;
            return this.ExecuteQuery(this.conn, stmt);
        }

        public virtual DbDataReader GetParametersOld(long zoneId, long paramGroup)
        {
            if (this.conn == null)
            {
                throw new System.InvalidOperationException(
                    "Connection member 'conn' cannot be null");
            }

            string where;
            if (zoneId == 1)
            {
                where = string.Format(
                    " AND ([Parameters].[ZoneID] = {0}) ORDER BY [Parameters].[ParameterCode]",
                    zoneId.ToString());
            }
            else
            {
                where = string.Format(
                        " AND (([Parameters].[ZoneID] = {0}) OR ([Parameters].[ZoneID] = 1)) ORDER BY [Parameters].[ParameterCode], [Parameters].[ZoneID] DESC",
                        zoneId.ToString());
            }
            string list =
                "SELECT * FROM (([Parameters] LEFT JOIN [Names] ON [Parameters].[NameID] = [Names].[NameID]) LEFT JOIN [Units] ON [Parameters].[UnitID] = [Units].[UnitID]) WHERE ([Parameters].[ParameterGroupID] = @paramgroup ) " +
                            where;
            return this.ExecuteQuery(this.conn, list,
                new DbParameter[] {
                       this.CreateParameter("@paramgroup", paramGroup),
                });
        }

        /// <summary>
        /// Same shape as GetParameters(long, long, long), but over ParametersControl, with group
        /// and address type bound as parameters. zoneId is formatted into the text as a number.
        /// </summary>
        public virtual DbDataReader GetParametersControl(long zoneId, long paramGroup,
            long addressType)
        {
            if (this.conn == null)
            {
                throw new System.InvalidOperationException(
                    "Connection member 'conn' cannot be null");
            }

            // zoneId 1 selects only zone-1 rows. Any other value adds the zone-1 rows and sorts a
            // code's zoneId row ahead of its zone-1 row whenever zoneId is above 1.
            string where = zoneId == 1
                    ? string.Format(
                    " AND ([ParametersControl].[ZoneID] = {0}) ORDER BY [ParametersControl].[ParameterCode]",
                    zoneId)
                    : string.Format(
            " AND (([ParametersControl].[ZoneID] = {0}) OR ([ParametersControl].[ZoneID] = 1)) ORDER BY [ParametersControl].[ParameterCode], [ParametersControl].[ZoneID] DESC",
            zoneId);
            string stmt =
                "SELECT * FROM ((([ParametersControl] LEFT JOIN [Names] ON [ParametersControl].[NameID] = [Names].[NameID]) LEFT JOIN [Units] ON [ParametersControl].[UnitID] = [Units].[UnitID]) LEFT JOIN [ParameterAddresses] ON [ParametersControl].[AddressId] =  [ParameterAddresses].[AddressId]) WHERE ([ParametersControl].[ParameterGroupID] = " +
                        "@paramgroup AND [ParameterAddresses].[AddressType] = @addresstype) " + where;
            return this.ExecuteQuery(this.conn, stmt,
                        new DbParameter[] {
                            this.CreateParameter("@paramgroup", paramGroup),
                            this.CreateParameter("@addresstype", addressType)
                        });
        }

        /// <summary>
        /// Same shape as GetParametersControl, over ParametersMonitor.
        /// </summary>
        public virtual DbDataReader GetParametersMonitor(long zoneId, long paramGroup,
            long addressType )
        {
            if (this.conn == null)
            {
                throw new System.InvalidOperationException(
                    "Connection member 'conn' cannot be null");
            }

            string where = zoneId == 1
                     ? string.Format(
                     " AND ([ParametersMonitor].[ZoneID] = {0}) ORDER BY [ParametersMonitor].[ParameterCode]",
                     zoneId.ToString())
                     : string.Format(
             " AND (([ParametersMonitor].[ZoneID] = {0}) OR ([ParametersMonitor].[ZoneID] = 1)) ORDER BY [ParametersMonitor].[ParameterCode], [ParametersMonitor].[ZoneID] DESC",
             zoneId.ToString());
            string stmt =
                "SELECT * FROM ((([ParametersMonitor] LEFT JOIN [Names] ON [ParametersMonitor].[NameID] = [Names].[NameID])" +
                        " LEFT JOIN [Units] ON [ParametersMonitor].[UnitID] = [Units].[UnitID]) " +
                        "LEFT JOIN [ParameterAddresses] ON [ParametersMonitor].[AddressId] =  [ParameterAddresses].[AddressId]) WHERE ([ParametersMonitor].[ParameterGroupID] = " +
                        "@paramgroup AND [ParameterAddresses].[AddressType] = @addresstype) " + where;
            return this.ExecuteQuery(this.conn, stmt,
                        new DbParameter[] {
                            this.CreateParameter("@paramgroup", paramGroup),
                            this.CreateParameter("@addresstype", addressType)
                        });

        }

        /// <summary>
        /// ParametersControl without address data. paramGroup is concatenated into the text as a
        /// number, and the zoneId rule is unchanged.
        /// </summary>
        public virtual DbDataReader GetParametersControlOld(long zoneId, long paramGroup)
        {
            if (this.conn == null)
            {
                throw new System.InvalidOperationException(
                    "Connection member 'conn' cannot be null");
            }

            string where = zoneId == 1
                    ? string.Format(
                    " AND ([ParametersControl].[ZoneID] = {0}) ORDER BY [ParametersControl].[ParameterCode]",
                    zoneId)
                    : string.Format(
            " AND (([ParametersControl].[ZoneID] = {0}) OR ([ParametersControl].[ZoneID] = 1)) ORDER BY [ParametersControl].[ParameterCode], [ParametersControl].[ZoneID] DESC",
            zoneId);
            string stmt =
                "SELECT * FROM (([ParametersControl] LEFT JOIN [Names] ON [ParametersControl].[NameID] = [Names].[NameID]) LEFT JOIN [Units] ON [ParametersControl].[UnitID] = [Units].[UnitID]) WHERE ([ParametersControl].[ParameterGroupID] = " +
                        paramGroup + " ) " + where;
            return this.ExecuteQuery(this.conn, stmt);
        }

        /// <summary>
        /// ParametersMonitor without address data. paramGroup is concatenated into the text as a
        /// number, and the zoneId rule is unchanged.
        /// </summary>
        public virtual DbDataReader GetParametersMonitorOld(long zoneId, long paramGroup)
        {
            if (this.conn == null)
            {
                throw new System.InvalidOperationException(
                    "Connection member 'conn' cannot be null");
            }

            string where = zoneId == 1
                     ? string.Format(
                     " AND ([ParametersMonitor].[ZoneID] = {0}) ORDER BY [ParametersMonitor].[ParameterCode]",
                                             zoneId.ToString())
                     : string.Format(
             " AND (([ParametersMonitor].[ZoneID] = {0}) OR ([ParametersMonitor].[ZoneID] = 1)) ORDER BY [ParametersMonitor].[ParameterCode], [ParametersMonitor].[ZoneID] DESC",
             zoneId.ToString());
            string stmt =
                "SELECT * FROM (([ParametersMonitor] LEFT JOIN [Names] ON [ParametersMonitor].[NameID] = [Names].[NameID]) LEFT JOIN [Units] ON [ParametersMonitor].[UnitID] = [Units].[UnitID]) WHERE ([ParametersMonitor].[ParameterGroupID] = " +
                        paramGroup + " ) " + where;
            return this.ExecuteQuery(this.conn, stmt);
        }

        /// <summary>
        /// Returns the parameter variations of one parameter that are listed as special for one
        /// device model, with the unit type and the localized unit column.
        /// </summary>
        public DbDataReader GetParametersSpecialVariations(
            long paramId,
            long devID,
            string selLangField)
        {
            if (this.conn == null)
            {
                throw new System.InvalidOperationException(
                    "Connection member 'conn' cannot be null");
            }
            StringBuilder stm = new StringBuilder();
            stm.AppendFormat(
                "SELECT [ParameterVariations].*, [Units].[UnitType], [Units].[{0}] ",
                selLangField);
            stm.AppendLine(
                "FROM ([ParameterVariations]");
            stm.AppendLine(
                "INNER JOIN [SpecialVariations] ON [ParameterVariations].[ParameterVariationID] = [SpecialVariations].[ParameterVariationID])");
            stm.AppendLine(
                "INNER JOIN [Units] ON [ParameterVariations].[UnitID] = [Units].[UnitID]");
            stm.AppendLine(
                "WHERE (([ParameterVariations].[ParameterID] = @ParameterID) AND");
            stm.AppendLine(
                "([SpecialVariations].[DeviceModelID] = @DeviceModelID ))");
            return this.ExecuteQuery(this.conn, stm.ToString(),
                        new DbParameter[] {
                            this.CreateParameter(
                            "@ParameterID", paramId),
                            this.CreateParameter("@DeviceModelID", devID)
                        });
        }

        /// <summary>
        /// Lists the status entries of one status group with the localized name, sorted by the
        /// selLangField column, which is written without brackets in the ORDER BY.
        /// </summary>
        public DbDataReader GetStatus(long statusGroup, string selLangField)
        {
            if (this.conn == null)
            {
                throw new System.InvalidOperationException(
                    "Connection member 'conn' cannot be null");
            }
            DbParameter[] statusPars;
            StringBuilder command = new StringBuilder();
            command.AppendFormat(
                    "SELECT [StatusGroups].[VariationContext], [Status].*, [Names].[{0}] ",
                    selLangField);
            command.AppendLine(
                    "FROM (([StatusGroups] INNER JOIN [Status] ON [StatusGroups].[StatusID] = [Status].[StatusID])");
            command.AppendLine(
                    "INNER JOIN [Names] ON [Status].[NameID] = [Names].[NameID]) ");
            command.AppendLine(
                "WHERE ([StatusGroups].[StatusGroupID] = @StatusGroupID)");
            command.AppendFormat(
                "ORDER BY {0}",
                selLangField);
            statusPars = new[]
            {
                    this.CreateParameter("@StatusGroupID", statusGroup)
                };
            return this.ExecuteQuery(this.conn, command.ToString(),
                statusPars);
        }

        /// <summary>
        /// Lists each distinct pair of device type, name ID and connection code that some device
        /// actually offers, through the chain from type to connection. It takes no parameters and
        /// applies no ordering.
        /// </summary>
        public DbDataReader GetTypes()
        {
            StringBuilder deviceTypesCommand = new StringBuilder();
            deviceTypesCommand.AppendLine(
                "SELECT DISTINCT [DeviceTypes].[DeviceTypeID], [DeviceTypes].[NameID], [Connections].[CodeID]");
            deviceTypesCommand.AppendLine(
                "FROM (((((([DeviceTypes] INNER JOIN [DeviceFamily] ON [DeviceTypes].[DeviceTypeID] = [DeviceFamily].[DeviceTypeID])");
            deviceTypesCommand.AppendLine(
                "INNER JOIN [DeviceModels] ON [DeviceFamily].[FamilyCode] = [DeviceModels].[FamilyCode])");
            deviceTypesCommand.AppendLine(
                "INNER JOIN [DeviceModelName] ON [DeviceModels].[DeviceModelID] = [DeviceModelName].[DeviceModelID])");
            deviceTypesCommand.AppendLine(
                "INNER JOIN [DeviceGroups] ON [DeviceModelName].[DeviceGroupID] = [DeviceGroups].[DeviceGroupID])");
            deviceTypesCommand.AppendLine(
                "INNER JOIN [Devices] ON [DeviceGroups].[DeviceGroupID] = [Devices].[DeviceGroupID])");
            deviceTypesCommand.AppendLine(
                "INNER JOIN [OptionBoards] ON [Devices].[OptionBoardID] = [OptionBoards].[OptionBoardID])");
            deviceTypesCommand.AppendLine(
                "INNER JOIN [Connections] ON [OptionBoards].[ConnectionID] = [Connections].[ConnectionID]");
            return this.ExecuteQuery(this.conn, deviceTypesCommand.ToString());
        }

        /// <summary>
        /// Reads one unit row by ID with every language column.
        /// </summary>
        public DbDataReader GetUnits(
            long unitsID)
        {
            if (this.conn == null)
            {
                throw new System.InvalidOperationException(
                    "Connection member 'conn' cannot be null");
            }
            string unitCommand =
                    "SELECT * FROM [Units] WHERE [Units].[UnitID] = @UnitID";
            return this.ExecuteQuery(this.conn, unitCommand,
                            new DbParameter[] {
                                this.CreateParameter("@UnitID", unitsID),
                            });
        }

        /// <summary>
        /// Returns the same columns as GetModels(string), but searches on option board name through
        /// CreatePattern. The comms-name row must belong to the same zone and option board as the
        /// device.
        /// </summary>
        public virtual DbDataReader GetModelsFromOptionBoardName(string optionBoardName)
        {
            if (this.conn == null)
            {
                throw new System.InvalidOperationException(
                    "Connection member 'conn' cannot be null");
            }
            StringBuilder command = new StringBuilder();
            command.AppendLine(
                "SELECT DISTINCT [DeviceTypes].*, [DeviceFamily].[FamilySeries], [DeviceModels].*, [DeviceGroups].[ZoneID], [DeviceGroups].[ZoneMask],");
            command.AppendLine(
                "[DeviceModelName].[ModelName], [DeviceCommsName].[DeviceCommsName], [DeviceGroups].[ApplicationMask], [DeviceDisplay].*");
            command.AppendLine(
                "FROM ((((((( [DeviceTypes] INNER JOIN [DeviceFamily] ON [DeviceTypes].[DeviceTypeID] = [DeviceFamily].[DeviceTypeID])");
            command.AppendLine(
                "INNER JOIN [DeviceModels] ON [DeviceFamily].[FamilyCode] = [DeviceModels].[FamilyCode])");
            command.AppendLine(
                "INNER JOIN [DeviceModelName] ON [DeviceModels].[DeviceModelID] = [DeviceModelName].[DeviceModelID])");
            command.AppendLine(
                "INNER JOIN [DeviceGroups] ON [DeviceModelName].[DeviceGroupID] = [DeviceGroups].[DeviceGroupID])");
            command.AppendLine(
                "INNER JOIN [DeviceDisplay] ON [DeviceGroups].[DeviceDisplayID] = [DeviceDisplay].[DeviceDisplayID])");
            command.AppendLine(
                "INNER JOIN [Devices] ON [Devices].[DeviceGroupID] = [DeviceGroups].[DeviceGroupID])");
            command.AppendLine(
                "INNER JOIN [OptionBoards] ON [OptionBoards].[OptionBoardID] = [Devices].[OptionBoardID])");
            command.AppendLine(
                "INNER JOIN [DeviceCommsName] ON [DeviceCommsName].[DeviceModelID] = [DeviceModels].[DeviceModelID]");
            command.AppendLine(
                "WHERE ([OptionBoards].[OptionBoardName] LIKE @OptionBoard) AND");
            command.AppendLine(
                " [DeviceCommsName].[ZoneID] = [DeviceGroups].[ZoneID] AND");
            command.AppendLine(
                " [DeviceCommsName].[OptionBoardID] = [OptionBoards].[OptionBoardID]");
            return this.ExecuteQuery(this.conn, command.ToString(),
                            new DbParameter[] {
                                this.CreatePattern("@OptionBoard", optionBoardName)
                            });
        }

        /// <summary>
        /// Returns all rows of UpgradesControl, unordered.
        /// </summary>
        public DbDataReader GetUpgradeControl()
        {
            if (this.conn == null)
            {
                throw new System.InvalidOperationException(
                    "Connection member 'conn' cannot be null");
            }
            return this.ExecuteQuery(
this.conn,
                "SELECT * FROM [UpgradesControl]");
        }

        /// <summary>
        /// Highest DesignVersion first and, within it, highest DatabaseVersion, so the first row
        /// read is the newest entry.
        /// </summary>
        public DbDataReader GetVersionControl()
        {
            if (this.conn == null)
            {
                throw new System.InvalidOperationException(
                    "Connection member 'conn' cannot be null");
            }
            return this.ExecuteQuery(
this.conn,
                "SELECT * FROM [VersionControl] ORDER BY [DesignVersion] DESC, [DatabaseVersion] DESC");
        }

        /// <summary>
        /// Finds the models of a device type and family that have a given KVA value. Each row
        /// carries the model's Voltage and MotorCapacity columns.
        /// </summary>
        public DbDataReader GetVoltageAndMotorFromKVA(
            long devType,
            string seriesName,
            string kvaValue)
        {
            if (this.conn == null)
            {
                throw new System.InvalidOperationException(
                    "Connection member 'conn' cannot be null");
            }
            StringBuilder command = new StringBuilder();
            command.AppendLine(
                "SELECT [DeviceFamily].[DeviceTypeID], [DeviceModels].* ");
            command.AppendLine(
                "FROM [DeviceFamily] INNER JOIN [DeviceModels] ON [DeviceFamily].[FamilyCode] = [DeviceModels].[FamilyCode]");
            command.AppendLine(
                "WHERE (([DeviceFamily].[DeviceTypeID] = @DeviceType) AND ([DeviceFamily].[FamilyCode] = @FamilyCode) AND");
            command.AppendLine(
                "([DeviceModels].[KVAValue] = @KVAValue))");
            return this.ExecuteQuery(this.conn, command.ToString(),
                        new DbParameter[] {
                            this.CreateParameter("@DeviceType", devType),
                            this.CreateParameter("@FamilyCode", seriesName),
                            this.CreateParameter("@KVAValue", kvaValue)
                        });
        }

        /// <summary>
        /// Returns the voltage rows of a family and display type for one voltage, repeating Voltage
        /// as Caption, sorted by Description.
        /// </summary>
        public DbDataReader GetVoltageDescription(
            string seriesName,
            long displayType,
            string voltage)
        {
            if (this.conn == null)
            {
                throw new System.InvalidOperationException(
                    "Connection member 'conn' cannot be null");
            }
            StringBuilder command = new StringBuilder();
            command.AppendLine(
                "SELECT *, [Voltage] AS [Caption] FROM [DeviceVoltages] ");
            command.AppendLine(
                "WHERE (([DeviceVoltages].[FamilyCode] = @FamilyCode)");
            command.AppendLine(
              " AND ([DeviceVoltages].[DisplayType] = @DisplayType)");
            command.AppendLine(
              " AND ([DeviceVoltages].[Voltage] = @Voltage))");
            command.AppendLine(
              "ORDER BY [DeviceVoltages].[Description] ASC");
            return this.ExecuteQuery(this.conn, command.ToString(),
                            new DbParameter[] {
                                this.CreateParameter("@FamilyCode", seriesName),
                                this.CreateParameter("@DisplayType", displayType),
                                this.CreateParameter("@Voltage", voltage)
                            });
        }

        /// <summary>
        /// Looks up voltages by family and code, sorted by voltage ascending.
        /// </summary>
        public DbDataReader GetVoltageFromCode(long displayType,
           string seriesName,
           string code)
        {
            if (this.conn == null)
            {
                throw new System.InvalidOperationException(
                    "Connection member 'conn' cannot be null");
            }
            StringBuilder command = new StringBuilder();
            command.AppendLine(
                "SELECT * FROM [DeviceVoltages] WHERE (([DeviceVoltages].[FamilyCode] = @FamilyCode) AND");
            command.AppendLine(
                " ([DeviceVoltages].[Code] = @Code)) ORDER BY [DeviceVoltages].[Voltage] ASC");
            return this.ExecuteQuery(this.conn, command.ToString(),
                        new DbParameter[] {
                            this.CreateParameter("@FamilyCode", seriesName),
                            this.CreateParameter("@Code", code)
                        });
        }

        /// <summary>
        /// Returns the voltages of one family in the same Code, Caption, Description shape as
        /// GetMotorCapacities(string), with Voltage aliased as Caption.
        /// </summary>
        public DbDataReader GetVoltages(string famCode)
        {
            if (this.conn == null)
            {
                throw new System.InvalidOperationException(
                    "Connection member 'conn' cannot be null");
            }
            string voltagesCommnad =
                    "SELECT [Code], [Voltage] AS [Caption], [Description], [DisplayType], [FamilyCode] FROM [DeviceVoltages] WHERE ([DeviceVoltages].[FamilyCode] = @FamilyCode)";
            return this.ExecuteQuery(this.conn, voltagesCommnad,
                            new DbParameter[] {
                                this.CreateParameter("@FamilyCode", famCode),
                            });
        }

        /// <summary>
        /// Reads one language together with its LanguageFieldID and its full Names row, every
        /// language column included.
        /// </summary>
        public DbDataReader GetLanguage(int languageIdentifier)
        {
            if (this.conn == null)
            {
                throw new System.InvalidOperationException(
                    "Connection member 'conn' cannot be null");
            }
            StringBuilder command = new StringBuilder();
            command.AppendLine(
                "SELECT [Languages].[LanguageID], [Languages].[LanguageFieldID], [Names].*");
            command.AppendLine(
                "FROM [Languages] INNER JOIN [Names] ON [Languages].[NameID] = [Names].[NameID] ");
            command.AppendLine(
                "WHERE [Languages].[LanguageID] = @langID ");
            command.AppendLine(
                "ORDER BY [Languages].[LanguageID]");
            return this.ExecuteQuery(this.conn, command.ToString(),
                        new DbParameter[] { this.CreateParameter("@langID", languageIdentifier) });
        }

        /// <summary>
        /// Returns one zone with its names, but only if the zone is not hidden; a hidden zone
        /// yields no row.
        /// </summary>
        public DbDataReader GetZone(
            int zoneIdentifier)
        {
            if (this.conn == null)
            {
                throw new System.InvalidOperationException(
                    "Connection member 'conn' cannot be null");
            }
            StringBuilder command = new StringBuilder();
            command.AppendLine(
                "SELECT [Zones].[ZoneID], [Zones].[Name], [Names].*");
            command.AppendLine(
                "FROM [Zones] INNER JOIN [Names] ON [Zones].[NameID] = [Names].[NameID] ");
            command.AppendLine(
                "WHERE [Zones].[Hidden] = @Hidden AND [Zones].[ZoneID] = @ZoneID ");
            command.AppendLine(
                "ORDER BY [Zones].[ZoneID]");
            return this.ExecuteQuery(this.conn, command.ToString(),
                        new DbParameter[] {
                            this.CreateParameter("@Hidden", false),
                            this.CreateParameter("@ZoneID", zoneIdentifier)
                        });
        }

        /// <summary>
        /// Lists every zone not marked hidden, in ZoneID order.
        /// </summary>
        public DbDataReader GetZones()
        {
            if (this.conn == null)
            {
                throw new System.InvalidOperationException(
                    "Connection member 'conn' cannot be null");
            }
            StringBuilder command = new StringBuilder();
            command.AppendLine(
                "SELECT [Zones].[ZoneID], [Zones].[Name], [Names].*");
            command.AppendLine(
                "FROM [Zones] INNER JOIN [Names] ON [Zones].[NameID] = [Names].[NameID] ");
            command.AppendLine(
                "WHERE [Zones].[Hidden] = @Hidden  ORDER BY [Zones].[ZoneID]");
            return this.ExecuteQuery(this.conn, command.ToString(),
                        new DbParameter[] { this.CreateParameter("@Hidden", false) });
        }

        /// <summary>
        /// Returns the zone, masks and model ID of the groups that pair a model with an option
        /// board. The join to DeviceFamily keeps only models whose family row exists.
        /// </summary>
        public DbDataReader GetZones(
            int devModelId,
            int optBoardID)
        {
            if (this.conn == null)
            {
                throw new System.InvalidOperationException(
                    "Connection member 'conn' cannot be null");
            }
            StringBuilder commnd = new StringBuilder();
            commnd.AppendLine(
                "SELECT [DeviceGroups].[ZoneID], [DeviceGroups].[ZoneMask], [DeviceGroups].[ApplicationMask], [DeviceModels].[DeviceModelID] ");
            commnd.AppendLine(
                "FROM ((([DeviceFamily] INNER JOIN [DeviceModels] ON [DeviceFamily].[FamilyCode] = [DeviceModels].[FamilyCode])");
            commnd.AppendLine(
                "INNER JOIN [DeviceModelName] ON [DeviceModels].[DeviceModelID] = [DeviceModelName].[DeviceModelID])");
            commnd.AppendLine(
                "INNER JOIN [DeviceGroups] ON [DeviceModelName].[DeviceGroupID] = [DeviceGroups].[DeviceGroupID])");
            commnd.AppendLine(
                "INNER JOIN [Devices] ON [DeviceGroups].[DeviceGroupID] = [Devices].[DeviceGroupID]");
            commnd.AppendLine(
                "WHERE ([DeviceModels].[DeviceModelID] = @DeviceModelID AND [Devices].[OptionBoardID] = @OptionBoardID)");
            return this.ExecuteQuery(this.conn,
                        commnd.ToString(),
                        new DbParameter[] { this.CreateParameter("@DeviceModelID",
                            devModelId),
                            this.CreateParameter("@OptionBoardID",optBoardID)
                        });
        }

        /// <summary>
        /// Matches devices by a comms-name LIKE, connection code and mode, with no firmware bound,
        /// so every firmware variation of the model appears. The highest device firmware comes
        /// first, then the highest option-board firmware, then TypeOption ascending. The first row
        /// therefore carries the highest firmware number recorded for that model and connection.
        /// </summary>
        public DbDataReader IsFirmwareNumberInverter(
            string moveModel,
            long connCodeId,
            long devMode)
        {
            if (this.conn == null)
            {
                throw new System.InvalidOperationException(
                    "Connection member 'conn' cannot be null");
            }
            StringBuilder getFWCommand = new StringBuilder();
            getFWCommand.AppendLine(
                "SELECT [DeviceFamily].[DeviceTypeID], [DeviceModels].*, [DeviceGroups].*, [DeviceFirmwares].[FirmwareNumber] AS [DevFirmware], [DeviceFirmwares].[CASENumber], ");
            getFWCommand.AppendLine(
                "[DeviceFirmwares].[CASEVersion], [DeviceFirmwares].[IsStandard], [OptionBoards].[OptionBoardID], [OptionBoards].[OptionBoardMode], ");
            getFWCommand.AppendLine(
                "[OptionBoards].[OptionBoardName], [OptionBoardVariations].[FirmwareNumber] AS [OptBoardFirmware], [DeviceConfigString].[ConfigString] AS [DeviceConfigString], ");
            getFWCommand.AppendLine(
                "[OptionBoards].[OptionBoardGroupID], [Connections].*, [Names].*");
            getFWCommand.AppendLine(
                "FROM (((((((((((([DeviceFamily] INNER JOIN [DeviceModels] ON [DeviceFamily].[FamilyCode] = [DeviceModels].[FamilyCode])");
            getFWCommand.AppendLine(
                "INNER JOIN [DeviceModelName] ON [DeviceModels].[DeviceModelID] = [DeviceModelName].[DeviceModelID])");
            getFWCommand.AppendLine(
                "INNER JOIN [DeviceGroups] ON [DeviceModelName].[DeviceGroupID] = [DeviceGroups].[DeviceGroupID])");
            getFWCommand.AppendLine(
                "INNER JOIN [Devices] ON [DeviceGroups].[DeviceGroupID] = [Devices].[DeviceGroupID])");
            getFWCommand.AppendLine(
                "INNER JOIN [FunctionGroups] ON [Devices].[FuncGroupID] = [FunctionGroups].[FuncGroupID])");
            getFWCommand.AppendLine(
                "INNER JOIN [DeviceCommsName] ON [DeviceModels].[DeviceModelID] = [DeviceCommsName].[DeviceModelID])");
            getFWCommand.AppendLine(
                "INNER JOIN [DeviceFirmwareGroups] ON [Devices].[VariationGroupID] = [DeviceFirmwareGroups].[VariationGroupID])");
            getFWCommand.AppendLine(
                "INNER JOIN [DeviceFirmwares] ON [DeviceFirmwareGroups].[VariationID] = [DeviceFirmwares].[VariationID])");
            getFWCommand.AppendLine(
                "INNER JOIN [OptionBoards] ON [Devices].[OptionBoardID] = [OptionBoards].[OptionBoardID])");
            getFWCommand.AppendLine(
                "INNER JOIN [OptionBoardVariations] ON [OptionBoardVariations].[OptionBoardGroupID] = [OptionBoards].[OptionBoardGroupID])");
            getFWCommand.AppendLine(
                "INNER JOIN [Connections] ON [OptionBoards].[ConnectionID] = [Connections].[ConnectionID])");
            getFWCommand.AppendLine(
                "INNER JOIN [Names] ON [Connections].[NameID] = [Names].[NameID])");
            getFWCommand.AppendLine(
                "INNER JOIN [DeviceConfigString] ON [DeviceModels].[DeviceModelID] = [DeviceConfigString].[DeviceModelID]");
            getFWCommand.AppendLine(
                "WHERE ( ([DeviceCommsName].[DeviceCommsName] LIKE @ModelName ) AND");
            getFWCommand.AppendLine(
                " ([FunctionGroups].[DeviceMode] = [OptionBoards].[OptionBoardMode]) AND");
            getFWCommand.AppendLine(
                " ([Connections].[CodeID] = @CodeID) AND");
            getFWCommand.AppendLine(
                " ([FunctionGroups].[DeviceMode] = @DeviceMode) AND");
            getFWCommand.AppendLine(
                " ([DeviceCommsName].[OptionBoardID] = [Devices].[OptionBoardID]) AND");
            getFWCommand.AppendLine(
                " ([DeviceCommsName].[ZoneID] = [DeviceGroups].[ZoneID]) AND");
            getFWCommand.AppendLine(
                " ([DeviceConfigString].[DeviceGroupID] = [Devices].[DeviceGroupID]) AND ");
            getFWCommand.AppendLine(
                " ([DeviceConfigString].[OptionBoardID] = [Devices].[OptionBoardID]) AND ");
            getFWCommand.AppendLine(
                " ([DeviceConfigString].[VariationGroupID] = [Devices].[VariationGroupID]))");
            getFWCommand.AppendLine(
                "ORDER BY [DeviceFirmwares].[FirmwareNumber] DESC, [OptionBoardVariations].[FirmwareNumber] DESC, [DeviceModels].[TypeOption] ASC");
            return this.ExecuteQuery(this.conn, getFWCommand.ToString(),
                        new DbParameter[] {
                            this.CreateParameter("@ModelName", moveModel),
                            this.CreateParameter("@CodeID", connCodeId),
                            this.CreateParameter("@DeviceMode", devMode),
                        });
        }

        /// <summary>
        /// Lists the distinct models, devices and firmware variations for one family, voltage and
        /// motor capacity. Only rows whose comms name matches the device's option board and group
        /// zone, and whose config string matches the device's group, option board and variation
        /// group, are kept. The newest firmware comes first.
        /// </summary>
        public DbDataReader IsFirmwareNumberServo(
            string seriesName,
            string voltage,
            long motor)
        {
            if (this.conn == null)
            {
                throw new System.InvalidOperationException(
                    "Connection member 'conn' cannot be null");
            }
            StringBuilder getFWCommmand = new StringBuilder();
            getFWCommmand.AppendLine(
                "SELECT DISTINCT [DeviceModels].*, [DeviceModelName].[ModelName], [DeviceCommsName].[DeviceCommsName], [DeviceFirmwares].*, [Devices].*,");
            getFWCommmand.AppendLine(
                "[DeviceGroups].[ZoneID], [DeviceGroups].[ZoneMask], [DeviceGroups].[ApplicationMask]");
            getFWCommmand.AppendLine(
                "FROM (((((( [DeviceModels] INNER JOIN [DeviceModelName] ON [DeviceModels].[DeviceModelID] = [DeviceModelName].[DeviceModelID])");
            getFWCommmand.AppendLine(
                "INNER JOIN [DeviceGroups] ON [DeviceModelName].[DeviceGroupID] = [DeviceGroups].[DeviceGroupID])");
            getFWCommmand.AppendLine(
                "INNER JOIN [Devices] ON [DeviceGroups].[DeviceGroupID] = [Devices].[DeviceGroupID])");
            getFWCommmand.AppendLine(
                "INNER JOIN [DeviceFirmwareGroups] ON [Devices].[VariationGroupID] = [DeviceFirmwareGroups].[VariationGroupID])");
            getFWCommmand.AppendLine(
                "INNER JOIN [DeviceFirmwares] ON [DeviceFirmwareGroups].[VariationID] = [DeviceFirmwares].[VariationID])");
            getFWCommmand.AppendLine(
                "INNER JOIN [DeviceCommsName] ON [DeviceModels].[DeviceModelID] = [DeviceCommsName].[DeviceModelID])");
            getFWCommmand.AppendLine(
                "INNER JOIN [DeviceConfigString] ON [DeviceModels].[DeviceModelID] = [DeviceConfigString].[DeviceModelID]");
            getFWCommmand.AppendLine(
                "WHERE (([DeviceModels].[FamilyCode] = @FamilyCode) AND");
            getFWCommmand.AppendLine(
                " ([DeviceModels].[Voltage] = @Voltage) AND");
            getFWCommmand.AppendLine(
                " ([DeviceModels].[MotorCapacity] = @MotorCapacity) AND");
            getFWCommmand.AppendLine(
                " ([DeviceCommsName].[OptionBoardID] = [Devices].[OptionBoardID]) AND");
            getFWCommmand.AppendLine(
                " ([DeviceCommsName].[ZoneID] = [DeviceGroups].[ZoneID]) AND");
            getFWCommmand.AppendLine(
                " ([DeviceConfigString].[DeviceGroupID] = [Devices].[DeviceGroupID]) AND");
            getFWCommmand.AppendLine(
                " ([DeviceConfigString].[OptionBoardID] = [Devices].[OptionBoardID]) AND");
            getFWCommmand.AppendLine(
                " ([DeviceConfigString].[VariationGroupID] = [Devices].[VariationGroupID]))");
            getFWCommmand.AppendLine(
                "ORDER BY [DeviceFirmwares].[FirmwareNumber] DESC");
            return this.ExecuteQuery(this.conn, getFWCommmand.ToString(),
                            new DbParameter[] {
                                this.CreateParameter("@FamilyCode", seriesName),
                                this.CreateParameter("@Voltage", voltage),
                                this.CreateParameter("@MotorCapacity", motor)
                            });
        }

        /// <summary>
        /// Returns the device-group rows reachable from a family of the given type. An empty result
        /// means no model of that family links to a group. A group can appear once for each model
        /// name linked to it.
        /// </summary>
        public DbDataReader IsSeriesNameVisible(
            long deviceType,
            string series)
        {
            if (this.conn == null)
            {
                throw new System.InvalidOperationException(
                    "Connection member 'conn' cannot be null");
            }
            StringBuilder command = new StringBuilder();
            command.AppendLine(
                "SELECT [DeviceGroups].* FROM (( [DeviceFamily] ");
            command.AppendLine(
                "INNER JOIN [DeviceModels] ON [DeviceModels].[FamilyCode] = [DeviceFamily].[FamilyCode])");
            command.AppendLine(
                "INNER JOIN [DeviceModelName] ON [DeviceModels].[DeviceModelID] = [DeviceModelName].[DeviceModelID])");
            command.AppendLine(
                "INNER JOIN [DeviceGroups] ON [DeviceGroups].[DeviceGroupID] = [DeviceModelName].[DeviceGroupID] ");
            command.AppendLine(
                "WHERE ([DeviceFamily].[DeviceTypeID] = @DeviceTypeID) AND ([DeviceFamily].[FamilyCode] = @FamilyCode)");
            return this.ExecuteQuery(this.conn,
            command.ToString(),
            new DbParameter[] { this.CreateParameter(
                "@DeviceTypeID",
                deviceType),
                            this.CreateParameter("@FamilyCode", series)
            });
        }

        /// <summary>
        /// Lists the current entries of one device model with the localized unit column, ordered by
        /// Code.
        /// </summary>
        public virtual DbDataReader GetDeviceCurrents(
            long deviceId,
            string selLangField)
        {
            if (this.conn == null)
            {
                throw new System.InvalidOperationException(
                    "Connection member 'conn' cannot be null");
            }
            
            StringBuilder command = new StringBuilder();
            // AppendFormat adds no line break, so the \n written here keeps FROM on its own line.
            command.AppendFormat("SELECT [DeviceCurrents].*, [Units].[{0}]\n", selLangField);
            command.AppendLine("FROM [DeviceCurrents]");
            command.AppendLine("INNER JOIN [Units] ON [DeviceCurrents].[UnitID] = [Units].[UnitID]");
            command.AppendLine("WHERE ([DeviceCurrents].[DeviceModelID]=@DeviceModelID)");
            command.AppendLine("ORDER BY [DeviceCurrents].[Code]");

            // Query input parameters
            DbParameter[] commandPars;
            commandPars = new[]
            {
                this.CreateParameter("@DeviceModelID", deviceId)
            };

            return ExecuteQuery(this.conn, command.ToString(), commandPars);
        }
        
        /// <summary>
        /// Lists the motors allowed for one device-current entry, with overvelocity level,
        /// availability code and localized availability name, ordered by motor name.
        /// </summary>
        public virtual DbDataReader GetDeviceMotors(
            long deviceCurrentId,
            string selLangField)
        {
            if (this.conn == null)
            {
                throw new System.InvalidOperationException(
                    "Connection member 'conn' cannot be null");
            }

            // The verbatim string keeps its line breaks, and AppendFormat fills {0}. Any literal
            // brace added to this text would need doubling, or the format call throws
            // FormatException.
            const string sql =
@"SELECT [MotorSpecifications].*, [DeviceMotors].OvervelocityLevel, [DeviceMotorAvailabilities].Code, [Names].[{0}]
FROM ((([DeviceMotors]
INNER JOIN [MotorSpecifications] ON [DeviceMotors].[MotorSpecificationID] = [MotorSpecifications].[MotorSpecificationID])
INNER JOIN [DeviceMotorAvailabilities] ON [DeviceMotors].[AvailabilityID] = [DeviceMotorAvailabilities].[AvailabilityID])
INNER JOIN [Names] ON [Names].[NameID] = [DeviceMotorAvailabilities].[NameID])
WHERE ([DeviceMotors].[DeviceCurrentID]=@DeviceCurrentId)
ORDER BY [MotorSpecifications].[MotorName]";

            var command = new StringBuilder();
            command.AppendFormat(sql, selLangField);

            // Query input parameters
            DbParameter[] commandPars;
            commandPars = new[]
            {
                this.CreateParameter("@DeviceCurrentId", deviceCurrentId)
            };

            return ExecuteQuery(this.conn, command.ToString(), commandPars);
        }

        /// <summary>
        /// Creates the command on the given connection, attaches parameters when there are any, and
        /// executes it, writing the statement and the affected row count to Trace. It checks
        /// neither the connection's state nor whether it is null; the public overload does that for
        /// conn.
        /// </summary>
        protected void ExecuteNonQuery(DbConnection connection,
            string stmt,
            DbParameter[] pars)
        {
            Trace.WriteLine("Execute NonQuery " + stmt);
            DbCommand command = connection.CreateCommand();
            if (pars != null)
            {
                command.Parameters.AddRange(pars);
            }

            command.CommandText = stmt;
            int afRow = command.ExecuteNonQuery();
            Trace.WriteLine(afRow + " Rows affected.");
            return;
        }

        /// <summary>
        /// Form without parameters; passing null means AddRange is skipped.
        /// </summary>
        protected void ExecuteNonQuery(DbConnection connection, string stmt)
        {
            this.ExecuteNonQuery(connection, stmt, null);
            return;
        }

        /// <summary>
        /// Runs cmdtext as a stored-procedure name rather than as SQL text and returns the open
        /// reader. pars must not be null, because it goes straight to AddRange.
        /// </summary>
        protected DbDataReader ExecuteProcedure(DbConnection connection,
            string cmdtext, DbParameter[] pars)
        {
            DbCommand command = connection.CreateCommand();
            command.CommandType = CommandType.StoredProcedure;
            command.CommandText = cmdtext;
            command.Parameters.AddRange(pars);
            return command.ExecuteReader();
        }

        /// <summary>
        /// Shorthand for a query without parameters; the null array skips AddRange.
        /// </summary>
        protected DbDataReader ExecuteQuery(DbConnection connection, string sql)
        {
            return this.ExecuteQuery(connection, sql, null);
        }

        /// <summary>
        /// Central step for every lookup: it builds a command on the given connection, adds any
        /// parameters, and runs it only if the connection is exactly Open. Any other state, Closed
        /// or Broken included, returns null without executing, so a closed database shows up as a
        /// null reader rather than an exception. The reader is returned open, and the caller owns
        /// it.
        /// </summary>
        protected DbDataReader ExecuteQuery(DbConnection connection,
           string sql, DbParameter[] pars)
        {
            DbDataReader ret;
            DbCommand command = connection.CreateCommand();
            command.CommandText = sql;
            if (pars != null)
            {
                command.Parameters.AddRange(pars);
            }
            // Example: after Close(), conn is kept but Closed, so GetZones() passes its null check
            // and then receives null from here.
            if (connection.State == ConnectionState.Open)
            {
                ret = command.ExecuteReader();

                return ret;
            }
            return null;
        }

        /// <summary>
        /// Marked Conditional on VIEWQUERIES, so calls to it are compiled only when that symbol is
        /// defined. It walks stack frames from index 0 up to index 4 and writes the first method
        /// name that does not start with Execute to Trace, under the Queries category, then stops.
        /// </summary>
        [Conditional("VIEWQUERIES")]
        private void PrintQueryName()
        {
            int level = 0;
            StackTrace stackTrace = new StackTrace();
            do
            {
                StackFrame stackFrame = stackTrace.GetFrame(level++);
                string originMethod = stackFrame.GetMethod().Name;
                if (!originMethod.StartsWith("Execute"))
                {
                    Trace.WriteLine("Called query " +
                        stackFrame.GetMethod().Name, "Queries");
                    break;
                }
                else
                {
                    string file = stackTrace.GetFrame(level).GetFileName();
                }
            }
            while (level < 5);
        }
    }
}
