/*
 * Names the queries that a reader manager's lookup methods take as a selector, covering
 * parameters, motors, names and units.
 */
using Omron.Common.DataModel;

namespace Omron.Drives.Db
{
    public enum ExternalQueriesName
    {
        ParametersMonitors,
        ParametersControl,
        ParametersEdit,
        ParametersSpecialVariations,
        ParametersCategories,
        MotorInformation,
        MotorInfoData,
        MotorInfoEncoder,
        DeviceMotors,
        GetName,
        GetUnits,
    }
}
