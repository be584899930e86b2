using System.Collections.Generic;

// For each pair of objects x, y of the type T, equals(x, y) returns true 
// if and only if both Equals(x, y) and GetHashCode(x) == GetHashCode(y).
// If the IEqualityComparer.Equals methods returns true for a pair of objects x, y of
// type T, then the value returned by the GetHashCode method for x must equal the value
// returned for y.

namespace GardaNix.GSLib
{
    /* Provides methods to compare two objects for equality and to get the hash code of an object.
    */
    public class CompactEqualityComparer : IEqualityComparer<CompactString>
    {
        public bool Equals(CompactString x, CompactString y)
        {
            // RawLength is compared first, since padded zeros in the last char equal 'A' and
            // would make "A" and "AA" equal; then the packed chars.
            if(x.RawLength != y.RawLength)
                return false;
            for(int ii = 0; ii < x.Chars.Length; ++ii)
            {
                if(x.Chars[ii] != y.Chars[ii])
                return false;
            }
            return true;
        }
        public int GetHashCode(CompactString x)
        {
            return x.GetHashCode();
        }
    }
}
