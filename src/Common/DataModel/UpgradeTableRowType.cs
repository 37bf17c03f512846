namespace Omron.Common.DataModel
{
    /// <summary>
    /// The UpgradeAction of a row in an upgrade package. Deleted is 1, the value that
    /// UpgradeManager.DELETEVALUE names.
    /// </summary>
    public enum UpgradeTableRowType
    {
        Added = 0,
        Deleted = 1,
        Modified = 2
    }
}
