/*
 * Files signed read IDs under an index code: the int code of a read's first (or last) indexLen
 * bases, or the long key code<<31 + lookahead. GetReadList hands back the IDs filed under a code
 * and GetReadListRC the same IDs negated; both give null where nothing is filed.
 */
using System.Collections.Generic;

namespace GardaNix.GSLib
{
    public class CodeIndexMulti
    {
        private Dictionary<long, List<int>> dictCodeReads = new Dictionary<long, List<int>>();

        public void AddRead(long code, int readID)
        {
            List<int> list;
            if (!dictCodeReads.TryGetValue(code, out list))
            {
                list = new List<int>();
                dictCodeReads.Add(code, list);
            }
            list.Add(readID);
        }

        public List<int> GetReadList(long code)
        {
            List<int> list;
            if (dictCodeReads.TryGetValue(code, out list))
                return list;
            return null;
        }

        /// <summary>
        /// The filed IDs with their signs flipped, as a new list, so the index itself is unchanged.
        /// </summary>
        public List<int> GetReadListRC(long code)
        {
            List<int> list = GetReadList(code);
            if (list == null)
                return null;
            return list.ConvertAll(id => -id);
        }
    }
}
