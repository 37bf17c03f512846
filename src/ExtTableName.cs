/*
 * Names the extension tables that can be requested for loading into an id lookup.
 */
using Omron.Common.DataModel;

namespace Omron.Drives.Db
{
    public enum ExtTableName
    {
        ErrorsDescriptions,
        Helps,
        Names,
        Options,
        Units
    }
}
