namespace Omron.Common.DataModel
{
    /// <summary>
    /// Result codes of operations on the database files. Success is 1, as UpgradeResult.Successful.
    /// </summary>
    public enum ReturnCode
    {
        Success = 1,
        DiscAccessViolation,
        DatabaseCorrupted
    }
}
