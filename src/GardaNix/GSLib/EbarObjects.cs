/*
 * Holds plain data records passed between read processing steps, plus comparers that set their
 * sort orders. PairedReadsComparer orders pairs by first and then second read ID. The three
 * CachedRead comparers order by shift and then error, by error and then most copies first, or by
 * copies alone, most first.
 */
using System.Collections.Generic;

namespace GardaNix.GSLib
{
    class EbarObjects
    {
      
    }

    public class CombinePair
    {
        public string readLeft;
        public string readRight;
        /// <summary>
        /// Not set by the constructor, so it stays null until assigned.
        /// </summary>
        public string insert;
       
        public CombinePair(string left, string right)
        {
                readLeft = left;
                readRight = right;
        }
    }

    public class EbarFirstRead
    {
        public int readID;
        public int readCopies;
        public Dictionary<int, int> dictGoal;
        public string readStr;
        public EbarFirstRead(int readID, int readCopies, string readStr, Dictionary<int, int> dictGoal)
        {
            this.readID = readID;
            this.readCopies = readCopies;
            // The dictionary is stored by reference, so later changes by the caller show through
            // this object.
            this.dictGoal = dictGoal;
            this.readStr = readStr;
        }
    }

    public class EbarFirstPair
    {
        public int readID1;
        public int readID2;
        public int pairCount;

        public EbarFirstPair(int id1, int id2, int count)
        {
            readID1 = id1;
            readID2 = id2;
            pairCount = count;
        }
    }

    public class AlignedRead
    {

        public int readID;
        public int position;
        public int copies;

        public AlignedRead(int rid, int pos)
        {
            readID = rid;
            position = pos;
            // With this constructor copies start at zero and grow through AddCopies.
            copies = 0;
        }

        public AlignedRead(int rid, int pos, int c)
        {
            readID = rid;
            position = pos;
            copies = c;
        }

        public void AddCopies(int inc)
        {
            copies += inc;
        }
    }

    public class PairedReads
    {
        public int readID1;
        public int readID2;
        public int position;
        public int copies;
        public int insertsize;
        public string insertSegment;
        public PairedReads(int id1, int id2, int pos, int cc, int size, string insertSeg)
        {
            readID1 = id1;
            readID2 = id2;
            position = pos;
            copies = cc;
            insertsize = size;
            insertSegment = insertSeg;
        }
    }

    public class PairedReadsComparer : IComparer<PairedReads>
    {
        public int Compare(PairedReads x, PairedReads y)
        {
            // Ascending by readID1, with ties broken by readID2; it returns 0 only when both IDs
            // are equal, so List.Sort may leave such pairs in any order.
            if (x.readID1 > y.readID1)
                return 1;
            if (x.readID1 < y.readID1)
                return -1;

            if (x.readID2 > y.readID2)
                return 1;
            if (x.readID2 < y.readID2)
                return -1;
            return 0;
        }
    }

    public class CachedRead
    {
        public int readID;
        public int position;
        public int copies;
        public int shift;
        public int error;
        public string readStr;

        public CachedRead(int rid, int pos, int s, int c, string str, int e)
        {
            readID = rid;
            position = pos;
            copies = c;
            readStr = str;
            shift = s;
            error = e;
        }
    }

    public class CachedReadShiftComparer : IComparer<CachedRead>
    {
        public int Compare(CachedRead x, CachedRead y)
        {
            // Smaller shift first, and for equal shifts fewer errors first. Example: shifts 1 and
            // 0 sort as 0, 1 whatever their errors.
            if (x.shift > y.shift)
                return 1;
            if (x.shift < y.shift)
                return -1;
            if (x.error > y.error)
                return 1;
            if (x.error < y.error)
                return -1;
          
            return 0;
        }
    }

    public class CachedReadComparer : IComparer<CachedRead>
    {
        public int Compare(CachedRead x, CachedRead y)
        {
            // Fewer errors first, then more copies first: error 1 with 3 copies sorts before error
            // 1 with 2 copies, and both come after any read with error 0.
            if (x.error > y.error)
                return 1;
            if (x.error < y.error)
                return -1;
            if (x.copies > y.copies)
                return -1;
            if (x.copies < y.copies)
                return 1;
            return 0;
        }
    }

    public class CachedReadCopyComparer : IComparer<CachedRead>
    {
        public int Compare(CachedRead x, CachedRead y)
        {
            // Descending by copies; reads with equal copies compare as equal.
            if (x.copies > y.copies)
                return -1;
            if (x.copies < y.copies)
                return 1;
            return 0;
        }
    }
}
