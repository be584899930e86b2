/*
 * Decodes a packed char holding six bases back into letters. A table built once in the static
 * constructor maps each char code to its six base-5 digits, first base first. ToChars writes them
 * forward as A, C, G, T, N, and ToCharsR writes them backward with complement letters, so a caller
 * gets a reverse complement.
 */
using System.Linq;

namespace GardaNix.GSLib
{
    public static class CodeLookup
    {
        static char[] NCHAR1;
        static char[] NCHAR2;
        static byte[,] lookup;

        static CodeLookup()
        {
            NCHAR1 = new char[5] { 'A', 'C', 'G', 'T', 'N' };
            // Complement of NCHAR1 at each index, with N staying N.
            NCHAR2 = new char[5] { 'T', 'G', 'C', 'A', 'N' };
            lookup = new byte[15625 + 31, 6];  // Actual range is 0x1F to 0x3D27
            for (byte ii = 0; ii < 5; ++ii)
            {
                for (byte jj = 0; jj < 5; ++jj)
                {
                    int idx1 = ii * 5 + jj;
                    for (byte kk = 0; kk < 5; ++kk)
                    {
                        int idx2 = idx1 * 5 + kk;
                        for (byte ll = 0; ll < 5; ++ll)
                        {
                            int idx3 = idx2 * 5 + ll;
                            for (byte mm = 0; mm < 5; ++mm)
                            {
                                int idx4 = idx3 * 5 + mm;
                                for (byte nn = 0; nn < 5; ++nn)
                                {
                                    // The six loop digits read as a base-5 number, the first worth
                                    // 3125, plus 31; for example A,A,A,A,A,C gives 1 + 31 = 32.
                                    int idx5 = idx4 * 5 + nn + 31;
                                    lookup[idx5, 0] = ii;
                                    lookup[idx5, 1] = jj;
                                    lookup[idx5, 2] = kk;
                                    lookup[idx5, 3] = ll;
                                    lookup[idx5, 4] = mm;
                                    lookup[idx5, 5] = nn;
                                }
                            }
                        }
                    }
                }
            }
        }

        // 5^6 = 15625
        // 6 nucleotides are compacted within a character. Using the range from 0x1F to 0x3D27(15624+31=15655) of
        // characters starting with the character 0x1F
        public static void ToChars(char[] output, int from, int to, char code)
        {
            int intCode = code;
            for (int ii = from, idx = 0; ii <= to; ++ii, ++idx)
            {
                // Negative positions are skipped, but idx still advances, so later digits stay
                // aligned.
                if (ii >= 0)
                    output[ii] = NCHAR1[lookup[intCode, idx]];
            }
        }

        public static void ToCharsR(char[] output, int from, int to, char code)
        {
            int intCode = code;
            int idx = 0;
            // Walks downward from from to to, so the first packed base lands at the highest index.
            for (int ii = from; ii >= to; --ii, ++idx)
            {
                // Positions past the end are skipped while idx still advances.
                if (ii < output.Length)
                    output[ii] = NCHAR2[lookup[intCode, idx]];
            }
        }
    }
}
