/*
 * Accumulates integer distances as a count, sum, sum of squares, minimum and maximum, from which
 * the mean and population variance are derived. A prior of num copies of one distance can be
 * seeded through the two-argument constructor or Dummy, and later subtracted by CleanDummy.
 * Seeding never touches maxDi or minDi.
 */
namespace GardaNix.TranslocCheck
{
    /**
     * DNA長履歴保存用構造体（統計処理用）
     * */
    public class DistanceCounter
    {
        public int numDi = 0;           // ペアの間のDNA長の長さの数（今まで一致あったペアの数） 
        public int maxDi = 0;			// ペアの間のDNA長の長さの最大履歴
        public int minDi = int.MaxValue;		    // ペアの間のDNA長の長さの最小履歴
        public double sumDi = 0;
        public double sumDiDi = 0;
        private double sumDummyDi=0;
        private double sumDummyDiDi=0;
        private int numDummyDi = 0;

        public DistanceCounter()
        {
        }

        public DistanceCounter(int distance, int num)
        {
            double d = distance;
            numDi = numDummyDi = num;
            sumDi = sumDummyDi = d * num;
            sumDiDi = sumDummyDiDi = d * d * num;
        }

        public void Dummy(int distance,int num)
        {
            double d = distance;
            // Assigns rather than adds, so any values added earlier are discarded. For example,
            // Dummy(200, 3) gives a count of 3, a sum of 600 and a sum of squares of 120000.
            numDi = numDummyDi = num;
            sumDi = sumDummyDi = d * num;
            sumDiDi = sumDummyDiDi = d * d * num;
        }
        public void CleanDummy()
        {
            // Subtracts exactly the seeded amounts, leaving count and sums as if only real values
            // had been added.
            numDi -= numDummyDi;
            sumDi -= sumDummyDi;
            sumDiDi -= sumDummyDiDi;
        }

        public void Add(int distance)
        {
            ++numDi;
            double d = distance;
            sumDi += d;
            sumDiDi += d * d;
            if (maxDi < distance) maxDi = distance;
            if (minDi > distance) minDi = distance;
        }
      

        public int Distance {
            get {
                // Integer truncation, so a sum of 7 over 2 values yields 3, while averageDi yields
                // 3.5.
                if (numDi == 0) return 0; else return (int)(sumDi / numDi);
            }
        }

        // 他カウンタ参照
        public void Update(DistanceCounter newCounter)
        {
            // Copies the statistics but not the seed fields, so a later CleanDummy on this
            // instance still subtracts this instance's own seed.
            numDi = newCounter.numDi;
            sumDi = newCounter.sumDi;
            sumDiDi = newCounter.sumDiDi;
            maxDi = newCounter.maxDi;
            minDi = newCounter.minDi;
        }
        public void Add(DistanceCounter addendum)
        {
            // Merges two counters: counts and sums add, and the extremes take the wider of the two
            // ranges.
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
        }
        /**
         *  分散を求める
         **/
        public double varianceDi
        {
            get
            {  
                if (numDi <= 1) { 
                    // With fewer than two values the fixed value 20 is returned instead of a
                    // computed variance.
                    return 20;
                } else
                {
                    double average = sumDi / numDi;
                    // Population variance as the mean of squares minus the squared mean. For
                    // values 2 and 4: 20/2 - 3*3 = 1.
                    return (sumDiDi / numDi - average * average);
                }
          
             }

         }
     

        public double averageDi
        {
            get
            {
                return numDi == 0 ? 0 : (sumDi / numDi);
            }
        }
    }
}
