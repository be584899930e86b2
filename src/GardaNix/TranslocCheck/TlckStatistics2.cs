/*
 * Gathers run statistics: source counts fixed at construction, contig sizes added one at a time,
 * and an insert-distance counter. Contig and group serials come from incrementing counters.
 * AddContig records the latest contig serial as the holder of a new largest or smallest size, so a
 * serial should be taken before its contig is added. The distance counter is seeded through Dummy
 * and cleared through Finished. The report methods turn these values into text and add readLen
 * back onto the distances.
 */
using System;
using System.Collections.Generic;

namespace GardaNix.TranslocCheck
{
    public class TlckStatistics2
    {
        private int spotCount;
        private int pairCount;
        private int readLen;

        private int nContigNo = 0;
        private List<int> listContigSize = new List<int>();
        private int nTotalContigBases = 0;
        private int nSmallestLen = int.MaxValue;
        private int nBiggestContig = 0;
        private int nBiggestLen = 0;
        private int nSmallestContig = 0;
        private int nGroupNo = 0;

        private int nPairs = 0;
        private int nReads = 0;
        private int totalReads = 0;
        private int totalPairs = 0;

        public double ratioReadUsage;
        public DistanceCounter distCounter;

        public TlckStatistics2(int spotCount, int pairCount, int readLen, int totalReads, int totalPairs, int insertLength)
        {
            this.spotCount = spotCount;
            this.pairCount = pairCount;
            this.readLen = readLen;
            this.totalReads = totalReads;
            this.totalPairs = totalPairs;
            distCounter = new DistanceCounter();
            // Seeds the counter with 3 samples at insertLength minus readLen. For example, insert
            // 300 and read 100 give 3 samples of 200.
            distCounter.Dummy(insertLength - readLen, 3);
        }

        public int GetCurContigSerial()
        {
            return nContigNo;
        }

        public int GetNewContigSerial()
        {
            return ++nContigNo;
        }

        public int GetNewGroupSerial()
        {
            return ++nGroupNo;
        }

        /// <summary>
        /// Takes back the last GetNewContigSerial so that number is handed out again. Nothing stops
        /// it from going below zero.
        /// </summary>
        public void ReuseContigSerial()
        {
            nContigNo--;
        }

        public void SetReadUsage(double rru)
        {
            ratioReadUsage = rru;
        }

        // Statistic the length of the assembled contigs
        public void AddContig(int nContigLen)
        {
            // nContigNo is the last serial issued, so that is what the extremes record. The strict
            // comparisons keep the first contig when sizes tie.
            nTotalContigBases += nContigLen;
            listContigSize.Add(nContigLen);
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
        public void AddContig(int nPairs, int nReads, int nContigLen)
        {
            this.nPairs += nPairs;
            this.nReads += nReads;
            AddContig(nContigLen);
        }

        /// <summary>
        /// Clears the sizes, base total, extreme lengths and contig serial. The pair and read sums,
        /// the group serial and the holders of the extremes keep their values.
        /// </summary>
        public void ResetContigCounter() {
            nTotalContigBases = 0;
            listContigSize.Clear();
            nBiggestLen = 0;
            nSmallestLen = int.MaxValue;
            nContigNo = 0;
        }

        // Show the statistics when all contigs assembled
        public string SourceStatistics() {
            string strStat = string.Format("Spots={0} Used={1}, Distinct reads/pairs={2}/{3}", spotCount, pairCount, totalReads, totalPairs);
            return strStat;
        }

        public int FusionLengthEstimation()
        {
            // Mean distance plus readLen gives the mean insert, which is then doubled. For
            // example, average 200 and readLen 100 give 600.
            double NChimInsAvg = distCounter.averageDi + readLen;
            int lenFusion = (int) (NChimInsAvg * 2);
            return lenFusion;
        }


        public string ContigStatistics()
        {
            SizeDecComparer comparer = new SizeDecComparer();
            listContigSize.Sort(comparer);
		    int nBases = 0;
		    // N50: contigs sorted longest first, summed until the total reaches half the bases,
		    // rounded up. Example: sizes 50,30,20 with half 50: 50 reaches 50, so N50 is 50.
		    int nHalf = (nTotalContigBases + 1) / 2;
            int i;
            for (i = 0; i < listContigSize.Count; i++)
            {
                nBases += listContigSize[i];
                if (nBases >= nHalf) break;
            }
            // i is the zero-based index of the N50 contig, and the report shows i+1. With sizes
            // 50, 30, 20, i is 0 and the output is N50(1)=50.
            int nHalfContigNo = i ;


            // The contig count is replaced by the list size, overwriting the serial counter.
            nContigNo = listContigSize.Count;
            string strStat;
            // With no contigs the average would divide by zero and the list has no N50 entry, so
            // the text is "No results" instead.
            if (nContigNo > 0)
                strStat = string.Format("Contigs={0},Bases={1},Avg={2},N50({3})={4},Max({5})={6},Min({7})={8}", nContigNo, nTotalContigBases, nTotalContigBases / nContigNo
                            , nHalfContigNo+1 , listContigSize[nHalfContigNo], nBiggestContig, nBiggestLen, nSmallestContig, nSmallestLen);
            else
                strStat = "No results";
            return strStat;

        }

        public void Finished()
        {
            // Takes the Dummy seed back out so later reports reflect only added distances.
            distCounter.CleanDummy();
        }

        public string PairStatistics()
        {
            string strStat;
            if (distCounter.numDi > 0)
            {
                // Distances are kept without the read length, so readLen is added back. The
                // reported deviation is the square root of the variance.
                double averageDi = distCounter.averageDi + readLen;
                double varianceDi = Math.Sqrt(distCounter.varianceDi);
                int maxDi = distCounter.maxDi + readLen;
                int minDi = distCounter.minDi + readLen;
                strStat = string.Format("insert size={0,7:0.00}, std deviation={1,7:0.00}, max={2,4}, min={3,4}",
                    averageDi, varianceDi, maxDi, minDi);
            }
            else
                strStat = "No pairs";
            return strStat;
        }
    } //class TlckStatistics2

