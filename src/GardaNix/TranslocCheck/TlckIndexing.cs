/*
 * Reads the inputs of a check into the DataHouse: the translocation records of the aligner's
 * summary output, the contigs they name, and the paired reads, which are mapped to signed read
 * IDs (the sign tells the orientation a read was read in) and counted as pairs. After Build,
 * FinishIndexingAndMapping files the reads under the codes of their ends and stores the mates
 * that ChimericContig looks up.
 */
using System;
using System.Collections.Generic;
using System.IO;
using GardaNix.GSLib;

namespace GardaNix.TranslocCheck
{
    public class TlckIndexing
    {
        private EbarParas paras;
        private DataHouse dataHouse;
        private TlckWriter writer;
        private PairMap pairMap;

        public TlckIndexing(EbarParas paras, DataHouse dataHouse, TlckWriter writer)
        {
            this.paras = paras;
            this.dataHouse = dataHouse;
            this.writer = writer;
        }

        /// <summary>
        /// Reads gmap's summary output (gmap -S). A record starts with a '&gt;' line; its "Path k:
        /// query FROM..TO (...) =&gt; MAP" lines give 1-based inclusive ranges of the contig. A
        /// record with two or more paths gives one TranslocInfo of its first two, in query order.
        /// </summary>
        /// <returns>false when no translocation record is found</returns>
        public bool ReadTranslocFile()
        {
            TranslocInfo tlci = null;
            List<int[]> listRanges = new List<int[]>();
            List<string> listMaps = new List<string>();
            foreach (string rawLine in File.ReadLines(paras.strTranslocFile))
            {
                string line = rawLine.Trim();
                if (line.StartsWith(">"))
                {
                    AddTranslocInfo(tlci, listRanges, listMaps);
                    tlci = new TranslocInfo();
                    tlci.ContigName = line;
                    listRanges.Clear();
                    listMaps.Clear();
                }
                else if (tlci == null)
                    continue;
                else if (line.StartsWith("Paths"))
                    tlci.PathsInfo = line;
                else if (line.StartsWith("Path ") && line.IndexOf("=>") > 0)
                {
                    int posQuery = line.IndexOf("query ");
                    if (posQuery < 0)
                        continue;
                    string strRange = line.Substring(posQuery + 6).Split(' ')[0].Replace(",", "");
                    string[] ends = strRange.Split(new string[] { ".." }, StringSplitOptions.None);
                    listRanges.Add(new int[] { int.Parse(ends[0]), int.Parse(ends[1]) });
                    listMaps.Add(line.Substring(line.IndexOf("=>") + 2).Trim());
                }
            }
            AddTranslocInfo(tlci, listRanges, listMaps);
            return dataHouse.listTransloc.Count > 0;
        }

        private void AddTranslocInfo(TranslocInfo tlci, List<int[]> listRanges, List<string> listMaps)
        {
            if (tlci == null || listRanges.Count < 2)
                return;
            int first = 0;
            if (listRanges[1][0] < listRanges[0][0])
                first = 1;
            tlci.Path1From = listRanges[first][0];
            tlci.Path1To = listRanges[first][1];
            tlci.Path1ChrMap = listMaps[first];
            tlci.Path2From = listRanges[1 - first][0];
            tlci.Path2To = listRanges[1 - first][1];
            tlci.Path2ChrMap = listMaps[1 - first];
            dataHouse.listTransloc.Add(tlci);
        }

        /// <summary>
        /// The name in a caption: from after the '&gt;' to the first whitespace.
        /// </summary>
        private static string CaptionName(string caption)
        {
            string name = caption.Substring(1);
            int end = name.IndexOfAny(new char[] { ' ', '\t' });
            if (end >= 0)
                name = name.Substring(0, end);
            return name;
        }

        /// <summary>
        /// Fills dataHouse.listSeqTransloc in the order of listTransloc.
        /// </summary>
        /// <returns>false when a contig is missing or a path range does not fit its sequence</returns>
        public bool ReadContigFile()
        {
            FastaSeqReader reader = new FastaSeqReader(paras.strContigFile);
            Dictionary<string, Sequence> dictSeq = new Dictionary<string, Sequence>();
            foreach (Sequence seq in reader.GetAllSequence())
            {
                if (seq.caption.StartsWith(">"))
                    dictSeq[CaptionName(seq.caption)] = seq;
            }
            reader.Close();

            dataHouse.listSeqTransloc.Clear();
            foreach (TranslocInfo tlci in dataHouse.listTransloc)
            {
                Sequence seq;
                if (!dictSeq.TryGetValue(CaptionName(tlci.ContigName), out seq))
                    return false;
                int len = seq.bases.Length;
                if (tlci.Path1From < 1 || tlci.Path1To < tlci.Path1From || tlci.Path1To > len
                    || tlci.Path2From < 1 || tlci.Path2To < tlci.Path2From || tlci.Path2To > len)
                    return false;
                dataHouse.listSeqTransloc.Add(seq);
            }
            return true;
        }

