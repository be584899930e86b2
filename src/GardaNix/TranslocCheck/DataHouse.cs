/*
 * Holds the shared state of one run: read store, mate tables, code indexes, usage bits,
 * chimeric-read sets and seed queue. Most of these are public fields the constructor leaves unset,
 * so they must be assigned before the methods that read them are called. Look-ups pick their
 * source from paras.bDirectional: directional runs query the separate right-direction index and
 * mate table, and other runs query the left structures through their reverse-complement calls. The
 * constructor derives the look-ahead window from the index length and look-ahead distance, and the
 * two GetLookAheadString methods cut that window out of a sequence.
 */
using System;
using System.Collections.Generic;
using GardaNix.GSLib;

namespace GardaNix.TranslocCheck {
    public class DataHouse {
        //Transloc
        public List<TranslocInfo> listTransloc = new List<TranslocInfo>();
        public List<Sequence> listSeqTransloc = new List<Sequence>();

        EbarParas paras;

        /// <summary>
        /// Span from a sequence edge to the far end of the look-ahead window: two index lengths
        /// plus the gap.
        /// </summary>
        public int nLookAheadLength;
        /// <summary>
        /// Offset where the right look-ahead window starts: one index length plus the gap.
        /// </summary>
        public int nLookAheadPos;

        public bool bFileIndexing; // decide where index file is, to /s/, or ./
        public IReadMap readMap;

        public IReadSet readSet; // Abundancy file structure revised
        public IReadMate readMateLeft; // Mate file structure revised

        public IReadMate readMateRight; // Right-direction for Right Mate finder

        public CodeIndexMulti readIndexLeft;
        public CodeIndexMulti readIndexRight; // for directional search
        public HashSet<string> setShortRepeatStrF;
        public HashSet<string> setShortRepeatStrR;
        public IReadAccess readUsage;

        // currently seed pair(right and left)
        public Queue<PairInfo> seedQueue;

        public int readCount;
        public int spotCount;
        public int pairCount;
        public int serialCount;
        public int indexCount;

        public SelfRCControl selfRCControl = new SelfRCControl();
        public CachedReadCopyComparer cachedReadCopyComparer = new CachedReadCopyComparer();
        public CachedReadShiftComparer cachedReadShiftComparer = new CachedReadShiftComparer();

        public Dictionary<int, int> dictSeedToContigGroup = new Dictionary<int, int>(); // id(seedid), index(in list)

        public List<ReadSource> listReadSource = new List<ReadSource>(); // debug ?

        /// <summary>
        /// this is list of reads with counts > 1 (chimeric reads) that are NOT already in connecting pairs.  
        /// if a 'left pair' in connecting pair had been determined to be chimeric, and the right pair has that id, those id will still be in this set. 
        /// </summary>
        public HashSet<int> setChimericRead = new HashSet<int>();

        public Dictionary<int, int> dictSeemChimeric = new Dictionary<int, int>(); // not used

        public List<ChimericInfo> listChimericInfo = new List<ChimericInfo>();

        public HashSet<string> setContigStr = new HashSet<string>();

        /// <summary>
        /// With indexLen 12 and nLookAheadDistance 4, nLookAheadPos is 16 and nLookAheadLength is
        /// 28.
        /// </summary>
        public DataHouse(EbarParas paras) {
            this.paras = paras;
            nLookAheadPos = paras.indexLen + paras.nLookAheadDistance;
            nLookAheadLength = paras.indexLen * 2 + paras.nLookAheadDistance;
        }

        /// <summary>
        /// In non-directional mode the ID is negated and the reverse-complement mates of the left
        /// table are used instead of a right table.
        /// </summary>
        public List<Mates> GetMatesRight(int readID) {
            if (paras.bDirectional) {
                return readMateRight.GetMates(readID);
            } else {
                return readMateLeft.GetMatesRC(-readID);
            }
        }

        public List<Mates> GetMatesLeft(int readID) {
            return readMateLeft.GetMates(readID);
        }

        /// <summary>
        /// Walks both ascending lists at once, always advancing the smaller side, so [1,3,5] and
        /// [3,4,5] give [3,5] in one pass. Equal values are matched one for one, so duplicates
        /// appear as often as in the list with fewer copies.
        /// </summary>
        private List<int> Intersection(List<int> listA, List<int> listB) { // intersection of two sorted list
            List<int> res = new List<int>(); // result list
            int i = 0;
            int j = 0;
            while (i < listA.Count && j < listB.Count) {
                if (listA[i] < listB[j]) {
                    i++;
                } else if (listA[i] > listB[j]) {
                    j++;
                } else {
                    res.Add(listA[i]);
                    i++;
                    j++;
                }
            }
            return res;
        }

        /// <summary>
        /// get look-ahead index string starting stop at end of index string
        /// </summary>
        /// <param name="testStr"></param>
        /// <returns></returns>
        public string GetLookAheadStringRight(string testStr) {
            // Returns null when the sequence is too short to hold the index string, the gap and
            // the look-ahead window.
            if (testStr.Length < nLookAheadLength)
                return null;

            // With indexLen 12 and gap 4 this takes characters 16..27, the index length after a
            // 4-character gap that follows the first index string.
            return testStr.Substring(nLookAheadPos, paras.indexLen);
        }

