namespace Omron.Drives.Db
{
    /// <summary>
    /// The stdOrAdv value of the device queries that selects standard firmware.
    /// </summary>
    public enum DeviceFirmwareType
    {
        Standard = 6
    }
}
