/*
 * Declares the contracts that read-handling components share. A reader yields raw sequence lines
 * one at a time. A map turns raw bytes, CompactString values or coded strings into integer serial
 * numbers. A read set stores reads under those numbers and can write itself out. Separate
 * contracts cover a true/false flag per read ID, an index that files read IDs under an integer
 * code and lookahead, and a store of mate records per read ID.
 */
using System.Collections.Generic;
using System.IO;

namespace GardaNix.GSLib
{
    /// <summary>
    /// ReadSeqLine hands back one line of raw bytes per call, and Finish ends reading.
    /// </summary>
    public interface INgsReader
    {
        byte[] ReadSeqLine();
        void Finish();
    }

    public interface IReadAccess
    {
        /// <summary>
        /// The indexer gets or sets one flag per read ID. MaxSerial, CountUnused and Reset are
        /// declared alongside it.
        /// </summary>
        bool this[int readID] { get; set; }
        int MaxSerial { get; }
        int CountUnused();
        void Reset();
    }

    public interface IReadIndex2
    {
        void SetIndexLen(int bits);
        int GetIndexLen();
        bool HasIndex(int code);
        List<int> GetReadList(int indexCode, int lookahead);
        List<int> GetReadListRC(int indexCode, int lookahead);
        void AddRead(int indexCode, int lookahead, int readID);
    }

    public interface IReadMap
    {
        int GetSerialNo(string codedStr);
        int GetReadIDCount();
        void Close();
        /// <summary>
        /// The overloads accept the same read in different forms and return an integer.
        /// </summary>
        int MapTo(byte[] rawRead);
        int MapTo(byte[] rawRead, int selfCompare);
        int MapTo(CompactString compactString);
        void Release();
        IReadSet ToReadSet();
    }

    public interface IReadMate
    {
        bool Exist(int readID);
        List<Mates> GetMates(int readID);
        List<Mates> GetMatesRC(int readID);
        int FromFile(Stream stream);
        void Store(int readID, int mateID);
        void Store(int readID, int mateID, int count);
    }

    public interface IReadSet
    {
        /// <summary>
        /// A read can be stored under its serial number in three input forms. GetCompactString,
        /// GetRead and the indexer fetch it back.
        /// </summary>
        void PutRead(int SerialNo, CompactString compactString);
        void PutRead(int SerialNo, string codedStr);
        void PutRead(int SerialNo, char[] codedArr);
        void Close();
        void Sync();
        int SerialCount { get; }
        void ToFile(string filename);
        void ToFile(Stream stream);
        CompactString GetCompactString(int SerialNo);
        SeqRead GetRead(int readID);
        SeqRead this[int index] { get; }
        SelfRCControl GetSelfRCControl();
        void AddCount(int readID, int count);
        int GetCount(int readID);
        bool IsIncomplete(int readID);
    }
}
