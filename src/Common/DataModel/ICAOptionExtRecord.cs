namespace Omron.Common.DataModel
{
    /// <summary>
    /// One option of a parameter, read from the Options Ext table.
    /// </summary>
    public interface ICAOptionExtRecord
    {
        int OptionId { get; }

        int OptionOrder { get; }

        double OptionNumber { get; }

        string Text { get; }

        string Misc { get; }
    }
}
