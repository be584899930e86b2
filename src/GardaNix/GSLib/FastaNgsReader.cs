/*
 * Returns FASTA sequence lines one by one, first skipping any lines that start with '>' or ';'. A
 * sequence wrapped over several lines comes back as several separate results, and null marks the
 * end of input.
 */
using System.IO.Compression;

namespace GardaNix.GSLib
{
    public class FastaNgsReader : TxtNgsReader
    {
        public FastaNgsReader(string filename):base(filename)
        {
        }

        public override byte[] ReadSeqLine()
        {
            // 滤过BlAST Info行和Description, BlAST Info行由";"开头，描述描述由">"开头。
            while (Peek() && (buff[nStartPos] == '>' || buff[nStartPos] == ';'))
            {
                nStartPos += nLineLen;
            }

            if (!Peek())
                return null;

            byte[] line = new byte[nLineLen];
            System.Array.Copy(buff, nStartPos, line, 0, nLineLen);

            nStartPos += nLineLen;

            return line;
        }
    }
}
