/*
 * Extends IDataProvider with external tables. LoadDbExtension loads them for a path and language,
 * and they are read back as text, options or units by integer key and table name.
 */
using System.Collections.Generic;

using Omron.Common.DataModel;

namespace Omron.Drives.Db
{
    namespace ExtTables
    {
        internal interface IExtImplementor
        {
            void Load();

            System.Collections.Hashtable LoadHashTable(ExtTableName tableName);

            void FinishLoading();

            void ValidateData();
        }
    }
    
    public interface IExtDataProvider : IDataProvider
    {
        string GetExtText(int key, ExtTableName tableName);

        IEnumerable<ICAOptionExtRecord> GetExtOptions(int optionId);

        ICAUnitExtRecord GetExtUnit(int key);

        void LoadDbExtension(string databasePath, LanguageType language);

        bool ExternalTableContainsKey(int key, ExtTableName tableName);
    }
}
