/*
 * Keeps one used/unused flag per read ID, packed 32 to a uint. The indexer reads and writes a flag
 * through a word index and a bit index, and a read ID and its negation share the same flag. Reset
 * clears every flag, and CountUnused counts clear flags for IDs 1 through maxSerial.
 */
using System;

namespace GardaNix.GSLib
{
    public class ReadAccess : IReadAccess
    {
        /// <summary>
        /// Entry k selects the single bit for sub-index k within a group.
        /// </summary>
        uint[] mask = {0x00000001, 0x00000002, 0x00000004, 0x00000008, 0x00000010, 
                           0x00000020, 0x00000040, 0x00000080, 0x00000100, 0x00000200, 
                           0x00000400, 0x00000800, 0x00001000, 0x00002000, 0x00004000, 
                           0x00008000, 0x00010000, 0x00020000, 0x00040000, 0x00080000, 
                           0x00100000, 0x00200000, 0x00400000, 0x00800000, 0x01000000, 
                           0x02000000, 0x04000000, 0x08000000, 0x10000000, 0x20000000,
                           0x40000000, 0x80000000 };
        uint[] use;

        public int maxSerial;
        public ReadAccess(int SerialNum)
        {
            maxSerial = SerialNum;
            // One extra group makes room for ID maxSerial itself. For example, 64 gives 3 groups,
            // covering IDs 0 to 95.
            int nGroups = (SerialNum / 32) + 1;
            use = new uint[nGroups];
        }
        public int MaxSerial
        {
            get
            {
                return maxSerial;
            }
        }

        public int CountUnused()
        {
            int cnt = 0;
            // ID 0 is never counted, even though it has a slot.
            for (int i = 1; i <= maxSerial; i++)
            {
                if (this[i] == false) cnt++;
            }
            return cnt;
        }
        private int abs(int a)
        {
            if (a < 0) return -a;
            return a;
        }
        public void Reset()
        {
            Array.Clear(use, 0, use.Length);
        }

        public bool this[int readID]// must abs readID
        {
            get
            {
                int val = abs(readID);
                // For example, ID 37 or -37 maps to group 1, bit 5.
                int groupIdx = val / 32;
                int subIdx = val % 32;
                uint flag = use[groupIdx] & mask[subIdx];
                if (flag > 0) return true; else return false;
            }
            set
            {
               
                   int val = abs(readID);

                   int groupIdx = val / 32;
                   int subIdx = val % 32;

                   if (value)
                        use[groupIdx] |= mask[subIdx];
                   else
                        use[groupIdx] &= ~mask[subIdx];
                
            }
        }
    }

}
