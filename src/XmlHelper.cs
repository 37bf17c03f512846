/*
 * Builds the paths of per-language XML extension files for a database, and pulls record elements
 * out of a loaded XML document. CreateFileName maps a LanguageType to a culture suffix and joins
 * it to a path from CreateFileNameFragment. That path puts the file in an Ext folder beside the
 * database and swaps the .cxd ending for Ext. RetrieveRecords finds a top-level table element by
 * name and returns its children.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Omron.Common.DataModel;
using System.Text.RegularExpressions;

namespace Omron.Drives.Db
{
    public static class XmlHelper
    {
        /// <summary>
        /// Column names used as keys when reading XML records.
        /// </summary>
        public const string DescriptionId = "DescriptionID";
        public const string HelpId = "HelpID";
        public const string NameId = "NameID";
        public const string OptionId = "OptionID";
        public const string UnitId = "UnitID";

        /// <summary>
        /// Suffixes appended to the Ext file name. English is also the one used for any unlisted
        /// language.
        /// </summary>
        private const string DeXmlFileExt = ".de.xml";
        private const string EnXmlFileExt = ".en.xml";
        private const string EsXmlFileExt = ".es.xml";
        private const string FrXmlFileExt = ".fr.xml";
        private const string ItXmlFileExt = ".it.xml";
        private const string JaXmlFileExt = ".ja.xml";
        private const string KoXmlFileExt = ".ko.xml";
        private const string RuXmlFileExt = ".ru.xml";
        private const string TrXmlFileExt = ".tr.xml";
        private const string ZhCnXmlFileExt = ".zh-CN.xml";
        private const string ZhTwXmlFileExt = ".zh-TW.xml";

        private const string ExtFragment = "Ext";

        public static string CreateFileName(string databaseFileName, LanguageType language)
        {
            string fileName = string.Empty;

            // Example with a backslash as the platform separator: "C:\db\a.cxd" and French give
            // "C:\db\Ext" plus "\aExt", then ".fr.xml", so the result is "C:\db\Ext\aExt.fr.xml".
            switch (language)
            {
                case LanguageType.French:
                    fileName = string.Format(CultureInfo.InvariantCulture, "{0}{1}", 
                        CreateFileNameFragment(databaseFileName), FrXmlFileExt);
                    break;
                case LanguageType.Spanish:
                    fileName = string.Format(CultureInfo.InvariantCulture, "{0}{1}",
                        CreateFileNameFragment(databaseFileName), EsXmlFileExt);
                    break;
                case LanguageType.German:
                    fileName = string.Format(CultureInfo.InvariantCulture, "{0}{1}", 
                        CreateFileNameFragment(databaseFileName), DeXmlFileExt);
                    break;
                case LanguageType.Italian:
                    fileName = string.Format(CultureInfo.InvariantCulture, "{0}{1}", 
                        CreateFileNameFragment(databaseFileName), ItXmlFileExt);
                    break;
                case LanguageType.Japanese:
                    fileName = string.Format(CultureInfo.InvariantCulture, "{0}{1}", 
                        CreateFileNameFragment(databaseFileName), JaXmlFileExt);
                    break;
                case LanguageType.Russian:
                    fileName = string.Format(CultureInfo.InvariantCulture, "{0}{1}", 
                        CreateFileNameFragment(databaseFileName), RuXmlFileExt);
                    break;
                case LanguageType.Turkish:
                    fileName = string.Format(CultureInfo.InvariantCulture, "{0}{1}", 
                        CreateFileNameFragment(databaseFileName), TrXmlFileExt);
                    break;
                case LanguageType.Korean:
                    fileName = string.Format(CultureInfo.InvariantCulture, "{0}{1}", 
                        CreateFileNameFragment(databaseFileName), KoXmlFileExt);
                    break;
                case LanguageType.ChineseSimplified:
                    fileName = string.Format(CultureInfo.InvariantCulture, "{0}{1}", 
                        CreateFileNameFragment(databaseFileName), ZhCnXmlFileExt);
                    break;
                case LanguageType.ChineseTraditional:
                    fileName = string.Format(CultureInfo.InvariantCulture, "{0}{1}", 
                        CreateFileNameFragment(databaseFileName), ZhTwXmlFileExt);
                    break;
                // English and any language not listed above fall back to the .en.xml suffix.
                default:
                    fileName = string.Format(CultureInfo.InvariantCulture, "{0}{1}", 
                        CreateFileNameFragment(databaseFileName), EnXmlFileExt);
                    break;
            }

            return fileName;
        }

        public static IEnumerable<XElement> RetrieveRecords(XDocument xdoc, string tableName)
        {
            var records = new List<XElement>();

            // A null document or a missing root throws. A table name with no matching element
            // returns an empty list rather than null.
            if (xdoc == null)
            {
                throw new ArgumentNullException("xdoc");
            }

            // Retrieve the root element
            if (xdoc.Root == null)
            {
                throw new CAException("The XML root element is null.");
            }

            // Find top level table description
            XElement table = xdoc.Root.Elements().FirstOrDefault(p => p.Name.LocalName.Equals(tableName, StringComparison.InvariantCulture));

            // Only the first direct child whose local name matches exactly and case-sensitively is
            // used. LocalName drops any namespace before comparing.
            if (table != null)
            {
                records = table.Elements().ToList();
            }

            return records;
        }

        private static string CreateFileNameFragment(string sqliteDbFileName)
        {
            // The directory part keeps its trailing separator, a backslash or a slash. It is empty
            // when the name has no separator, which leaves just "Ext".
            string path = string.Format(CultureInfo.InvariantCulture,
                                        "{0}{1}", 
                                        Regex.Match(sqliteDbFileName, @"(.*[\\/])").Value, 
                                        ExtFragment);

            // Takes everything after the last backslash or slash. For a bare name, this is the
            // whole string.
            string name = Regex.Match(sqliteDbFileName, @"[^\\/]*$").Value;

            // Only a lowercase ".cxd" at the very end is replaced. So "a.cxd" becomes "aExt",
            // while "a.db" stays "a.db" and later becomes "a.db.en.xml".
            string nameWithExt = Regex.Replace(name, @"\.cxd$", ExtFragment);

            // Joins with the platform separator. On Linux, "/db/a.cxd" gives "/db/Ext/aExt", and a
            // bare "a.cxd" gives "Ext/aExt".
            return string.Format(CultureInfo.InvariantCulture, "{0}{1}{2}", path, System.IO.Path.DirectorySeparatorChar, nameWithExt);
        }
    }
}
