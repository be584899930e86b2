/*
 * Keeps a sequence as a linked list of Base position records and layers strings onto it from
 * either end. Each write walks an offset from the head or tail, then adds each character with a
 * weight to the matching position, and some writers prepend or append new positions when the
 * string runs past an end. Query methods walk inward from an end while a per-position test holds,
 * then turn that run into text through ToChar. The Concat and Merge methods join another
 * instance's positions into this one and may attach that instance's Base objects directly, so both
 * lists then hold the same objects. Most walks do not check offsets against Length, so callers
 * must keep offsets inside the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GardaNix.GSLib
{
    /// <summary>
    /// 重叠省略字符串类。
    /// </summary>
    public class OverlapString
    {
        /// <summary>
        /// Public and edited in place by every mutator. The first node is the head (index 0) and
        /// the last node is the tail. Other instances can end up holding the same Base objects
        /// through the Concat and Merge methods.
        /// </summary>
        public LinkedList<Base> linkBase;
        public OverlapString()
        {
            linkBase = new LinkedList<Base>();
        }
        /// <summary>
        /// Each character becomes one position carrying weight 1, so "ACG" gives three positions.
        /// </summary>
        public OverlapString(string sentence)
        {
            BuildLinkedlist(sentence, 1);
        }
        public OverlapString(string sentence, int copies)
        {
            BuildLinkedlist(sentence, copies);
        }
        /// <summary>
        /// Replaces linkBase instead of appending to it. An empty sentence leaves an empty list.
        /// </summary>
        private void BuildLinkedlist(string sentence, int copies)
        {
            linkBase = new LinkedList<Base>();
            for (int i = 0; i < sentence.Length; i++)
                linkBase.AddLast(new Base(sentence[i], copies));
        }
        /// <summary>
        /// Builds nLen positions with the parameterless Base constructor, the same kind of filler
        /// that ExtendHead and ExtendTail add.
        /// </summary>
        public OverlapString(int nLen)
        {
            linkBase = new LinkedList<Base>();
            for (int i = 0; i < nLen; i++)
                linkBase.AddLast(new Base());
        }
        /// <summary>
        /// Keeps the order of linkBaseRef and stores each Base's Clone result rather than the node
        /// values themselves. Tail, TailRef, Head and HeadRef all build their results through this
        /// constructor.
        /// </summary>
        public OverlapString(LinkedList<Base> linkBaseRef)
        {
            linkBase = new LinkedList<Base>();
            for (LinkedListNode<Base> b = linkBaseRef.First; b != null; b = b.Next)
                linkBase.AddLast(b.Value.Clone());
        }
        /// <summary>
        /// Returns everything from nStart to the end. With Length 10 and nStart 3, the result has 7
        /// characters.
        /// </summary>
        public string Substring(int nStart)
        {
            return Substring(nStart, Length - nStart);
        }
        /// <summary>
        /// Walks nStart nodes from the head and then reads nLength nodes, so the cost grows with
        /// nStart + nLength. Callers must keep nStart + nLength ≤ Length.
        /// </summary>
        public string Substring(int nStart, int nLength)
        {
            char[] cs = new char[nLength];
            LinkedListNode<Base> sb = linkBase.First;
            int i;
            for (i = 0; i < nStart; i++)
                sb = sb.Next;
            for (i = 0; i < nLength; i++)
            {
                cs[i] = sb.Value.ToChar();
                sb = sb.Next;
            }
            return new string(cs);
        }

		/// <summary>
		/// Lays extStr over the list starting at the head and appends a new position for each
		/// character past the tail. The weight starts at 1 and changes only when error is 0, so any
		/// nonzero error adds weight 1 for every character.
		/// </summary>
		public void AddExtensionSequenceRightWeighted(string extStr, int count, int shift, int error)
		{
			LinkedListNode<Base> sb = linkBase.First;
			int addedValue = 1;
			for (int i = 0; i < extStr.Length; i++)
			{
				if (error == 0) 
				{
					// With error 0 and shift > 1, the first half of extStr (up to and including
					// index Length/2) gets double weight. For a length-6 string with count 3,
					// indices 0–3 add 6 and indices 4–5 add 3.
					if (shift > 1 && i <= extStr.Length/2) addedValue = 2 * count;
					else addedValue = count;
				}
				if (sb == null) sb = linkBase.AddLast(new Base(extStr[i], addedValue));
				else sb.Value.AddBase(extStr[i], addedValue);
				sb = sb.Next;
			}
		}
		
        /// <summary>
        /// Mirror of AddExtensionSequenceRightWeighted. extStr is aligned so its last character
        /// sits on the tail, the walk moves toward the head, and positions are prepended when the
        /// walk passes the head.
        /// </summary>
        public void AddExtensionSequenceLeftWeighted(string extStr, int count, int shift, int error)
        {
            LinkedListNode<Base> sb = linkBase.Last;
            int addedValue = 1;
            for (int i = extStr.Length - 1; i >= 0; i--)
            {
				if (error == 0) 
				{
					// The index still counts from the start of extStr, so the doubled weight falls
					// on the characters farthest from the tail, which are the ones that can spill
					// past the head.
					if (shift > 1 && i <= extStr.Length/2) addedValue = 2 * count;
					else addedValue = count;
				}
                if (sb == null) sb = linkBase.AddFirst(new Base(extStr[i], addedValue));
                else sb.Value.AddBase(extStr[i], addedValue);
                sb = sb.Previous;
            }
        }
		
        /// <summary>
        /// Same layering as the weighted variant, but every character adds exactly count.
        /// </summary>
        public void AddExtensionSequenceRight(string extStr, int count)
        {
            LinkedListNode<Base> sb = linkBase.First;
            int addedValue = count;
            for (int i = 0; i < extStr.Length; i++)
            {
                if (sb == null) sb = linkBase.AddLast(new Base(extStr[i], addedValue));
                else sb.Value.AddBase(extStr[i], addedValue);
                sb = sb.Next;
            }
        }
        /// <summary>
        /// Tail-aligned counterpart of AddExtensionSequenceRight: it walks backward and prepends
        /// positions when extStr is longer than the list.
        /// </summary>
        public void AddExtensionSequenceLeft(string extStr, int count)
        {
            LinkedListNode<Base> sb = linkBase.Last;
            int addedValue = count;
            for (int i = extStr.Length - 1; i >= 0; i--)
            {
                if (sb == null) sb = linkBase.AddFirst(new Base(extStr[i], addedValue));
                else sb.Value.AddBase(extStr[i], addedValue);
                sb = sb.Previous;
            }
        }
        /// <summary>
        /// Adds readStr starting at index position from the head. If the read overhangs the tail,
        /// filler positions are appended first, so every character lands on an existing node.
        /// </summary>
        public void InsertRead(int position, string readStr, int count)
        {
            int expand = position + readStr.Length - linkBase.Count;
            if (expand > 0) ExtendTail(expand);
            // balance is the number of positions after the read. The walk starts from whichever
            // end is nearer the read. With Count 10, position 2 and length 4, balance is 4, so it
            // walks 2 steps from the head. With position 5, balance is 1, so it walks 1 step back
            // from the tail to index 8 and fills indices 8 down to 5.
            int balance = linkBase.Count - position - readStr.Length;
            if (balance > position)
            {
                LinkedListNode<Base> sb;
                sb = linkBase.First;
                for (int i = 0; i < position; i++)
                    sb = sb.Next;
                for (int j = 0; j < readStr.Length; j++)
                {
                    sb.Value.AddBase(readStr[j], count);
                    sb = sb.Next;
                }
            }
            else
            {
                LinkedListNode<Base> sb;
                sb = linkBase.Last;
                for (int i = 0; i < balance; i++)
                    sb = sb.Previous;
                for (int j = readStr.Length - 1; j >= 0; j--)
                {
                    sb.Value.AddBase(readStr[j], count);
                    sb = sb.Previous;
                }
            }
        }
        /// <summary>
        /// Places the read at index position from the head by converting that index into a distance
        /// from the tail (balance). Tail growth happens only when expand &gt; 0, but the raw expand
        /// is returned even when it is zero or negative. Example: Count 10, position 8, length 5
        /// gives expand 3, the new Count is 13 and balance is 0.
        /// </summary>
        public int InsertReadToSequenceRight(string readStr, int position, int count)
        {
            int expand = position - linkBase.Count + readStr.Length;
            if (expand > 0)ExtendTail(expand);
            int balance = linkBase.Count - position - readStr.Length;
            AddBasesFromTail(balance, readStr, count);
            return expand;
        }
        /// <summary>
        /// Here position counts from the tail side. When expand ≤ 0, balance = Count − position −
        /// length is a head offset, so with Count 10, position 2 and length 3 the read covers
        /// indices 5–7 and leaves 2 positions after it. When expand &gt; 0, the head grows until
        /// balance becomes 0.
        /// </summary>
        public int InsertReadToSequenceLeft(string readStr, int position, int count)
        {
            int expand = position - linkBase.Count + readStr.Length;
            if (expand > 0) ExtendHead(expand);
            int balance = linkBase.Count - position - readStr.Length;
            AddBasesFromHead(balance, readStr, count);
            return expand;
        }
        /// <summary>
        /// Only pads. Zero or negative values change nothing, which matches the expand returned by
        /// InsertReadToSequenceRight.
        /// </summary>
        public void InsertDummyToSequenceRight(int expand)
        {
            if (expand > 0)ExtendTail(expand);
        }
        public void InsertDummyToSequenceLeft(int expand)
        {
            if (expand > 0)ExtendHead(expand);
        }

        /// <summary>
        /// Walks from the head while a position has Colors(2) ≤ 1, total ≥ 2 and IsDeterminant(). A
        /// nonempty run is returned as one string. If the very first position stopped the walk
        /// because Colors(2) &gt; 1, the result is instead one single-character string per entry of
        /// Nucleotides(2). In every other case, including an empty list, the result is an empty
        /// list.
        /// </summary>
        public List<string> DiscriminantEndsRight()
        {
            List<string> ends = new List<string>();
            LinkedListNode<Base> sb = linkBase.First;
			int limit = 2;
            int shaking = 0;
            int nucleotidesCount = 1;
            while (sb != null)
            {
                nucleotidesCount = sb.Value.Colors(limit);
				if (nucleotidesCount > 1 || sb.Value.total < limit || !sb.Value.IsDeterminant())break;
				sb = sb.Next;
                shaking++;
            }
            if (shaking > 0)
            {
                char[] chars = new char[shaking];
                sb = linkBase.First;
                for (int i = 0; i < shaking; i++)
                {
                    chars[i] = sb.Value.ToChar();
                    sb = sb.Next;
                }
                if (chars.Length > 0) ends.Add(new string(chars));
            }
            else if (nucleotidesCount > 1)
            {
                List<char> cchar = sb.Value.Nucleotides(limit);
                foreach (char c in cchar) ends.Add(new string(c, 1));
            }
            else return ends;
            return ends;
        }

        /// <summary>
        /// Mirror of DiscriminantEndsRight working from the tail. The run is filled from the right
        /// so the returned string reads in head-to-tail order.
        /// </summary>
        public List<string> DiscriminantEndsLeft()
        {
            List<string> ends = new List<string>();
            LinkedListNode<Base> sb = linkBase.Last;
            int shaking = 0;
            int nucleotidesCount = 1;
			int limit = 2;
            while (sb != null)
            {
                nucleotidesCount = sb.Value.Colors(limit);
				if (nucleotidesCount > 1 || sb.Value.total < limit || !sb.Value.IsDeterminant())break;
                sb = sb.Previous;
                shaking++;
            }
            if (shaking > 0)
            {
                char[] chars = new char[shaking];
                sb = linkBase.Last;
                for (int i = shaking - 1; i >= 0; i--)
                {
                    chars[i] = sb.Value.ToChar();
                    sb = sb.Previous;
                }
                if (chars.Length > 0) ends.Add(new string(chars));
            }
            else if (nucleotidesCount > 1)
            {
                List<char> cchar = sb.Value.Nucleotides(limit);
                foreach (char c in cchar)ends.Add(new string(c, 1));
            }
            else return ends;
            return ends;
        }

        /// <summary>
        /// Returns the longest head run of positions where IsDeterminant() holds. It returns null,
        /// not an empty string, when the head fails or the list is empty.
        /// </summary>
        public string EnsuredExtRight()
        {
            LinkedListNode<Base> sb = linkBase.First;
            int shaking = 0;
            while (sb != null)
            {
                if (!sb.Value.IsDeterminant())break;
                sb = sb.Next;
                shaking++;
            }
            if (shaking == 0) return null;
            else
            {
                char[] chars = new char[shaking];
                sb = linkBase.First;
                for (int i = 0; i < shaking; i++)
                {
                    chars[i] = sb.Value.ToChar();
                    sb = sb.Next;
                }
				return new string(chars);
            }
        }

        /// <summary>
        /// Tail-side mirror of EnsuredExtRight. Characters are written from the right end of the
        /// array so the text keeps list order.
        /// </summary>
        public string EnsuredExtLeft()
        {
            LinkedListNode<Base> sb = linkBase.Last;
            int shaking = 0;
            while (sb != null)
            {
                if (!sb.Value.IsDeterminant())break;
                sb = sb.Previous;
                shaking++;
            }
            if (shaking == 0) return null;
            else
            {
                char[] chars = new char[shaking];
                sb = linkBase.Last;
                for (int i = shaking - 1; i >= 0; i--)
                {
                    chars[i] = sb.Value.ToChar();
                    sb = sb.Previous;
                }
				return new string(chars);
            }
        }

        /// <summary>
        /// Starts at 1 and walks nTestLen steps from the tail toward the head, adding 1 each time
        /// the next node inward has a larger Count than the current one. With tail Counts 5,3,2 and
        /// nTestLen 2, the comparisons 3 &gt; 2 and 5 &gt; 3 both hold, giving 3. Requires nTestLen
        /// ≤ Length.
        /// </summary>
        public int TestExpressionRight(int nTestLen)
        {
            int basesEvalue = 1;
            LinkedListNode<Base> sb = linkBase.Last;
            for (int i = 0; i < nTestLen; i++)
            {
                LinkedListNode<Base> next = sb.Previous;
                if (next != null && next.Value.Count > sb.Value.Count) basesEvalue++;
                sb = next;
            }
            return basesEvalue;
        }
        /// <summary>
        /// Same count as TestExpressionRight, walking from the head toward the tail.
        /// </summary>
        public int TestExpressionLeft(int nTestLen)
        {
            int basesEvalue = 1;
            LinkedListNode<Base> sb = linkBase.First;
            for (int i = 0; i < nTestLen; i++)
            {
                LinkedListNode<Base> next = sb.Next;
                if (next != null && next.Value.Count > sb.Value.Count) basesEvalue++;
                sb = next;
            }
            return basesEvalue;
        }
		
        /// <summary>
        /// A position joins the run only if its Count is at least total/2 + 1 and the following
        /// position's Count reaches peakVal. Because the successor must exist, the final position
        /// is never counted, and when nothing qualifies the result is an empty string rather than
        /// null.
        /// </summary>
        public string EnsuredExtRightOld()
        {
            LinkedListNode<Base> sb = linkBase.First;
            int shaking = 0;
            while (sb != null)
            {
                if (sb.Value.Count < sb.Value.total / 2 + 1) break;
                // peakVal is Count/50 clamped to the range 2–5. A Count of 120 gives 2 and a Count
                // of 300 gives 6, which is capped at 5.
                int peakVal = sb.Value.Count / 50;
                if (peakVal > 5) peakVal = 5;
                if (peakVal < 2) peakVal = 2;
                sb = sb.Next;
                if (sb == null || sb.Value.Count < peakVal)break;
                shaking++;
            }
            char[] chars = new char[shaking];
            sb = linkBase.First;
            for (int i = 0; i < shaking; i++)
            {
                chars[i] = sb.Value.ToChar();
                sb = sb.Next;
            }
            return new string(chars);
        }
        /// <summary>
        /// Tail-side mirror of EnsuredExtRightOld, where the successor test looks at the next node
        /// toward the head.
        /// </summary>
        public string EnsuredExtLeftOld()
        {
            LinkedListNode<Base> sb = linkBase.Last;
            int shaking = 0;
            while (sb != null)
            {
                if (sb.Value.Count < sb.Value.total / 2 + 1) break;
                int peakVal = sb.Value.Count / 50;
                if (peakVal > 5) peakVal = 5;
                if (peakVal < 2) peakVal = 2;
                sb = sb.Previous;
                if (sb == null || sb.Value.Count < peakVal)break;
                shaking++;
            }
            char[] chars = new char[shaking];
            sb = linkBase.Last;
            for (int i = shaking - 1; i >= 0; i--)
            {
                chars[i] = sb.Value.ToChar();
                sb = sb.Previous;
            }
            return new string(chars);
        }
		
        /// <summary>
        /// Starts len nodes before the tail and walks toward the tail, collecting a prefix while
        /// Colors() ≤ 1. The walk stops at the first position with Colors() &gt; 1 and keeps its
        /// Nucleotides().
        /// </summary>
        public List<string> BranchingRight(int len)
        {	
            List<string> rtList = new List<string>();
			int nucleotidesCount = 1;
			LinkedListNode<Base> localBase2 = null;
			LinkedListNode<Base> localBase1 = linkBase.Last;

			List<char> cchar = null;
            for (int i = 0; i < len; i++)localBase1 = localBase1.Previous;
			localBase2 = localBase1;
			int shaking = 0;
			while (localBase1 != null)
			{
				nucleotidesCount= localBase1.Value.Colors();
				if (nucleotidesCount > 1)
				{
					cchar = localBase1.Value.Nucleotides();
					break;
				}
				localBase1 = localBase1.Next;
				shaking++;
			}
			char[] chars = new char[shaking];
			localBase1 = localBase2;
			for (int i = 0; i < shaking; i++)
			{
				chars[i] = localBase1.Value.ToChar();
				localBase1 = localBase1.Next;
			}
			string strPrefix = new string(chars);
			// The prefix is returned alone when the last tested position had Colors() == 1 or the
			// prefix is at least 3 long. Otherwise the result has one string per branch character
			// appended to the prefix. For example, "AC" followed by a position holding G and T
			// gives "ACG" and "ACT", while "ACGT" before a branch gives just "ACGT".
			if (nucleotidesCount == 1 || shaking >= 3)
				rtList.Add(strPrefix);
			else
			{
				foreach (char c in cchar)rtList.Add(strPrefix + c) ;
			}
		    return rtList;
        }
        /// <summary>
        /// Mirror of BranchingRight. It starts len nodes after the head, walks toward the head and
        /// puts branch characters in front of the prefix.
        /// </summary>
        public List<string> BranchingLeft(int len)
        {
			
            List<string> rtList = new List<string>();
			int nucleotidesCount = 1;
			LinkedListNode<Base> localBase2 = null;
			LinkedListNode<Base> localBase1 = linkBase.First;

			List<char> cchar = null;
            for (int i = 0; i < len; i++)localBase1 = localBase1.Next;
			localBase2 = localBase1;
			int shaking = 0;
			while (localBase1 != null)
			{
				nucleotidesCount= localBase1.Value.Colors();
				if (nucleotidesCount > 1)
				{
					cchar = localBase1.Value.Nucleotides();
					break;
				}
				localBase1 = localBase1.Previous;
				shaking++;
			}
			char[] chars = new char[shaking];
			localBase1 = localBase2;
			for (int i = shaking - 1; i >=0; i--)
			{
				chars[i] = localBase1.Value.ToChar();
				localBase1 = localBase1.Previous;
			}
			string strPrefix = new string(chars);
			if (nucleotidesCount == 1 || shaking >= 3)
				rtList.Add(strPrefix);
			else
			{
				foreach (char c in cchar)rtList.Add(c + strPrefix) ;
			}
		    return rtList;
        }
        /// <summary>
        /// Sums total over every position. An empty list gives 0.
        /// </summary>
        public int BaseCountAll()
        {
            LinkedListNode<Base> seqNode = linkBase.First;
            int bases = 0;
            while (seqNode != null)
            {
                bases += seqNode.Value.total;
                seqNode = seqNode.Next;
            }
            return bases;
        }
        /// <summary>
        /// offset is 1-based from the tail: 1 reads the last position and 2 reads the one before
        /// it. Values of 0 or less also read the last position because the loop does not run.
        /// </summary>
        public int BaseCountAtFromRight(int offset)
        {
            LinkedListNode<Base> b = linkBase.Last;
            for (int i = 1; i < offset; i++)
                b = b.Previous;
            return b.Value.total;
        }
        /// <summary>
        /// 1-based from the head, mirroring BaseCountAtFromRight.
        /// </summary>
        public int BaseCountAtFromLeft(int offset)
        {
            LinkedListNode<Base> b = linkBase.First;
            for (int i = 1; i < offset; i++)
                b = b.Next;
            return b.Value.total;
        }
        /// <summary>
        /// Returns true only when every position is Monochroic(), and also returns true for an
        /// empty list. It returns false at the first position that is not.
        /// </summary>
        public bool VerifyMixed()
        {
            LinkedListNode<Base> b = linkBase.First;
            for (int i = 0; i < linkBase.Count; i++)
            {
                if (!b.Value.Monochroic())
                    return false;
                b = b.Next;
            }
            return true;
        }
        public override string ToString()
        {
            char[] chars = new char[linkBase.Count];
            LinkedListNode<Base> b = linkBase.First;
            for (int i = 0; i < linkBase.Count; i++)
            {
                chars[i] = b.Value.ToChar();
                b = b.Next;
            }
            return new string(chars);
        }

        public char[] ToCharArray()
        {
            char[] rt = new char[linkBase.Count];
            LinkedListNode<Base> b = linkBase.First;
            for (int i = 0; i < linkBase.Count; i++)
            {
                rt[i] = b.Value.ToChar();
                b = b.Next;
            }
            return rt;
        }

        /// <summary>
        /// Drops the leading and trailing runs of positions that are not bold and returns the
        /// middle. The tail walk stops on reaching the first bold node, so the head and tail counts
        /// never overlap. For the pattern N N B N B N, the head count is 2 and the tail count is 1,
        /// giving 3 characters.
        /// </summary>
        public string Output()
        {
            int shakingHead = 0, shakingTail = 0;
            LinkedListNode<Base> localBase1 = linkBase.First, localBase2 = linkBase.Last;
            for (; localBase1 != null; localBase1 = localBase1.Next)
                if (localBase1.Value.IsBold() == false) shakingHead++;
                else break;
            for (; localBase1 != null && localBase2 != localBase1; localBase2 = localBase2.Previous)
                if (localBase2.Value.IsBold() == false) shakingTail++;
                else break;
            // If no position is bold, the head count covers everything and the tail walk does not
            // run, giving length 0.
            char[] chars = new char[linkBase.Count - shakingHead - shakingTail];
            for (int i = 0; i < chars.Length; i++)
            {
                chars[i] = localBase1.Value.ToChar();
                localBase1 = localBase1.Next;
            }
            return new string(chars);
        }
		
		/// <summary>
		/// Takes tailOffset as the initial trim at the tail, then steps back toward the tail while
		/// the position has Count &gt; 2 and is Monochroic(), shrinking the trim. Example: Count 10
		/// and tailOffset 3 start at index 6. If index 6 passes and index 7 fails, shakingTail
		/// becomes 2 and the output keeps index 7.
		/// </summary>
		public string OutputPurified2(int headOffset, int tailOffset)
		{
            int shakingHead = 0, shakingTail = 0, pos;
            LinkedListNode<Base> localBase1 = linkBase.Last; 
			for (pos = 0; localBase1 != null;localBase1 = localBase1.Previous, pos++)
                if (pos == tailOffset) break;
			// A list shorter than tailOffset ends the walk early with pos below tailOffset, and
			// the method returns an empty string.
			if (pos < tailOffset )return "";
			while(localBase1 != null && localBase1.Value.Count > 2)
			{
				if (!localBase1.Value.Monochroic())break;
				localBase1 = localBase1.Next;pos--;
			}
			// If the step-back walk ran off the tail, every trimmed position passed, so no tail
			// trim remains.
			if (localBase1 == null) shakingTail=0;
			else shakingTail=pos;

            // The head is handled the same way: it starts headOffset nodes in and steps back
            // toward the head over positions that pass. If the walk leaves the list, the trim is 0
            // and reading starts at First.
            for (pos=0, localBase1 = linkBase.First; localBase1 != null; localBase1 = localBase1.Next, pos++)
                if (pos == headOffset) break;
			if (pos < headOffset)return "";
			while(localBase1 != null && localBase1.Value.Count > 2)
			{
				if (!localBase1.Value.Monochroic())break;
				localBase1 = localBase1.Previous;pos--;
			}
			if (localBase1 == null)
			{
				shakingHead = 0;
				localBase1 = linkBase.First;
			}
			else shakingHead=pos;
			
			// The two trims can together cover the whole list. In that case the method returns an
			// empty string instead of building a negative-length array.
			if (linkBase.Count - shakingHead - shakingTail <= 0) return "";
				
            char[] chars = new char[linkBase.Count - shakingHead - shakingTail];
            for (pos=0; pos < chars.Length; pos++)
            {
                chars[pos] = localBase1.Value.ToChar();
                localBase1 = localBase1.Next;
            }
            return new string(chars);
		}
		
		/// <summary>
		/// Trims the positions with Count &lt; 4 from each end. The inner test repeats the loop
		/// condition for whole-number counts, so shakingTail ends up equal to the number of nodes
		/// skipped. If every position has Count &lt; 4, the result is an empty string.
		/// </summary>
		public string OutputPurified(int headOffset, int tailOffset)
		{
            int shakingHead = 0, shakingTail = 0, pos;
            LinkedListNode<Base> localBase1 = linkBase.Last;
			for (pos = 0; localBase1 != null && localBase1.Value.Count < 4; localBase1 = localBase1.Previous)
			{
                pos++;
				if (localBase1.Value.Count <= 3) shakingTail = pos;
			}
			if (localBase1 == null) return "";

            // This walk always stops on a node, because the tail walk already proved that some
            // position has Count ≥ 4.
            for (pos=0, localBase1 = linkBase.First; localBase1.Value.Count < 4; localBase1 = localBase1.Next)
			{
				pos++;
				if (localBase1.Value.Count <= 3) shakingHead = pos;
			}
			// pos already equals shakingHead after the head walk, so this loop does not move the
			// node.
			while (pos > shakingHead)
			{
				pos--;
				localBase1 = localBase1.Previous;
			}
			// The offsets act as minimum trims. Example: Counts 1,2,5,6,7,3 with headOffset 3 and
			// tailOffset 0 give a head trim raised from 2 to 3 and a tail trim of 1, so the output
			// is indices 3–4.
			if (shakingHead < headOffset)
			{
				while (pos < headOffset)
				{
					pos++;
					localBase1 = localBase1.Next;
				}
				shakingHead=headOffset;
			}
			if (shakingTail < tailOffset)
				shakingTail = tailOffset;
				
			if (linkBase.Count - shakingHead - shakingTail <= 0) return "";
				
            char[] chars = new char[linkBase.Count - shakingHead - shakingTail];
            for (pos=0; pos < chars.Length; pos++)
            {
                chars[pos] = localBase1.Value.ToChar();
                localBase1 = localBase1.Next;
            }
            return new string(chars);
		}

        /// <summary>
        /// Skips offset nodes from the tail and then fills len characters right to left. "ABCDE"
        /// with offset 1 and len 3 gives "BCD". If the head is reached first, the leading array
        /// slots keep the default '\0' character.
        /// </summary>
        public string PostfixStringFromTail(int offset, int len)
        {
            LinkedListNode<Base> localBase = linkBase.Last;
            for (int i = 0; i < offset; i++)
                localBase = localBase.Previous;
            char[] postChars = new char[len];
            int j = 0, k = len - 1;
            while (j < len)
            {
                postChars[k] = localBase.Value.ToChar();
                localBase = localBase.Previous;
                if (localBase == null) break;
                j++; k--;
            }
            return new string(postChars);
        }
		
        /// <summary>
        /// Head-side counterpart of PostfixStringFromTail. If the tail is reached first, the
        /// trailing slots keep '\0'.
        /// </summary>
        public string PrefixStringFromHead(int offset, int len)
        {
            LinkedListNode<Base> localBase = linkBase.First;
            for (int i = 0; i < offset; i++)
                localBase = localBase.Next;
            char[] preChars = new char[len];
            for (int i = 0; i < len; i++)
            {
                preChars[i] = localBase.Value.ToChar();
                localBase = localBase.Next;
                if (localBase == null) break;
            }
            return new string(preChars);
        }
        /// <summary>
        /// Adds len filler positions in front of the head. A zero or negative len adds nothing.
        /// </summary>
        public void ExtendHead(int len)
        {
            for (int i = 0; i < len; i++)  linkBase.AddFirst(new Base());
        }
        public void ExtendTail(int len)
        {
            for (int i = 0; i < len; i++) linkBase.AddLast(new Base());
        }
        /// <summary>
        /// LinkedList.RemoveFirst throws InvalidOperationException on an empty list, so len must
        /// not exceed Length.
        /// </summary>
        public void RemoveHead(int len)
        {
            for (int i = 0; i < len; i++) linkBase.RemoveFirst();
        }
        public void RemoveTail(int len)
        {
            for (int i = 0; i < len; i++) linkBase.RemoveLast();
        }
        /// <summary>
        /// nStart is 1-based from the head. The method walks from that node toward the head while
        /// positions are Monochroic() and returns the run that ends at nStart. Example: nStart 5
        /// with indices 4, 3 and 2 passing and index 1 failing gives indices 2–4. It returns null
        /// when position nStart itself fails.
        /// </summary>
        public string PurePrefixOld(int nStart)
        {
            LinkedListNode<Base> sb = linkBase.First;
            int i = 0, shaking = 0;
            for (; i < nStart - 1; i++)
                sb = sb.Next;
            for (; sb != null; sb = sb.Previous)
            {
                if (!sb.Value.Monochroic()) break;
                shaking++;
            }
            if (shaking == 0)return null;
            // The walk stops one node past the run, or at null if it passed the head, so the copy
            // starts from the node after the stop, or from First.
            if (sb == null) sb = linkBase.First;
            else sb = sb.Next;
            char[] chars = new char[shaking];
            for (i = 0; i < shaking; i++)
            {
                chars[i] = sb.Value.ToChar();
                sb = sb.Next;
            }
            return new string(chars);
        }

        /// <summary>
        /// Mirror of PurePrefixOld. It counts nStart from the tail, walks toward the tail and
        /// returns the run in head-to-tail order.
        /// </summary>
        public string PurePostfixOld(int nStart)
        {
            LinkedListNode<Base> sb = linkBase.Last;
            int i = 0, shaking = 0;
            for (; i < nStart - 1; i++)
                sb = sb.Previous;
            for (; sb != null; sb = sb.Next)
            {
                if (!sb.Value.Monochroic()) break;
                shaking++;
            }
            if (shaking == 0)return null;
            if (sb == null) sb = linkBase.Last;
            else sb = sb.Previous;
            char[] chars = new char[shaking];
            for (i = shaking-1; i >=0 ; i--)
            {
                chars[i] = sb.Value.ToChar();
                sb = sb.Previous;
            }
            return new string(chars);
        }
        /// <summary>
        /// Takes the run at the tail, not the head, of positions that are Monochroic() and have
        /// Count ≥ 2. It returns null when the last position fails or the list is empty.
        /// </summary>
        public string PurePrefix()
        {
            LinkedListNode<Base> sb = linkBase.Last;
            int i = 0, shaking = 0;
            for (; sb != null; sb = sb.Previous)
            {
                if (!sb.Value.Monochroic()||sb.Value.Count < 2) break;
                shaking++;
            }
            if (shaking == 0)return null;
            sb = linkBase.Last;
            char[] chars = new char[shaking];
            for (i = shaking-1; i >= 0; i--)
            {
                chars[i] = sb.Value.ToChar();
                sb = sb.Previous;
            }
            return new string(chars);
        }

        /// <summary>
        /// Head-side counterpart of PurePrefix, using the same two tests.
        /// </summary>
        public string PurePostfix()
        {
            LinkedListNode<Base> sb = linkBase.First;
            int i = 0, shaking = 0;
            for (; sb != null; sb = sb.Next)
            {
                if (!sb.Value.Monochroic()||sb.Value.Count < 2) break;
                shaking++;
            }
            if (shaking == 0)return null;
            sb = linkBase.First;
            char[] chars = new char[shaking];
            for (i = 0; i < shaking; i++)
            {
                chars[i] = sb.Value.ToChar();
                sb = sb.Next;
            }
            return new string(chars);
        }
		
        /// <summary>
        /// Overlaps the last readLen positions of theAugend with the first readLen positions of
        /// this list, joining each pair, then prepends theAugend's remaining positions and returns
        /// this. Example: this "CDEF", augend "ABCD" and readLen 2 join D with D and C with C, then
        /// prepend B and A to give "ABCDEF".
        /// </summary>
        public OverlapString ConcatHead(int readLen, OverlapString theAugend)
        {
            LinkedListNode<Base> sb = linkBase.First;
            int i = 1;
            for (; i < readLen; i++)sb = sb.Next;
            LinkedListNode<Base> ua = theAugend.linkBase.Last;
            for (i = 0; i < readLen; i++)
            {
                // If theAugend has fewer than readLen positions, joining stops once it runs out,
                // while sb still moves toward the head.
                if (ua != null)
                {
                    sb.Value.Join(ua.Value);
                    ua = ua.Previous;
                }
                sb = sb.Previous;
            }
            // The prepended items are theAugend's own Base objects, so both instances share those
            // positions afterwards.
            for (; ua != null; ua = ua.Previous)
                linkBase.AddFirst(ua.Value);
			return this;
        }
		
		/// <summary>
		/// Same as ConcatHead after two trims. It first removes offsetA positions from this head,
		/// and it skips offsetB positions at theAugend's tail, which are neither joined nor added.
		/// </summary>
		public OverlapString OverlappedConcatHead(int offsetA, int offsetB, int readLen, OverlapString theAugend)
		{
            for (int i = 0; i < offsetA; i++)linkBase.RemoveFirst();
            LinkedListNode<Base> sb = linkBase.First;
            for (int i = 1; i < readLen; i++)sb = sb.Next;
            LinkedListNode<Base> ua = theAugend.linkBase.Last;
            for (int i = 0; i < offsetB; i++)ua = ua.Previous;
            for (int i = 0; i < readLen; i++)
            {
                if (ua != null)
                {
                    sb.Value.Join(ua.Value);
                    ua = ua.Previous;
                }
                sb = sb.Previous;
            }
            for (; ua != null; ua = ua.Previous)
                linkBase.AddFirst(ua.Value);
			return this;
        }
		
        /// <summary>
        /// Tail-side mirror of ConcatHead. This list's last readLen positions are joined with
        /// theAugend's first readLen positions, and the rest of theAugend is appended by reference.
        /// </summary>
        public OverlapString ConcatTail(int readLen, OverlapString theAugend)
        {
            LinkedListNode<Base> sb = linkBase.Last;
            int i = 1;
            for (; i < readLen; i++)sb = sb.Previous;
            LinkedListNode<Base> ua = theAugend.linkBase.First;
            for (i = 0; i < readLen; i++)
            {
                if (ua != null)
                {
                    sb.Value.Join(ua.Value);
                    ua = ua.Next;
                }
                sb = sb.Next;
            }
            for (; ua != null; ua = ua.Next) 
                linkBase.AddLast(ua.Value);
			return this;
        }
		
        /// <summary>
        /// Removes offsetA positions from this tail and skips offsetB positions at theAugend's head
        /// before the overlap and append.
        /// </summary>
        public OverlapString OverlappedConcatTail(int offsetA, int offsetB, int readLen, OverlapString theAugend)
        {
            for (int i = 0; i < offsetA; i++)linkBase.RemoveLast();
            LinkedListNode<Base> sb = linkBase.Last;
            for (int i = 1; i < readLen; i++)sb = sb.Previous;
            LinkedListNode<Base> ua = theAugend.linkBase.First;
            for (int i = 0; i < offsetB; i++)ua = ua.Next;
            
			for (int i = 0; i < readLen; i++)
            {
                if (ua != null)
                {
                    sb.Value.Join(ua.Value);
                    ua = ua.Next;
                }
                sb = sb.Next;
            }
            for (; ua != null; ua = ua.Next)
                linkBase.AddLast(ua.Value);
			return this;
        }
        /// <summary>
        /// Builds a new instance and fills it with each position's Clone result in order.
        /// </summary>
        public OverlapString Clone()
        {
            OverlapString os = new OverlapString();
            os.linkBase = new LinkedList<Base>();
            foreach (Base b in linkBase)
            {
                Base nb = b.Clone();
                os.linkBase.AddLast(nb);
            }
            return os;
        }
        /// <summary>
        /// Defaults offset to 0 and repetition to 1.
        /// </summary>
        public void AddBasesFromTail(char[] sentence)
        {
            AddBasesFromTail(0, sentence, 1);
        }
        public void AddBasesFromTail(int offset, char[] sentence)
        {
            AddBasesFromTail(offset, sentence, 1);
        }

        public void AddBasesFromTail(int offset, string sentence)
        {
            AddBasesFromTail(offset, sentence, 1);
        }
        /// <summary>
        /// Aligns the end of sentence offset positions before the tail and writes toward the head,
        /// prepending new positions once it passes the head. Example: a length-5 list with offset 1
        /// and "XYZ" puts Z at index 3, Y at 2 and X at 1. An offset equal to Length prepends the
        /// whole sentence.
        /// </summary>
        public void AddBasesFromTail(int offset, string sentence, int repetition)
        {
            LinkedListNode<Base> sb = linkBase.Last;
            int i = 0;
            for (; i < offset; i++)
                sb = sb.Previous;
            for (i = sentence.Length - 1; i >= 0; i--)
            {
                if (sb == null) sb = linkBase.AddFirst(new Base(sentence[i], repetition));
                else sb.Value.AddBase(sentence[i], repetition);
                sb = sb.Previous;
            }
        }
        public void AddBasesFromHead(int offset, string sentence)
        {
            AddBasesFromHead(offset, sentence, 1);
        }
        /// <summary>
        /// Aligns the start of sentence offset positions after the head and appends new positions
        /// past the tail.
        /// </summary>
        public void AddBasesFromHead(int offset, string sentence, int repetition)
        {
            LinkedListNode<Base> sb = linkBase.First;
            int i = 0;
            for (; i < offset; i++)
                sb = sb.Next;
            for (i = 0; i < sentence.Length; i++)
            {
                if (sb == null) sb = linkBase.AddLast(new Base(sentence[i], repetition));
                else sb.Value.AddBase(sentence[i], repetition);
                sb = sb.Next;
            }
        }
        /// <summary>
        /// Same as the string overload of AddBasesFromTail, for a character array.
        /// </summary>
        public void AddBasesFromTail(int offset, char[] sentence, int repetition)
        {
            LinkedListNode<Base> sb = linkBase.Last;
            int i = 0;
            for (; i < offset; i++)
                sb = sb.Previous;
            for (i = sentence.Length - 1; i >= 0; i--)
            {
                if (sb == null) sb = linkBase.AddFirst(new Base(sentence[i], repetition));
                else sb.Value.AddBase(sentence[i], repetition);
                sb = sb.Previous;
            }
        }
        public void AddBasesFromHead(char[] sentence)
        {
            AddBasesFromHead(0, sentence, 1);
        }
        public void AddBasesFromHead(int offset, char[] sentence)
        {
            AddBasesFromHead(offset, sentence, 1);
        }
        /// <summary>
        /// Same as the string overload of AddBasesFromHead, for a character array.
        /// </summary>
        public void AddBasesFromHead(int offset, char[] sentence, int repetition)
        {
            LinkedListNode<Base> sb = linkBase.First;
            int i = 0;
            for (; i < offset; i++)
                sb = sb.Next;
            for (i = 0; i < sentence.Length; i++)
            {
                if (sb == null) sb = linkBase.AddLast(new Base(sentence[i], repetition));
                else sb.Value.AddBase(sentence[i], repetition);
                sb = sb.Next;
            }
        }

        /// <summary>
        /// Adds characters one by one and stops at the first position whose Count is at least
        /// threshold and whose ToChar() differs from the incoming character. Additions before that
        /// point are kept. No positions are added, so offset + sentence length must stay within
        /// Length.
        /// </summary>
        public void ModifyBasesFromHead(int offset, string sentence, int repetition, int threshold)
        {
            LinkedListNode<Base> sb = linkBase.First;
            int i = 0;
            for (; i < offset; i++)
                sb = sb.Next;
            for (i = 0; i < sentence.Length; i++)
            {
                if (sb.Value.Count >= threshold && sb.Value.ToChar() != sentence[i]) return;
                sb.Value.AddBase(sentence[i], repetition);
                sb = sb.Next;
            }
        }
        public void ModifyBasesFromTail(int offset, string sentence, int repetition, int threshold)
        {
            LinkedListNode<Base> sb = linkBase.Last;
            int i = 0;
            for (; i < offset; i++)
                sb = sb.Previous;
            for (i = sentence.Length - 1; i >= 0; i--)
            {
                if (sb.Value.Count >= threshold && sb.Value.ToChar() != sentence[i]) return;
                sb.Value.AddBase(sentence[i], repetition);
                sb = sb.Previous;
            }
        }
        /// <summary>
        /// The weight rises with the index as 1 + weight*i/len in integer math. With weight 4 and
        /// length 8, indices 0–1 get 1, 2–3 get 2, 4–5 get 3 and 6–7 get 4, so the value never
        /// reaches 1 + weight.
        /// </summary>
        public void WeightedBasesFromHead(int shift, int weight, char[] sentence)
        {
            LinkedListNode<Base> sb = linkBase.First;
            int i = 0;
            for (; i < shift; i++)
                sb = sb.Next;
            for (i = 0; i < sentence.Length; i++)
            {
                int wv = 1 + weight * i / sentence.Length;
                sb.Value.AddBase(sentence[i], wv);
                sb = sb.Next;
            }
        }
        /// <summary>
        /// Weights rise away from the tail-anchored end: the last character gets 1 and the first
        /// gets 1 + weight*(len−1)/len. No positions are added.
        /// </summary>
        public void WeightedBasesFromTail(int shift, int weight, char[] sentence)
        {
            LinkedListNode<Base> sb = linkBase.Last;
            int i = 0;
            for (; i < shift; i++)
                sb = sb.Previous;
            for (i = sentence.Length - 1; i >= 0; i--)
            {
                int wv = 1 + weight * (sentence.Length - i - 1) / sentence.Length;
                sb.Value.AddBase(sentence[i], wv);
                sb = sb.Previous;
            }
        }
        /// <summary>
        /// Character-array form of the head-side ModifyBasesFromHead, with the same early stop at a
        /// conflicting, well-counted position.
        /// </summary>
        public void ModifyBasesFromHead(int offset, char[] sentence, int repetition, int threshold)
        {
            LinkedListNode<Base> sb = linkBase.First;
            int i = 0;
            for (; i < offset; i++)
                sb = sb.Next;
            for (i = 0; i < sentence.Length; i++)
            {
                if (sb.Value.Count >= threshold && sb.Value.ToChar() != sentence[i]) return;
                sb.Value.AddBase(sentence[i], repetition);
                sb = sb.Next;
            }
        }
        /// <summary>
        /// Tail-side version, which stops at the first conflicting position met while walking
        /// toward the head.
        /// </summary>
        public void ModifyBasesFromTail(int offset, char[] sentence, int repetition, int threshold)
        {
            LinkedListNode<Base> sb = linkBase.Last;
            int i = 0;
            for (; i < offset; i++)
                sb = sb.Previous;
            for (i = sentence.Length - 1; i >= 0; i--)
            {
                if (sb.Value.Count >= threshold && sb.Value.ToChar() != sentence[i]) return;
                sb.Value.AddBase(sentence[i], repetition);
                sb = sb.Previous;
            }
        }
        /// <summary>
        /// Calls SubtractBase for each character, aligned with the tail after offset. It never adds
        /// or removes positions, so the whole sentence must fit inside the list.
        /// </summary>
        public void SubstractBasesFromTail(int offset, string sentence, int repetition)
        {
            LinkedListNode<Base> sb = linkBase.Last;
            int i = 0;
            for (; i < offset; i++)
                sb = sb.Previous;
            for (i = sentence.Length - 1; i >= 0; i--)
            {
                sb.Value.SubtractBase(sentence[i], repetition);
                sb = sb.Previous;
            }
        }
        /// <summary>
        /// Head-aligned counterpart. It never adds or removes positions.
        /// </summary>
        public void SubstractBasesFromHead(int offset, string sentence, int repetition)
        {
            LinkedListNode<Base> sb = linkBase.First;
            int i = 0;
            for (; i < offset; i++)
                sb = sb.Next;
            for (i = 0; i < sentence.Length; i++)
            {
                sb.Value.SubtractBase(sentence[i], repetition);
                sb = sb.Next;
            }
        }
        public void SubstractBasesFromTail(int offset, char[] sentence, int repetition)
        {
            LinkedListNode<Base> sb = linkBase.Last;
            int i = 0;
            for (; i < offset; i++)
                sb = sb.Previous;
            for (i = sentence.Length - 1; i >= 0; i--)
            {
                sb.Value.SubtractBase(sentence[i], repetition);
                sb = sb.Previous;
            }
        }
        public void SubstractBasesFromHead(int offset, char[] sentence, int repetition)
        {
            LinkedListNode<Base> sb = linkBase.First;
            int i = 0;
            for (; i < offset; i++)
                sb = sb.Next;
            for (i = 0; i < sentence.Length; i++)
            {
                sb.Value.SubtractBase(sentence[i], repetition);
                sb = sb.Next;
            }
        }
        /// <summary>
        /// Clamps nLen to Length, so asking for more than the list holds returns the whole text.
        /// </summary>
        public string HeadString(int nLen)
        {
            if (nLen > Length) nLen = Length;
            char[] chars = new char[nLen];
            LinkedListNode<Base> sb = linkBase.First;
            for (int i = 0; i < nLen; i++)
            {
                chars[i] = sb.Value.ToChar();
                sb = sb.Next;
            }
            return new string(chars);
        }
        /// <summary>
        /// Clamps like HeadString and fills the array right to left so the text keeps list order.
        /// </summary>
        public string TailString(int nLen)
        {
            if (nLen > Length) nLen = Length;
            char[] chars = new char[nLen];
            LinkedListNode<Base> sb = linkBase.Last;
            for (int i = nLen - 1; i >= 0; i--)
            {
                chars[i] = sb.Value.ToChar();
                sb = sb.Previous;
            }
            return new string(chars);
        }
        /// <summary>
        /// Returns the index of the first bold position among the first nLen positions, or nLen if
        /// none is bold. When no bold position is found, nLen must not exceed Length.
        /// </summary>
        public int HeadBoldOffset(int nLen)
        {
            LinkedListNode<Base> sb = linkBase.First;
            int i = 0;
            for (; i < nLen; i++)
            {
                if (sb.Value.IsBold()) break;
                sb = sb.Next;
            }
            return i;
        }
        /// <summary>
        /// Same as HeadBoldOffset, counted from the tail.
        /// </summary>
        public int TailBoldOffset(int nLen)
        {
            LinkedListNode<Base> sb = linkBase.Last;
            int i = 0;
            for (; i < nLen; i++)
            {
                if (sb.Value.IsBold()) break;
                sb = sb.Previous;
            }
            return i;
        }
        /// <summary>
        /// Copies each of the last nLen positions through the Base(Base) constructor. The
        /// OverlapString constructor then clones those copies again.
        /// </summary>
        public OverlapString Tail(int nLen)
        {
            LinkedList<Base> bases = new LinkedList<Base>();
            LinkedListNode<Base> end = linkBase.Last;
            for (int i = 0; i < nLen; i++)
            {
                bases.AddFirst(new Base(end.Value));
                end = end.Previous;
            }
            return new OverlapString(bases);
        }
        /// <summary>
        /// Collects the last nLen Base objects in order, but the receiving constructor stores Clone
        /// results, not these objects.
        /// </summary>
        public OverlapString TailRef(int nLen)
        {
            LinkedList<Base> bases = new LinkedList<Base>();
            LinkedListNode<Base> sb = linkBase.Last;
            for (int i = 0; i < nLen; i++)
            {
                bases.AddFirst(sb.Value);
                sb = sb.Previous;
            }
            return new OverlapString(bases);
        }
        /// <summary>
        /// slope adds up neighbour differences over nLen steps, which telescopes to total[nLen] −
        /// total[0]. A rise above nLen² gives false and a rise below nLen gives true. Anything in
        /// between is compared against half of the next window's rise. Example with nLen 4: totals
        /// 2 and 10 give a slope of 8, the next window rises 20 and halves to 10, and 8 &lt; 10
        /// gives true.
        /// </summary>
        public bool HeadCoverageTest(int nLen)
        {
            int slope = 0, slopes = 0;
            LinkedListNode<Base> lb = linkBase.First;
            LinkedListNode<Base> next;
            for (int i = 0; i < nLen; i++)
            {
                next = lb.Next;
                slope += next.Value.total - lb.Value.total;
                lb = next;
            }
            if (slope > nLen * nLen) return false;
            else if (slope < nLen) return true;
            // This second window is read only in the middle case and needs Length > 2·nLen. The
            // first window needs Length > nLen.
            for (int i = 0; i < nLen; i++)
            {
                next = lb.Next;
                slopes += next.Value.total - lb.Value.total;
                lb = next;
            }
            slopes = slopes / 2;
            if (slope < slopes) return true;
            return false;
        }
        /// <summary>
        /// Tail-side mirror of HeadCoverageTest, measuring total[Last − nLen] − total[Last] and so
        /// on.
        /// </summary>
        public bool TailCoverageTest(int nLen)
        {
            int slope = 0,slopes = 0;
            LinkedListNode<Base> lb = linkBase.Last;
            LinkedListNode<Base> prev;
            for (int i = 0; i < nLen; i++)
            {
                prev = lb.Previous;
                slope += prev.Value.total - lb.Value.total;
                lb = prev;
            }
            if (slope > nLen*nLen) return false;
            else if (slope < nLen) return true;
            for (int i = 0; i < nLen; i++)
            {
                prev = lb.Previous;
                slopes += prev.Value.total - lb.Value.total;
                lb = prev;
            }
            slopes = slopes / 2;
            if (slope < slopes) return true;
            return false;
        }

        /// <summary>
        /// Returns the mean total over the last nLen positions scaled by about 1.5 in integer math:
        /// a sum of 10 with nLen 4 gives (10 + 5)/4 = 3. nLen must be positive.
        /// </summary>
        public int TailCoverage(int nLen)
        {
            int coverage = 0;
            LinkedListNode<Base> lb = linkBase.Last;
            for (int i = 0; i < nLen; i++)
            {
                coverage += lb.Value.total;
                lb = lb.Previous;
            }
            return (coverage + coverage/2)/nLen; 
        }

        /// <summary>
        /// Head-side counterpart of TailCoverage, using the same formula.
        /// </summary>
        public int HeadCoverage(int nLen)
        {
            int coverage = 0;
            LinkedListNode<Base> lb = linkBase.First;
            for (int i = 0; i < nLen; i++)
            {
                coverage += lb.Value.total;
                lb = lb.Next;
            }
            return (coverage + coverage/2) / nLen; 
        }
		
        /// <summary>
        /// Copies the first nLen positions in order, going through the Base copy constructor and
        /// then Clone in the OverlapString constructor.
        /// </summary>
        public OverlapString Head(int nLen)
        {
            LinkedList<Base> bases = new LinkedList<Base>();
            LinkedListNode<Base> end = linkBase.First;
            for (int i = 0; i < nLen; i++)
            {
                bases.AddLast(new Base(end.Value));
                end = end.Next;
            }
            return new OverlapString(bases);
        }
        /// <summary>
        /// Like TailRef, it passes the original objects to the constructor, which stores Clone
        /// results.
        /// </summary>
        public OverlapString HeadRef(int nLen)
        {
            LinkedList<Base> bases = new LinkedList<Base>();
            LinkedListNode<Base> end = linkBase.First;
            for (int i = 0; i < nLen; i++)
            {
                bases.AddLast(end.Value);
                end = end.Next;
            }
            return new OverlapString(bases);
        }
        /// <summary>
        /// Aligns right's head with this head and joins the pairs. Positions past this list's end
        /// are appended as right's own Base objects.
        /// </summary>
        public void MergeRight(OverlapString right)
        {
            LinkedListNode<Base> local = linkBase.First;
            for (LinkedListNode<Base> b = right.linkBase.First; b != null; b = b.Next)
            {
                if (local != null)
                {
                    local.Value.Join(b.Value);
                    local = local.Next;
                }
                else linkBase.AddLast(b.Value);
            }
        }
        /// <summary>
        /// Aligns the two tails and joins while walking toward the heads. Any leftover positions of
        /// left are prepended by reference.
        /// </summary>
        public void MergeLeft(OverlapString left)
        {
            LinkedListNode<Base> local = linkBase.Last;
            for (LinkedListNode<Base> b = left.linkBase.Last; b != null; b = b.Previous)
            {
                if (local != null)
                {
                    local.Value.Join(b.Value);
                    local = local.Previous;
                }
                else linkBase.AddFirst(b.Value);
            }
        }
        /// <summary>
        /// offset is 1-based from the tail: right's first position is joined with the offset-th
        /// node from the end, and the rest is appended. Example: this "ABCD", offset 2 and right
        /// "CDEF" join C and D, then append E and F.
        /// </summary>
        public void ConcatRight(OverlapString right, int offset)
        {
            LinkedListNode<Base> local = linkBase.Last;
            for (int i = 1; i < offset; i++) local = local.Previous;
            for (LinkedListNode<Base> b = right.linkBase.First; b != null; b = b.Next)
            {
                if (local != null)
                {
                    local.Value.Join(b.Value);
                    local = local.Next;
                }
                else linkBase.AddLast(b.Value);
            }
        }
        /// <summary>
        /// Mirror of ConcatRight. left's last position is joined with the offset-th node from the
        /// head, and the overflow is prepended.
        /// </summary>
        public void ConcatLeft(OverlapString left, int offset)
        {
            LinkedListNode<Base> local = linkBase.First;
            for (int i = 1; i < offset; i++) local = local.Next;
            for (LinkedListNode<Base> b = left.linkBase.Last; b != null; b = b.Previous)
            {
                if (local != null)
                {
                    local.Value.Join(b.Value);
                    local = local.Previous;
                }
                else linkBase.AddFirst(b.Value);
            }
        }
        /// <summary>
        /// Skips testLen positions from the head and counts the following run of IsClean()
        /// positions. The skip needs testLen ≤ Length.
        /// </summary>
        public int CleanReferenceRight(int testLen)
        {
            LinkedListNode<Base> sb = linkBase.First;
            int i;
            for (i = 0; i < testLen; i++) sb = sb.Next;
            int shaking = 0;
            for (; sb != null; sb = sb.Next)
            {
                if (!sb.Value.IsClean()) break;
                shaking++;
            }
            return shaking;
        }
        /// <summary>
        /// Same count as CleanReferenceRight, skipping from the tail and walking toward the head.
        /// </summary>
        public int CleanReferenceLeft(int testLen)
        {
            LinkedListNode<Base> sb = linkBase.Last;
            int i;
            for (i = 0; i < testLen; i++) sb = sb.Previous;
            int shaking = 0;
            for (; sb != null; sb = sb.Previous)
            {
                if (!sb.Value.IsClean()) break;
                shaking++;
            }
            return shaking;
        }
        /// <summary>
        /// After skipping testLen positions, the test changes with list size. With fewer than
        /// testLen + 6 positions the run continues while IsDeterminant() holds; otherwise it
        /// continues while IsDominant() holds. With testLen 10, a Count of 15 uses the first test
        /// and a Count of 16 uses the second.
        /// </summary>
        public int MonochromaticDetectionRight(int testLen)
        {
            LinkedListNode<Base> sb = linkBase.First;
            int i;
            for (i = 0; i < testLen; i++) sb = sb.Next;
            int shaking = 0;
			if (linkBase.Count < testLen + 6)
			{
				for (; sb != null; sb = sb.Next)
				{
					if (!sb.Value.IsDeterminant())break;
					shaking++;
				}
			}
			else
			{
				while (sb != null)
				{
					if (!sb.Value.IsDominant())break;
					shaking++;
					sb = sb.Next;
				}
			}
            return shaking;
        }
        /// <summary>
        /// Tail-side mirror of MonochromaticDetectionRight, with the same size-dependent choice of
        /// test.
        /// </summary>
        public int MonochromaticDetectionLeft(int testLen)
        {
            LinkedListNode<Base> sb = linkBase.Last;
            int i;
            for (i = 0; i < testLen; i++) sb = sb.Previous;
            int shaking = 0;
			if (linkBase.Count < testLen + 6)
			{
				for (; sb != null; sb = sb.Previous)
				{
					if (!sb.Value.IsDeterminant()) break;
					shaking++;
				}
			}
			else
			{
				while (sb != null)
				{
					if (!sb.Value.IsDominant())break;
					shaking++;
					sb = sb.Previous;
				}
			}
            return shaking;
        }
        /// <summary>
        /// 根据DNA序列的reliablity重新计算头部多出的长度。
        /// </summary>
        public int ReduceHead(int readLen)
        {
            int rtShakingHead = 0;
            int shakingHead = 0, exactHead = 0, localHead = 0;
            LinkedListNode<Base> localBase1 = linkBase.First;
            // Scans the first readLen positions. Until the first position with total == 1 is seen,
            // positions with total 0 or a negative select are counted as removable and skipped.
            // After that, positions with total 1 add to exactHead, and localHead records the first
            // other index.
            for (int i = 0; i < readLen; localBase1 = localBase1.Next, i++)
            {
                if (localBase1 == null) break;
                if (exactHead == 0)
                {
                    if (localBase1.Value.total == 0 || localBase1.Value.select < 0)
                    {
                        shakingHead++;
                        continue;
                    }
                }
                if (localBase1.Value.total == 1)
                    exactHead++;
                else if (localHead == 0) 
					localHead=i;
            }
            // After the loop, localBase1 is the node just past the window, or null. Example with
            // readLen 6: totals 0,0,1,1,1,3 and a next Count of 12 give shakingHead 2, exactHead 3
            // (≥ 3) and localHead 5, so the method returns 5. Without both conditions it returns
            // shakingHead.
            if (localBase1 != null && localBase1.Value.Count > 10 && exactHead >= readLen/2) rtShakingHead = localHead;
            else rtShakingHead = shakingHead;
            return rtShakingHead;
        }
        /// <summary>
        /// 根据DNA序列的reliablity重新计算尾部多出的长度。
        /// </summary>
        public int ReduceTail(int readLen)
        {
            int rtShakingTail = 0;
            int shakingTail = 0, exactTail = 0, localTail = 0;
            LinkedListNode<Base> localBase1 = linkBase.Last;
            for (int i = 0; i < readLen; localBase1 = localBase1.Previous, i++)
            {
                if (localBase1 == null) break;
                if (exactTail == 0)
                {
                    if (localBase1.Value.total == 0 || localBase1.Value.select < 0)
                    {
                        shakingTail++;
                        continue;
                    }
                }
                if (localBase1.Value.total == 1)
                    exactTail++;
                else if (localTail == 0) localTail = i;
            }
            if (localBase1 != null && localBase1.Value.Count > 10 && exactTail >= readLen/2) rtShakingTail = localTail;
            else rtShakingTail = shakingTail;
            return rtShakingTail;
        }

        /// <summary>
        /// One entry per position, in head-to-tail order. Empty lists give an empty array.
        /// </summary>
        public int[] ToCoverageArray()
        {
            int[] rt = new int[linkBase.Count];
            LinkedListNode<Base> b = linkBase.First;
            for (int i = 0; i < linkBase.Count; i++)
            {
                rt[i] = b.Value.total;
                b = b.Next;
            }
            return rt;
        }

        /// <summary>
        /// O(1) through LinkedList.Count. It is also the bound the clamped readers use.
        /// </summary>
        public int Length
        {
            get
            {
                return linkBase.Count;
            }
        }

        /// <summary>
        /// Builds a new List on each call. Adding or removing items in it leaves linkBase
        /// unchanged.
        /// </summary>
        public List<Base> BaseList
        {
            get
            {
                return new List<Base>(linkBase.ToArray());
            }
        }
        /// <summary>
        /// Returns the first Len nodes' Base values in list order. Len must not exceed Length.
        /// </summary>
        public List<Base> SubBaseListHead(int Len)
        {
            List<Base> bs = new List<Base>();
            LinkedListNode<Base> sb = linkBase.First;
            for (int i = 0; i < Len; i++)
            {
                bs.Add(sb.Value);
                sb = sb.Next;
            }
            return bs;
        }
        /// <summary>
        /// The order runs from the tail inward, so element 0 is the last position. BaseArrayTail
        /// keeps head-to-tail order instead.
        /// </summary>
        public List<Base> SubBaseListTail(int Len)
        {
            List<Base> bs = new List<Base>();
            LinkedListNode<Base> sb = linkBase.Last;
            for (int i = 0; i < Len; i++)
            {
                bs.Add(sb.Value);
                sb = sb.Previous;
            }
            return bs;
        }

        public Base[] BaseArrayTail(int Len)
        {
            Base[] bs = new Base[Len];
            LinkedListNode<Base> sb = linkBase.Last;
            for (int i = Len - 1; i >= 0; i--)
            {
                bs[i] = sb.Value;
                sb = sb.Previous; 
            }
            return bs;
        }
        public Base[] BaseArrayHead(int Len)
        {
            Base[] bs = new Base[Len];
            LinkedListNode<Base> sb = linkBase.First;
            for (int i = 0; i < Len; i++)
            {
                bs[i] = sb.Value;
                sb = sb.Next;
            }
            return bs;
        }



        /// <summary>
        /// Reports, for each position (1-based pos), every letter other than the chosen one whose
        /// stat count reaches the threshold. Indices 0–3 of stat map to A, C, G and T. Each report
        /// carries the position, ToChar(), the other letter, the chosen letter's count and the
        /// other letter's count.
        /// </summary>
        public List<SNPLocus> GetSNPLociFromLeft()
        {
            List<SNPLocus> SNPs = new List<SNPLocus>(); 
            LinkedListNode<Base> localBase1 = linkBase.First;
            int pos = 1;
            while (localBase1 != null)
            {
                Base b = localBase1.Value;
                int nuc;
                // A negative select is mapped to 4 + select, so −1 becomes index 3 and −4 becomes
                // index 0.
                if (b.select >= 0)
                    nuc = b.select;
                else
                    nuc = 4 + b.select;
                // The threshold is a tenth of total with a floor of 3. A total of 50 gives 5, and
                // a total of 20 gives 2, which is raised to 3.
                int th = b.total / 10;
                if (th < 3) th = 3;
                if (nuc != 0 && b.stat[0] >= th)  SNPs.Add(new SNPLocus(pos, b.ToChar(), 'A', b.stat[nuc], b.stat[0]));
                if (nuc != 1 && b.stat[1] >= th)  SNPs.Add(new SNPLocus(pos, b.ToChar(), 'C', b.stat[nuc], b.stat[1]));
                if (nuc != 2 && b.stat[2] >= th)  SNPs.Add(new SNPLocus(pos, b.ToChar(), 'G', b.stat[nuc], b.stat[2]));
                if (nuc != 3 && b.stat[3] >= th)  SNPs.Add(new SNPLocus(pos, b.ToChar(), 'T', b.stat[nuc], b.stat[3]));
                localBase1 = localBase1.Next;
                pos++;
            }
            return SNPs;
        }
    }
}