        /// <summary>
        /// Reads every pair of read files in step, maps each read to a signed ID and counts the
        /// pairs; then builds the read set with each read's copy count.
        /// </summary>
        /// <returns>false when no pair was read</returns>
        public bool Build()
        {
            ReadMapMulti readMap = new ReadMapMulti();
            dataHouse.readMap = readMap;
            pairMap = new PairMap(paras.bDirectional);
            foreach (ReadSource source in paras.listReadSource)
            {
                INgsReader reader1 = NgsReaderFactory.OpenFile(source.fileName1);
                INgsReader reader2 = NgsReaderFactory.OpenFile(source.fileName2);
                byte[] read1, read2;
                while ((read1 = reader1.ReadSeqLine()) != null && (read2 = reader2.ReadSeqLine()) != null)
                {
                    dataHouse.spotCount++;
                    if (read1.Length < paras.indexLen || read2.Length < paras.indexLen)
                        continue;
                    paras.readLen = Math.Max(paras.readLen, Math.Max(read1.Length, read2.Length));
                    int id1 = readMap.MapTo(new CompactString(read1));
                    int id2 = readMap.MapTo(new CompactString(read2));
                    pairMap.AddPair(id1, id2);
                }
                reader1.Finish();
                reader2.Finish();
            }
            if (pairMap.Count == 0)
                return false;

            dataHouse.readSet = readMap.ToReadSet();
            dataHouse.serialCount = dataHouse.readSet.SerialCount;
            dataHouse.pairCount = pairMap.Count;
            foreach (PairInfo pairInfo in pairMap.GetAllPairInfo())
            {
                dataHouse.readSet.AddCount(pairInfo.readID1, pairInfo.Count);
                dataHouse.readSet.AddCount(pairInfo.readID2, pairInfo.Count);
            }
            return true;
        }

        public void Close()
        {
            dataHouse.readMap.Release();
            dataHouse.readMap.Close();
        }

        /// <summary>
        /// Files the reads by the codes of their first (and, for strand-specific data, last)
        /// indexLen bases, and stores every pair's mates in the orientation they have on one strand
        /// of a transcript.
        /// </summary>
        public void FinishIndexingAndMapping()
        {
            dataHouse.readIndexLeft = new CodeIndexMulti();
            dataHouse.readMateLeft = new ReadMateMem();
            if (paras.bDirectional)
            {
                dataHouse.readIndexRight = new CodeIndexMulti();
                dataHouse.readMateRight = new ReadMateMem();
                HashSet<int> setIndexed = new HashSet<int>();
                foreach (PairInfo pairInfo in pairMap.GetAllPairInfo())
                {
                    // x lies left of y on the transcript, both in sense orientation.
                    int x = pairInfo.readID1, y = -pairInfo.readID2;
                    if (paras.StrandSpecType == 2)
                    {
                        x = pairInfo.readID2;
                        y = -pairInfo.readID1;
                    }
                    foreach (int id in new int[] { x, y })
                    {
                        if (!setIndexed.Add(id))
                            continue;
                        string readStr = dataHouse.readSet[id].ToString();
                        AddRead(dataHouse.readIndexLeft, IntCoding.IndexStringToCode(true, readStr.Substring(0, paras.indexLen)), id);
                        AddRead(dataHouse.readIndexRight, IntCoding.IndexStringToCode(false, readStr.Substring(readStr.Length - paras.indexLen)), id);
                    }
                    dataHouse.readMateRight.Store(x, y, pairInfo.Count);
                    dataHouse.readMateLeft.Store(y, x, pairInfo.Count);
                }
                return;
            }

            for (int serial = 1; serial <= dataHouse.serialCount; serial++)
            {
                foreach (int id in new int[] { serial, -serial })
                {
                    string readStr = dataHouse.readSet[id].ToString();
                    AddRead(dataHouse.readIndexLeft, IntCoding.IndexStringToCode(true, readStr.Substring(0, paras.indexLen)), id);
                }
            }
            foreach (PairInfo pairInfo in pairMap.GetAllPairInfo())
            {
                dataHouse.readMateLeft.Store(-pairInfo.readID2, pairInfo.readID1, pairInfo.Count);
                dataHouse.readMateLeft.Store(-pairInfo.readID1, pairInfo.readID2, pairInfo.Count);
            }
        }

        /// <summary>
        /// A code of -1 (a base that is not A, C, G or T) is not filed.
        /// </summary>
        private static void AddRead(CodeIndexMulti index, int code, int readID)
        {
            if (code != -1)
                index.AddRead(code, readID);
        }
    }
}