        /// <summary>
        /// get look-ahead index string stop at begin of index string
        /// </summary>
        /// <param name="testStr"></param>
        /// <returns></returns>
        public string GetLookAheadStringLeft(string testStr) {
            if (testStr.Length < nLookAheadLength)
                return null;

            // For a 40-character string with indexLen 12 and gap 4 this takes characters 12..23,
            // ending 4 characters before the last index string at 28..39.
            return testStr.Substring(testStr.Length - nLookAheadLength, paras.indexLen);
        }

        // followers for right extension
        public List<int> GetRightFollowers(int code) {
            List<int> res = readIndexLeft.GetReadList(code);
            return res;
        }

        // followers for left extension
        public List<int> GetLeftFollowers(int code) {
            List<int> res;

            if (paras.bDirectional) {
                res = readIndexRight.GetReadList(code);
            } else {
                res = readIndexLeft.GetReadListRC(code);
            }

            return res;
        }

        /// <summary>
        /// Tries the plain code first and falls back to a combined key of code shifted left 31 bits
        /// plus lookahead. Code 5 with lookahead 7 gives 10737418247. A negative code yields null,
        /// and a negative lookahead disables the fallback.
        /// </summary>
        public List<int> GetRightFollowers(int code, int lookahead) {
            if (code < 0) return null;

            List<int> res = readIndexLeft.GetReadList(code);
            if (res != null)
                return res;

            if (lookahead < 0)
                return null;

            long index = ((long)code << 31) + lookahead;
            return readIndexLeft.GetReadList(index);
        }

        /// <summary>
        /// Same two-step look-up as the right version, against the right-direction index when
        /// directional or the reverse-complement side of the left index otherwise.
        /// </summary>
        public List<int> GetLeftFollowers(int code, int lookahead) {
            if (code < 0) return null;

            List<int> res;

            if (paras.bDirectional) {
                res = readIndexRight.GetReadList(code);
                if (res != null)
                    return res;

                if (lookahead < 0)
                    return null;

                long index = ((long)code << 31) + lookahead;
                return readIndexRight.GetReadList(index);
            } else {
                res = readIndexLeft.GetReadListRC(code);
                if (res != null)
                    return res;

                if (lookahead < 0)
                    return null;

                long index = ((long)code << 31) + lookahead;
                return readIndexLeft.GetReadListRC(index);
            }
        }

        /// <summary>
        /// Reads are stored under positive serials, so the sign of readID is dropped before the
        /// look-up.
        /// </summary>
        public int GetReadLength(int readID) {
            int serial;
            if (readID < 0)
                serial = -readID;
            else
                serial = readID;

            return readSet.GetCompactString(serial).Length;
        }

        public void AddReadCopies(int readID, int count) {
            readSet.AddCount(readID, count);
        }

        public int GetReadCount(int readID) {
            return readSet.GetCount(readID);
        }

        private int abs(int a) {
            if (a < 0)
                return -a;
            return a;
        }

        public int ReverseComplement(int readID) {
            return selfRCControl.ReverseComplement(readID);
        }

        public bool IsIncomplete(int readID) {
            return readSet.IsIncomplete(readID);
        }

        public bool IsReadUsed(int readID) {
            return readUsage[readID];
        }

        public bool IsReadUnused(int readID) {
            return !readUsage[readID];
        }

        public SeqRead GetRead(int id) {
            return readSet[id];
        }

        /// <summary>
        /// A positive ID stores the reverse complement under that ID, and a negative ID stores the
        /// string as given under its absolute value. Stored strings therefore keep the orientation
        /// of the negative ID, so id 7 with "AAC" stores "GTT" at 7.
        /// </summary>
        public void SetRead(int id, string readStr) {
            int readNo;
            if (id > 0) {
                readNo = id;
                readStr = RC(readStr);
            } else {
                readNo = -id;
            }
            readSet.PutRead(readNo, new CompactString(readStr));
        }

        /// <summary>
        /// True only when both reads are already marked used; one used read is not enough.
        /// </summary>
        public bool IsPairUsed(int id1, int id2) {
            if (readUsage[id1] && readUsage[id2])
                return true;
            else
                return false;
        }

        public void UsePair(PairInfo pairInfo) {
            readUsage[pairInfo.readID1] = true;
            readUsage[pairInfo.readID2] = true;
        }

        public void UsePair(int id1, int id2) {
            readUsage[id1] = true;
            readUsage[id2] = true;
        }

        public bool IsSelfRCID(int id) {
            return selfRCControl.IsSelfRCID(id);
        }

        public void PutSelfRC(int SerialNo) {
            selfRCControl.PutSelfRC(SerialNo);
        }

        /// <summary>
        /// Fills the output from the end so the result is reversed as it is complemented. Any
        /// character other than uppercase A, C, G or T becomes N, so "ACGN" gives "NCGT".
        /// </summary>
        private string RC(string seqStr) {
            char[] cc = new char[seqStr.Length];
            int i = 0;
            int j = cc.Length - 1;
            while (i < seqStr.Length) {
                switch (seqStr[i]) {
                    case 'A': cc[j] = 'T'; break;
                    case 'C': cc[j] = 'G'; break;
                    case 'G': cc[j] = 'C'; break;
                    case 'T': cc[j] = 'A'; break;
                    default: cc[j] = 'N'; break;
                }
                i++;
                j--;
            }
            return new string(cc);
        }
    }
}
