/*
 * Rebuilds a fused sequence from two 1-based inclusive ranges of an assembled contig. It aligns
 * indexed reads against that sequence from both ends and collects read pairs whose mates land
 * within 1000 bases of each other. The constructor must run first, because it fixes the left and
 * right sequences and puts the junction at index leftLength of strSequence. ReconstructContig or
 * ReconstructContigSingleMode then fill the position pools and found lists. CheckChimeric, the
 * count methods and the list and sequence builders only read those results. Read positions are
 * 0-based offsets into strSequence, and every junction test compares them with the left sequence
 * length.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GardaNix.GSLib;

namespace GardaNix.TranslocCheck
{
    public class ChimericContig
    {
        private DataHouse dh;
        private EbarParas paras;
        /// <summary>
        /// Maps a read ID to the 0-based start of its accepted alignment in strSequence. A read in
        /// this pool is skipped by every later search, so it keeps the first position it was
        /// accepted at.
        /// </summary>
        public Dictionary<int, int> readAlignedPool = new Dictionary<int, int>();
        /// <summary>
        /// Reads that matched within tolerance but with errors and without a mate prediction are
        /// kept here. Only their first position is stored, and it is used solely to place mates in
        /// AddExpectation.
        /// </summary>
        public Dictionary<int, int> readFoundPool = new Dictionary<int, int>();
        /// <summary>
        /// Maps a mate ID to the aligned read that listed it when the mate had no known position.
        /// If such a mate later matches with errors, it is still accepted as aligned.
        /// </summary>
        public Dictionary<int, int> dictForseeRight = new Dictionary<int, int>();
        public Dictionary<int, int> dictForseeLeft = new Dictionary<int, int>();

        /// <summary>
        /// Holds each pair once, with the left-positioned read as readID1. Duplicates are blocked
        /// by the tags in dictFoundPair.
        /// </summary>
        public List<ReadPairPosition> listFoundPairs = new List<ReadPairPosition>();
        /// <summary>
        /// Filled only by ReconstructContigSingleMode, one entry per accepted read, with that
        /// read's copy count.
        /// </summary>
        public List<ReadLocCount> listFoundReads = new List<ReadLocCount>();
        /// <summary>
        /// Rebuilt on every call to GetReadTranslocCount, so it is empty until that method runs.
        /// </summary>
        public List<ReadLocCount> listFoundReadsFiltered = new List<ReadLocCount>();

        ReadCache readCache;

        public TranslocInfo translocInfo;

        public Sequence contigSequence;
        public int leftLength;
        public string strLeftTranscript;
        public int rightLength;
        public string strRightTranscript;
        public string strSequence;
        /// <summary>
        /// The three counters are written only by CheckChimeric and stay zero before it runs.
        /// </summary>
        public int readCountLeft;
        public int readCountRight;
        public int readCountChimeric;

        /// <summary>
        /// Keys are the sign-prefixed pair tags. Each value is the 1-based order in which the tag
        /// was registered.
        /// </summary>
        Dictionary<string, int> dictFoundPair = new Dictionary<string, int>();

        /// <summary>
        /// Get the contig name, which is directly after the > simbol.
        /// </summary>
        /// <returns></returns>
        public string GetContigName()
        {
            // the unique name of the fasta influences a lot of code
            // Try to avoid changing it
            int i = 1; //skip the > sign
            // Scans from index 1 to the first whitespace and drops the first character unchecked.
            // For example, ">ctg12 len=300" gives "ctg12", and a name with no whitespace returns
            // everything after the first character.
            for (; i < translocInfo.ContigName.Length; i++)
            {
                if (char.IsWhiteSpace(translocInfo.ContigName[i]))
                {
                    break;
                }
            }
            string strContigName = translocInfo.ContigName.Substring(1, i - 1);
            return strContigName;
        }

        /// <summary>
        /// Check if one read pair is already found. 
        /// One unique string is created to facilitate and speed up the search
        /// </summary>
        /// <param name="readID1">the left part of the pair</param>
        /// <param name="readID2">the right part of the pair</param>
        /// <returns>true if the pair is already found, false if the pair is newly registered</returns>
        public bool CheckFoundPair(int readID1, int readID2)
        {
            string str1;
            // The P/M prefix keeps the sign and separates the two numbers. So (1,23) gives "P1P23"
            // and (12,3) gives "P12P3", while (5,-12) gives "P5M12". Order matters: (a,b) and
            // (b,a) are different keys, which is why callers always pass the left-positioned read
            // first.
            if (readID1 > 0) str1 = string.Format("P{0}", readID1); else str1 = string.Format("M{0}", -readID1);
            string str2;
            if (readID2 > 0) str2 = string.Format("P{0}", readID2); else str2 = string.Format("M{0}", -readID2);
            string str = str1 + str2;
            if (dictFoundPair.ContainsKey(str))
            {
                return true;
            }
            else
            {
                // Registering on a miss means a second call with the same IDs returns true.
                // Checking and recording happen in one step.
                dictFoundPair.Add(str, dictFoundPair.Count + 1);
                return false;
            }
        }

        /// <summary>
        /// Construct the chimeric contig which is then used to find translocations and retrieve links.
        /// </summary>
        /// <param name="dh"></param>
        /// <param name="paras"></param>
        /// <param name="translocInfo"></param>
        /// <param name="contigSequence"></param>
        public ChimericContig(DataHouse dh, EbarParas paras, TranslocInfo translocInfo, Sequence contigSequence)
        {
            this.dh = dh;
            this.paras = paras;
            readCache = new ReadCache(dh.readSet);
            this.translocInfo = translocInfo;
            this.contigSequence = contigSequence;
            // The path coordinates are 1-based and inclusive. For example, Path1From 101 and
            // Path1To 250 give leftLength 150 and Substring(100, 150).
            leftLength = translocInfo.Path1To - translocInfo.Path1From + 1;
            strLeftTranscript = contigSequence.bases.Substring(translocInfo.Path1From - 1, leftLength);
            rightLength = (translocInfo.Path2To - translocInfo.Path2From + 1);
            strRightTranscript = contigSequence.bases.Substring(translocInfo.Path2From - 1, rightLength);
            // The junction sits at index leftLength of strSequence. Positions below it belong to
            // the left range, and that position onward to the right range.
            strSequence = strLeftTranscript + strRightTranscript;
        }

        /// <summary>
        /// The most important part of the entire program.
        /// 1. To reconstruct the chimeric contig
        ///     based on the reads sequences, insertion positions
        /// 2. To find the reads and their pairs connected to chimeric contig.
        /// </summary>
        public void ReconstructContig()
        {
            // Each offset i runs a forward search and then a backward one. The bound keeps the
            // indexLen-long index inside the string; for example, length 300 and indexLen 12 give
            // i from 0 to 286.
            for (int i = 0; i < strSequence.Length - paras.indexLen - 1; i++)
            {
                string strSearching = strSequence.Substring(i);
                string strIndex = strSearching.Substring(0, paras.indexLen);

                // The first indexLen bases at i are turned into a code. The reads returned for
                // that code are compared base by base with the remainder after the index.
                int idxCode = IntCoding.IndexStringToCode(true, strIndex);
                List<int> followers = dh.GetRightFollowers(idxCode);

                if (followers != null)
                {
                    string strSearched = strSearching.Substring(paras.indexLen);

                    foreach (int readID in followers)
                    {
                        // Skipping already aligned reads gives each read at most one accepted
                        // position, the first one reached in this interleaved scan.
                        if (readAlignedPool.ContainsKey(readID)) continue; // it has been used

                        int posRead = i;
                        string strRead = readCache.GetReadString(readID);
                        string strReadWithoutID = strRead.Substring(paras.indexLen);
                        int expected = dh.GetReadCount(readID);
                        // The tolerance depends on both compared lengths and on errorTol. A read
                        // is a candidate only if its mismatch count is at most that tolerance.
                        int tolerance = Matching.ToleranceErrors(strSearched.Length, strReadWithoutID.Length, paras.errorTol);
                        int error = Matching.MatchChildRight(strSearched, strReadWithoutID);
                        // if there is a decent match
                        if (error <= tolerance)
                        {
                            // if the read only match once, or has more than one aggined position, tend it to right side reads.
                            // The second case may happen when different repeats in different positions has the same sequences.
                            if (expected > 1 && error > 0)
                                continue;

                            // An exact match, or a read that an aligned mate predicted, is
                            // accepted into the aligned pool. AddExpectation must run after the
                            // Add, because it reads the read's own position from readAlignedPool.
                            if (error == 0 || dictForseeRight.ContainsKey(readID) || dictForseeLeft.ContainsKey(readID))
                            {
                                if (!readAlignedPool.ContainsKey(readID))
                                {
                                    readAlignedPool.Add(readID, posRead);
                                    AddExpectation(readID);
                                }
                            }
                            else if (!readFoundPool.ContainsKey(readID))
                            {
                                readFoundPool.Add(readID, posRead);
                            }
                        }
                    }
                }

                // Now do it from the end of the sequence
                int posEnd = strSequence.Length - i;
                // The backward pass mirrors the forward one on the prefix ending at posEnd and
                // uses that prefix's last indexLen bases as the index. For example, length 300
                // at i 0 gives posEnd 300 and index bases 288 to 299.
                string strSearchingLeft = strSequence.Substring(0, posEnd);
                strIndex = strSearchingLeft.Substring(strSearchingLeft.Length - paras.indexLen);

                idxCode = IntCoding.IndexStringToCode(false, strIndex);
                followers = dh.GetLeftFollowers(idxCode);

                if (followers != null)
                {
                    string strSearched = strSearchingLeft.Substring(0, strSearchingLeft.Length - paras.indexLen);

                    foreach (int readID in followers)
                    {
                        if (readAlignedPool.ContainsKey(readID)) continue; // it has been used

                        string strRead = readCache.GetReadString(readID);
                        string strReadWithoutID = strRead.Substring(0, strRead.Length - paras.indexLen);
                        int expected = dh.GetReadCount(readID);
                        int tolerance = Matching.ToleranceErrors(strSearched.Length, strReadWithoutID.Length, paras.errorTol);
                        int error = Matching.MatchChildLeft(strSearched, strReadWithoutID);
                        // if there is a decent match
                        if (error <= tolerance)
                        {
                            // The read's end is aligned to posEnd, so its start is posEnd
                            // minus its full length. For example, posEnd 300 and a 50-base
                            // read give 250.
                            int posLeft = posEnd - strRead.Length;

                            if (error == 0 || dictForseeRight.ContainsKey(readID) || dictForseeLeft.ContainsKey(readID))
                            {
                                if (!readAlignedPool.ContainsKey(readID))
                                {
                                    readAlignedPool.Add(readID, posLeft);
                                    AddExpectation(readID);
                                }
                            }
                            else if (!readFoundPool.ContainsKey(readID))
                            {
                                readFoundPool.Add(readID, posLeft);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Construct the chimeric contig. The old method doesn't allow too many mixtures, and it produces too many links.
        /// 
        /// Plan: align the contig firstly, reads totally within the contig is handled, and reads partially on the transloaction boundary should be used in pairing.
        /// </summary>
        public void ReconstructContigSingleMode()
        {
            // Uses the same two-ended scan, but every read within tolerance is accepted at once:
            // it goes into readAlignedPool and listFoundReads. It does no mate bookkeeping, so
            // readFoundPool, the prediction maps and listFoundPairs stay untouched.
            for (int i = 0; i < strSequence.Length - paras.indexLen - 1; i++)
            {
                string strSearching = strSequence.Substring(i);
                string strIndex = strSearching.Substring(0, paras.indexLen);

                int idxCode = IntCoding.IndexStringToCode(true, strIndex);
                List<int> followers = dh.GetRightFollowers(idxCode);

                if (followers != null)
                {
                    string strSearched = strSearching.Substring(paras.indexLen);

                    foreach (int readID in followers)
                    {
                        if (readAlignedPool.ContainsKey(readID)) continue; // it has been used

                        int posRead = i;
                        string strRead = readCache.GetReadString(readID);
                        string strReadWithoutID = strRead.Substring(paras.indexLen);
                        int expected = dh.GetReadCount(readID);
                        int tolerance = Matching.ToleranceErrors(strSearched.Length, strReadWithoutID.Length, paras.errorTol);
                        int error = Matching.MatchChildRight(strSearched, strReadWithoutID);
                        // if there is a decent match
                        if (error <= tolerance)
                        {
                            // if the read only match once, or has more than one aggined position, tend it to right side reads.
                            // The second case may happen when different repeats in different positions has the same sequences.
                            if (expected > 1 && error > 0)
                                continue;

                            // Reads with a count above 1 reach here only on an exact match,
                            // because of the continue above.
                            readAlignedPool.Add(readID, posRead);

                            ReadLocCount rlc = new ReadLocCount(readID, posRead, expected);
                            listFoundReads.Add(rlc);
                        }
                    }
                }

                // Now do it from the end of the sequence
                int posEnd = strSequence.Length - i;
                string strSearchingLeft = strSequence.Substring(0, posEnd);
                strIndex = strSearchingLeft.Substring(strSearchingLeft.Length - paras.indexLen);

                idxCode = IntCoding.IndexStringToCode(false, strIndex);
                followers = dh.GetLeftFollowers(idxCode);

                if (followers != null)
                {
                    string strSearched = strSearchingLeft.Substring(0, strSearchingLeft.Length - paras.indexLen);

                    foreach (int readID in followers)
                    {
                        if (readAlignedPool.ContainsKey(readID)) continue; // it has been used

                        string strRead = readCache.GetReadString(readID);
                        // Here the index is the read's last indexLen bases, so those are
                        // dropped before comparing the rest with the prefix before the index.
                        string strReadWithoutID = strRead.Substring(0, strRead.Length - paras.indexLen);
                        int expected = dh.GetReadCount(readID);
                        int tolerance = Matching.ToleranceErrors(strSearched.Length, strReadWithoutID.Length, paras.errorTol);
                        int error = Matching.MatchChildLeft(strSearched, strReadWithoutID);
                        // if there is a decent match
                        if (error <= tolerance)
                        {
                            // The start is posEnd minus the read length, the same way as in
                            // ReconstructContig.
                            int posLeft = posEnd - strRead.Length;

                            readAlignedPool.Add(readID, posLeft);

                            ReadLocCount rlc = new ReadLocCount(readID, posLeft, expected);
                            listFoundReads.Add(rlc);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Called right after readID enters readAlignedPool. It turns the read's mates into pairs
        /// or predictions. Each mate is placed from the aligned pool first, then the found pool,
        /// and otherwise defaults to the read's own position.
        /// </summary>
        private void AddExpectation(int readID)
        {
            // The read is now placed, so any earlier prediction for it is dropped. Remove does
            // nothing when the key is absent.
            dictForseeLeft.Remove(readID);
            dictForseeRight.Remove(readID);
            List<Mates> list;
            int posRead = readAlignedPool[readID];
            int readLen = readCache.GetRead(readID).Length;
            list = dh.GetMatesRight(readID);
            foreach (Mates item in list)
            {
                // A mate already predicted on the right is skipped entirely, so it yields neither
                // a pair nor a new prediction here.
                if (!this.dictForseeRight.ContainsKey(item.pairID))
                {
                    int pairPos = posRead;
                    if (readAlignedPool.ContainsKey(item.pairID))
                    {
                        pairPos = readAlignedPool[item.pairID];
                    }
                    else if (readFoundPool.ContainsKey(item.pairID))
                    {
                        pairPos = readFoundPool[item.pairID];
                    }

                    // Mates more than 1000 bases away are ignored. For example, a read at 120 and
                    // a mate at 1300 differ by 1180 and are skipped; a mate at 400 would be kept.
                    if (pairPos > posRead && pairPos - posRead > 1000)
                        continue;
                    if (pairPos < posRead && posRead - pairPos > 1000)
                        continue;
                    int pairLen = readCache.GetRead(item.pairID).Length;

                    // The pair is stored left-first. For example, read 7 at 120 with mate 33 at
                    // 400 becomes (7, 33, 120, 400).
                    if (pairPos > posRead)
                    {
                        if (CheckFoundPair(readID, item.pairID) == false)
                            listFoundPairs.Add(new ReadPairPosition(readID, item.pairID, item.pairCount, posRead, pairPos, readLen, pairLen));
                    }
                    else if (pairPos < posRead)
                    {
                        if (CheckFoundPair(item.pairID, readID) == false)
                            listFoundPairs.Add(new ReadPairPosition(item.pairID, readID, item.pairCount, pairPos, posRead, pairLen, readLen));
                    }
                    else
                    {
                        // An equal position means either the mate is still unplaced or it sits at
                        // the same offset. In both cases it becomes a prediction tied to this read
                        // rather than a pair.
                        if (!this.dictForseeRight.ContainsKey(item.pairID))
                            dictForseeRight.Add(item.pairID, readID);
                    }
                }
            }

            // The left mates follow the same steps, but they are gated and recorded through
            // dictForseeLeft.
            list = dh.GetMatesLeft(readID);
            foreach (Mates item in list)
            {
                if (!this.dictForseeLeft.ContainsKey(item.pairID))
                {
                    int pairPos = posRead;
                    if (readAlignedPool.ContainsKey(item.pairID))
                    {
                        pairPos = readAlignedPool[item.pairID];
                    }
                    else if (readFoundPool.ContainsKey(item.pairID))
                    {
                        pairPos = readFoundPool[item.pairID];
                    }

                    if (pairPos > posRead && pairPos - posRead > 1000)
                        continue;
                    if (pairPos < posRead && posRead - pairPos > 1000)
                        continue;

                    int pairLen = readCache.GetRead(item.pairID).Length;

                    if (pairPos < posRead)
                    {
                        if (CheckFoundPair(item.pairID, readID) == false)
                            listFoundPairs.Add(new ReadPairPosition(item.pairID, readID, item.pairCount, pairPos, posRead, pairLen, readLen));
                    }
                    else if (pairPos > posRead)
                    {
                        if (CheckFoundPair(readID, item.pairID) == false)
                            listFoundPairs.Add(new ReadPairPosition(readID, item.pairID, item.pairCount, posRead, pairPos, readLen, pairLen));
                    }
                    else
                    {
                        if (!this.dictForseeLeft.ContainsKey(item.pairID))
                            dictForseeLeft.Add(item.pairID, readID);
                    }
                }
            }
        }

        /// <summary>
        /// After having the variables of constructed contig (link list), the link list need to be confirmed whether it is translocated.
        /// 
        /// the chimeric ration should be in a range
        /// </summary>
        /// <returns></returns>
        public bool CheckChimeric()
        {
            // Sorts each pair by the left length L. A pair whose end position1 + pairLength is at
            // most L counts as left. A pair starting at or before L and ending after it counts as
            // crossing. Anything starting after L counts as right.
            readCountLeft = 0;
            readCountRight = 0;
            readCountChimeric = 0;
            int chimericReadLengthLeft = 0;
            int chimericReadLengthRight = 0;
            int chimericReadLength = 0;
            int pairLenLeft;
            int pairLenRight;
            foreach (ReadPairPosition item in listFoundPairs)
            {
                if (item.position1 <= strLeftTranscript.Length)
                {//left side pairs
                    if (item.position1 + item.pairLength <= strLeftTranscript.Length)
                    {
                        //left-left translocation
                        readCountLeft++;
                    }
                    else
                    {
                        readCountChimeric++;
                        pairLenLeft = strLeftTranscript.Length - item.position1;
                        // For a crossing pair, the left part is L - position1 and the right part
                        // is the end minus L, and the shorter part feeds chimericReadLength. For
                        // example, L 150, position1 100 and pairLength 120 give left 50, right 70
                        // and a shorter part of 50.
                        pairLenRight = (item.position1 + item.pairLength) - strLeftTranscript.Length;
                        chimericReadLengthLeft += pairLenLeft;
                        chimericReadLengthRight += pairLenRight;
                        if (pairLenLeft < pairLenRight)
                            chimericReadLength += pairLenLeft;
                        else
                            chimericReadLength += pairLenRight;
                    }
                }
                else
                {//right side pairs
                    readCountRight++;
                }
            }
            // A fusion needs at least two crossing pairs plus at least one left-only and one
            // right-only pair.
            if (readCountChimeric <= 1
                || readCountLeft == 0
                || readCountRight == 0)
                return false;

            // The denominator is positive here, since every crossing pair adds a right part of at
            // least 1. With the 50/70 example, quotaLeft is about 0.417, which passes when
            // minCouplingRatio is 0.2 because it lies within 0.2 to 0.8.
            Double quotaLeft = (Double)chimericReadLengthLeft / (Double)(chimericReadLengthLeft + chimericReadLengthRight);
            if (quotaLeft < paras.minCouplingRatio || quotaLeft > 1 - paras.minCouplingRatio)
                return false;

            // Each crossing pair adds its shorter side, so quotaCross never exceeds 0.5. With the
            // 50/70 example it is 50/120, about 0.417. A minCouplingRatio above 0.5 therefore
            // always rejects.
            Double quotaCross = (Double)chimericReadLength / (Double)(chimericReadLengthLeft + chimericReadLengthRight);
            if (quotaCross < paras.minCouplingRatio)
                return false;

            return true;
        }

        /// <summary>
        /// Check if the transloaction has the keyword.
        /// Application: If one wants to check one specific translocation in the genome
        /// </summary>
        /// <param name="Keyword">can be null or ""</param>
        /// <returns></returns>
        public bool CheckKeyword(string Keyword)
        {
            // Null matches every translocation. An empty keyword also matches, because IndexOf("")
            // returns 0.
            if (Keyword == null)
                return true;
            int pos = translocInfo.Path1ChrMap.IndexOf(Keyword);
            if (pos >= 0) return true;
            pos = translocInfo.Path2ChrMap.IndexOf(Keyword);
            if (pos >= 0) return true;
            return false;
        }

        /// <summary>
        /// Get the total number of reads joined by the single reads and read pairs
        /// </summary>
        /// <returns></returns>
        public int GetReadCount()
        {
            // Reads only listFoundReads, so the sum stays 0 unless ReconstructContigSingleMode has
            // run.
            int count = 0;
            foreach (ReadLocCount item in listFoundReads)
                count += item.readCount;
            return count;
        }

        /// <summary>
        /// Get the total number of transloc single reads
        /// </summary>
        /// <returns></returns>
        public int GetReadTranslocCount()
        {
            int cnt = 0;
            int readlen;
            this.listFoundReadsFiltered.Clear();
            foreach (ReadLocCount item in listFoundReads)
            {
                readlen = dh.readSet[item.readID].Length;
                // The test is inclusive at both ends, so a read that ends exactly at L is counted.
                // For example, L 150, location 100 and length 50 give 150 >= 150.
                if (item.readLocation <= this.strLeftTranscript.Length && item.readLocation + readlen >= this.strLeftTranscript.Length)
                {
                    cnt += item.readCount;
                    listFoundReadsFiltered.Add(item);
                }
            }
            return cnt;
        }

        /// <summary>
        /// Get the total number of reads joined by the single reads and read pairs
        /// </summary>
        /// <returns></returns>
        public int GetPairCount()
        {
            int count = 0;
            // Sums the copies of each stored pair. Pairs are already de-duplicated by tag, so each
            // pair contributes once.
            foreach (ReadPairPosition item in listFoundPairs)
                count += item.copies;
            return count;
        }

        /// <summary>
        /// Get the total number of transloc read pairs
        /// </summary>
        /// <returns></returns>
        public int GetPairTranslocCount()
        {
            int cnt = 0;
            foreach (ReadPairPosition item in listFoundPairs)
            {
                // A pair whose span reaches L from either side, including one ending exactly at L,
                // is counted with its copies.
                if (item.position1 <= this.strLeftTranscript.Length && item.position1 + item.pairLength >= this.strLeftTranscript.Length)
                {
                    cnt += item.copies;
                }
            }
            return cnt;
        }

        public List<ReadLocCount> ToReadList()
        {
            List<ReadLocCount> readList = new List<ReadLocCount>();
            Dictionary<int, ReadLocCount> dictList = new Dictionary<int, ReadLocCount>();
            // Merges both mates of every pair into one entry per read ID. The first pair seen sets
            // the position, and copies add up: read 5 in two pairs with 2 and 3 copies gets
            // readCount 5.
            foreach (ReadPairPosition item in listFoundPairs)
            {
                if (!dictList.ContainsKey(item.readID1))
                {
                    ReadLocCount rlc = new ReadLocCount(item.readID1, item.position1, item.copies);
                    dictList.Add(item.readID1, rlc);
                }
                else
                {
                    dictList[item.readID1].readCount += item.copies;
                }
                if (!dictList.ContainsKey(item.readID2))
                {
                    ReadLocCount rlc = new ReadLocCount(item.readID2, item.position2, item.copies);
                    dictList.Add(item.readID2, rlc);
                }
                else
                {
                    dictList[item.readID2].readCount += item.copies;
                }
            }
            foreach (ReadLocCount rlc in dictList.Values)
                readList.Add(rlc);
            return readList;
        }

        public List<ReadLocCount> ToChimericReadList()
        {
            List<ReadLocCount> readList = new List<ReadLocCount>();
            Dictionary<int, ReadLocCount> dictList = new Dictionary<int, ReadLocCount>();
            foreach (ReadPairPosition item in listFoundPairs)
            {
                // Same merge as ToReadList, restricted to pairs that pass the inclusive junction
                // test used in GetPairTranslocCount.
                if (item.position1 <= this.strLeftTranscript.Length && item.position1 + item.pairLength >= this.strLeftTranscript.Length)
                {
                    if (!dictList.ContainsKey(item.readID1))
                    {
                        ReadLocCount rlc = new ReadLocCount(item.readID1, item.position1, item.copies);
                        dictList.Add(item.readID1, rlc);
                    }
                    else
                    {
                        dictList[item.readID1].readCount += item.copies;
                    }
                    if (!dictList.ContainsKey(item.readID2))
                    {
                        ReadLocCount rlc = new ReadLocCount(item.readID2, item.position2, item.copies);
                        dictList.Add(item.readID2, rlc);
                    }
                    else
                    {
                        dictList[item.readID2].readCount += item.copies;
                    }
                }
            }
            foreach (ReadLocCount rlc in dictList.Values)
                readList.Add(rlc);
            return readList;
        }

        public string GetChimericContigSequence()
        {
            // The inserted "N" marks the junction and shifts every right-side position by one,
            // which GetChimericReadPos accounts for.
            string strChimericContig = strLeftTranscript + "N" + strRightTranscript;
            return strChimericContig;
        }
        public string GetChimericReadSequence(ReadLocCount rlc)
        {
            string strSeq = this.readCache.GetReadString(rlc.readID);
            string strChimeric;
            // Strict comparisons mean a read must have bases on both sides to be split. For
            // example, L 150, location 140 and a 30-base read give 10 bases, then "*", then the
            // other 20.
            if (rlc.readLocation < this.strLeftTranscript.Length && rlc.readLocation + strSeq.Length > this.strLeftTranscript.Length)
            {
                strChimeric = strSeq.Substring(0, this.strLeftTranscript.Length - rlc.readLocation) + "*" + strSeq.Substring(this.strLeftTranscript.Length - rlc.readLocation);
            }
            else
                strChimeric = strSeq;
            return strChimeric;
        }

        public string GetChimericPairSequence(ReadPairPosition rpp)
        {
            string strSeq1 = this.readCache.GetReadString(rpp.readID1);
            string strSeq2 = this.readCache.GetReadString(rpp.readID2);

            char[] arrPairSeq;
            if (rpp.position1 < this.strLeftTranscript.Length && rpp.position1 + rpp.pairLength > this.strLeftTranscript.Length)
            {
                // One extra slot is added when the pair spans the junction, leaving room for the
                // "*" junction marker.
                arrPairSeq = new char[rpp.pairLength + 1];
            }
            else
                arrPairSeq = new char[rpp.pairLength];

            for (int i = 0; i < arrPairSeq.Length; i++)
            {
                // Slots not covered by either mate stay '*', the same character used for the
                // junction mark.
                arrPairSeq[i] = '*';     //Set all to *
            }

            string strPairSeqLeft;
            if (rpp.position1 < this.strLeftTranscript.Length && rpp.position1 + strSeq1.Length > this.strLeftTranscript.Length)
            {
                strPairSeqLeft = strSeq1.Substring(0, this.strLeftTranscript.Length - rpp.position1) + "*" + strSeq1.Substring(this.strLeftTranscript.Length - rpp.position1);
            }
            else
                strPairSeqLeft = strSeq1;

            // Read1 is written from index 0, so the array starts at position1.
            for (int i = 0; i < strPairSeqLeft.Length; i++)
            {
                arrPairSeq[i] = strPairSeqLeft[i];   //Set read1
            }

            string strPairSeqRight;
            if (rpp.position2 < this.strLeftTranscript.Length && rpp.position2 + strSeq2.Length > this.strLeftTranscript.Length)
            {
                strPairSeqRight = strSeq2.Substring(0, this.strLeftTranscript.Length - rpp.position2) + "*" + strSeq2.Substring(this.strLeftTranscript.Length - rpp.position2);
            }
            else
                strPairSeqRight = strSeq2;

            // Read2 goes at its offset from read1, one further when read1 starts left of L and
            // read2 starts at or after L, to leave room for the marker. For example, position1 100,
            // position2 200 and L 150 give start 101.
            int start = rpp.position2 - rpp.position1;
            if (rpp.position1 < this.strLeftTranscript.Length && rpp.position2 >= this.strLeftTranscript.Length)
            {
                start++;
            }
            for (int i = 0; i < strPairSeqRight.Length; i++)
            {
                arrPairSeq[start + i] = strPairSeqRight[i];   //Set read2
            }

            return new string(arrPairSeq);
        }
        public int GetChimericReadPos(ReadPairPosition rpp)
        {
            // Shifts positions at or after L by one to match the "N" in GetChimericContigSequence.
            // For example, L 150 maps 150 to 151 and leaves 149 unchanged.
            if (rpp.position1 < this.strLeftTranscript.Length)
                return rpp.position1;
            else
            {
                return rpp.position1 + 1;
            }
        }
        public int GetChimericReadPos(int readPos)
        {
            if (readPos < this.strLeftTranscript.Length)
                return readPos;
            else
            {
                return readPos + 1;
            }
        }

        /// <summary>
        /// convert a readID pair to a single string tag, which is unqiue for a pair.
        /// </summary>
        /// <param name="readID1"></param>
        /// <param name="readID2"></param>
        /// <returns></returns>
        public string ReadPairToTag(int readID1, int readID2)
        {
            // Builds the same sign-prefixed tag as CheckFoundPair and registers it if new, but
            // always returns it. A later CheckFoundPair call with the same IDs then returns true.
            string str1;
            if (readID1 > 0) str1 = string.Format("P{0}", readID1); else str1 = string.Format("M{0}", -readID1);
            string str2;
            if (readID2 > 0) str2 = string.Format("P{0}", readID2); else str2 = string.Format("M{0}", -readID2);
            string str = str1 + str2;
            if (!dictFoundPair.ContainsKey(str))
            {
                dictFoundPair.Add(str, dictFoundPair.Count + 1);
            }
            return str;
        }
    }
}
