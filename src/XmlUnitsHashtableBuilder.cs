using System.Collections;
using System.Xml.Linq;
using System.Collections.Generic;

namespace Omron.Drives.Db
{
    /// <summary>
    /// A class responsible for generating a hashtable containing the UnitID/UnitType/Text triad
    /// </summary>
    internal class XmlUnitsHashtableBuilder : XmlExtHashtableBuilder
    {
        #region Constants

        private const string UnitId = "UnitID";
        private const string UnitType = "UnitType";

        #endregion Constants

        #region Methods

        /// <summary>
        /// Retrieves the unit data and builds a hashtable representing a Units table
        /// </summary>
        /// <param name="records">A collection of XElement objects representing the xml recored</param>
        /// <returns>The Units hashtable</returns>
        public override Hashtable BuildHashtable(IEnumerable<XElement> records)
        {
            Hashtable caTable = new Hashtable();

            foreach (XElement record in records)
            {
                // Missing elements are handled however RetrieveIntData handles them.
                int unitId = RetrieveIntData(record, XmlUnitsHashtableBuilder.UnitId);
                int unitType = RetrieveIntData(record, XmlUnitsHashtableBuilder.UnitType);
                string description = RetrieveTextData(record, XmlExtHashtableBuilder.Text);

                // Hashtable.Add throws ArgumentException on a duplicate UnitID, so the whole build
                // fails if a duplicate is present.
                caTable.Add(unitId, new UnitExtRecord(unitId, unitType, description));
            }

            return caTable;
        }

        #endregion Methods        
    }
}
