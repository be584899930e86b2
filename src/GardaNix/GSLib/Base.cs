/*
 * Keeps per-position counts of A, C, G and T observations and derives a consensus call from them.
 * Each Base holds the four counts, their sum in total, and a selected index in select for the most
 * frequent nucleotide. A tie is stored by subtracting 4 from the index, so negative values mean
 * "tied", and MaxIndex turns them back into 0..3. Counts change through AddBase, SubtractBase and
 * Join, each of which updates select. The consensus, dominance and multi-allele queries then read
 * that cached selection.
 */
using System;
using System.Collections.Generic;


namespace GardaNix.GSLib
{

    /// <summary>
    /// Pairs an OverlapString with a list of read IDs; the constructor stores both references as
    /// given.
    /// </summary>
    public class OverlapStringAndReads
    {
        public OverlapString overlap;
        public List<int> listReadIDs;
        public OverlapStringAndReads(OverlapString o, List<int> list)
        {
            overlap = o;
            listReadIDs = list;
        }
    }
    /// <summary>
    /// Nucleotide tally for one position: stat[0..3] counts A, C, G and T, and total is their sum.
    /// </summary>
    public class Base
    {
        public int total;
        /// <summary>
        /// Index 0..3 of the leading nucleotide, or that index minus 4 when another nucleotide has
        /// an equal count (for example -3 means C, tied).
        /// </summary>
        public int select;
        public int[] stat = new int[4];

        public Base()
        {
        }
        /// <summary>
        /// Seeds one nucleotide with rr observations. For a character other than A, C, G or T,
        /// total still becomes rr but every count stays zero and select stays 0.
        /// </summary>
        public Base(char ch, int rr)
        {
            total = rr;
            switch(ch)
            {
                case 'A': stat[0] = rr; select = 0; break;
                case 'C': stat[1] = rr; select = 1; break;
                case 'G': stat[2] = rr; select = 2; break;
                case 'T': stat[3] = rr; select = 3; break;
                default: break;
            }
        }
        public Base(Base other)
        {
            total = other.total;
            select = other.select;
            stat[0] = other.stat[0];
            stat[1] = other.stat[1];
            stat[2] = other.stat[2];
            stat[3] = other.stat[3];
        }

        /// <summary>
        /// Updates select incrementally rather than rescanning: the added nucleotide takes over
        /// only if it now exceeds the old leader, and on an exact tie the old leader is kept but
        /// marked tied.
        /// </summary>
        void IncreaseBase(int nIndex, int count)
        {
            if(count == 0) return;
            total += count;
            stat[nIndex] += count;

            int maxIndex = MaxIndex();
            if (nIndex == maxIndex) select = maxIndex;
            else if(stat[nIndex] > stat[maxIndex]) select = nIndex;
            else if(stat[nIndex] == stat[maxIndex]) select = maxIndex-4;
        }
        /// <summary>
        /// Any leader can change after a decrease, so the selection is rebuilt from all four
        /// counts.
        /// </summary>
        void DecreaseBase(int nIndex, int count)
        {
            total -= count;
            stat[nIndex] -= count;

            NewMaxIndex();
        }

        /// <summary>
        /// IsBold, IsClean and IsProven all apply the same test: the position has an untied leader
        /// and at least two observations.
        /// </summary>
        public bool IsBold()
        {
            if (select < 0) return false;
            return total >= 2;
        }

        public bool Monochroic()
        {
            if (select < 0) return false;
            return true;
        }
        public bool MonochroicComplex()
        {
            int colors = Colors();
            if (colors == 1) return true;
            return false;
        }
        public List<char> Nucleotides()
        {
            return Nucleotides(10);
        }
        /// <summary>
        /// The cutoff is a tenth of the larger of TotalThreshold and total, but never below 3. For
        /// example, with total 50 and counts {40,6,2,2}, the cutoff is 5 and the result is [A, C].
        /// The selected nucleotide always comes first, even when its count is zero.
        /// </summary>
        public List<char> Nucleotides(int TotalThreshold)
        {
            if (TotalThreshold < total)
                TotalThreshold = total;

            List<char> strList = new List<char>();
            int selIndex;
            if (select >= 0) selIndex = select;
            else selIndex = 4 + select;
            switch (selIndex)
            {
                case 0: strList.Add('A'); break;
                case 1: strList.Add('C'); break;
                case 2: strList.Add('G'); break;
                case 3: strList.Add('T'); break;
                default: break;
            }
            int threshold = TotalThreshold / 10;
            if (threshold < 3) threshold = 3;
            if (selIndex != 0 && stat[0] >= threshold) strList.Add('A');
            if (selIndex != 1 && stat[1] >= threshold) strList.Add('C');
            if (selIndex != 2 && stat[2] >= threshold) strList.Add('G');
            if (selIndex != 3 && stat[3] >= threshold) strList.Add('T');
            return strList;
        }
        public int Colors()
        {
            return Colors(10);
        }
        /// <summary>
        /// Counts nucleotides that reach a quarter of max(TotalThreshold, total), with a minimum
        /// cutoff of 5. With total 40 the cutoff is 10, so counts {20,12,8,0} give 2. The result is
        /// never less than 1, so sparse positions count as single-colour.
        /// </summary>
        public int Colors(int TotalThreshold)
        {
            if (TotalThreshold < total)
            {
                TotalThreshold = total;
            }
            int ret = 0;
            int threshold = TotalThreshold / 4;
            if (threshold < 5) threshold = 5;
            if (stat[0] >= threshold) ret++;
            if (stat[1] >= threshold) ret++;
            if (stat[2] >= threshold) ret++;
            if (stat[3] >= threshold) ret++;
            if (ret == 0) ret = 1;
            return ret;
        }
        /// <summary>
        /// Scans the counts from A to T. A strictly larger count takes over and resets the tie
        /// counter, while an equal count keeps the earlier index and increments it. If any tie
        /// remains at the end, select is shifted by -4. All-zero counts therefore give select -4,
        /// which MaxIndex reads back as A.
        /// </summary>
        public void NewMaxIndex()
        {
            select = 0;
            int v = stat[0];
            int tie = 1;
            if (stat[1] > v)
            {
                v = stat[1];
                select = 1;
                tie = 1;
            }
            else if (stat[1] == v)
            {
                int maxIndex = MaxIndex();
                if (maxIndex == 1) select = 1;
                tie++;
            }
            if (stat[2] > v)
            {
                v = stat[2];
                select = 2;
                tie = 1;
            }
            else if (stat[2] == v)
            {
                int maxIndex = MaxIndex();
                if (maxIndex == 2) select = 2;
                tie++;
            }
            if (stat[3] > v)
            {
                v = stat[3];
                select = 3;
                tie = 1;
            }
            else if (stat[3] == v)
            {
                int maxIndex = MaxIndex();
                if (maxIndex == 3) select = 3;
                tie++;
            }
            if (tie > 1)
                select -= 4;
        }
        public int MaxIndex()
        {
            if (select < 0)
                return 4 + select;
            else
                return select;
        }

