using System;

namespace Omron.Drives.Db
{
    /// <summary>
    /// Version base class.
    /// </summary>
    /// <remarks>
    /// This class contain the version structure of the database backup.
    /// </remarks>
    public class UpgradeVerBase
    {
        /// <summary>
        /// Database version
        /// </summary>
        private int databaseVer;

        /// <summary>
        /// Date of the backup
        /// </summary>
        private DateTime date;

        /// <summary>
        /// Drive version of the database
        /// </summary>
        private int designVer;

        /// <summary>
        /// Current identifier
        /// </summary>
        private int id;

        /// <summary>
        /// Drive description where the backup is applied
        /// </summary>
        private string descrip = string.Empty;

        /// <summary>
        /// Previous identifier
        /// </summary>
        private int previousID;

        /// <summary>
        /// Initializes a new instance of the <see cref="UpgradeVerBase"/> class.
        /// </summary>
        public UpgradeVerBase()
        {
        }

        /// <summary>
        /// Gets or sets the database version
        /// </summary>
        public int DatabaseVer
        {
            // If never set, this is 0, like every int field here.
            get
            {
                return this.databaseVer;
            }

            set
            {
                this.databaseVer = value;
            }
        }

        /// <summary>
        /// Gets or sets date of the backup
        /// </summary>
        public DateTime Date
        {
            // If never set, this is DateTime.MinValue.
            get
            {
                return this.date;
            }

            set
            {
                this.date = value;
            }
        }

        /// <summary>
        /// Gets or sets drive description where the backup is applied
        /// </summary>
        public string Description
        {
            get
            {
                return this.descrip;
            }

            // Null may be assigned; ToString then prints nothing after the id.
            set
            {
                this.descrip = value;
            }
        }

        /// <summary>
        /// Gets or sets drive version of the database
        /// </summary>
        public int DesignVer
        {
            get
            {
                return this.designVer;
            }

            set
            {
                this.designVer = value;
            }
        }

        /// <summary>
        /// Gets or sets current identifier
        /// </summary>
        public int Id
        {
            get
            {
                return this.id;
            }

            set
            {
                this.id = value;
            }
        }

        /// <summary>
        /// Gets or sets previous identifier
        /// </summary>
        public int PreviousID
        {
            // This class does not check how PreviousID relates to Id.
            get
            {
                return this.previousID;
            }

            set
            {
                this.previousID = value;
            }
        }

        /// <summary>
        /// Override the method for displaying the class in a proper combo.
        /// </summary>
        /// <returns>String to show.</returns>
        public override string ToString()
        {
            // D4 pads the id to at least four digits: id 7 gives "0007: text", while 12345 stays
            // whole and -7 gives "-0007".
            return string.Format("{0:D4}: {1}", this.Id, this.Description);
        }
    }
}
