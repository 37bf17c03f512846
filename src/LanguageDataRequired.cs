/*
 * Selects whether language queries cover every language or only the selected one.
 */
namespace Omron.Drives.Db
{
    public enum LanguageDataRequired
    {
        AllLanguageData,
        SelLanguageData
    }
}
