/*
 * Static helpers for nucleotide strings in which 'N' marks an unknown base. ReverseComplement maps
 * A, C, G and T to their complements and anything else to N, while the other methods count or trim
 * the run of known bases at one end by stopping at the nearest N. All of them are case-sensitive,
 * so lowercase bases count as known here but become N when complemented.
 */
using System.Linq;

namespace GardaNix.TranslocCheck
{
    public static class EbarUtility
    {
        public static bool NoUnknownNucleotide ( string seqStr, int nFrom, int nTo )
        {
            // The range is half-open, from nFrom inclusive to nTo exclusive; an nTo past the
            // string's length throws IndexOutOfRangeException.
            for ( int i=nFrom; i<nTo; i ++ )
                if ( seqStr[i] == 'N' ) return false;
            return true;
        }


        //
        // Return Reverse Complement string
        //
        public static string ReverseComplement ( string seqStr )
        {
            char[] rcStr = new char [ seqStr.Length ];
            // Fills the result from the end backwards, so "AACG" gives "CGTT".
            for ( int i=0, rci = rcStr.Length - 1; i<seqStr.Length; i ++, rci -- )
            {
                switch ( seqStr [ i ] ) 
                {
                    case 'A' : rcStr[rci] = 'T'; break;
                    case 'C' : rcStr[rci] = 'G'; break;
                    case 'G' : rcStr[rci] = 'C'; break;
                    case 'T' : rcStr[rci] = 'A'; break;
                    default  : rcStr[rci] = 'N'; break;
                }
            }
            return new string ( rcStr );
        }

       //
        // Get how many are validif counting from the left
        //
        public static int ValidExtentionRight ( string seqStr )
        {
            int validCount = 0;
            // Counts the known bases before the first N: "ACNGT" gives 2, and a string with no N
            // gives its full length.
            for ( int i=0; i<seqStr.Length; i++){
                if ( seqStr[i] == 'N' ) break;
                validCount ++;
            }
            return validCount;
        }

        //
        // Get how many are validif counting from the right
        //
        public static int ValidExtentionLeft ( string seqStr )
        {
            int validCount = 0;
            // Counts the known bases after the last N: "ACNGT" gives 2, for G and T.
            for ( int i=seqStr.Length - 1; i>=0; i--){
                if ( seqStr[i] == 'N' ) break;
                validCount ++;
            }
            return validCount;
        }


        //
        // Get string valid on the left end
        //
        public static string TrimEmptyRight ( string seqStr )
        {
            int trimEndIndex = 0;
            // Finds the first N; for "ACNGT" it stops at index 2 and the method returns "AC".
            for ( trimEndIndex = 0; trimEndIndex < seqStr.Length; trimEndIndex ++ )
            {
                if (seqStr [ trimEndIndex ] == 'N')  break;
            }

            // if all valid, no need of trimming
            if ( trimEndIndex == seqStr.Length ) 
                return seqStr;

            // trim the string
            char [] trimedSeq = new char [ trimEndIndex ];
            for ( int i=0; i<trimEndIndex; i++ )
            {
                trimedSeq[i] = seqStr[i];
            }
            return new string ( trimedSeq );
        }

        //
        // Get string valid on the right end
        //
        public static string TrimEmptyLeft ( string seqStr )
        {
            int trimEndIndex = 0;
            // Finds the last N; for "ACNGT" that is index 2, and the 5-1-2 = 2 bases after it give
            // "GT". A string that ends in N gives an empty string.
            for ( trimEndIndex = seqStr.Length - 1; trimEndIndex >= 0; trimEndIndex -- )
            {
                if (seqStr [ trimEndIndex ] == 'N')  break;
            }

            // if all valid, no need of trimming
            if ( trimEndIndex == -1 ) 
                return seqStr;

            // trim the string
            char [] trimedSeq = new char [ seqStr.Length - 1 - trimEndIndex ];
            for ( int i=0; i< seqStr.Length - 1 - trimEndIndex ; i++ ) 
            {
                trimedSeq[i] = seqStr[i+trimEndIndex+1];
            }
            return new string ( trimedSeq );
        }
    }
}
