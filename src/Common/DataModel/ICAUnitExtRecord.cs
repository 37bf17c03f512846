namespace Omron.Common.DataModel
{
    /// <summary>
    /// One unit, read from the Units Ext table.
    /// </summary>
    public interface ICAUnitExtRecord
    {
        int UnitId { get; }

        int UnitType { get; }

        string Text { get; }
    }
}
