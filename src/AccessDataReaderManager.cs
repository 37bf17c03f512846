/*
 * Reads unit records for Access databases with the shared database reader logic, changing only how
 * a unit is found by id.
 */
using System.Data.Common;
using Omron.Common.DataModel;

namespace Omron.Drives.Db
{
    internal class AccessDataReaderManager : DatabaseDataReaderManager
    {
        public AccessDataReaderManager(DbDataReader reader, IDataProvider accesProvider)
            : base(reader, accesProvider)
        {
        }

        public AccessDataReaderManager(IDataProvider accesProvider)
                : base(accesProvider)
        {
        }

        public override ICAUnitExtRecord GetUnitFromID(int unitId, string language)
        {
            var provider = Provider as IExtDataProvider;
            // When the provider also implements IExtDataProvider, the unit comes from its
            // extension data and the language is ignored. Otherwise the base database lookup runs.
            var unitRecord = provider == null ? base.GetUnitFromID(unitId, language) : provider.GetExtUnit(unitId);
            return unitRecord;
        }
    }
}