        /// <summary>
        /// Reports whether the nucleotide that MaxIndex points to has a count at least as large as
        /// every other count.
        /// </summary>
        bool ValueCheck()
        {
            int max = MaxIndex();
            if (max != 0 && stat[0] > stat[max]) return false;
            if (max != 1 && stat[1] > stat[max]) return false;
            if (max != 2 && stat[2] > stat[max]) return false;
            if (max != 3 && stat[3] > stat[max]) return false;
            return true;
        }

        public void AddBase(char ch, int repetition)
        {
            switch (ch)
            {
                case 'A': IncreaseBase(0, repetition); break;
                case 'C': IncreaseBase(1, repetition); break;
                case 'G': IncreaseBase(2, repetition); break;
                case 'T': IncreaseBase(3, repetition); break;
                default: break;
            }
        }

        public void SubtractBase(char ch, int repetition)
        {
            switch (ch)
            {
                case 'A': DecreaseBase(0, repetition); break;
                case 'C': DecreaseBase(1, repetition); break;
                case 'G': DecreaseBase(2, repetition); break;
                case 'T': DecreaseBase(3, repetition); break;
                default: break;
            }
        }
        /// <summary>
        /// The count of the selected nucleotide, whether or not it is tied.
        /// </summary>
        public int Count { get { return stat[MaxIndex()]; } }
        /// <summary>
        /// Requires an untied leader. With one observation the answer is false, with two or three
        /// the leader must hold every observation, and beyond that it needs at least ceil(0.618 ×
        /// total). For total 10, that means 7.
        /// </summary>
        public bool IsDominant()
        {
            if (select < 0) return false;
            if (total == 1) return false;
            if (total <= 3)
            {
                if (stat[select] == total) return true;
                else return false;
            }
            int difference = (int)Math.Ceiling(0.618 * total);
            if (stat[select] >= difference) return true;
            return false;
        }
        public bool IsClean()
        {
            if (select < 0) return false;
            return total >= 2;
        }
        public bool IsDeterminant()
        {
            if (select < 0) return false;
            return Count > 2;
        }
        public bool IsProven()
        {
            if (select < 0) return false;
            return total >= 2;
        }

        /// <summary>
        /// Returns N for an empty tally, and also when A is selected only by default because its
        /// count is zero.
        /// </summary>
        public char ToChar()
        {
            if (total == 0)
                return 'N';

            int selIndex;
            if (select >= 0) selIndex = select;
            else selIndex = 4 + select;
            switch (selIndex)
            {
                case 0: if (stat[0] > 0)
                        return 'A';
                    return 'N';
                case 1: return 'C';
                case 2: return 'G';
                case 3: return 'T';
                default: return 'N';
            }
        }
        /// <summary>
        /// Unlike ToChar, this never yields N and falls back to A.
        /// </summary>
        public char ToCharACGT()
        {
            int selIndex;
            if (select >= 0) selIndex = select;
            else selIndex = 4 + select;
            switch (selIndex)
            {
                case 0: return 'A';
                case 1: return 'C';
                case 2: return 'G';
                case 3: return 'T';
                default: return 'A';
            }
        }

        /// <summary>
        /// String form of ToChar.
        /// </summary>
        public override string ToString()
        {
            int selIndex;
            if (select >= 0) selIndex = select;
            else selIndex = 4 + select;
            switch (selIndex)
            {
                case 0: if (stat[0] > 0)
                        return "A";
                    return "N";
                case 1: return "C";
                case 2: return "G";
                case 3: return "T";
                default: return "N";
            }
        }
        public Base Clone()
        {
            Base base1 = new Base();
            base1.select = select;
            base1.total = total;
            base1.stat[0] = stat[0];
            base1.stat[1] = stat[1];
            base1.stat[2] = stat[2];
            base1.stat[3] = stat[3];
            return base1;
        }

        /// <summary>
        /// Adds another tally's counts into this one and recomputes the selection from scratch, so
        /// the result does not depend on either side's previous select.
        /// </summary>
        public void Join(Base augend)
        {
            total += augend.total;
            stat[0] += augend.stat[0];
            stat[1] += augend.stat[1];
            stat[2] += augend.stat[2];
            stat[3] += augend.stat[3];
            NewMaxIndex();
        }
    }
}
