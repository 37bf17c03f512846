/*
 * An immutable unit record holding an id, a type and display text. Values are set once in the
 * constructor because the setters are private.
 */
using Omron.Common.DataModel;

namespace Omron.Drives.Db
{
    public class UnitExtRecord:ICAUnitExtRecord
    {
        public UnitExtRecord(int unitId, int unitType, string text)
        {
            UnitId = unitId;
            UnitType = unitType;
            Text = text;
        }
        
        public int UnitId
        {
            get;
            private set;
        }

        public int UnitType
        {
            get;
            private set;
        }

        public string Text
        {
            get;
            private set;
        }
    }
}
