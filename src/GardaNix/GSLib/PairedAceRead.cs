/*
 * Holds one read of a pair for output, with both IDs, a copy count, a side flag and a position. It
 * builds names such as "7.12.40L.c3" for contig 7, IDs 12 and 40 and 3 copies. A side value of -1
 * gives the L suffix and any other value gives R. The comparer orders reads by position, then by
 * readID1 for L reads or readID2 otherwise.
 */
using System;
using System.Collections.Generic;

namespace GardaNix.GSLib
{
    public class PairedAceRead
    {
        public int readID1;
        public int readID2;
        public int readCopies;
        public int isLorR;
        public int readPos;
        public PairedAceRead(int id1, int id2, int copies, int LR, int pos)
        {
            readID1 = id1;
            readID2 = id2;
            readCopies = copies;
            isLorR = LR;
            readPos = pos;
        }
        public string ReadName(int ContigID)
        {
            return ReadName(ContigID, readCopies);
        }
        public string ReadName(int ContigID, int copyNum)
        {
            if (this.isLorR == -1)
            {
                return String.Format("{0}.{1}.{2}L.c{3}", ContigID, readID1, readID2, copyNum);
            }
            else
            {
                return String.Format("{0}.{1}.{2}R.c{3}", ContigID, readID1, readID2, copyNum);
            }
        }
    }

    /// <summary>
    /// Read sorting by position, then by read ID
    /// </summary>
    public class PairedAceReadComparer : IComparer<PairedAceRead>
    {
        public int Compare(PairedAceRead x, PairedAceRead y)
        {
            if (x.readPos > y.readPos) return 1;
            if (x.readPos < y.readPos) return -1;
            int id1;
            if (x.isLorR == -1) id1 = x.readID1; else id1 = x.readID2;
            int id2;
            if (y.isLorR == -1) id2 = y.readID1; else id2 = y.readID2;
            return id1.CompareTo(id2);
        }
    }
}
