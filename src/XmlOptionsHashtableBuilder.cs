/*
 * Groups XML option records by their OptionID into a Hashtable whose values are lists of
 * ICAOptionExtRecord, keeping the records in the order they are enumerated. Attribute values are
 * read through the base class helpers.
 */
using System.Collections;
using System.Collections.Generic;
using System.Xml.Linq;
using Omron.Common.DataModel;

namespace Omron.Drives.Db
{
    /// <summary>
    /// Defines the behaviour of the xml option hash table builder.
    /// </summary>
    internal class XmlOptionsHashtableBuilder : XmlExtHashtableBuilder
    {
        /// <summary>
        /// The option id.
        /// </summary>
        private const string OptionId = "OptionID";

        /// <summary>
        /// The option order.
        /// </summary>
        private const string OptionOrder = "OptionOrder";

        /// <summary>
        /// The option number.
        /// </summary>
        private const string OptionNumber = "OptionNumber";

        /// <summary>
        /// The misc.
        /// </summary>
        private const string Misc = "Misc";



        /// <summary>
        /// Builds a specialized collection.
        /// </summary>
        public override Hashtable BuildHashtable(IEnumerable<XElement> records)
        {
            Hashtable hashtable = new Hashtable();

            foreach (XElement record in records)
            {
                // All five attributes must be present on every record. A missing attribute or an
                // unparsable number throws CAException and stops the whole build.
                int optionId = RetrieveIntData(record, OptionId);
                int optionOrder = RetrieveIntData(record, OptionOrder);
                double optionNumber = RetrieveDoubleData(record, OptionNumber);
                string text = RetrieveTextData(record, Text);
                var misc = RetrieveTextData(record, Misc);

                ICAOptionExtRecord optionRecord = new OptionExtRecord(optionId, optionOrder, optionNumber, text, misc);

                // The indexer returns null for an id not seen yet, so the first record of each id
                // starts a new list.
                var optionExtRecords = hashtable[optionId] as List<ICAOptionExtRecord>;

                if (optionExtRecords == null)
                {
                    optionExtRecords = new List<ICAOptionExtRecord> { optionRecord }; 
                    hashtable.Add(optionId, optionExtRecords);
                }
                else
                {
                    // Later records with the same id are appended. For example, three records with
                    // OptionID 5 give key 5 holding a three-item list.
                    optionExtRecords.Add(optionRecord);
                }
            }

            return hashtable;
        }
    }
}
