/*
 * Wraps a DbDataReader for typed field access and resolves localized unit, option, name and help
 * text by id or by ExternalQueriesName.
 */
using System.Collections.Generic;
using System.Data.Common;

using Omron.Common.DataModel;

namespace Omron.Drives.Db
{
    public interface IDataReaderManager
    {
        ICAUnitExtRecord GetUnits(ExternalQueriesName queryName, string language);

        IEnumerable<ICAOptionExtRecord> GetParameterOptions(int id, string language);
        string GetUnitText(int id, string language);

        ICAUnitExtRecord GetUnitFromID(int unitId, string language);

        string GetName(ExternalQueriesName queryName, string language);

        string GetNameFromID(string language, int nameID);

        string GetHelp(int helpId, string language);

        /// <summary>
        /// The typed getters below take only a field name, so the reader they read from is the one
        /// supplied here.
        /// </summary>
        void SetDataReader(DbDataReader reader);

        bool GetBool(string fieldName);

        double GetDouble(string fieldname);

        int GetInt32(string fieldname);

        long GetInt64(string fieldname);

        string GetString(string fieldname);

        bool IsNull(string fieldname);
    }
}
