using System;
using System.Collections.Generic;
using System.Linq;

namespace GardaNix.TranslocCheck
{
    /////////////////////////////////////////////////////////////////////////////////
    public class ReadInFile
    {
        /// <summary>
        /// Reads are appended into fixed chunks of 1048576 ints, so storage grows without copying
        /// earlier IDs; nCurPos is -1 while empty.
        /// </summary>
        private string filename;
        private int maxReadLength;      // the maximum read lenght in the file
        private int totalReadLength;    // the total length of reads in the file
        private int nCurPos = -1;        // the position of the last added read
        private List<int[]> listChunks = new List<int[]>();  // store the read ids  

        /////////////////////////////////////////////////////////////////////////////
        public ReadInFile(string fname)
        {
            filename = fname;
            // The first chunk is allocated up front, so chunk 0 always exists even before any read
            // is added.
            int[] p = new int[1048576];
            listChunks.Add(p);
        }

        /////////////////////////////////////////////////////////////////////////////
        public void AddRead(int readID)
        {
            ++nCurPos;

            // A new chunk is needed only when the index crosses a multiple of 1048576; e.g. the
            // read at position 1048576 goes to chunk 1, slot 0.
            int iChunk = nCurPos >> 20;     // i.e. / 2^20, i.e. / 1048576
            if(iChunk >= listChunks.Count)
            {
                int[] p = new int[1048576];
                listChunks.Add(p);
            }

            int k = nCurPos & 1048575;     // i.e. % 2^20, i.e. % 1048576
            listChunks[iChunk][k] = readID;
        }

        /////////////////////////////////////////////////////////////////////////////
        public int GetRead(int ii)
        {
            // Positions past the last added read return -1; negative positions are not checked and
            // would fail on the chunk lookup.
            if(ii > nCurPos)
                return -1;

            int iChunk = ii >> 20;     // i.e. / 2^20, i.e. / 1048576
            int k = ii & 1048575;     // i.e. % 2^20, i.e. % 1048576
            return listChunks[iChunk][k];

        }

        /////////////////////////////////////////////////////////////////////////////
        public int GetCount()       // count the reads
        {
            return nCurPos + 1;
        }
    }
    /////////////////////////////////////////////////////////////////////////////
}
