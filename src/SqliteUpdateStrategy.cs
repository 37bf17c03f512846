/*
 * Upgrades a database from an update database. Plain tables go through the base strategy inside
 * its SQLite transaction, while extension tables named by ExtTableName are merged into one XML
 * file per language next to the database. StartTransaction copies the source folder to a temporary
 * folder so that Rollback can copy it back after the base rollback. For each extension table and
 * language, rows are read from the update database and matched against the file's records by ID,
 * and also by option order for Options. Each match is then replaced or removed, unmatched
 * additions are appended, and the file is re-sorted and saved. Validate checks every existing
 * language file against an embedded XSD.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;
using System.Diagnostics;

using Omron.Common.DataModel;

namespace Omron.Drives.Db
{
    internal class SqliteUpdateStrategy: BaseUpdateStrategy<SQLiteCommand, SQLiteParameter, SQLiteTransaction>
    {
        #region Private Variables

        /// <summary>
        /// Folder given to StartTransaction; Rollback restores the backup into it.
        /// </summary>
        string sourcePath;

        /// <summary>
        /// Temporary backup folder, named ext inside the system temp path; CopyFolder replaces it
        /// wholesale on each backup.
        /// </summary>
        string extTemporal;

        /// <summary>
        /// False when the backup copy failed; Rollback then leaves the source folder alone.
        /// </summary>
        bool backupDone;

        #endregion

        #region Private Methods
        /// <summary>
        /// Validates each language file that exists for the database path, skipping NoTextLanguage.
        /// Absent files are skipped, and the first invalid file ends the loop with an
        /// UpgradeException from ValidateSchema.
        /// </summary>
        private static void CheckXmlSchema(string dbpath)
        {

            string fileName = string.Empty;
            XDocument xdoc;

            foreach (LanguageType lanType in Enum.GetValues(typeof(LanguageType)))
            {

                if (!lanType.ToString().Equals(LanguageType.NoTextLanguage.ToString(), StringComparison.InvariantCulture))
                {
                    fileName = XmlHelper.CreateFileName(dbpath, lanType);

                    if (File.Exists(fileName))
                    {
                        xdoc = XDocument.Load(fileName);
                        ValidateSchema(xdoc);
                    }

                }

            }

        }

        private static void ValidateSchema(XDocument xdoc)
        {

            bool error = false;

            XmlSchemaSet schemas = new XmlSchemaSet();
            // The schema is read from a resource embedded in this assembly and registered under
            // the empty target namespace.
            using (Stream xsdReader = Assembly.GetExecutingAssembly().GetManifestResourceStream("Omron.Drives.Db.ExtTables.ExternalDBFileSchema.xsd"))
            using (XmlReader schemaReader = XmlReader.Create(xsdReader))
            {
                schemas.Add(string.Empty, schemaReader);
            }

            // The handler only records that an error occurred, so validation covers the whole
            // document instead of throwing on the first problem. Passing true stores schema info
            // on each node, which DumpInvalidNodes reads afterwards.
            xdoc.Validate(schemas, delegate(object sender, ValidationEventArgs e) { error = true;}, true);

            if (error)
            {
                StringBuilder sb = new StringBuilder();
                DumpInvalidNodes(xdoc.Root, sb);
                throw new UpgradeException(string.Format("Invalid XML {0}", sb.ToString()));
            }

        }

        private static void DumpInvalidNodes(XElement el, StringBuilder dumpBuilder)
        {

            if (el.GetSchemaInfo().Validity != XmlSchemaValidity.Valid)
            {

                dumpBuilder.AppendFormat("Invalid Element {0}\r\n", el.AncestorsAndSelf().InDocumentOrder().Aggregate(string.Empty, (s, i) => { return s + "/" + i.Name.ToString(); }));

            }

            foreach (XAttribute at in el.Attributes())
            {
                if (at.GetSchemaInfo().Validity != XmlSchemaValidity.Valid)
                {
                    dumpBuilder.AppendFormat("Invalid Attribute {0}\r\n", at.Parent.AncestorsAndSelf().InDocumentOrder().Aggregate(string.Empty, (s, i) => { return s + "/" + i.Name.ToString(); }) + "/@" + at.Name.ToString());
                }
            }

            foreach (XElement child in el.Elements())
            {

                DumpInvalidNodes(child, dumpBuilder);

            }


        }
        
        #endregion

        #region Implmentation of IUpdateStrategy

        public override DataAdapter GetDataAdapter(string tableName, string connectionString)
        {

            // SelectTable is a format string that takes the table name; the adapter builds its own
            // connection from the connection string.
            DataAdapter da = new SQLiteDataAdapter(string.Format(CultureInfo.InvariantCulture, SelectTable, tableName), connectionString);
            return da;
        }

        /// <summary>
        /// Walks the table rows in lstab and upgrades only user tables: rows not typed TABLE, the
        /// UpgradesControl table and names containing "MSys" are skipped. Extension tables go to
        /// the XML files, and their first failure stops the loop; other tables are upgraded in the
        /// shared SQLite transaction. Any exception is traced and turns the result into false
        /// instead of propagating.
        /// </summary>
        public override bool UpgradeTables(DataTable lstab, IDataProvider dataProvider, IDataProvider updateDataProvider)
        {

            bool returnValue = true;

            try
            {
                string table;
                string tableType;
                
                foreach (DataRow drTab in lstab.Rows)
                {
                    table = drTab[UpgradeManager.TABLENAMEORDINALPOSITION].ToString();
                    tableType = drTab[UpgradeManager.TYPEORDINALPOSITION].ToString();

                    if (tableType.Equals("TABLE", StringComparison.InvariantCultureIgnoreCase)
                        && table != "UpgradesControl" && table.IndexOf("MSys", 0) == -1)
                    {
                        // To External DB Files
                        if (IsExtTable(table))
                        {
                            // A false result ends the loop and becomes the return value; continue
                            // keeps an extension table out of the SQLite path.
                            returnValue = UpgradeExtTable(table, updateDataProvider);
                            if (!returnValue) break;
                            continue;
                        }

                        // To Single Sqlite DB
                        UpgradeTable(table, dataProvider.Connection, updateDataProvider.Connection, Transaction);

                    }
                }

            }
            catch (Exception ex)
            {
                returnValue = false;

                Trace.WriteLine("Error in UpgradeTable: " + ex.Message);
            }

            return returnValue;

        }

        /// <summary>
        /// Must run before Rollback can restore anything: it starts the base transaction, records
        /// the source folder and then snapshots it.
        /// </summary>
        public override void StartTransaction(IDataProvider dataProvider, string sourcePath)
        {                

            base.StartTransaction(dataProvider, sourcePath);

            // GetTempPath ends with a separator, so this names a folder called ext inside the temp
            // folder.
            this.extTemporal = Path.GetTempPath() + "ext";
            this.sourcePath = sourcePath;

            //backup Ext folder
            this.backupDone = true;
            // A failed copy is not treated as an error here; it only disables the restore in
            // Rollback.
            try
            {
                CopyFolder(sourcePath, this.extTemporal);
            }
            catch (UpgradeException)
            {
                this.backupDone = false;
            }

        }

        /// <summary>
        /// Rolls back the SQLite work first, then restores the extension files. The restore goes
        /// through CopyFolder, which deletes the source folder before copying the backup in. A disc
        /// access failure partway through can therefore leave the folder incomplete, and it is
        /// reported as DatabaseCorrupted; other upgrade errors return their own code.
        /// </summary>
        public override long Rollback()
        {
            base.Rollback();
            
            // Restore Ext files
            if (this.backupDone)
            {
                try
                {
                    // restore ext existing files
                    CopyFolder(extTemporal, sourcePath);
                    // The backup is deleted only after a successful restore.
                    Directory.Delete(this.extTemporal, true);
                }
                catch (UpgradeException ex)
                {                    
                    Trace.WriteLine(string.Format(CultureInfo.InvariantCulture, "Error executing upgrade Error: {0}", ex.Message));

                    if (ex.Error == (long)ReturnCode.DiscAccessViolation)
                    {
                        ex.Error = (long)ReturnCode.DatabaseCorrupted;
                    }

                    return ex.Error;
                }

            }

            return (int)ReturnCode.Success;

        }

        /// <summary>
        /// Only the XML language files are checked here.
        /// </summary>
        public override void Validate(string databasePath)
        {
            CheckXmlSchema(databasePath);
        }

        protected override string GetInsertUpgradeControlsQuery(UpgradeVerBase upgrade)
        {
            // Single quotes are doubled, as InsertUpgrades asks, so the comment stays in its literal.
            string sqlStatementInsert = string.Format(CultureInfo.InvariantCulture, InsertUpgrades, upgrade.Id, upgrade.Date.ToString("s", CultureInfo.InvariantCulture), upgrade.Description.Replace("'", "''"));
            return sqlStatementInsert;
        }

        #endregion

        #region External Db

        /// <summary>
        /// For each language except NoTextLanguage, reads the table's rows, with that language's
        /// text column, from the update database. It merges them into the matching language file of
        /// the database being upgraded. A language with no rows, or whose file does not exist, is
        /// skipped and counts as success; the first file that fails ends the loop with false.
        /// </summary>
        private bool UpgradeExtTable(string tabName, IDataProvider updateDataProvider)
        {

            Stopwatch watch = Stopwatch.StartNew();

            bool returnValue = true;

            foreach (LanguageType lanType in Enum.GetValues(typeof(LanguageType)))
            {


                if (!lanType.ToString().Equals(LanguageType.NoTextLanguage.ToString()))
                {
                    IList<DbExtDataRow> rowList = new List<DbExtDataRow>();

                    // Get Ext Table Values
                    DbCommand cmd = updateDataProvider.Connection.CreateCommand();
                    // Selects the key, the type-specific columns, the text column named after the
                    // language, and UpgradeAction.
                    cmd.CommandText = GetTableQuery(tabName, lanType);
                    cmd.CommandType = CommandType.Text;

                    using (DbDataReader reader = cmd.ExecuteReader())
                    {
                        
                        this.GetDbExtensionRow(reader, ref rowList, tabName, lanType);

                        // Update Rows in existing files
                        if (rowList.Count() != 0)
                        {
                            // The file name comes from the base DatabasePath, not from the
                            // sourcePath stored by StartTransaction.
                            string fileName = XmlHelper.CreateFileName(DatabasePath, lanType);
                            if (File.Exists(fileName))
                            {
                                returnValue = UpgradeExtFile(fileName, tabName, rowList);
                                if (!returnValue) break;
                            }
                        }

                    }

                }

            }

            watch.Stop();
            Trace.WriteLine("Updating tabName -> " + tabName + " took: " + watch.ElapsedMilliseconds.ToString(CultureInfo.InvariantCulture) + "ms.");

            return returnValue;

        }

        /// <summary>
        /// Loads the file, sorts the table's records and merges each row into them. The file is
        /// saved only when at least one row matched an existing record or was appended. A missing
        /// table element, or any exception (including malformed records found while sorting or
        /// searching), yields false.
        /// </summary>
        private bool UpgradeExtFile(string extFilePath, string tabName, IEnumerable<DbExtDataRow> rowList)
        {
            bool returnValue = true;
            bool changed = false;

            try
            {
                XElement tableXElem;
                XDocument xdoc;

                if (this.LoadExtFile(extFilePath, tabName, out xdoc, out tableXElem))
                {

                    // Sorting up front puts the records in ID order, which the early exit in
                    // SearchNode relies on; this list is a snapshot taken before any row is
                    // applied.
                    IEnumerable<XElement> elements = this.OrderAndConvertElements(tableXElem, tabName);

                    foreach (DbExtDataRow dataRow in rowList)
                    {

                        bool result = this.UpdateExtFileRow(tableXElem, elements, dataRow, tabName);

                        if (result) changed = true;

                    }

                    if (changed)
                    {
                        // Sorting again moves appended records into ID order before saving; the
                        // returned list is not used afterwards.
                        elements = this.OrderAndConvertElements(tableXElem, tabName);
                        xdoc.Save(extFilePath);
                    }

                }
                else
                {
                    returnValue = false;
                }

            }
            catch (Exception)
            {
                returnValue = false;
            }

            return returnValue;

        }

        /// <summary>
        /// Returns true along with the table element when the root has a direct child whose name
        /// equals tabName exactly. Otherwise it returns false, with xdoc still loaded and
        /// tableXElem null. A file that is not well-formed XML throws from Load.
        /// </summary>
        private bool LoadExtFile(string extFilePath, string tabName, out XDocument xdoc, out XElement tableXElem)
        {

            tableXElem = null;

            xdoc = XDocument.Load(extFilePath);

            if (xdoc.Root != null)
            {
                tableXElem = xdoc.Root.Elements().FirstOrDefault(p => p.Name.ToString().Equals(tabName, StringComparison.InvariantCulture));

                if (tableXElem != null)
                {
                    return true;
                }

            }

            return false;

        }

        /// <summary>
        /// Replaces the table element's children with the sorted list, so the document itself ends
        /// up ordered, and returns that list.
        /// </summary>
        private IEnumerable<XElement> OrderAndConvertElements(XElement tableXElem, string tabName)
        {

            IEnumerable<XElement> elements = this.OrderElements(tableXElem, tabName);

            if (elements != null)
            {
                tableXElem.ReplaceAll(elements);
            }
            else
            {
                throw new CAException("An error raised while ordering Elements");
            }
            
            return elements;

        }

        /// <summary>
        /// Case-sensitive match of the table name against the ExtTableName members.
        /// </summary>
        private bool IsExtTable(string tabName)
        {
            bool returnvalue = false;

            foreach (ExtTableName table in Enum.GetValues(typeof(ExtTableName)))
            {
                if (tabName.Equals(table.ToString(), StringComparison.InvariantCulture))
                {
                    returnvalue = true;
                    break;
                }
            }

            return returnvalue;
        }

        /// <summary>
        /// Maps each reader row to a DbExtDataRow. A null text column becomes an empty string;
        /// Options rows also take order, number and misc (a null misc also becomes empty), and
        /// Units rows take the unit type. Column names must match the ones GetTableQuery selected,
        /// or GetOrdinal fails.
        /// </summary>
        private void GetDbExtensionRow(DbDataReader reader, ref IList<DbExtDataRow> rowList, string tableName, LanguageType language)
        {

            while (reader.Read())
            {

                DbExtDataRow row = new DbExtDataRow();

                // ExtId
                row.ExtId = reader.GetInt32(reader.GetOrdinal(this.GetTableID(tableName)));

                // Text
                row.Text = string.Empty;
                if (!reader.IsDBNull(reader.GetOrdinal(language.ToString())))
                {
                    row.Text = reader.GetString(reader.GetOrdinal(language.ToString()));
                }

                // Upgrade Action
                row.UpgradeAction = reader.GetInt32(reader.GetOrdinal(DbExtDataRow.UpgradeActionString));

                if (tableName.Equals(ExtTableName.Options.ToString(), StringComparison.InvariantCulture))
                {
                    row.OptionOrder = reader.GetInt32(reader.GetOrdinal(DbExtDataRow.OptOrderString));
                    row.OptionNumber = reader.GetDouble(reader.GetOrdinal(DbExtDataRow.OptNumberString));
                    row.Misc = string.Empty;
                    if (!reader.IsDBNull(reader.GetOrdinal(DbExtDataRow.MiscString)))
                    {
                        row.Misc = reader.GetString(reader.GetOrdinal(DbExtDataRow.MiscString));
                    }
                }
                else if (tableName.Equals(ExtTableName.Units.ToString(), StringComparison.InvariantCulture))
                {
                    row.UnitType = reader.GetInt32(reader.GetOrdinal(DbExtDataRow.UnitTypeString));
                }

                rowList.Add(row);

            }
            // Closed here even though the caller's using block also disposes the reader.
            reader.Close();

        }

        /// <summary>
        /// Builds the SELECT for one table and language. For Units and a language value L it yields
        /// "SELECT UnitID, UnitType, L, UpgradeAction FROM Units"; Options puts OptionOrder,
        /// OptionNumber and Misc after the key instead.
        /// </summary>
        private string GetTableQuery(string tabName, LanguageType language)
        {
            StringBuilder sb = new StringBuilder();


            // Table Key Column

            sb.AppendFormat("SELECT {0}, ", this.GetTableID(tabName));

            if (tabName.Equals(ExtTableName.Options.ToString(), StringComparison.InvariantCulture))
            {
                sb.AppendFormat("{0}, {1}, {2}, ", DbExtDataRow.OptOrderString, DbExtDataRow.OptNumberString, DbExtDataRow.MiscString);
            }
            else if (tabName.Equals(ExtTableName.Units.ToString(), StringComparison.InvariantCulture))
            {
                sb.AppendFormat("{0}, ", DbExtDataRow.UnitTypeString);
            }

            

            sb.AppendFormat("{0}, {1} FROM {2}", language.ToString(), DbExtDataRow.UpgradeActionString, tabName);


            return sb.ToString();

        }

        /// <summary>
        /// Makes destination a copy of source: any existing destination folder is deleted first,
        /// then every file in every subfolder is copied. Any failure, including a missing source,
        /// is rethrown as an UpgradeException that carries only the message.
        /// </summary>
        private void CopyFolder(string source, string destination)
        {

            try
            {

                if (Directory.Exists(destination))
                {
                    Directory.Delete(destination, true);
                }

                Directory.CreateDirectory(destination);

                foreach (string file in Directory.GetFiles(source, "*.*", SearchOption.AllDirectories))
                {
                    // Destination paths are formed by text replacement of the source prefix, which
                    // keeps subfolder layout, and each subfolder is created first.
                    Directory.CreateDirectory(Path.GetDirectoryName(file.Replace(source, destination)));
                    File.Copy(file, file.Replace(source, destination));
                }
            }
            catch (Exception ex)
            {
                throw new UpgradeException(ex.Message);
            }

        }


        /// <summary>
        /// Applies one row to the table's records. Rows whose action is Added or Modified update a
        /// matching record or are appended; any other action removes a matching record, and does
        /// nothing when none matches. Returns true when a record was found (updated or removed) or
        /// appended, which tells the caller the file must be saved.
        /// </summary>
        private bool UpdateExtFileRow(XElement tableXElem, IEnumerable<XElement> orderedElements, DbExtDataRow dataRow, string table)
        {
            bool changed = false;
            bool addorupdate = dataRow.UpgradeAction == (int) UpgradeTableRowType.Added || dataRow.UpgradeAction == (int) UpgradeTableRowType.Modified;
            
            // Search Text in the node list
            bool found = SearchNode(dataRow, table, addorupdate, orderedElements);

            // Not Search then Add Xelement
            if (!found)
            {
                // Add Node
                if (addorupdate)
                {
                
                    XElement element;

                    // No Elements in the file
                    if (!orderedElements.Any())
                    {
                        // With no record to copy, a template is built with empty ID, type-specific
                        // and Text attributes, which WriteXElement then fills; for Options it also
                        // adds Misc.
                        element = new XElement("Record");

                        element.SetAttributeValue(this.GetTableID(table), string.Empty);

                        if (table.Equals(ExtTableName.Options.ToString(), StringComparison.InvariantCulture))
                        {
                            element.SetAttributeValue(DbExtDataRow.OptOrderString, string.Empty);
                            element.SetAttributeValue(DbExtDataRow.OptNumberString, string.Empty);
                        }
                        else if (table.Equals(ExtTableName.Units.ToString(), StringComparison.InvariantCulture))
                        {
                            element.SetAttributeValue(DbExtDataRow.UnitTypeString, string.Empty);
                        }

                        element.SetAttributeValue(DbExtDataRow.TextString, string.Empty);

                        element = WriteXElement(table, dataRow, element, false);
                    }
                    else
                    {
                        // Otherwise the first record is copied so the new one has the same
                        // attribute set; WriteXElement overwrites the ID and its own fields, and
                        // any other attributes keep the copied values.
                        XElement firstElement = new XElement(orderedElements.First());
                        element = WriteXElement(table, dataRow, firstElement, false);
                    }

                    // Appended at the end; the re-sort before saving moves it into place.
                    tableXElem.Add(element);

                    // Changed
                    changed = true;
                }
            }


            return found || changed;

        }

        /// <summary>
        /// Sorts by the numeric ID attribute, and for Options also by OptionOrder, returning a
        /// materialized list. The int casts throw when an attribute is missing or not an integer.
        /// For Options records with ID/order 7/2, 3/1 and 7/1, the result is 3/1, 7/1, 7/2.
        /// </summary>
        private IEnumerable<XElement> OrderElements(XElement tableXElem, string table)
        {
            IEnumerable<XElement> elements;

            if (table.Equals(ExtTableName.Options.ToString(), StringComparison.InvariantCulture))
            {
                elements = from s in tableXElem.Elements()
                           orderby
                              (int)s.Attribute(GetTableID(table))
                              ,
                              (int)s.Attribute(DbExtDataRow.OptOrderString)
                           select s;
            }
            else
            {
                elements = from s in tableXElem.Elements()
                           orderby
                              (int)s.Attribute(GetTableID(table))
                           select s;
            }

            return (elements != null) ? elements.ToList() : null;


        }

        /// <summary>
        /// Scans the sorted records for the row's ID, and for Options also its OptionOrder, then
        /// rewrites the match in place or removes it. Because the list is sorted, the scan stops at
        /// the first record whose ID is greater than the row's, or, within the same ID, whose
        /// option order is greater. For a row with ID 5 and records 3, 4 and 7, it stops at 7 and
        /// returns false. An empty ID attribute, or an empty OptionOrder on an Options record,
        /// throws a CAException.
        /// </summary>
        private bool SearchNode(DbExtDataRow dataRow, string table, bool isAddOrUpdate, IEnumerable<XElement> orderedElements)
        {
            bool isFound = false;
            string elementId;
            string elementOptionOrder;

            foreach (XElement element in orderedElements)
            {
                // After a match the next pass ends the loop, so only the first matching record is
                // changed.
                if (isFound) break;

                elementId = element.Attributes().Where(p => p.Name.LocalName.Equals(GetTableID(table), StringComparison.InvariantCulture)).FirstOrDefault().Value;
                if (string.IsNullOrEmpty(elementId))
                {
                    throw new CAException(string.Format(CultureInfo.InvariantCulture, "The xml element isn't a correct format, must have an {0} attribute", GetTableID(table)));
                }

                if (elementId.Equals(dataRow.ExtId.ToString(), StringComparison.InvariantCulture))
                {
                    if (table.Equals(ExtTableName.Options.ToString(), StringComparison.InvariantCulture))
                    {

                       elementOptionOrder = element.Attributes().Where(p => p.Name.LocalName.Equals(DbExtDataRow.OptOrderString, StringComparison.InvariantCulture)).FirstOrDefault().Value;
                        if (string.IsNullOrEmpty(elementOptionOrder))
                        {
                            throw new CAException(string.Format(CultureInfo.InvariantCulture, 
                                "The xml element isn't a correct format, must have an {0} attribute", DbExtDataRow.OptOrderString));
                        }

                        if (elementOptionOrder.Equals(dataRow.OptionOrder.ToString(), StringComparison.InvariantCulture))
                        {
                            if (isAddOrUpdate)
                            {
                                element.ReplaceWith(WriteXElement(table, dataRow, element, true));
                            }
                            else
                            {
                                element.Remove();
                            }

                            isFound = true;
                            continue;

                        }
                        else if (dataRow.OptionOrder < int.Parse(elementOptionOrder))
                        {
                            break;
                        }

                        // Same ID but a lower option order, so scanning continues with the
                        // following records.
                        continue;

                    }

                    if (isAddOrUpdate)
                    {
                        element.ReplaceWith(WriteXElement(table, dataRow, element, true));
                    }
                    else
                    {
                        element.Remove();
                    }

                    isFound = true;

                }
                else if (dataRow.ExtId < int.Parse(elementId))
                {
                    break;
                }

            }

            return isFound;

        }

        /// <summary>
        /// Copies the row's values into the given element and returns that same element. Text is
        /// always written; Options also gets order, number and misc, and Units gets the unit type.
        /// The ID is written only for new records (update false), since an updated record was
        /// matched by its existing ID.
        /// </summary>
        private XElement WriteXElement(string tabName, DbExtDataRow dataRow, XElement element, bool update)
        {
            element.SetAttributeValue(DbExtDataRow.TextString, dataRow.Text);

            if (tabName.Equals(ExtTableName.Options.ToString(), StringComparison.InvariantCulture))
            {
                element.SetAttributeValue(DbExtDataRow.OptOrderString, dataRow.OptionOrder);
                element.SetAttributeValue(DbExtDataRow.OptNumberString, dataRow.OptionNumber);
                element.SetAttributeValue(DbExtDataRow.MiscString, dataRow.Misc);

                if (!update)
                {
                    element.SetAttributeValue(GetTableID(tabName), dataRow.ExtId);
                }

            }
            else if (tabName.Equals(ExtTableName.Units.ToString(), StringComparison.InvariantCulture))
            {
                element.SetAttributeValue(DbExtDataRow.UnitTypeString, dataRow.UnitType);

                if (!update)
                {
                    element.SetAttributeValue(GetTableID(tabName), dataRow.ExtId);
                }

            }
            else
            {
                if (!update)
                {
                    element.SetAttributeValue(GetTableID(tabName), dataRow.ExtId);
                }

            }
         
            return element;

        }

        /// <summary>
        /// Maps an extension table name to its key column and XML ID attribute; any other name
        /// gives an empty string.
        /// </summary>
        private string GetTableID(string tableName)
        {
            string returnValue = string.Empty;

            if (tableName.Equals(ExtTableName.ErrorsDescriptions.ToString(), StringComparison.InvariantCulture))
            {
                returnValue = "DescriptionID";
            }
            else if (tableName.Equals(ExtTableName.Helps.ToString(), StringComparison.InvariantCulture))
            {
                returnValue = "HelpID";
            }
            else if (tableName.Equals(ExtTableName.Names.ToString(), StringComparison.InvariantCulture))
            {
                returnValue = "NameID";
            }
            else if (tableName.Equals(ExtTableName.Options.ToString(), StringComparison.InvariantCulture))
            {
                returnValue = "OptionID";
            }
            else if (tableName.Equals(ExtTableName.Units.ToString(), StringComparison.InvariantCulture))
            {
                returnValue = "UnitID";
            }

            return returnValue;

        }


        #endregion

    }

}
