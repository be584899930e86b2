/*
 * Caches the text form of reads fetched from a read set by ID, creating each entry once under a
 * mutex, and tallies integer keys in an array of dictionaries picked by key modulo the bucket
 * count. MultiDictionary's constructor must fill every bucket before any other call.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace GardaNix.GSLib
{
    public class ReadCache//使用多线程时注意对ReadCache的竞争访问
    {
        IReadSet readSet = null;
        public ReadCache(IReadSet readSet)
        {
            this.readSet = readSet;
        }



        Mutex mutRead = new Mutex();
        Dictionary<int, string> dictReadStr = new Dictionary<int, string>();

        public string GetReadString(int readID)
        {
            string result = null;

            // The mutex makes check, add and lookup one step, so two threads asking for the same
            // new ID don't both add it, which would make Add throw on the duplicate, and
            // RemoveRead can't drop the entry before it is read.
            mutRead.WaitOne();
            if (dictReadStr.ContainsKey(readID) == false)
                dictReadStr.Add(readID, GetRead(readID).ToString());
            result = dictReadStr[readID];
            mutRead.ReleaseMutex();

            return result;
        }

        public void RemoveRead(int readID)
        {
            //当read不再需要时调用此函数，以节约内存
            mutRead.WaitOne();
            dictReadStr.Remove(readID);
            mutRead.ReleaseMutex();
        }

        public SeqRead GetRead(int id)
        {
            return readSet[id];
        }
    }

    public class MultiDictionary
    {
        public Dictionary<Int32, Int32>[] dictKeyCounter;
        public int ClusterNum = 256;

        public MultiDictionary()
        {
            this.dictKeyCounter = new Dictionary<Int32, Int32>[ClusterNum];
            for (int i = 0; i < ClusterNum; i++)
                dictKeyCounter[i] = new Dictionary<int, int>();
        }

        public bool ContainsKey(int key)
        {
            // The bucket is key modulo 256, so key 1000 goes to bucket 232.
            int beginIndex = key % ClusterNum;
            return dictKeyCounter[beginIndex].ContainsKey(key);
        }

        public void Add(int key, int count)
        {
            int beginIndex = key % ClusterNum;
            // Repeated keys accumulate: adding 5 and then 3 for one key leaves 8.
            if (dictKeyCounter[beginIndex].ContainsKey(key))
                dictKeyCounter[beginIndex][key] = dictKeyCounter[beginIndex][key] + count;
            else
                dictKeyCounter[beginIndex].Add(key, count);
        }

        public int GetCount(int key)
        {
            // Keys never added report zero rather than throwing.
            int result = 0;
            int beginIndex = key % ClusterNum;
            if (dictKeyCounter[beginIndex].ContainsKey(key))
                result = dictKeyCounter[beginIndex][key];
            return result;
        }

        public int KeyCount()
        {
            int result = 0;
            // Each key lives in exactly one bucket, so the sum of bucket sizes is the number of
            // distinct keys.
            for (int i = 0; i < ClusterNum; i++)
                result += dictKeyCounter[i].Count;
            return result;
        }
    }
}
