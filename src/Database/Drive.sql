-- The drive database schema, as the SQLite provider's queries read it.
-- A drive database is an SQLCipher file keyed with the provider's password.
-- The names, helps, error texts, options and units of each language live in the Ext XML files.

CREATE TABLE VersionControl (DesignVersion INTEGER, DatabaseVersion INTEGER);
CREATE TABLE UpgradesControl (UpgradeId INTEGER PRIMARY KEY, Date DATETIME, Comment TEXT);

CREATE TABLE Languages (LanguageID INTEGER PRIMARY KEY, LCID INTEGER, NameID INTEGER, LanguageToken TEXT, LanguageFieldID TEXT);
CREATE TABLE Applications (ID INTEGER PRIMARY KEY, Code TEXT);
CREATE TABLE DeviceProfiles (OrderID INTEGER);
CREATE TABLE Zones (ZoneID INTEGER PRIMARY KEY, Name TEXT, NameID INTEGER, Hidden INTEGER);

CREATE TABLE DeviceTypes (DeviceTypeID INTEGER PRIMARY KEY, NameID INTEGER);
CREATE TABLE DeviceFamily (FamilyCode TEXT PRIMARY KEY, DeviceTypeID INTEGER, FamilySeries TEXT);
CREATE TABLE DeviceModels (DeviceModelID INTEGER PRIMARY KEY, FamilyCode TEXT, TypeOption TEXT, Voltage TEXT, MotorCapacity INTEGER, Specifications TEXT, SpecialSpecifications TEXT, KVAValue TEXT);
CREATE TABLE DeviceModelName (DeviceModelID INTEGER, DeviceGroupID INTEGER, ModelName TEXT);
CREATE TABLE DeviceDisplay (DeviceDisplayID INTEGER PRIMARY KEY, DisplayName TEXT, DisplayType INTEGER, ConfigName TEXT);
CREATE TABLE DeviceGroups (DeviceGroupID INTEGER PRIMARY KEY, DeviceDisplayID INTEGER, ZoneID INTEGER, ZoneMask INTEGER, ApplicationMask INTEGER);
CREATE TABLE Devices (DeviceGroupID INTEGER, OptionBoardID INTEGER, VariationGroupID INTEGER, FuncGroupID INTEGER);
CREATE TABLE DeviceCommsName (DeviceModelID INTEGER, OptionBoardID INTEGER, ZoneID INTEGER, DeviceCommsName TEXT, DeviceCommsProperties TEXT);
CREATE TABLE DeviceConfigString (DeviceModelID INTEGER, DeviceGroupID INTEGER, OptionBoardID INTEGER, VariationGroupID INTEGER, ConfigString TEXT);
CREATE TABLE DeviceFirmwareGroups (VariationGroupID INTEGER, VariationID INTEGER);
CREATE TABLE DeviceFirmwares (VariationID INTEGER PRIMARY KEY, FirmwareNumber INTEGER, CASENumber INTEGER, CASEVersion INTEGER, IsStandard INTEGER);
CREATE TABLE DeviceVoltages (FamilyCode TEXT, DisplayType INTEGER, Code TEXT, Voltage TEXT, Description TEXT);
CREATE TABLE DeviceMotorCapacities (FamilyCode TEXT, DisplayType INTEGER, Code TEXT, MotorCapacity INTEGER, RelatedVoltage TEXT, Hidden INTEGER, Comment TEXT);
CREATE TABLE DeviceCurrents (DeviceCurrentID INTEGER PRIMARY KEY, DeviceModelID INTEGER, Code TEXT);
CREATE TABLE DeviceMotors (DeviceCurrentID INTEGER, MotorSpecificationID INTEGER, AvailabilityID INTEGER, OvervelocityLevel REAL);
CREATE TABLE DeviceMotorAvailabilities (AvailabilityID INTEGER PRIMARY KEY, Code TEXT, NameID INTEGER);
CREATE TABLE MotorSpecifications (MotorSpecificationID INTEGER PRIMARY KEY, MotorName TEXT);

