/*
 * Tracks contig serial numbers and sizes, read and pair totals, and pair-distance statistics, and
 * formats them into summary strings. The constructor seeds the distance counter with three dummy
 * gaps of insertLength - readLen, so estimates exist before real pairs arrive. Finished removes
 * that seed, so PairStatistics called afterwards reports only real pairs. AddContig labels the
 * largest and smallest contigs with the current serial, so callers take a new serial first for
 * those labels to match. ContigStatistics sorts the sizes, computes N50 and overwrites the serial
 * counter with the contig count.
 */
using System;
using System.Collections.Generic;

namespace GardaNix.TranslocCheck
{
    /**
     * 配列の統計処理を行う
     * */
    public class TlckStatistics
    {
        public double ratioReadUsage;
        public DistanceCounter distCounter;

        private int spotCount;
        private int pairCount;
        private int readLen;
        int nContigNo;
        int nTotalContigBases;
        int nGroupNo;
        private int nPairs;
        private int nReads;
        private int nBiggestContig;
        private int nBiggestLen;
        private int nSmallestContig;
        private int nSmallestLen = int.MaxValue;
        List<int> listContigSize = new List<int>();
        private int totalReads;
        private int totalPairs;

        public TlckStatistics(int spotCount, int pairCount, int readLen, int totalReads, int totalPairs, int insertLength)
        {
            this.spotCount = spotCount;
            this.pairCount = pairCount;
            this.readLen = readLen;
            this.totalReads = totalReads;
            this.totalPairs = totalPairs;

            distCounter = new DistanceCounter();
            // Distances are stored as gaps excluding one read length; the reporting methods add
            // readLen back. With insertLength 300 and readLen 100, three gaps of 200 are seeded.
            distCounter.Dummy(insertLength - readLen,3);
        }

        /*--------------------------------------------------------------------------
         * 配列コンティグ出力ための
         * シリアルナンバー（コンティグの通し番号）
         * を取得・生成する
         * */
        public int GetCurContigSerial()
        {
            return nContigNo;
        }


        public int GetNewContigSerial()
        {
            // Pre-increment, so the first serial after a reset is 1.
            return ++nContigNo;
        }

        public int GetNewGroupSerial() {
            return ++nGroupNo;
        }

        public void ReuseContigSerial()
        {
            // Steps back one, so the next GetNewContigSerial returns the same number again.
            nContigNo--;
        }
       
        /*--------------------------------------------------------------------------
        * 配列の利用率を設定する
        * */
        public void SetReadUsage(double rru)
        {
            ratioReadUsage = rru;
        }


        /// <summary>
        /// コンティグを登録し処理する
        /// </summary>
        /// <param name="nContigLen">コンティグの長さ</param>
        public void AddContig(int nContigLen)
        {
            nTotalContigBases += nContigLen;
            listContigSize.Add(nContigLen);

            // Strict comparisons mean a tie keeps the earlier contig as largest or smallest.
            if (nContigLen > nBiggestLen)
            {
                nBiggestLen = nContigLen;
                nBiggestContig = nContigNo;
            }
            if (nContigLen < nSmallestLen)
            {
                nSmallestLen = nContigLen;
                nSmallestContig = nContigNo;

            }
            
        }

        public void AddContig(int nPairs,int nReads,int nContigLen) {
            // These totals are not cleared by ResetContigCounter and accumulate across resets.
            this.nPairs += nPairs;
            this.nReads += nReads;
            AddContig(nContigLen);
        }

        /*--------------------------------------------------------------------------
        * コンティグの統計情報を確認初期化する
        * */
        public void ResetContigCounter()
        {
            // Clears sizes and serial numbering only; the group serial, the pair and read totals,
            // and the distance counter are kept.
            nTotalContigBases = 0;
            listContigSize.Clear();
            nBiggestLen = 0;
            nSmallestLen = int.MaxValue;
            nContigNo = 0;
        }

        /*--------------------------------------------------------------------------
        * 配列の総数の情報を文字列で返す
        * */
        public string SourceStatistics()
        {
            string s = String.Format("Spots={0} Used={1}, Distinct reads/pairs={2}/{3}", spotCount, pairCount, totalReads,totalPairs);

            return s;
        }

        public int FusionLengthEstimation() { 
            // Average gap plus one read length gives the insert size, which is then doubled. An
            // average of 200 with readLen 100 gives 600, truncated to an int.
            double idi = distCounter.averageDi + readLen;
            int estLen = (int)(idi * 2);
            return estLen;
        }

        /// <summary>
        /// 統計用テキストを返す．
        /// </summary>
        /// <returns></returns>
        public String ContigStatistics()
        {
           SizeDecComparer myComparer = new SizeDecComparer();
           // Sorts the stored list in place in descending order, so insertion order is lost from
           // here on.
           listContigSize.Sort(myComparer);
           int total = 0;
           // Declared outside the loop so that, after the loop, it still indexes the N50 contig;
           // it is reported as rank ENx + 1.
           int ENx;
           // N50
           for (ENx=0; ENx < listContigSize.Count; ENx++ ) {
               total += listContigSize[ENx];
               // Stops at the first contig that takes the running total to at least half the bases,
               // e.g. sizes 500, 300, 200 with total 1000 stop at 500, so N50 is 500 at rank 1.
               if (total >= (nTotalContigBases + 1) / 2)
                   break;                    
           }

           // Overwrites the serial counter with the contig count, so a following
           // GetNewContigSerial continues from count + 1.
           nContigNo = listContigSize.Count;

           string str;
           // Guards against dividing by zero and indexing an empty list; Avg uses integer
           // division.
           if (nContigNo > 0)
           {
               str = string.Format("Contigs={0},Bases={1},Avg={2},N50({3})={4},Max({5})={6},Min({7})={8}", nContigNo, nTotalContigBases,
                                                   nTotalContigBases / nContigNo, ENx + 1, listContigSize[ENx],
                                                   nBiggestContig, nBiggestLen, nSmallestContig, nSmallestLen);
           }
           else
           {
               str = "No results";

           }
           return str;
        }

        public void Finished() {
            distCounter.CleanDummy();
        }

        public string PairStatistics()
        {
            // Before Finished, the seed keeps numDi at 3 or more; after Finished with no real
            // pairs it is 0, and "No pairs" is returned.
            if (distCounter.numDi > 0) {
                double average = distCounter.averageDi + readLen;
                double deviation = Math.Sqrt(distCounter.varianceDi);

                // Adds readLen back to the stored gap extremes so they read as insert sizes.
                int maxDis = distCounter.maxDi + readLen;
                int minDis = distCounter.minDi + readLen;
                String s;
                s= String.Format("insert size={0,7:0.00}, std deviation={1,7:0.00}, max={2,4}, min={3,4}", average, deviation, maxDis, minDis);
                return s;
            }else return "No pairs";
        }
    }
    public class SizeDecComparer : IComparer<int>
    {
        public int Compare(int x, int y)
        {

            // Negating the ascending comparison sorts larger sizes first: Compare(5, 3) returns
            // -1, so 5 precedes 3.
            return (-(x.CompareTo(y)));
        }
    }
}
