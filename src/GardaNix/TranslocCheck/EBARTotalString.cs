/*
 * Appends strings into one growing text and tests whether a string occurs anywhere in it,
 * including across the join between two added pieces.
 */
namespace GardaNix.TranslocCheck
{
    public class EBARTotalString
    {
        public string totalString = "";

        public EBARTotalString()
        {
        }

        public void Add(string str)
        {
            totalString += str;
        }

        public bool IsSub(string str)
        {
            if (totalString.IndexOf(str) >= 0)
            {
                return true;
            }
            return false;
        }
    }
}
