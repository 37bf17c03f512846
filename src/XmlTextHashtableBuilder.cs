/*
 * Turns XML record elements into a Hashtable that maps the integer in the column named at
 * construction to each record's Text field. The key column is fixed per builder instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Linq;
using Omron.Common.DataModel;

namespace Omron.Drives.Db
{
    internal class XmlTextHashtableBuilder : XmlExtHashtableBuilder
    {
        private readonly string keyColumnName;

        public XmlTextHashtableBuilder(string keyColumnName)
        {
            this.keyColumnName = keyColumnName;
        }

        public override Hashtable BuildHashtable(IEnumerable<XElement> records)
        {
            if (records == null)
            {
                throw new ArgumentNullException("records");
            }

            // An empty key column name is rejected as well, before any record is read.
            if (string.IsNullOrEmpty(keyColumnName))
            {
                throw new CAException("The provided column name must be string.");
            }

            var result = new Hashtable();

            foreach (XElement record in records)
            {
                int keyValue = RetrieveIntData(record, keyColumnName);
                string text = RetrieveTextData(record, Text);
                // Hashtable.Add throws on a repeated key, so two records with the same id stop the
                // build partway.
                result.Add(keyValue, text);
            }

            return result;
        }
    }
}
