/*
 * Holds a pair of read IDs with a flag and a count that starts at one, plus a comparer that sorts
 * pairs by count, largest first.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace GardaNix.GSLib
{
    public class PairInfo
    {
        public int readID1;
        public int readID2;
        public int Flag;
        public int Count = 1;

        public PairInfo(int id1, int id2)
        {
            readID1 = id1;
            readID2 = id2;
        }
    }// PairInfo class
    public class PairInfoDescComparer : System.Collections.Generic.IComparer<PairInfo>
    {
        #region IComparer<PairInfo>
        public int Compare(PairInfo x, PairInfo y)
        {
            // The arguments are swapped to reverse the order: counts 3 and 7 sort as 7, then 3.
            return (y.Count.CompareTo(x.Count)); //Note "y,x" not "x,y"
        }
        #endregion
    }
}
