/*
 * Compares DNA reads held as strings, either from their first characters (the Right methods) or
 * aligned at their last characters (the Left methods). Some methods give a yes or no answer, some
 * count mismatches or agreeing bases, and the Weighted ones score errors with weights that fall
 * off away from the anchored end. StringToSignal collapses repeated bases into a signal, and the
 * IndelExpand methods walk such a signal to line up two reads whose runs differ by one base. The
 * BranchDetection methods scan per-position Base counts for a strong second base.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace GardaNix.GSLib
{
    public static class Matching
    {
       
        /// <summary>
        /// Uses the shorter length m, divided by errorTol as in the one-length overload, so
        /// errorTol must not be zero. Example: lengths 36 and 40 with errorTol 10 give 36 / 10 = 3.
        /// </summary>
        public static int ToleranceErrors(int nLen1, int nLen2, int errorTol)
        {
            int nLenMin;
            if (nLen1 < nLen2)
                nLenMin = nLen1;
            else
                nLenMin = nLen2;

            int result = nLenMin / errorTol;

            return result;
        }

        /// <summary>
        /// (nLen + nLen) &gt;&gt; 1 gives back nLen, so the result is nLen / errorTol, truncated;
        /// 36 with errorTol 10 gives 3.
        /// </summary>
        public static int ToleranceErrors(int nLen, int errorTol)
        {
            int result = ((nLen + nLen) >> 1) / errorTol;

            return result;
        }
        
        /// <summary>
        /// Walks both strings from index 0 over the shorter length. Only A, C, G or T in str1 must
        /// equal str2, while N, B or any other character in str1 accepts anything. An empty string
        /// on either side returns true.
        /// </summary>
        public static bool MatchRight(string str1, string str2)
        {
            int pt1 = 0;
            int pt2 = 0;

            while (pt1 < str1.Length && pt2 < str2.Length)
            {
                switch (str1[pt1])
                {
                    case 'A':
                        if (str2[pt2] != 'A')
                            return false;
                        break;
                    case 'C':
                        if (str2[pt2] != 'C')
                            return false;
                        break;
                    case 'G':
                        if (str2[pt2] != 'G')
                            return false;
                        break;
                    case 'T':
                        if (str2[pt2] != 'T')
                            return false;
                        break;
                    case 'N':
                        break;
                    //'B' is like N if it's only matched with str1[?], 
                    //however, if we use the String expand function and there's a 'B',that means the common signal end up with 'B' and then there will be a B to reconstruct the child read instead of N or other base;
                    case 'B':
                        break;
                }

                pt1++;
                pt2++;
            }

            return true;
        }


        /// <summary>
        /// Same test as MatchRight, but with the strings aligned at their last characters and
        /// stepping backwards until the shorter one runs out.
        /// </summary>
        public static bool MatchLeft(string str1, string str2)
        {
            int pt1 = str1.Length - 1;
            int pt2 = str2.Length - 1;

            while (pt1 >= 0 && pt2 >= 0)
            {
                switch (str1[pt1])
                {
                    case 'A':
                        if (str2[pt2] != 'A')
                            return false;
                        break;
                    case 'C':
                        if (str2[pt2] != 'C')
                            return false;
                        break;
                    case 'G':
                        if (str2[pt2] != 'G')
                            return false;
                        break;
                    case 'T':
                        if (str2[pt2] != 'T')
                            return false;
                        break;
                    case 'N':
                        break;
                    case 'B':
                        break;
                }

                pt1--;
                pt2--;
            }

            return true;
        }

        //matchpattern is the string match to find the child read, 
        //childpattern is the string compare to match, the length is between read length and common length.

        //BN=A in construction of common read, after getting common read, we should remove 'B' after we get common read, because the reads in realignment will be constructed when needed, we just need
        // to get the sigle common read, in the read realignment, if there every position is 'B', matchRead resturn true directly.

        public static double MatchChildRightWeighted(string matchpattern, string childpattern)
        {

            // Position k, counted from 0, weighs childpattern.Length - k, so early bases count
            // most; maxWeight is the sum of all weights. Example: child length 4 gives weights 4,
            // 3, 2, 1 and maxWeight 10.
            int totalweight = childpattern.Length;
            int maxWeight = totalweight * (totalweight + 1) / 2;
            int weight = 0;

            //if the weight of a replaced base equal to 0 ,the longer is common signaS,ting it is

            int k = 0;
            // A position counts as matched when the bases agree, when matchpattern has N and the
            // child has no N, or when matchpattern holds any other character such as B.
            while (k < matchpattern.Length && k < childpattern.Length)
            {
                bool matched = true;
                switch (matchpattern[k])
                {
                    case 'A':
                        if (childpattern[k] != 'A')
                            matched = false;
                        break;
                    case 'C':
                        if (childpattern[k] != 'C')
                            matched = false;
                        break;
                    case 'G':
                        if (childpattern[k] != 'G')
                            matched = false;
                        break;
                    case 'T':
                        if (childpattern[k] != 'T')
                            matched = false;
                        break;
                    case 'N':
                        if (childpattern[k] == 'N')
                            matched = false;
                        break;
                }

                if (matched)
                    weight = weight + totalweight;

                k++;
                totalweight--;
            }

            // r is the weight of child positions past the end of matchpattern, so positions never
            // compared are not counted as errors. The result is the share of weight lost to
            // mismatches, 0 for a full match. Example: "ACCT" against "ACGT" loses weight 2,
            // giving 0.2. An empty childpattern gives 0/0, which is NaN.
            int r = totalweight * (totalweight + 1) / 2;
            double resultD = ((double)(maxWeight - weight - r)) / maxWeight;

            return resultD;

        }


        public static double MatchChildLeftWeighted(string matchpattern, string childpattern)
        {

            // Mirror of MatchChildRightWeighted: the strings are aligned at their ends and the
            // heaviest weight falls on the last child base, so the right edge counts most.
            int totalweight = childpattern.Length;
            int maxWeight = totalweight * (totalweight + 1) / 2;
            int weight = 0;
            //if the weight of a replaced base equal to 0 ,the longer is common signaS,ting it is
            //match pattern是已比对上的片段，取一段未参与比对的假定共同序列
            //比较这一段共同序列（从匹配片段的左端开始）对假定序列的相应子序列的复制值。
            int d = matchpattern.Length - 1;
            int c = childpattern.Length - 1;

            while (d >= 0 && c >= 0)
            {

                bool matched = true;
                switch (matchpattern[d])
                {
                    case 'A':
                        if (childpattern[c] != 'A')
                            matched = false;
                        break;
                    case 'C':
                        if (childpattern[c] != 'C')
                            matched = false;
                        break;
                    case 'G':
                        if (childpattern[c] != 'G')
                            matched = false;
                        break;
                    case 'T':
                        if (childpattern[c] != 'T')
                            matched = false;
                        break;
                    case 'N':
                        if (childpattern[c] == 'N')
                            matched = false;
                        break;
                }

                if (matched)
                    weight += totalweight;

                c--;
                d--;
                totalweight--;
              

            }

            int r = totalweight * (totalweight + 1) / 2;
            double resultD = ((double)(maxWeight - weight - r)) / maxWeight;

            return resultD;

        }

        /// <summary>
        /// Counts mismatches over the full length of matchpattern, so childpattern must be at least
        /// as long. N in matchpattern only counts as an error against an N. Returns false as soon
        /// as errors exceed threshold, for example at the second mismatch with threshold 1.
        /// </summary>
        public static bool MatchRead(string matchpattern, string childpattern, int threshold)
        {
            int error = 0;
            int i;
            for (i = 0; i < matchpattern.Length; i++)
            {
                switch (matchpattern[i])
                {
                    case 'A':
                        if (childpattern[i] != 'A')
                            error++;
                            break;
                    case 'C':
                        if (childpattern[i] != 'C')
                            error++;
                            break;
                    case 'G':
                        if (childpattern[i] != 'G')
                            error++;
                            break;
                    case 'T':
                        if (childpattern[i] != 'T')
                            error++;
                            break;
                    case 'N':
                        if (childpattern[i] == 'N')
                            error++;
                            break;
                }
                if (error > threshold)
                    return false;
            }
            return true;
        }

        ////////////////////////////////////////////////////////////////////////// 

        public static int MatchChildRight(string matchpattern, string childpattern)
        {
            // Returns the mismatch count over the overlap from index 0. Child N positions are
            // skipped, and characters other than A, C, G and T in matchpattern never add errors.
            // Example: "ACGT" against "ANGA" gives 1, from the last position.
            int error = 0;
            int i;
            for (i = 0; i < matchpattern.Length && i < childpattern.Length; i++)
            {
                if (childpattern[i] != 'N')
                {
                    switch (matchpattern[i])
                    {
                        case 'A':
                            if (childpattern[i] != 'A')
                                error++;
                            break;
                        case 'C':
                            if (childpattern[i] != 'C')
                                error++;
                            break;
                        case 'G':
                            if (childpattern[i] != 'G')
                                error++;
                            break;
                        case 'T':
                            if (childpattern[i] != 'T')
                                error++;
                            break;
                        //'N' in matchpattern will not contribute to the error number
                        case 'N':
                            break;
                    }
                }
            }

            return error;
        }

        /// <summary>
        /// Same count, with both strings aligned at their last characters.
        /// </summary>
        public static int MatchChildLeft(string matchpattern, string childpattern)
        {
            int error = 0;
            
            int i = matchpattern.Length - 1;
            int j = childpattern.Length - 1;

            while (i >= 0 && j >= 0)
            {
                if (childpattern[j] != 'N')
                {
                    switch (matchpattern[i])
                    {
                        case 'A':
                            if (childpattern[j] != 'A')
                                error++;
                            break;
                        case 'C':
                            if (childpattern[j] != 'C')
                                error++;
                            break;
                        case 'G':
                            if (childpattern[j] != 'G')
                                error++;
                            break;
                        case 'T':
                            if (childpattern[j] != 'T')
                                error++;
                            break;
                        //'N' will not contribute to the error number
                        case 'N':
                            break;
                    }
                }

                i--;
                j--;
            }

            return error;
        }

       

        /// <summary>
        /// Length of the agreeing prefix, where an N in childpattern agrees with anything but an N
        /// in matchpattern must meet an N. Example: "ACGT" against "ANGA" gives 3, as the run stops
        /// at T against A.
        /// </summary>
        public static int CommonChildRight(string matchpattern, string childpattern)
        {
            int match = 0;
            int i;
            for (i = 0; i < matchpattern.Length && i < childpattern.Length; i++)
            {

                if (childpattern[i] != 'N' && matchpattern[i] != childpattern[i])
                    break;
                match++;
            }
            return match;
        }

        /// <summary>
        /// Same count taken backwards from the last characters, giving the length of the agreeing
        /// suffix.
        /// </summary>
        public static int CommonChildLeft(string matchpattern, string childpattern)
        {
            int match = 0;
            int i = matchpattern.Length - 1;
            int j = childpattern.Length - 1;

            while (i >= 0 && j >= 0)
            {
                if (childpattern[j] != 'N' && matchpattern[i] != childpattern[j])
                    break;

                match++;
                i--;
                j--;
            }
            return match;

        }

        /// <summary>
        /// Indexes common at each pattern position, so common must be at least as long as pattern.
        /// A, C, G and T in common must match exactly, while B, N and any other character accept
        /// anything.
        /// </summary>
        public static bool MatchCommonRight(string common, string pattern)
        {

            int i = 0;
            int base1;
            for (base1 = 0; base1 < pattern.Length; base1++)
            {
                switch (common[i])
                {
                    case 'A':
                        if (pattern[base1] != 'A')
                            return false;
                        break;
                    case 'C':
                        if (pattern[base1] != 'C')
                            return false;
                        break;
                    case 'G':
                        if (pattern[base1] != 'G')
                            return false;
                        break;
                    case 'T':
                        if (pattern[base1] != 'T')
                            return false;
                        break;
                    case 'B':
                        break;
                }
                i++;
            }
            return true;
        }

        /// <summary>
        /// Aligns the last characters and walks back over all of pattern, so here too common must
        /// not be shorter than pattern.
        /// </summary>
        public static bool MatchCommonLeft(string common, string pattern)
        {
            int i = common.Length - 1;
            int base1;
            for (base1 = pattern.Length - 1; base1 >= 0; base1--)
            {
                switch (common[i])
                {
                    case 'A':
                        if (pattern[base1] != 'A')
                            return false;
                        break;
                    case 'C':
                        if (pattern[base1] != 'C')
                            return false;
                        break;
                    case 'G':
                        if (pattern[base1] != 'G')
                            return false;
                        break;
                    case 'T':
                        if (pattern[base1] != 'T')
                            return false;
                        break;
                    case 'B':
                        break;
                }
                i--;
            }
            return true;
        }

        /// <summary>
        /// Compares read from index shift against child from index 0, checking only A, C, G and T
        /// in read. Example: shift 2 with read "TTACG" tests "ACG" against the start of child. A
        /// shift at or past the end of read compares nothing and returns true.
        /// </summary>
        public static bool MatchCorrectedRight(int shift, string read, string child)
        {
            int p1 = shift;
            int p2 = 0;

            while (p1 < read.Length && p2 < child.Length)
            {
                switch (read[p1])
                {
                    case 'A':
                        if (child[p2] != 'A')
                            return false;
                        break;
                    case 'C':
                        if (child[p2] != 'C')
                            return false;
                        break;
                    case 'G':
                        if (child[p2] != 'G')
                            return false;
                        break;
                    case 'T':
                        if (child[p2] != 'T')
                            return false;
                        break;
                    case 'N':
                        break;
                    case 'B':
                        break;
                    }

                p1++;
                p2++;
            }

            return true;
        }

        /// <summary>
        /// Drops shift characters from the end of read, then aligns what is left with the end of
        /// child and walks backwards.
        /// </summary>
        public static bool MatchCorrectedLeft(int shift, string read, string child)
        {
            int p1 = read.Length - 1 - shift;
            int p2 = child.Length - 1;

            while (p1 >= 0 && p2 >= 0)
            {
                switch (read[p1])
                {
                    case 'A':
                        if (child[p2] != 'A')
                            return false;
                        break;
                    case 'C':
                        if (child[p2] != 'C')
                            return false;
                        break;
                    case 'G':
                        if (child[p2] != 'G')
                            return false;
                        break;
                    case 'T':
                        if (child[p2] != 'T')
                            return false;
                        break;
                    case 'N':
                        break;
                    case 'B':
                        break;
                }

                p1--;
                p2--;
            }

            return true;
        }

        /// <summary>
        /// Scans positions from testLen on and reads basesCommon at the same index, so basesCommon
        /// needs at least as many entries as basesReference. A position branches when some index
        /// other than basesCommon[i].MaxIndex() has a common count of at least 45% of total (never
        /// below 5) and a reference count above 2. Example: total 20 gives threshold 9; total 10
        /// gives 4, raised to 5. Returns the offset from testLen to the first such position, or the
        /// whole remaining length when none is found.
        /// </summary>
        public static int BranchDetectionRight(List<Base> basesReference, List<Base> basesCommon, int testLen)
        {
            int i;

            int baseID;
            int threshold;

            for(i = testLen; i < basesReference.Count; i++)
            {
                baseID = basesCommon[i].MaxIndex();
                threshold = (int)(0.45 * basesCommon[i].total);

                if (threshold < 5)
                    threshold = 5;

                int b;
                for (b = 0; b < 4; b++)
                {
                    if (b != baseID)
                    {
                        int v1 = basesCommon[i].stat[b];
                        int v2 = basesReference[i].stat[b];

                        if (v1 >= threshold && v2 > 2)
                        {
                            return i - testLen;
                        }
                    }
                }
            }

            return basesReference.Count - testLen;
        }

        /// <summary>
        /// Walks the reference from Count - testLen - 1 down to 0 with both lists aligned at their
        /// ends, skips positions before the start of basesCommon, and applies the branch test of
        /// BranchDetectionRight. Returns how many positions were passed before the branch: with 50
        /// reference entries and testLen 10 the scan starts at 39, and a branch there returns 0.
        /// </summary>
        public static int BranchDetectionLeft(List<Base> basesReference, List<Base> basesCommon, int testLen)
        {
            int i;
            int baseID;
            int threshold;

            for (i = basesReference.Count - testLen - 1; i >= 0; i--)
            {
                int j = i + basesCommon.Count - basesReference.Count;

                if (j < 0)
                    continue;

                baseID = basesCommon[j].MaxIndex();
                threshold = (int)(0.45 * basesCommon[j].total);

                if (threshold < 5)
                    threshold = 5;

                int b;
                for (b = 0; b < 4; b++)
                {
                    if (b != baseID)
                    {
                        int v1 = basesCommon[j].stat[b];
                        int v2 = basesReference[i].stat[b];

                        if (v1 >= threshold && v2 > 2)
                        {
                            return basesReference.Count - testLen - i - 1;
                        }
                    }
                }
            }

            return basesReference.Count - testLen;
        }

        /// <summary>
        /// Collapses each run of equal characters to one, so "AAACCGTT" becomes "ACGT"; the
        /// IndelExpand methods walk such a signal run by run.
        /// </summary>
        public static string StringToSignal(string sequence)
        {
            if (sequence.Length == 0)
                return "";

            StringBuilder signal = new StringBuilder();

            signal.Append(sequence[0]);

            int i;
            for (i = 1; i < sequence.Length; i++)
            {
                if (sequence[i] != sequence[i - 1])
                {
                    signal.Append(sequence[i]);
                }
            }

            return signal.ToString();
        }

        //////////////////////////////////////////////////////////////////////////

        public static string StringCommonRight(string strA, string strB)
        {
            // Returns the longest common prefix, taken from strA: "ACGTA" and "ACGAA" give "ACG".
            int i;
            for (i = 0; (i < strA.Length) && (i < strB.Length); i++)
            {
                if (strA[i] != strB[i])
                    break;
            }

            return strA.Substring(0, i);
        }

        /// <summary>
        /// Returns the longest common suffix, taken from strA, by walking both strings back from
        /// their ends.
        /// </summary>
        public static string StringCommonLeft(string strA, string strB)
        {
            int a = strA.Length - 1;
            int b = strB.Length - 1;

            while (a >= 0 && b >= 0)
            {

                if (strA[a] != strB[b])
                    break;
                a--;
                b--;
            }

            return strA.Substring(a + 1);
        }

        //////////////////////////////////////////////////////////////////////////

        public static string IndelExpandRight(string commonSig, string matchStr, string childStr)
        {
            // An empty signal leaves the child unchanged.
            if (commonSig.Length == 0)
                return childStr;

            int p1 = 0;
            int p2 = 0;

            StringBuilder resultStr = new StringBuilder();

            int i;
            // For every signal character but the last, measures that character's run in matchStr
            // and in childStr from the current positions. Runs that differ by more than one base
            // make the expansion fail with null.
            for (i = 0; i < commonSig.Length - 1; i++)
            {
                int nA = 0;
                int nB = 0;

                while (p1 <= matchStr.Length - 1 && matchStr[p1] == commonSig[i])
                {
                    p1++;
                    nA++;
                }

                while (p2 <= childStr.Length - 1 && childStr[p2] == commonSig[i])
                {
                    p2++;
                    nB++;
                }

                int nV = nA - nB;
                if (nV > 1 || nV < -1)//if there is an m/n mutation within the read or matchStr, this match is failed
                    return null;
            }

            // After the runs, the total offset between the two strings may be at most two bases.
            int nD = p1 - p2;
            if (nD > 2 || nD < -2)//we allow 2 bp shift and 1 mutation  at most.
                return null;

            // The result takes matchStr through the compared runs and goes on with the rest of
            // childStr, then is padded with N or cut to the length of childStr. Example: signal
            // "ACG", matchStr "AACCGT" and childStr "ACCGTT" give p1 4 and p2 3, so "AACC" plus
            // "GTT" is cut to "AACCGT".
            resultStr.Append(matchStr.Substring(0, p1));

            // When p2 has reached the last character of childStr or gone past it, nothing from
            // childStr is appended and the gap is filled with N below.
            if (p2 < childStr.Length - 1)
            {
                resultStr.Append(childStr.Substring(p2));
            }

            while (resultStr.Length < childStr.Length)
                resultStr.Append('N');//remains one position

            if (resultStr.Length > childStr.Length)
                resultStr.Remove(childStr.Length, resultStr.Length - childStr.Length);

            return resultStr.ToString();
        }

        /// <summary>
        /// Mirror of IndelExpandRight working from the ends. Runs are measured backwards for every
        /// signal character but the first, and the result is childStr up to p2 followed by matchStr
        /// after p1, padded with leading N or trimmed at the front.
        /// </summary>
        public static string IndelExpandLeft(string commonSig, string matchStr, string childStr)
        {
            if (commonSig.Length == 0)
                return childStr;

            StringBuilder resultStr = new StringBuilder();

            int p1 = matchStr.Length - 1;
            int p2 = childStr.Length - 1;
            int i;
            for (i = commonSig.Length - 1; i > 0; i--)
            {
                int nA = 0;
                int nB = 0;

                while (p1 >= 0 && matchStr[p1] == commonSig[i])
                {
                    p1--;
                    nA++;
                }

                while (p2 >= 0 && childStr[p2] == commonSig[i])
                {
                    p2--;
                    nB++;
                }

                int nV = nA - nB;
                if (nV > 1 || nV < -1)//if there is an m/n mutation within the read or matchStr, this match is failed
                    return null;
            }

            int nD = p1 - p2;
            if (nD > 2 || nD < -2)//we allow 2 bp shift and 1 mutation  at most.
                return null;

            // Nothing from childStr is kept when p2 is 0 or below, and the missing length is made
            // up with leading N.
            if (p2 > 0)
                resultStr.Append(childStr.Substring(0, p2 + 1));

            resultStr.Append(matchStr.Substring(p1 + 1));

            while (resultStr.Length < childStr.Length)
                resultStr.Insert(0, 'N');//remains one position

            if (resultStr.Length > childStr.Length)
                resultStr.Remove(0, resultStr.Length - childStr.Length);

            return resultStr.ToString();
        }

       
    }
}
