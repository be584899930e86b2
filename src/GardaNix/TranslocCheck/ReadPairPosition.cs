/*
 * Positions of reads and read pairs aligned on a chimeric contig, and the orders in which they are
 * written to ACE files. Positions are 0-based offsets into the joined sequence.
 */
using System.Collections.Generic;

namespace GardaNix.TranslocCheck
{
    public class ReadPairPosition
    {
        public int readID1;
        public int readID2;
        public int copies;
        public int position1;
        public int position2;
        /// <summary>
        /// From position1 to the farther end of the two reads.
        /// </summary>
        public int pairLength;

        public ReadPairPosition(int readID1, int readID2, int copies, int position1, int position2, int length1, int length2)
        {
            this.readID1 = readID1;
            this.readID2 = readID2;
            this.copies = copies;
            this.position1 = position1;
            this.position2 = position2;
            pairLength = System.Math.Max(length1, position2 + length2 - position1);
        }
    }

    public class ReadLocCount
    {
        public int readID;
        public int readLocation;
        public int readCount;

        public ReadLocCount(int readID, int readLocation, int readCount)
        {
            this.readID = readID;
            this.readLocation = readLocation;
            this.readCount = readCount;
        }
    }

    /// <summary>
    /// By location, then by read ID, so equal locations always come out in one order.
    /// </summary>
    public class ReadLocCountComparer : IComparer<ReadLocCount>
    {
        public int Compare(ReadLocCount x, ReadLocCount y)
        {
            if (x.readLocation != y.readLocation)
                return x.readLocation.CompareTo(y.readLocation);
            return x.readID.CompareTo(y.readID);
        }
    }

    /// <summary>
    /// By the centre of the pair's span, then by the two read IDs.
    /// </summary>
    public class ReadPairCenterComparer : IComparer<ReadPairPosition>
    {
        public int Compare(ReadPairPosition x, ReadPairPosition y)
        {
            int result = (2 * x.position1 + x.pairLength).CompareTo(2 * y.position1 + y.pairLength);
            if (result == 0)
                result = x.readID1.CompareTo(y.readID1);
            if (result == 0)
                result = x.readID2.CompareTo(y.readID2);
            return result;
        }
    }
}
