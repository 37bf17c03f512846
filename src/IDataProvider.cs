/*
 * Declares the read-side contract for the drives database. A provider is opened on a path with
 * Open or OpenToUpdate, exposes its DbConnection and IsOpen flag, answers many lookup queries, and
 * is shut with Close or ForcedClose. Most queries hand back a DbDataReader, a forward-only cursor
 * the caller steps through row by row. GetCompleteDevices, GetVoltages(), GetMotorCapacities() and
 * GetDevices() instead return a DataTable. Lookups filter by keys such as device type, series
 * name, voltage, motor, connection code, firmware, case number and case version, and many also
 * take a language or selected-language field.
 */
using System.Data.Common;
using System.Data;

namespace Omron.Drives.Db
{
    public interface IDataProvider
    {
        bool IsOpen { get; }
        /// <summary>
        /// Exposes the underlying ADO.NET DbConnection; IDataUpdateStrategy.GetCommand and
        /// InsertUpgradeControls take a DbConnection of this kind.
        /// </summary>
        DbConnection Connection { get; }

        void Close();

        DbDataReader GetDeviceProfiles();

        DbDataReader GetApplications();

        DbDataReader GetCommsErr(string errorCode, string language);

        DbDataReader GetModelsFromOptionBoardName(string optionBoardName);

        /// <summary>
        /// stdOrAdv is an int, unlike the long keys around it. The WithConnection variant below
        /// drops it and takes a specs string instead.
        /// </summary>
        DbDataReader GetCompatibleDeviceEV(string voltage, long motor, long devType, string seriesName,
                                           long connCodeId, long devMode, long optionBoardFirmware, int stdOrAdv, string language);

        DbDataReader GetCompatibleDeviceWithConnection(string voltage, long motorid, string specs, long devType,
                                                      string seriesName, long connCodeId, long devMode, long optionBoardFirmware, string language);

        DbDataReader GetConnections(string modelCode, int varGroupId);

        /// <summary>
        /// Conversion queries take a source and target name pair, often with a KVA or motor value.
        /// Rules, questions and variations are then fetched by a single numeric id.
        /// </summary>
        DbDataReader GetConversionConnection(string source, string target, long sourceConnID);

        /// <summary>
        /// A DataTable, unlike a reader, holds its rows in memory and stays usable after the
        /// connection is closed.
        /// </summary>
        DataTable GetCompleteDevices(int applicationType);

        DataTable GetVoltages();

        DataTable GetMotorCapacities();

        DbDataReader GetConversionFirmwares(string source, string target, long fwnumber, long casenumber, long caseversion);

        DbDataReader GetConversionKVA(string sourceKVA, string source, string target);

        DbDataReader GetConversionKVAMotors(string sourceKVA, string source, string target, string sourceMotor);

        DbDataReader GetConversionQuestions(long conRuleID);

        DbDataReader GetConversionMotors(string source, string target, string sourceKVA);

        DbDataReader GetConversionRules(long conRuleID);

        DbDataReader GetConversionSeries(string sourcedisplayname, long sourcefirmware, string sourceKVA, long sourceconnection);

        DbDataReader GetConversionVariation(long conVarID);

        DbDataReader GetDeviceConnection(long connID);

        /// <summary>
        /// Overloaded with the next member: this form selects by connection group, the other by
        /// device type and display name. Both take the language field.
        /// </summary>
        DbDataReader GetDeviceConnections(long conngroupID, string sellangfield);

        DbDataReader GetDeviceConnections(string sellangfield, long devicetypeID, string displayname);

        /// <summary>
        /// Takes two firmware values, firmwareBase and firmwareTop, besides optionBoardFirmware,
        /// where most device queries take a single firmware number.
        /// </summary>
        DbDataReader GetDeviceEV(long devType, string seriesName, string voltage, long motor, long connCodeId,
                                 long devMode, long firmwareBase, long firmwareTop, long optionBoardFirmware, int stdOrAdv, string language);

