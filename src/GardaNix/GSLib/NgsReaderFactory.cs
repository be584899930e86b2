/*
 * Picks a reader from substrings found anywhere in the file name, while the reader's constructor
 * chooses compression on its own. Names containing ".fastq", ".fq" or ".txt" get the FASTQ reader,
 * then ".fasta" or ".fa" get the FASTA reader, and anything else gets the plain line reader. The
 * FASTQ test runs first because ".fastq" also contains ".fa". Example: "s1.fq.gz" gives a FASTQ
 * reader over gzip. OpenSeqFile always returns the plain reader.
 */
using System;
using System.Linq;

namespace GardaNix.GSLib
{
    /// <summary>
    /// Read short sequence from plain text format file.
    /// </summary>
    public static class NgsReaderFactory
    {
        /// <summary>
        /// Create a NgsSeqReader instance.
        /// </summary>
        /// <param name="filename">The input file name.</param>
        /// <returns>A NgsSeqReader, which can read file in plain text format.</returns>
        public static INgsReader OpenSeqFile(string filename)
        {
            return new TxtNgsReader(filename);
        }
        /// <summary>
        /// Create a NgsSeqReader instance.
        /// </summary>
        /// <param name="filename">The input file name.</param>
        /// <returns>A NgsSeqReader, which can read file in plain text format.</returns>
        public static INgsReader OpenFile(string filename)
        {
            if ((filename.IndexOf(".fastq")>=0) ||
                (filename.IndexOf(".fq") >= 0) ||
                (filename.IndexOf(".txt") >= 0))
            {
                return new FastqNgsReader(filename);
            }
            else if ((filename.IndexOf(".fasta") >= 0) ||
                     (filename.IndexOf(".fa") >= 0))
            {
                return new FastaNgsReader(filename);
            }
            else
                return new TxtNgsReader(filename);
        }
    }

}
