/*
 * Assigns each distinct read a positive serial number, keyed by the read's coded string from
 * CompactString, and keeps those keys in 256 dictionaries chosen by string hash. Every MapTo
 * overload follows the same path: get the coded string, pick a cluster with GetCluster, look it
 * up, and on a miss issue the next serial and store it. The sign of the returned value can carry
 * strand direction. ToReadSet then rebuilds a read set indexed by those serials.
 */
using System.Collections.Generic;

namespace GardaNix.GSLib
{
    public class ReadMapMulti : IReadMap
    {
        /// <summary>
        /// Last serial issued; starts at 0, so the first new read gets 1 and 0 stays free to mean
        /// "not found".
        /// </summary>
        int Serial;
        private int ClusterNum = 1;
        private Dictionary<string, int>[] mapReadSerial;
        public ReadMapMulti()
        {
            ClusterNum = 256;
            mapReadSerial = new Dictionary<string, int>[ClusterNum];
            for (int i = 0; i < ClusterNum; i++)
            {
                mapReadSerial[i] = new Dictionary<string, int>();
            }
        }

        public int MapTo(byte[] rawRead)
        {
            CompactString cRead = new CompactString(rawRead);
            string codedStr = cRead.CodedString();
            int cluster = GetCluster(codedStr);
            // A zero here can only mean absent, because issued serials start at 1.
            int serialNo = GetSerialNo(cluster, codedStr);
            if (serialNo == 0)
            {
                serialNo = ++Serial;
                PutSerialNo(cluster, codedStr, serialNo);
            }
            return serialNo;
        }

        /// <summary>
        /// A negative selfCompare returns the serial negated; a positive one builds the
        /// CompactString with the extra true argument; zero uses the plain form.
        /// </summary>
        public int MapTo(byte[] rawRead, int selfCompare)
        {
            CompactString cRead;
            if (selfCompare <= 0)
            {
                cRead = new CompactString(rawRead);
            }
            else
            {
                cRead = new CompactString(rawRead, true);
            }
            string codedStr = cRead.CodedString();
            int cluster = GetCluster(codedStr);
            int serialNo = GetSerialNo(cluster, codedStr);
            if (serialNo == 0)
            {
                serialNo = ++Serial;
                PutSerialNo(cluster, codedStr, serialNo);
            }
            if (selfCompare < 0)
            {
                return -serialNo;
            }
            return serialNo;
        }

        /// <summary>
        /// Stores the smaller of the read and its reverse complement, so both strands share one
        /// serial. The result is negative when the read itself was kept (compareValue &lt;= 0),
        /// positive when its reverse complement was.
        /// </summary>
        public int MapTo(CompactString compactString)
        {
            CompactString comRead = compactString.ReverseComplement();
            int compareValue = compactString.CompareTo(comRead);
            CompactString cRead;
            bool direction;
            if (compareValue <= 0)
            {
                direction = true;
                cRead = compactString;
            }
            else
            {
                direction = false;
                cRead = comRead;
            }
            string codedStr = cRead.CodedString();
            int cluster = GetCluster(codedStr);
            int serialNo = GetSerialNo(cluster, codedStr);
            if (serialNo == 0)
            {
                serialNo = ++Serial;
                PutSerialNo(cluster, codedStr, serialNo);
            }

            if (direction)
            {
                return -serialNo;
            }
            else
            {
                return serialNo;
            }
        }

        private int GetCluster(string codedStr)
        {
            int hashCode = codedStr.GetHashCode();
            // The C# % keeps the dividend's sign, so a hash of -5 gives -5 and is shifted to 251.
            int cluster = hashCode % ClusterNum;
            if (cluster < 0)
            {
                cluster += ClusterNum;
            }
            return cluster;
        }

        public int GetSerialNo(string codedStr)
        {
            int cluster = GetCluster(codedStr);
            return GetSerialNo(cluster, codedStr);
        }
        public int GetSerialNo(int clusterNo, string codedStr)
        {
            if (mapReadSerial[clusterNo].ContainsKey(codedStr))
            {
                return mapReadSerial[clusterNo][codedStr];
            }
            else
            {
                return 0;
            }
        }

        public void PutSerialNo(string codedStr, int serialNo)
        {
            int cluster = GetCluster(codedStr);
            PutSerialNo(cluster, codedStr, serialNo);
        }

        /// <summary>
        /// On a duplicate key the first serial is kept and the new one is dropped without notice.
        /// </summary>
        public void PutSerialNo(int clusterNo, string codedStr, int serialNo)
        {
            if (!mapReadSerial[clusterNo].ContainsKey(codedStr))
            {
                mapReadSerial[clusterNo].Add(codedStr, serialNo);
            }
        }

        /// <summary>
        /// Serial is not reset, so reads added afterwards are numbered on from the last serial
        /// issued.
        /// </summary>
        public void Release()
        {
            for (int i = 0; i < ClusterNum; i++)
            {
                mapReadSerial[i].Clear();
            }
        }

        public int GetReadIDCount()
        {
            int readIDCount = 0;
            for (int i = 0; i < ClusterNum; i++)
            {
                readIDCount += mapReadSerial[i].Count;
            }
            return readIDCount;
        }

        public IReadSet ToReadSet()
        {
            // The read set is sized by the number of stored keys, and each read is placed at its
            // own serial number.
            ReadSetMem readSetMem = new ReadSetMem(this.GetReadIDCount());
            for (int i = 0; i < ClusterNum; i++)
            {
                #region GetIndex
                foreach (KeyValuePair<string, int> kvp in mapReadSerial[i] )
                {
                    int serialNo = kvp.Value;
                    readSetMem.PutRead(serialNo, kvp.Key.ToCharArray());
                }
                #endregion
            }
            return readSetMem;
        }

        public void Close()
        {
        }
    }
}