CREATE TABLE OptionBoards (OptionBoardID INTEGER PRIMARY KEY, OptionBoardName TEXT, OptionBoardMode INTEGER, OptionBoardGroupID INTEGER, ConnectionID INTEGER);
CREATE TABLE OptionBoardVariations (VariationID INTEGER PRIMARY KEY, OptionBoardGroupID INTEGER, FirmwareNumber INTEGER, BaseParameterGroupID INTEGER, Comment TEXT);
CREATE TABLE Connections (ConnectionID INTEGER PRIMARY KEY, Code TEXT, CodeID INTEGER, NameID INTEGER, GenericNameID INTEGER, ConfigString TEXT, AddressType INTEGER);
CREATE TABLE FunctionGroups (FuncGroupID INTEGER PRIMARY KEY, DeviceMode INTEGER);
CREATE TABLE Functions (FuncID INTEGER, FuncGroupID INTEGER, Mode INTEGER);
CREATE TABLE FunctionDetails (FuncID INTEGER, ApplicationMask INTEGER);

CREATE TABLE Parameters (ParameterID INTEGER PRIMARY KEY, ParameterCode TEXT, ParameterGroupID INTEGER, ZoneID INTEGER, AddressID INTEGER);
CREATE TABLE ParametersControl (ParameterCode TEXT, ParameterGroupID INTEGER, ZoneID INTEGER, AddressId INTEGER);
CREATE TABLE ParametersMonitor (ParameterCode TEXT, ParameterGroupID INTEGER, ZoneID INTEGER, AddressId INTEGER);
CREATE TABLE ParameterAddresses (AddressId INTEGER PRIMARY KEY, AddressType INTEGER);
CREATE TABLE ParameterCategories (ParameterID INTEGER, ZoneID INTEGER, CategoryID INTEGER, SubCategoryID INTEGER);
CREATE TABLE Categories (CategoryID INTEGER PRIMARY KEY, NameID INTEGER, CategoryOrder INTEGER);
CREATE TABLE SubCategories (SubCategoryID INTEGER PRIMARY KEY);
CREATE TABLE ParameterVariations (ParameterVariationID INTEGER PRIMARY KEY, ParameterID INTEGER);
CREATE TABLE SpecialVariations (ParameterVariationID INTEGER, DeviceModelID INTEGER);
CREATE TABLE Options (OptionID INTEGER, OptionOrder INTEGER, OptionNumber REAL, English TEXT, German TEXT, French TEXT, Spanish TEXT, Italian TEXT, Japanese TEXT, Korean TEXT, Russian TEXT, Turkish TEXT, ChineseSimplified TEXT, ChineseTraditional TEXT, PRIMARY KEY (OptionID, OptionOrder));
CREATE TABLE Status (StatusID INTEGER PRIMARY KEY);
CREATE TABLE StatusGroups (StatusGroupID INTEGER, StatusID INTEGER, VariationContext TEXT);
CREATE TABLE Graphs (GraphID INTEGER PRIMARY KEY, DiagramID INTEGER);
CREATE TABLE GraphGroups (GraphGroupID INTEGER, GraphID INTEGER, VariationContext TEXT);
CREATE TABLE Diagrams (DiagramID INTEGER PRIMARY KEY, DiagramRule TEXT);
CREATE TABLE Errors (ErrorCodeID TEXT PRIMARY KEY);

