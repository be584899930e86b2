/*
 * Keeps hit and link counts per position in a linked list that starts as a single node at position
 * 0. The list grows outward as counts arrive at positions past either end. extendPosLeft and
 * extendPosRight give the positions of its first and last nodes. The Add methods extend the list
 * or update a node. Each CheckDownHill scans up to zeroThreshold nodes inward from one end and
 * stores zero, link and hit totals, which the ValleyTest and UpperBound methods then read. Each
 * side's scan should therefore run before that side's tests.
 */
using System.Collections.Generic;

namespace GardaNix.TranslocCheck
{
    public class ValleyDetector
    {
        public int extendPosRight = 0;
        public int extendPosLeft  = 0;
        /// <summary>
        /// Window length for the down-hill scans and the limit that both valley tests compare
        /// against.
        /// </summary>
        public int zeroThreshold;
        public int zerosRight = 0; // zero hits for right-hand-side
        /// <summary>
        /// Has no initializer, but as a field it starts at zero, like zerosRight.
        /// </summary>
        public int zerosLeft;      // zero hits for left-hand-side
        public int linksRight = 0; // paired-end reads for right-hand-side
        public int linksLeft  = 0; // paired-end reads for left-hand-side
        public int hitsRight = 0; // all reads for right-hand-side
        public int hitsLeft = 0; // all reads for left-hand-side
        
        // members
        public LinkedList<PairingNode> linkedlistCount = new LinkedList<PairingNode>(); 

        //
        // Constructor of ValleyDetector: default zero is zero
        //
        public ValleyDetector (int zThreshold)
        {
            // Position 0 always has a node, so the list is never empty and each scan starts on a
            // real node.
            linkedlistCount.AddFirst(new PairingNode(0));
            zeroThreshold = zThreshold;
        }

        //
        // Valley test for the right-hand-side
        //
        public bool ValleyTestRight(int pos)
        {
            // Positions past the right end count as empty. For example, threshold 5, right end 10,
            // zerosRight 2 and pos 13 give 3 + 2 = 5, so the test passes if linksRight is at most
            // 5.
            if (pos - extendPosRight + zerosRight < zeroThreshold) return false;
            if (linksRight > zeroThreshold) return false;
            return true;
        }

        //
        // Valley test for the left-hand-side
        //
        public bool ValleyTestLeft(int pos)
        {
            // Mirrors the right test, measuring the distance as extendPosLeft minus pos.
            if (extendPosLeft - pos + zerosLeft < zeroThreshold) return false;
            if (linksLeft > zeroThreshold) return false;
            return true;
        }

        // add the 'links' count for the current pair
        public void AddLinkCount(int pos, int count)
        {
            // Counts below 2 are ignored and never create or extend nodes.
            if (count < 2) return;

            // Position 0 goes to the right-hand branch, so only negative positions reach the left
            // one.
            LinkedListNode<PairingNode> cur;
            // right-hand side
            if (pos >= 0)
            {
                // extend to the right
                if (pos > extendPosRight)
                {
                    // Empty nodes fill the gap so that neighbouring nodes stay one position apart.
                    // For example, right end 3 and pos 6 add nodes for 4 and 5, then a node for 6
                    // built from the count.
                    for (int i = extendPosRight + 1; i < pos; i++)
                    {
                        linkedlistCount.AddLast(new PairingNode(0));
                    }
                    linkedlistCount.AddLast(new PairingNode(0, count));
                    extendPosRight = pos;
                }
                // adding count
                else
                {
                    // Walks back extendPosRight minus pos nodes from the last node to reach pos.
                    cur = linkedlistCount.Last;
                    for (int i = extendPosRight; i > pos; i--)
                    {
                        cur = cur.Previous;
                    }
                    cur.Value.links += count;
                }
            }
            else // left-hand-side
            {
                // extend to left
                if (pos < extendPosLeft)
                {
                    for (int i = extendPosLeft - 1; i > pos; i--)
                    {
                        linkedlistCount.AddFirst(new PairingNode(0));
                    }
                    linkedlistCount.AddFirst(new PairingNode(0, count));
                    extendPosLeft = pos;
                }
                    // adding count
                else
                {
                    // Walks forward pos minus extendPosLeft nodes from the first node to reach
                    // pos.
                    cur = linkedlistCount.First;
                    for (int i = extendPosLeft; i < pos; i++)
                    {
                        cur = cur.Next;
                    }
                    cur.Value.links += count;
                }
            }
        }// AddLinkCount

