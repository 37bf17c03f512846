/*
 * Holds one row read from an extension table of the update database: its key, upgrade action and
 * text in one language, plus the order, number and misc values used only for Options, or the unit
 * type used only for Units.
 */
namespace Omron.Drives.Db
{
    internal class DbExtDataRow
    {

        #region Constants

        /// <summary>
        /// Four of these names serve both as SELECT column names and as XML record attribute names;
        /// UpgradeAction is only a column and Text is only an attribute.
        /// </summary>
        public const string OptOrderString = "OptionOrder";
        public const string OptNumberString = "OptionNumber";
        public const string MiscString = "Misc";
        public const string UnitTypeString = "UnitType";
        public const string UpgradeActionString = "UpgradeAction";
        public const string TextString = "Text";

        #endregion

        #region Valiables

        int extId;
        int upgradeAction;

        int optionOrder;
        double optionNumber;
        string misc;

        int unitType;

        string text;

        #endregion

        public DbExtDataRow()
        {
        }

        public int ExtId { get { return this.extId; } set { this.extId = value; } }

        public int UpgradeAction { get { return this.upgradeAction; } set { this.upgradeAction = value; } }

        public int UnitType { get { return this.unitType; } set { this.unitType = value; } }

        public double OptionNumber { get { return this.optionNumber; } set { this.optionNumber = value; } }

        public int OptionOrder { get { return this.optionOrder; } set { this.optionOrder = value; } }

        public string Misc { get { return this.misc; } set { this.misc = value; } }

        public string Text { get { return this.text; } set { this.text = value; } }
        
    }
}
