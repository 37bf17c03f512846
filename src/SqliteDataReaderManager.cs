/*
 * A SQLite reader manager that answers names, helps, units and options from the extension provider
 * instead of database queries. Each lookup casts the provider to IExtDataProvider. Ids come either
 * from arguments or from columns of the current reader row, and every language argument is
 * ignored.
 */
using System.Data.Common;
using System.Collections.Generic;
using Omron.Common.DataModel;

namespace Omron.Drives.Db
{
    internal class SqliteDataReaderManager : BaseDataReaderManager
    {
        public SqliteDataReaderManager(DbDataReader reader, IDataProvider sqliteProvider)
            : base(reader, sqliteProvider)
        {
        }

        public SqliteDataReaderManager(IDataProvider sqliteProvider)
            : base(sqliteProvider)
        {
        }

        private IExtDataProvider ExternalProvider
        {
            get
            {
                // This is null when the provider does not implement IExtDataProvider. The
                // overrides below use it without a check, so they throw with such a provider.
                IExtDataProvider provider = Provider as IExtDataProvider;
                return provider;
            }
        }

        public override string GetName(ExternalQueriesName queryName, string language)
        {
            // The query name is not used. The NameID column of the current row picks the text, so
            // the reader must be positioned on a row.
            return ExternalProvider.GetExtText(this.GetInt32("NameID"), ExtTableName.Names);
        }

        public override string GetNameFromID(string language, int nameID)
        {
            return ExternalProvider.GetExtText(nameID, ExtTableName.Names); ;
        }

        public override string GetHelp(int helpId, string language)
        {
            return ExternalProvider.GetExtText(helpId, ExtTableName.Helps);
        }

        public override ICAUnitExtRecord GetUnits(ExternalQueriesName queryName, string language)
        {
            // As in GetName, the id comes from the current row's UnitID column rather than from an
            // argument.
            var uRecord = ExternalProvider.GetExtUnit(GetInt32("UnitID"));
            return uRecord;
        }

        public override string GetUnitText(int id, string language)
        {
            // Returns only the Text of the unit record looked up by id.
            return ExternalProvider.GetExtUnit(id).Text;
        }

        public override ICAUnitExtRecord GetUnitFromID(int unitId, string language)
        {
            return ExternalProvider.GetExtUnit(unitId);
        }

        public override IEnumerable<ICAOptionExtRecord> GetParameterOptions(int id, string language)
        {
            return ExternalProvider.GetExtOptions(id);
        }
    }
}
