/*
 * Holds a hit count and a link count; links start at zero unless given.
 */
namespace GardaNix.TranslocCheck
{
	public class PairingNode
	{
		public int links;
		public int hits;
		
		public PairingNode (int readHits)
		{
			hits = readHits;
			links = 0;
		}

		public PairingNode (int readHits, int readLinks) 
		{
			hits = readHits;
			links = readLinks;
		}
	}
}