    /// <summary>
    /// For calculating statistics ...
    /// </summary>
    public class DistanceCounter2
    {
        public int numDi;             // the statistics, counter
        public int maxDi;             // the maximum distance
        public int minDi = int.MaxValue;             // the minimum distance
        public double sumDi;             // the sum of distance
        /// <summary>
        /// Sum of squared distances, used with sumDi to get the variance.
        /// </summary>
        public double sumDiDi;

        /// <summary>
        /// The seed's share is kept apart so CleanDummy can subtract exactly what Dummy put in.
        /// </summary>
        private double sumDummyDi;
        private double sumDummyDiDi;
        private int numDummyDi = 0;

        public DistanceCounter2()
        { }
        /// <summary>
        /// Overwrites the totals instead of adding to them, and leaves max and min alone. For
        /// example, distance 200 and num 3 give num 3, sum 600 and sum of squares 120000.
        /// </summary>
        public void Dummy(int distance, int num)
        {
            double dist = distance;
            numDi = numDummyDi = num;
            sumDi = sumDummyDi = (dist * num);
            sumDiDi = sumDummyDiDi = (dist * dist * num);
        }

        public void CleanDummy()
        {
            numDi -= numDummyDi;
            sumDi -= sumDummyDi;
            sumDiDi -= sumDummyDiDi;
        }
        /// <summary>
        /// Max and min change only here and in the merge, never through the seed.
        /// </summary>
        public void Add(int distance)
        {
            numDi++;
            double dist = distance;
            sumDi += dist;
            sumDiDi += (dist * dist);
            if (maxDi < distance)
                maxDi = distance;
            if (minDi > distance)
                minDi = distance;
        }
        public int Distance
        {
            get
            {
                if (numDi == 0) return 0;
                // Integer division truncates: a sum of 610 over 3 gives 203.
                return ((int)(sumDi / numDi));
            }//get
        }//Distance

        /// <summary>
        /// Copies the five totals from another counter, replacing this one's. The dummy fields keep
        /// their values.
        /// </summary>
        public void Update(DistanceCounter newCounter)
        {
            numDi = newCounter.numDi;
            sumDi = newCounter.sumDi;
            sumDiDi = newCounter.sumDiDi;
            maxDi = newCounter.maxDi;
            minDi = newCounter.minDi;
        }

        /// <summary>
        /// Merges totals; max and min each take the wider of the two values.
        /// </summary>
        public void Add(DistanceCounter addendum)
        {
            numDi += addendum.numDi;
            sumDi += addendum.sumDi;
            sumDiDi += addendum.sumDiDi;
            if (addendum.maxDi > maxDi) maxDi = addendum.maxDi;
            if (addendum.minDi < minDi) minDi = addendum.minDi;
        }

        public void Assign(DistanceCounter newCounter)
        {
            numDi = newCounter.numDi;
            sumDi = newCounter.sumDi;
            sumDiDi = newCounter.sumDiDi;
            maxDi = newCounter.maxDi;
            minDi = newCounter.minDi;
        }//assign

        public double varianceDi
        {
            get
            {
                // One or no samples give a fixed 20.0. Otherwise it is the mean of squares minus
                // the squared mean: 190 and 210 give 40100 minus 40000, which is 100.
                if (numDi <= 1) return 20.0;
                double averageDi = sumDi / numDi;
                return (sumDiDi / numDi - averageDi * averageDi);
            }
        }
        /** Obtain the average fragment size */
        public double averageDi
        {
            get
            {
                if (numDi == 0) return 0.0;
                return sumDi / numDi;
            }
        }
    }//DistanceCounter2 class
}
