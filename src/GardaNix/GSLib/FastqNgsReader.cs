/*
 * Returns only the sequence line of each FASTQ record. It skips lines until one starts with '@',
 * steps over that header and copies the next line, then drops the following two lines, so a
 * quality line that starts with '@' is never taken for a header.
 */
using System.IO.Compression;

namespace GardaNix.GSLib
{
    public class FastqNgsReader : TxtNgsReader
    {
        public FastqNgsReader(string filename):base(filename)
        {
        }

        public override byte[] ReadSeqLine()
        {
            while (Peek() && (buff[nStartPos] != '@'))
            {
                nStartPos += nLineLen;
            }

            if (!Peek())
                return null;

            nStartPos += nLineLen;
            
            if (!Peek())
                return null;

            byte[] line = new byte[nLineLen];
            System.Array.Copy(buff, nStartPos, line, 0, nLineLen);
            nStartPos += nLineLen;

            AdvanceLine();
            AdvanceLine();

            return line;
        }

    }
}
