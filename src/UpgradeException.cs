/*
 * Exception for upgrade failures that can carry a numeric UpgradeResult code in Error. The code
 * stays -1 when only a message or an inner exception is given.
 */
using System;

namespace Omron.Drives.Db
{
    /// <summary>
    /// Exception class to handle upgrades errors.
    /// </summary>
    [Serializable]
    public class UpgradeException : Exception
    {
        /// <summary>
        /// -1 marks that no UpgradeResult code was supplied.
        /// </summary>
        private long error = -1;

        public UpgradeException()
        {
        }

        public UpgradeException(string message)
            : base(message)
        {
        }

        public UpgradeException(string message, Exception ex)
            : base(message, ex)
        {
        }

        public UpgradeException(UpgradeResult error)
        {
            // The enum is cast to int and widened to long, so Error holds the enum's numeric
            // value.
            this.error = (int)error;
        }

        public UpgradeException(UpgradeResult error, string message)
            : base(message)
        {
            this.error = (int)error;
        }

        public long Error 
        {
            get
            {
                return error;
            }
            set
            {
                error = value;
            }
        }
    }
}
