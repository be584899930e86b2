/*
 * Accumulates a weighted count, sum and sum of squares of insert sizes, from which AvgSize gives
 * the truncated mean and StdDev the population standard deviation.
 */
using System;

namespace GardaNix.TranslocCheck
{
	public class InsertSizeCounter 
	{
		/// <summary>
		/// This starts with no samples and zero sums; Add brings them in.
		/// </summary>
		public InsertSizeCounter() {}

		public InsertSizeCounter(int size, int count)
		{
			// A negative count is taken as its absolute value, and size is widened to long before
			// size*size*count is formed.
			if (count<0) count=-count;
			this.numSize = count;
			this.sumSize = ((long)size) * count;
			this.sumSS =  ((long)size) * size * count;
		}

		public int numSize = 0;

		public int maxSize = 0;

		public int minSize = int.MaxValue;

		public long sumSize = 0;

		public long sumSS = 0;

		public void Add(int size, int count)
		{
			if (count<0) count=-count;
			this.numSize += count;
			this.sumSize += ((long)size) * count;
			this.sumSS += ((long)size) * size * count;
		}

		public int AvgSize()
		{
			// Throws DivideByZeroException while numSize is 0.
			return (int)(this.sumSize / numSize);
		}

		public double StdDev()
		{
			// With 10 or fewer samples, a fixed 30.0 is returned instead of a computed value.
			if (this.numSize <= 10)
				return 30.0;
			double avg = (double)this.sumSize / this.numSize;
			return Math.Sqrt((double)this.sumSS /this.numSize -  avg * avg);
		}

		public InsertSizeCounter Clone()
		{
			InsertSizeCounter t = new InsertSizeCounter();
			t.numSize = this.numSize;
			t.maxSize = this.maxSize;
			t.minSize = this.minSize;
			t.sumSize = this.sumSize;
			t.sumSS = this.sumSS;
			return t;
		}
	}
}
