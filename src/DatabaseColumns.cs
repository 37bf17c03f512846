/*
 * Column name constants shared by queries and readers, so each name is spelled in one place.
 */
namespace Omron.Drives.Db
{
    public static class DatabaseColumns
    {
        public const string DEVICECOMMSNAME = "DeviceCommsName";
        public const string APPLICATIONMASK = "ApplicationMask";
        public const string ZONEMASK = "ZoneMask";
        public const string CODEID = "CodeID";
    }
}
