/*
 * Holds one option row whose values are fixed at construction, and packs an option id and order
 * into a single 64-bit key.
 */
using Omron.Common.DataModel;

namespace Omron.Drives.Db
{
    public class OptionExtRecord : ICAOptionExtRecord
    {
        public OptionExtRecord(int optionId, int optionOrder, double optionNumber, string text, string misc)
        {
            OptionId = optionId;
            OptionOrder = optionOrder;
            OptionNumber = optionNumber;
            Text = text;
            Misc = misc;
        }

        public int OptionId {get; private set;}

        public int OptionOrder {get; private set;}

        public double OptionNumber { get; private set; }

        public string Text { get; private set; }

        public string Misc { get; private set; }

        public static long CalculateHashKey(int optionId, int optionOrder)
        {
            // Moves the id into the upper 32 bits so the order fills the lower bits; for id 3 and
            // order 5 the key is 3 × 2^32 + 5 = 12884901893.
            long keyVal = ((long)optionId) << 32;
            // Adding rather than OR-ing lets a negative order borrow from the id bits, so id 1
            // with order -1 gives 4294967295.
            keyVal += optionOrder;
            return (keyVal);
        }

    }
}