        DbDataReader GetDeviceFunctions(string group);

        DataTable GetDevices();

        DbDataReader GetDevices(long devicetypeid, string displayserie);

        DbDataReader GetDeviceType(string displayName);

        DbDataReader GetDeviceTypeConnections(long deviceType, string selLangField);

        DbDataReader GetDeviceTypes(string sellangfield);

        DbDataReader GetDeviceTypeSeries(long devicetypeID);

        /// <summary>
        /// Overloaded: this form keys on device group plus firmware, case number and case version;
        /// the next takes only a variation id.
        /// </summary>
        DbDataReader GetDeviceVariation(long devGroup, long fw, long caseNum, long caseVer);

        DbDataReader GetDeviceVariation(long varId);

        /// <summary>
        /// Three connection lookups: this one takes series, voltage, motor and specs, the next a
        /// model string with one firmware, and the ById form a device id.
        /// </summary>
        DbDataReader GetDeviceWithConnection(long firmwareNumber, long caseNumber, long caseVersion,
                                                       string specs, long devType, string seriesName, string voltage, long motor,
                                                       long connCodeId, long devMode, long optionBoardFw);

        DbDataReader GetDeviceWithConnection(long devType, string moveModel, long connCodeId, long devMode, long fw, long optionBoardFw);

        DbDataReader GetDeviceWithConnectionById(long firmwareNumber, long caseNumber, long caseVersion, long devType,
                                                         long devId, long connCodeId, long devMode, long optionBoardFw);

        /// <summary>
        /// Unlike the WithConnection queries, this one takes the connection as a string code and
        /// the option board by name and firmware.
        /// </summary>
        DbDataReader GetDeviceWithoutConnection(long caseNumber, long caseVersion, long deviceTypeID, string seriesName, string voltage, long motor, string opboardname, long opboardFW, string connectionCode, string specs);

        DbDataReader GetDevTypeSerOptBoards(int deviceType, int mode);

        DbDataReader GetDisplayName(string series, long mode);

        DbDataReader GetDisplayVoltage(string seriesname, long displayType, string voltage);

        DbDataReader GetDisplayVoltageCode(string seriesname, long displayType, string code);

        DbDataReader GetFamilies(int typeId);

        DbDataReader GetFirmwareNumber(long devGroup);

        DbDataReader GetFirmwareNumber(string seriesName, string voltage, long motor);

        DbDataReader GetFirmwares(int modelID);

        /// <summary>
        /// Every filter is a string except standardOnly, a bool. The motor value arrives as the
        /// string dbmaxmotor, while other queries pass motor as a long.
        /// </summary>
        DbDataReader GetFirmwareVariations(string optboard, string spec, string specialSpec, string typeOption, bool standardOnly, string displayName, string voltage, string dbmaxmotor);

        DbDataReader GetFunctionBlockArguments(int functionBlockId, int functionBlockGroupId, string language);

        DbDataReader GetFunctionBlocksGroup(int functionBlockGroup, string language);

        DbDataReader GetGraphs(long graphGroup, string selLangField);

        DbDataReader GetHelp(long helpId);

        DbDataReader GetIsFirmwareStandard(long deviceGroup, long firmwareNumber, long caseNumber, long caseVersion);

        DbDataReader GetLanguage(int languageIdentifier);

        /// <summary>
        /// A LanguageDataRequired value chooses between all language data and only the selected
        /// language.
        /// </summary>
        DbDataReader GetLanguages(LanguageDataRequired datarequired, string selLangField);

        DbDataReader GetModels(int devType, string famCode);

        DbDataReader GetModels(string pattern);

        DbDataReader GetMotorCapacities(string famCode);

        DbDataReader GetMotorCapacityFromVoltageAndCapacity(string seriesName, long displayType, int capacity, string voltage);

        DbDataReader GetMotorCapacityFromCode(string seriesName, long displayType, string code, string voltage);

        DbDataReader GetMotorCapacityFromFamilyAndVoltage(string family, string serie, string voltage, int devType, int displayType);