CREATE TABLE FunctionBlocks (FunctionBlockGroupID INTEGER, FunctionBlockCommandID INTEGER, VariationContext TEXT);
CREATE TABLE FunctionBlockCommands (FunctionBlockCommandID INTEGER PRIMARY KEY, Autocomplete TEXT, Code TEXT, Token TEXT, Snippet TEXT, IndentationProperty INTEGER, OperatorDisplay TEXT, Command TEXT, Type INTEGER, Length INTEGER, NameID INTEGER, HelpID INTEGER, CategoryID INTEGER, ImageID INTEGER);
CREATE TABLE FunctionBlockImages (FunctionBlockImageID INTEGER PRIMARY KEY, Image BLOB, SmallImage BLOB);
CREATE TABLE FunctionBlockArguments (FunctionBlockArgumentID INTEGER PRIMARY KEY, CategoryID INTEGER, Code TEXT, RangeLower REAL, RangeUpper REAL, Type INTEGER, Visible INTEGER, Role INTEGER, NameID INTEGER, UnitID INTEGER, OptionVariationID INTEGER);
CREATE TABLE FunctionBlockCommandArguments (FunctionBlockCommandID INTEGER, FunctionBlockArgumentID INTEGER, ArgumentNumber INTEGER, BitOffset INTEGER, BitLength INTEGER, "Default" TEXT);
CREATE TABLE FunctionBlockOptions (FunctionBlockGroupID INTEGER, OptionVariationID INTEGER, OptionID INTEGER);

CREATE TABLE Conversions (ConversionID INTEGER PRIMARY KEY, SourceDeviceDisplayID INTEGER, TargetDeviceDisplayID INTEGER, SourceFamilyCode TEXT, TargetFamilyCode TEXT, ZoneMask INTEGER);
CREATE TABLE ConversionsConnections (ConversionID INTEGER, SourceConnectionCodeID INTEGER);
CREATE TABLE ConversionsFirmwares (ConversionID INTEGER, SourceFirmwareNumber INTEGER, SourceCASENumber INTEGER, SourceCASEVersion INTEGER);
CREATE TABLE ConversionsKVAs (ConversionID INTEGER, SourceKVAValue TEXT);
CREATE TABLE ConversionsKVAMotors (ConversionID INTEGER, SourceKVAValue TEXT, SourceMotorName TEXT, TargetMotorCapacity INTEGER, TargetVoltage TEXT, TargetSpecs TEXT, ConversionVariationID INTEGER);
CREATE TABLE ConversionsRules (ConversionsRuleID INTEGER, ParameterCode TEXT);
CREATE TABLE ConversionsVariations (VariationID INTEGER PRIMARY KEY);
CREATE TABLE ConversionsQuestions (ConversionsRuleID INTEGER, QuestionCode TEXT);

CREATE TABLE Motors (SeriesName TEXT PRIMARY KEY);
CREATE TABLE MotorCapacities (SeriesName TEXT, CapacityCode TEXT);
CREATE TABLE MotorVoltages (SeriesName TEXT, VoltageCode TEXT);
CREATE TABLE MotorSerialEncoder (SeriesName TEXT, EncoderCode TEXT);
CREATE TABLE MotorDesignRevision (SeriesName TEXT, DesignRevisionCode TEXT);
CREATE TABLE MotorGearRatio (SeriesName TEXT, GearRatioCode TEXT);
CREATE TABLE MotorGearType (SeriesName TEXT, GearTypeCode TEXT);
CREATE TABLE MotorShaftEndSpec (SeriesName TEXT, ShaftEndSpecCode TEXT);
CREATE TABLE MotorBrakeSpec (SeriesName TEXT, BrakeSpecCode TEXT);
CREATE TABLE MotorConnectorSpecs (SeriesName TEXT, ConnectorSpecCode TEXT);
CREATE TABLE MotorOptionalSpecs (SeriesName TEXT, OptionalSpecsCode TEXT);
CREATE TABLE MotorSpecialRPM (SeriesName TEXT, SpecialRPMCode TEXT);
CREATE TABLE MotorOptTypeDescr (SeriesName TEXT, Code TEXT);
CREATE TABLE OldMotors (CodeID TEXT, DisplayType TEXT);
CREATE TABLE OldMotorsVoltages (CodeID TEXT, DisplayType TEXT);
CREATE TABLE OldMotorsSizes (MotorCodeID TEXT, CodeID TEXT, DisplayType TEXT);
CREATE TABLE OldMotorsEncoderType (MotorCodeID TEXT, VoltageCodeID TEXT, EncoderID TEXT, DisplayType TEXT);
