/*
 * Packs two signed ints into one ulong and unpacks them, and converts short DNA strings to base-4
 * integer codes and back. The codes use A, C, G, T as digits 0 to 3, with the first base most
 * significant. The right-hand and reverse variants read from the end with complemented digits, so
 * they yield the code of the reverse complement. An 'N' yields -1 in every encoder.
 */
namespace GardaNix.GSLib
{
	public static class IntCoding
	{
		public static int LongCodeLeft(ulong big)
		{
			// Negative halves are stored as uint.MaxValue minus their magnitude, as CombineInteger
			// writes them, so an upper half of 0xFFFFFFFE decodes to -1 rather than what a plain
			// cast would give.
			uint n=(uint)(big>>32);
			if (n>2147483648)	// n<0
				return -((int)(uint.MaxValue-n));
			else
				return (int)n;
		}

		public static int LongCodeRight(ulong big)
		{
			uint n=(uint) (big & ((ulong)uint.MaxValue));
			if (n>2147483648)	// n<0
				return -((int)(uint.MaxValue-n));
			else
				return (int)n;
		}

		/// <summary>
		/// A negative value n is stored as uint.MaxValue minus |n|; for example, left=-1 makes the
		/// upper half 0xFFFFFFFE. The lower half stays below 2^32, so adding it never carries into
		/// the upper half.
		/// </summary>
		public static ulong CombineInteger(int left, int right)
		{
			ulong big;
			if (left>=0)
				big=((ulong)left)<<32;
			else
				big=(((ulong)uint.MaxValue) << 32) - (((ulong)(-left))<<32);

			if (right>=0)
				big+=(ulong)right;
			else
				big+=((ulong)uint.MaxValue) - ((ulong)(-right));
			return big;
		}

		/// <summary>
		/// Walks the last nLen bytes backwards with complemented digits (A=3, C=2, G=1, T=0), so a
		/// tail "AC" gives 2*4+3=11, the forward code of "GT". An 'N' or 'n' returns -1. Other
		/// bytes still take a shift and count as a 0 digit.
		/// </summary>
		public static int GetRightIndexCode(byte[] rawRead, int nLen)
		{
			int nCode=0;
			for (int i=rawRead.Length-1; i>=rawRead.Length-nLen; i--)
			{
				nCode<<=2;
				switch (rawRead[i])
				{
					case (byte)'A':
						nCode+=3;
						break;
					case (byte)'C':
						nCode+=2;
						break;
					case (byte)'G':
						nCode+=1;
						break;
					case (byte)'T':
						break;
					case (byte)'a':
						nCode+=3;
						break;
					case (byte)'c':
						nCode+=2;
						break;
					case (byte)'g':
						nCode+=1;
						break;
					case (byte)'t':
						break;
					case (byte) 'N':
						return -1;
					case (byte) 'n':
						return -1;
					case (byte) '.':
						continue;
					default:
						continue;
				}
			}
			return nCode;
		}

		/// <summary>
		/// Upper and lower case match, and "GT" gives 2*4+3=11. The result stays a non-negative int
		/// for at most 15 bases.
		/// </summary>
		public static int GetLeftIndexCode(byte[] rawRead, int nLen)
		{
			int nCode=0;
			for (int i=0; i<nLen; i++)
			{
				nCode<<=2;
				switch (rawRead[i])
				{
					case (byte)'A':
						break;
					case (byte)'C':
						nCode+=1;
						break;
					case (byte)'G':
						nCode+=2;
						break;
					case (byte)'T':
						nCode+=3;
						break;
					case (byte)'a':
						break;
					case (byte)'c':
						nCode+=1;
						break;
					case (byte)'g':
						nCode+=2;
						break;
					case (byte)'t':
						nCode+=3;
						break;
					case (byte) 'N':
						return -1;
					case (byte) 'n':
						return -1;
					default:
						break;
				}
			}
			return nCode;
		}

		/// <summary>
		/// dir true reads forward like GetLeftIndexCode, and dir false reads backwards with
		/// complemented digits like GetRightIndexCode. 'B', lowercase and unknown characters count
		/// as a 0 digit.
		/// </summary>
		public static int IndexStringToCode(bool dir, string indexStr)
		{
			int nCode=0;
			int i;
			if (dir)
			{
				for (i=0; i<indexStr.Length; i++)
				{
					nCode<<=2;
					switch (indexStr[i])
					{
						case 'A':
							break;
						case 'B':
							break;
						case 'C':
							nCode+=1;
							break;
						case 'G':
							nCode+=2;
							break;
						case 'T':
							nCode+=3;
							break;
						case 'N':
							return -1;
						default:
							break;
					}
				}
			}
			else
			{
				for (i=indexStr.Length-1; i>=0; i--)
				{
					nCode<<=2;
					switch (indexStr[i])
					{
						case 'A':
							nCode+=3;
							break;
						case 'B':
							break;
						case 'C':
							nCode+=2;
							break;
						case 'G':
							nCode+=1;
							break;
						case 'T':
							nCode+=0;
							break;
						case 'N':
							return -1;
						default:
							break;
					}
				}
			}
			return nCode;
		}

		/// <summary>
		/// Fills from the last character leftward with the lowest base-4 digit, so code 11 with
		/// nLen 2 gives "GT". Digits beyond nLen are dropped. A negative code such as -1 gives
		/// negative remainders, which leave '\0' characters.
		/// </summary>
		public static string ConvertCodeToString(long code, int nLen)
		{
			char[] rawRead = new char[nLen];
			int back;
			
			for (int i=nLen-1; i>=0; i--)
			{
				back = (int) (code%4);
				code /= 4;
				switch (back)
				{
					case 0:
						rawRead[i]='A';
						break;
					case 1:
						rawRead[i]='C';
						break;
					case 2:
						rawRead[i]='G';
						break;
					case 3:
						rawRead[i]='T';
						break;
					default:
						break;
				}
			}
			return new string(rawRead);
		}

		public static string ConvertCodeToString(int code, int nLen)
		{
			char[] rawRead = new char[nLen];
			int back;
			
			for (int i=nLen-1; i>=0; i--)
			{
				back = code%4;
				code /= 4;
				switch (back)
				{
					case 0:
						rawRead[i]='A';
						break;
					case 1:
						rawRead[i]='C';
						break;
					case 2:
						rawRead[i]='G';
						break;
					case 3:
						rawRead[i]='T';
						break;
					default:
						break;
				}
			}
			return new string(rawRead);
		}

		public static bool IsSelfReverseComplement(string readStr)
		{
			int i=0;
			int j=readStr.Length-1;
			// Runs (Length+1)/2 steps, so an odd-length string compares its middle base with its
			// own complement and fails. "ACGT" passes, and an empty string returns true.
			while (i<(readStr.Length+1)/2)
			{
				if (RC(readStr[i])!=readStr[j])
					return false;
				i++;
				j--;
			}
			return true;
		}

		public static char RC(char cur)
		{
			switch (cur)
			{
				case 'A':
					return 'T';
				case 'C':
					return 'G';
				case 'G':
					return 'C';
				case 'T':
					return 'A';
				default:
					return 'N';
			}
		}

		public static char Nucleotide(int nNo)
		{
			switch (nNo)
			{
				case 0:
					return 'A';
				case 1:
					return 'C';
				case 2:
					return 'G';
				case 3:
					return 'T';
				default:
					return 'N';
			}
		}
	}
}
