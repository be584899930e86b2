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
            for(int ii = 0; ii < x.Chars.Length; ++ii)
            {
                // The ordering matches CompactString.CompareTo, with the same rule that y must
                // have at least as many chars as x.
                if(x.Chars[ii] < y.Chars[ii])
                    return -1;
                else if(x.Chars[ii] > y.Chars[ii])
                    return  1;
            }
            return 0;
        }

    }

}