        // add the 'hits' count in total
        public void AddHitsCount(int pos, int count)
        {
            // Same extension and walk as AddLinkCount, but the count goes to hits and there is no
            // lower limit on it.
            LinkedListNode<PairingNode> cur;
            // right-hand side
            if (pos >= 0)
            {
                // extend to the right
                if (pos > extendPosRight)
                {
                    for (int i = extendPosRight + 1; i < pos; i++)
                    {
                        linkedlistCount.AddLast(new PairingNode(0));
                    }
                    linkedlistCount.AddLast(new PairingNode(count));
                    extendPosRight = pos;
                }
                // adding count
                else
                {
                    cur = linkedlistCount.Last;
                    for (int i = extendPosRight; i > pos; i--)
                    {
                        cur = cur.Previous;
                    }
                    cur.Value.hits += count;
                }
            }
            else // left-hand-side
            {
                // extend to left
                if (pos < extendPosLeft)
                {
                    for (int i = extendPosLeft - 1; i > pos; i--)
                    {
                        linkedlistCount.AddFirst(new PairingNode(0));
                    }
                    linkedlistCount.AddFirst(new PairingNode(count));
                    extendPosLeft = pos;
                }
                // adding count
                else
                {
                    cur = linkedlistCount.First;
                    for (int i = extendPosLeft; i < pos; i++)
                    {
                        cur = cur.Next;
                    }
                    cur.Value.hits += count;
                }
            }
        }

        /* Check the down-hill for the right-hand side*/
        public void CheckDownHillRight()
        {
            LinkedListNode<PairingNode> cur = linkedlistCount.Last ;
            // The totals are reset on every scan, so repeated calls do not add up.
            zerosRight = linksRight = hitsRight = 0;
            for (int i = 0; i < zeroThreshold; i++)
            {
                hitsRight += cur.Value.hits;
                // Links are summed only from positions that have hits; zero-hit positions count
                // toward the zero tally instead.
                if (cur.Value.hits == 0) 
                    zerosRight += 1;
                else
                    linksRight += cur.Value.links;
                
                cur = cur.Previous;
                // Stops early when the list is shorter than the window.
                if (cur == null) break;
            }
        }

        /* upper bound to drop singleton valley*/
        public bool UpperBoundRight(int readCopies)
        {
            // A false result drops the valley when this side has few links for how often the read
            // occurs. For example, hits 8, links 3 and copies 120 give false, while copies 80
            // passes because links are not below 2.
            if (hitsRight > 5)
            {
                if (linksRight < 5 && readCopies > 100) return false;
                else if (linksRight < 2 && readCopies > 50) return false;
            }
            else if (linksRight == 0 && readCopies > 20) return false;
            return true;
        }

        /* upper bound to drop singleton valley*/
        public bool UpperBoundLeft(int readCopies)
        {
            // More than 20 hits always passes. For example, hits 15, links 0 and copies 25 fail,
            // and so do hits 5, links 0 and copies 15.
            if (hitsLeft > 20) return true;
            if (hitsLeft > 10)
            {
                if (linksLeft == 0 && readCopies > 20) return false;
            }
            else if (linksLeft == 0 && readCopies > 10) return false;
            return true;
        }

        /* Check the down-hill for the left-hand side*/
        public void CheckDownHillLeft()
        {
            // Starts at the leftmost node and moves right. The totals behave as in the right-hand
            // scan.
            LinkedListNode<PairingNode> cur = linkedlistCount.First;
            zerosLeft = linksLeft = hitsLeft = 0;
            for (int i = 0; i < zeroThreshold; i++)
            {
                hitsLeft += cur.Value.hits;
                if (cur.Value.hits == 0) 
                    zerosLeft += 1;
                else
                    linksLeft += cur.Value.links;
                
                cur = cur.Next;
                if (cur == null) break;
            }
        }

    } // class ValleyDetector
} // namespace
