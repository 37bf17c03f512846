using System;

namespace Omron.Common.DataModel
{
    /// <summary>
    /// An error of the drive configuration data, such as a malformed Ext file or an empty path.
    /// </summary>
    [Serializable]
    public class CAException : Exception
    {
        public CAException(string message)
            : base(message)
        {
        }

        public CAException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
