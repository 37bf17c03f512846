/*
 * Turns a reader over unit rows into a Hashtable keyed by UnitID. Each value is a UnitExtRecord
 * with the unit type and the text for the requested language.
 */
using System.Collections;
using System.Data.Common;
using Omron.Common.DataModel;

namespace Omron.Drives.Db
{
    internal class DbUnitsHastableBuilder : DbExtHashtableBuilder
    {

        public override Hashtable BuildHashtable(DbDataReader reader, LanguageType languageType)
        {
            var result = new Hashtable();

            while (reader.Read())
            {
                int unitID = GetInt32(reader, "UnitID");
                var currentRecord = new UnitExtRecord(unitID, GetInt32(reader, "UnitType"),
                                                      GetTranslation(reader, languageType));
                // Hashtable.Add throws on a UnitID seen twice, so duplicate unit rows stop the
                // build.
                result.Add(unitID, currentRecord);
            }

            if (reader != null)
            {
                // The reader is closed here, so this method owns it and callers must not read from
                // it afterwards.
                reader.Close();
            }

            return result;
        }
    }
}
