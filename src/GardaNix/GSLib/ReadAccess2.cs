/*
 * Keeps one flag bit per read serial, packed 32 to a uint cell, where a read ID's absolute value
 * picks the cell (ID / 32) and the bit (ID % 32) through the mask table. In directional mode
 * positive and negative IDs are tracked in separate arrays, useP and useN. Otherwise the sign is
 * dropped and only useP is used. Callers set bits through Set, SetDirectional or the indexer, then
 * read them back through the indexer or CountUnused.
 */
namespace GardaNix.GSLib 
{
    public class ReadAccess2
    {
        private bool bDirectional;
        /// <summary>
        /// Holds the bits for positive IDs, and for every ID when not directional.
        /// </summary>
        private uint[] useP; // index from 0 to maxSerial/32
        /// <summary>
        /// Only allocated by the constructor when bDirectional is true.
        /// </summary>
        private uint[] useN; // index from 0 to maxSerial/32 (use if directional)
        public int maxSerial;
        /// <summary>
        /// Entry k has only bit k set, so OR with it sets a read's flag and AND with its complement
        /// clears it.
        /// </summary>
        private uint[] mask = new uint[] {
                0x00000001,0x00000002,0x00000004,0x00000008,
                0x00000010,0x00000020,0x00000040,0x00000080,
                0x00000100,0x00000200,0x00000400,0x00000800,
                0x00001000,0x00002000,0x00004000,0x00008000,
                0x00010000,0x00020000,0x00040000,0x00080000,
                0x00100000,0x00200000,0x00400000,0x00800000,
                0x01000000,0x02000000,0x04000000,0x08000000,
                0x10000000,0x20000000,0x40000000,0x80000000,

        };

        /// <summary>
        /// One extra cell is allocated so serial SerialNum itself fits: SerialNum 64 gives count 3,
        /// and ID 64 maps to cell 2, bit 0.
        /// </summary>
        public ReadAccess2(bool bDir, int SerialNum)
        {
            bDirectional = bDir;
            this.maxSerial = SerialNum;
            int count = SerialNum / 32 + 1;
            useP = new uint[count];
            if (bDirectional) useN = new uint[count];
        }

        public int MaxSerial
        {
            get { return maxSerial; }
        }

        /// <summary>
        /// Counts serials 1..maxSerial whose flag reads false through the indexer, so in
        /// directional mode only the positive-ID array is checked; bit 0 is never counted.
        /// </summary>
        public int CountUnused()
        {
            int res = 0;
            for (int i = 1; i <= maxSerial; ++i)
            {
                if (!this[i])
                    ++res;
            }
            return res;
        }

        private int abs(int a)
        {
            if (a < 0)
                return -a;
            return a;
        }

        /// <summary>
        /// Writes only the array that matches the sign: positive IDs go to useP, while zero and
        /// negative IDs go to useN.
        /// </summary>
        public void SetDirectional(int readID, bool val)
        {
            int i = abs(readID);
            int numCell = i / 32; // number of bits in a cell (array index)
            int subCell = i % 32; // remainder (offset)

            if (readID > 0)
            {
                if (val) useP[numCell] |= mask[subCell];
                else useP[numCell] &= ~mask[subCell];
            }
            else
            {
                if (val) useN[numCell] |= mask[subCell];
                else useN[numCell] &= ~mask[subCell];
            }
        }

        /// <summary>
        /// Ignores the sign and writes the same bit in both arrays, so +5 and -5 change together.
        /// </summary>
        public void Set(int readID, bool val)
        {
            int i = abs(readID);
            int numCell = i / 32; // number of bits in a cell (array index)
            int subCell = i % 32; // remainder (offset)

            if (val)
            {
                useP[numCell] |= mask[subCell];
                if (bDirectional) useN[numCell] |= mask[subCell];
            }
            else
            {
                useP[numCell] &= ~mask[subCell];
                if (bDirectional) useN[numCell] &= ~mask[subCell];
            }
        }

        /// <summary>
        /// In directional mode the sign picks the array to read or write. Otherwise +n and -n share
        /// one bit in useP.
        /// </summary>
        public bool this[int readID]
        {
            get
            {
                int i = abs(readID);
                int numCell = i / 32; // number of bits in a cell (array index)
                int subCell = i % 32; // remainder (offset)

                uint u;
                if (bDirectional)
                {
                    if (readID > 0)
                        u = useP[numCell] & mask[subCell];
                    else
                        u = useN[numCell] & mask[subCell];

                    // A nonzero masked value means the bit is set; the value itself is a power of
                    // two, not a count.
                    if (u > 0)
                        return true;

                    return false;
                }
                else
                {
                    u = useP[numCell] & mask[subCell];

                    if (u > 0)
                        return true;

                    return false;
                }
            }
            set
            {
                int i = abs(readID);
                int numCell = i / 32; // number of bits in a cell (array index)
                int subCell = i % 32; // remainder (offset)

                if (bDirectional)
                {
                    if (readID > 0)
                    {
                        if (value) useP[numCell] |= mask[subCell];
                        else useP[numCell] &= ~mask[subCell];
                    }
                    else
                    {
                        if (value) useN[numCell] |= mask[subCell];
                        else useN[numCell] &= ~mask[subCell];
                    }
                }
                else
                {
                    if (value) useP[numCell] |= mask[subCell];
                    else useP[numCell] &= ~mask[subCell];
                }
            }
        }
    }
}
