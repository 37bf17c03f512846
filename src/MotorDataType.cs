/*
 * Names the kinds of motor data that GetMotorData can be asked for, from series name and capacity
 * to brake and connector.
 */
namespace Omron.Drives.Db
{
    public enum MotorDataType
    {
        InfoSeriesName,
        InfoData,
        InfoCapacity,
        InfoVoltage,
        InfoEncoder,
        InfoDesignProc,
        InfoGearRatio,
        InfoGearType,
        InfoShaftEnd,
        InfoBrake,
        InfoConnector,
        InfoOptionalSpecs,
        SpecialRpm,
        OptTypeDescr,
    }
}
