using System.Collections.Generic;

namespace GardaNix.GSLib
{
    public class CompactComparer : IComparer<CompactString>
    {
        public int Compare(CompactString x, CompactString y)
        {

            /* Returned value can be
             * -1 (x is less than y)
             * 0 (x is equal to y)
             * 1 (x is greater than y).
             */
            for(int ii = 0; ii < x.Chars.Length && ii < y.Chars.Length; ++ii)
            {
                // The ordering matches CompactString.CompareTo: the packed chars they share
                // first, then the shorter sequence first.
                if(x.Chars[ii] < y.Chars[ii])
                    return -1;
                else if(x.Chars[ii] > y.Chars[ii])
                    return  1;
            }
            return x.RawLength.CompareTo(y.RawLength);
        }

    }

}
