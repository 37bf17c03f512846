using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Omron.Common.DataModel;

namespace Omron.Drives.Db
{
    /// <summary>
    /// Defines the behaviour of the xml option ext hash table builder.
    /// </summary>
    internal abstract class XmlExtHashtableBuilder
    {
        /// <summary>
        /// Name of the text attribute.
        /// </summary>
        protected const string Text = "Text";

        /// <summary>
        /// Builds a specialized collection.
        /// </summary>
        public abstract Hashtable BuildHashtable(IEnumerable<XElement> records);

        /// <summary>
        /// Retrieves int32 values.
        /// </summary>
        /// <param name="record"> The xml element. </param>
        /// <param name="columnName"> The column name. </param>
        /// <returns> The value. </returns>
        protected static int RetrieveIntData(XElement record, string columnName)
        {
            if (record == null)
            {
                throw new ArgumentNullException("record");
            }

            if (string.IsNullOrEmpty(columnName))
            {
                throw new ArgumentException("columnName");
            }

            // Attributes are matched by local name only, so namespaces are ignored and the first
            // matching attribute is used.
            XAttribute attribute = record.Attributes().FirstOrDefault(p => p.Name.LocalName.Equals(columnName));

            if (attribute == null)
            {
                throw new CAException(string.Format(CultureInfo.CurrentCulture, "The provided XML attribute does not exist: {0}", columnName));
            }

            int value;

            // Parsing uses the invariant culture, so the result does not depend on the machine
            // culture. NumberStyles.Integer allows a sign and surrounding whitespace but not
            // thousands separators or decimals, so "1.0" throws.
            if (!int.TryParse(attribute.Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
            {
                throw new CAException(string.Format(CultureInfo.CurrentCulture, "The value cannot be parsed as integer: {0}", attribute.Value));
            }

            return value;
        }

        /// <summary>
        /// Retrieves double values.
        /// </summary>
        /// <param name="record"> The xml element. </param>
        /// <param name="columnName"> The column name. </param>
        /// <returns> The value. </returns>
        protected static double RetrieveDoubleData(XElement record, string columnName)
        {
            if (record == null)
            {
                throw new ArgumentNullException("record");
            }

            if (string.IsNullOrEmpty(columnName))
            {
                throw new ArgumentException("columnName");
            }

            XAttribute attribute = record.Attributes().FirstOrDefault(p => p.Name.LocalName.Equals(columnName));

            if (attribute == null)
            {
                throw new CAException(string.Format(CultureInfo.CurrentCulture, "The provided XML attribute does not exist: {0}", columnName));
            }

            double value;

            // NumberStyles.Number accepts a decimal point and thousands separators, such as
            // "1,234.5", but not an exponent, so "1e3" throws.
            if (!double.TryParse(attribute.Value, NumberStyles.Number, CultureInfo.InvariantCulture, out value))
            {
                throw new CAException(string.Format(CultureInfo.CurrentCulture, "The value cannot be parsed as double: {0}", attribute.Value));
            }

            return value;
        }

        /// <summary>
        /// Retrieves text values.
        /// </summary>
        /// <param name="record"> The xml element. </param>
        /// <param name="columnName"> The column name. </param>
        /// <returns> The value. </returns>
        protected static string RetrieveTextData(XElement record, string columnName)
        {
            if (record == null)
            {
                throw new ArgumentNullException("record");
            }

            if (string.IsNullOrEmpty(columnName))
            {
                throw new ArgumentException("columnName");
            }

            XAttribute attribute = record.Attributes().FirstOrDefault(p => p.Name.LocalName.Equals(columnName));

            if (attribute == null)
            {
                throw new CAException(string.Format(CultureInfo.CurrentCulture, "The provided XML attribute does not exist: {0}", columnName));
            }

            // An empty attribute returns an empty string; only a missing attribute throws.
            return attribute.Value;
        }
    }
}
