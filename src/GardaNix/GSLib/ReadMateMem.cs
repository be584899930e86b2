/*
 * Keeps, for each signed read ID, the mates it was paired with and how often. Storing the same
 * mate twice for one read adds the counts into one entry. GetMatesRC gives the mates with their
 * IDs negated, that is, on the other strand.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace GardaNix.GSLib
{
    public class Mates
    {
        public int pairID;
        public int pairCount;

        public Mates(int pairID, int pairCount)
        {
            this.pairID = pairID;
            this.pairCount = pairCount;
        }
    }

    public class ReadMateMem : IReadMate
    {
        private Dictionary<int, List<Mates>> dictMates = new Dictionary<int, List<Mates>>();

        public bool Exist(int readID)
        {
            return dictMates.ContainsKey(readID);
        }

        /// <summary>
        /// An empty list when the read has no mates, so callers can loop without a null test.
        /// </summary>
        public List<Mates> GetMates(int readID)
        {
            List<Mates> list;
            if (dictMates.TryGetValue(readID, out list))
                return list;
            return new List<Mates>();
        }

        public List<Mates> GetMatesRC(int readID)
        {
            return GetMates(readID).ConvertAll(m => new Mates(-m.pairID, m.pairCount));
        }

        /// <summary>
        /// Reads one "readID mateID count" per line and returns the number of lines stored.
        /// </summary>
        public int FromFile(Stream stream)
        {
            StreamReader sr = new StreamReader(stream);
            int count = 0;
            string line;
            while ((line = sr.ReadLine()) != null)
            {
                string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length < 3)
                    continue;
                Store(int.Parse(words[0]), int.Parse(words[1]), int.Parse(words[2]));
                count++;
            }
            return count;
        }

        public void Store(int readID, int mateID)
        {
            Store(readID, mateID, 1);
        }

        public void Store(int readID, int mateID, int count)
        {
            List<Mates> list;
            if (!dictMates.TryGetValue(readID, out list))
            {
                list = new List<Mates>();
                dictMates.Add(readID, list);
            }
            Mates mates = list.Find(m => m.pairID == mateID);
            if (mates == null)
                list.Add(new Mates(mateID, count));
            else
                mates.pairCount += count;
        }
    }
}