        DbDataReader GetMotorCapacityStr(string seriesName, long displayType, long motor, string voltage);

        DbDataReader GetFirmwareNumberWithRevision(string seriesName, string voltage, long motor, long revisionNumber, long fw);

        /// <summary>
        /// A MotorDataType value is passed with the series and code to name the kind of motor data
        /// wanted.
        /// </summary>
        DbDataReader GetMotorData(string series, string code, MotorDataType motordata);

        DbDataReader GetName(int nameId);

        /// <summary>
        /// GetName is overloaded on an int or a string id.
        /// </summary>
        DbDataReader GetName(string nameId);

        DbDataReader GetOldMotorEncoder(string motorCode, string voltageCode, string encoderId, string displayType);

        DbDataReader GetOldMotorSizes(string motorId, string sizeId, string displayType);

        DbDataReader GetOldMotorTypeInfo(string codeId, string displayType);

        DbDataReader GetOldMotorVoltages(string voltagecodeId, string displayType);

        DbDataReader GetOptBoardAndTypeID(string modelname, string conncode);

        DbDataReader GetOptionBoardFirmwareVariations(long optionBoardID, int optionBoardMode);

        DbDataReader GetOptionBoardID(string opboardName);

        DbDataReader GetOptionBoardVariation(long varId);

        DbDataReader GetOptionBoardVariation(long optionBoardGroup, long fw, long baseParamGroup);

        DbDataReader GetOptions(long optionID);

        DbDataReader GetOptions(long optionID, string language);

        DbDataReader GetFBOptions(long optionID, string language);

        DbDataReader GetParameterCategories(long zone, long parID, bool isCategory, string selLangField);

        DbDataReader GetParameterCategoriesID(long zone, long parID);

        DbDataReader GetParameters(long zoneId, long paramGroup, long addressType);

        /// <summary>
        /// Adds a language and an int zone to the three long keys of the overload above.
        /// </summary>
        DbDataReader GetParameters(long zoneId, long paramGroup, long addressType, string language, int zone);

        DbDataReader GetParametersControl(long zoneId, long paramGroup, long addressType);

        DbDataReader GetParametersMonitor(long zoneId, long paramGroup, long addressType);

        DbDataReader GetParametersSpecialVariations(long paramId, long devGroup, string selLangField);

        DbDataReader GetStatus(long statusGroup,string selLangField);

        DbDataReader GetTypes();

        DbDataReader GetUnits(long unitsID);

        DbDataReader GetUnits();

        DbDataReader GetUpgradeControl();

        DbDataReader GetVersionControl();

        DbDataReader GetVoltageAndMotorFromKVA(long devType, string seriesName, string kvaValue);

        DbDataReader GetVoltageDescription(string seriesName, long displayType, string voltage);

        DbDataReader GetVoltageFromCode(long displayType, string seriesName, string code);

        DbDataReader GetVoltages(string famCode);

        DbDataReader GetZone(int zoneIdentifier);

        DbDataReader GetZones();

        DbDataReader GetZones(int devModelId, int optBoardID);

        DbDataReader GetDeviceCurrents(long deviceId, string selLangField);

        DbDataReader GetDeviceMotors(long deviceCurrentId,  string selLangField);

        /// <summary>
        /// These checks return a DbDataReader rather than a bool, so the caller reads the answer
        /// from the returned rows.
        /// </summary>
        DbDataReader IsFirmwareNumberInverter(string moveModel, long connCodeId, long devMode);

        DbDataReader IsFirmwareNumberServo(string seriesName, string voltage, long motor);

        DbDataReader IsSeriesNameVisible(long deviceType, string series);

        /// <summary>
        /// Open and OpenToUpdate both take a database path. IDataUpdateStrategy.StartTransaction
        /// and UpgradeTables receive providers of this type.
        /// </summary>
        void Open(string path);

        void OpenToUpdate(string path);

        void ForcedClose();
    }
}
