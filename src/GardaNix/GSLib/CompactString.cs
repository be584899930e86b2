using System;
using System.Linq;

namespace GardaNix.GSLib
{
    public class CompactString
    {
        public char[] Chars;
        public int RawLength;

        #region constructors
        /// <summary>
        /// Creates an instance from the coded array passed as a parameter.
        /// </summary>
        /// <param name="arr">Array of chars prepared by the CodedChars method as the compressed representation of an instance of CompactString. This array contains all the characters of the compact string
        /// plus an extra character at the last position containing the ASCII code of the raw sequence length.</param>
        public CompactString(char[] arr)
        {
            Chars = new char[arr.Length-1];
            Array.Copy( arr, Chars, Chars.Length);
            // The trailing char holds the raw length produced by CodedChars; the length is stored
            // in a short, so sequences longer than 32767 do not round-trip.
            RawLength = Convert.ToInt16( arr[Chars.Length]);
        }

        /// <summary>
        /// Creates an instance from the array passed as a parameter.
        /// </summary>
        /// <param name="arr">Array which contains all the compacted characters of a sequence.</param>
        /// <param name="len">An integer that represents the total length in nucleotides of the sequence.
        /// The user must know and pass this value in order to correctly restore the sequence.</param>
        public CompactString(char[] arr, int len)
        {
            // The caller's array is kept as is, not copied, so later changes to it show through
            // this instance.
            RawLength = (short)len;
            Chars = arr;
            ComputeNCount();
        }

        /// <summary>
        /// Creates an instance from the string passed as a parameter.
        /// </summary>
        /// <param name="sequence">String of sequence to be compacted. It has to be composed of A, C, G, T, or N characters only. In this constructor the case of the letters is ignored.</param>
        public CompactString(string sequence)
        {
            RawLength = (short)sequence.Length;
            // Six bases share one char, so the char count rounds up; e.g. 13 bases need (13+5)/6 =
            // 3 chars.
            int i = 0, actualLength = (RawLength + 5) / 6;

            Chars = new char[actualLength];
            int k = 0;
            // Each char is a base-5 number with the first base as the most significant digit
            // (weight 3125), offset by 31; e.g. "CA" packs as 31+3125 = 3156.
            for (; i < actualLength; i++) // 5^6=15625 values can be represented using they are from 31 to 15655.
            {
                int a = 31;
                // A short final group leaves its low digits at zero, which decode as 'A';
                // RawLength is what tells them apart from real bases.
                for (int mulFactor = 3125; mulFactor >= 1 && k < RawLength; mulFactor /= 5, k++)
                {
                    // A and any letter not listed add nothing, so they are stored as code 0, the
                    // same as 'A'.
                    switch (sequence[k])
                    {
                        case 'C':
                            a += mulFactor;
                            break;
                        case 'G':
                            a += 2 * mulFactor;
                            break;
                        case 'T':
                            a += 3 * mulFactor;
                            break;
                        case 'N':
                            a += 4 * mulFactor;
                            break;
                        case 'c':
                            a += mulFactor;
                            break;
                        case 'g':
                            a += 2 * mulFactor;
                            break;
                        case 't':
                            a += 3 * mulFactor;
                            break;
                        case 'n':
                            a += 4 * mulFactor;
                            break;
                    }
                }
                Chars[i] = (char)a;
            }
        }

        /// <summary>
        /// Creates an instance from the byte array passed as a parameter.
        /// </summary>
        /// <param name="buff">Array of bytes, each byte wherein represents an ASCII character.
        /// This array has to be composed of bytes that each of them is one of the A or C or G or T or N letters.
        /// In this constructor case of the letters is ignored.</param>
        public CompactString(byte[] buff)
        {
            RawLength = (short)buff.Length;
            int i = 0, actualLength = (RawLength+5) / 6;

            Chars = new char[actualLength];
            int k = 0;
            for (; i < actualLength; i++) // 5^6=15625 values can be represented using they are from 31 to 15655.
            {
                int a = 31;
                for (int mulFactor= 3125; mulFactor >= 1 && k < RawLength; mulFactor /= 5, k++)
                {
                    switch (buff[k])
                    {
                        case (byte)'C':
                            a += mulFactor;
                            break;
                        case (byte)'G':
                            a += 2 * mulFactor;
                            break;
                        case (byte)'T':
                            a += 3 * mulFactor;
                            break;
                        case (byte)'N':
                            a += 4 * mulFactor;
                            break;
                        case (byte)'c':
                            a += mulFactor;
                            break;
                        case (byte)'g':
                            a += 2 * mulFactor;
                            break;
                        case (byte)'t':
                            a += 3 * mulFactor;
                            break;
                        case (byte)'n':
                            a += 4 * mulFactor;
                            break;
                    }
                }
                Chars[i] = (char)a;
            }
        }

        /// <summary>
        /// Creates an instance from the byte array passed as a parameter, using the reverse complement of the original sequence.
        /// </summary>
        /// <param name="buff">Array of bytes, each of them is one of the A or C or G or T or N letters.
        /// In this constructor case of the letters is ignored.</param>
        /// <param name="bUseRC">Indicates whether using reverse complement of the original array or not.</param>
        public CompactString(byte[] buff, bool bUseRC)
        {
            RawLength = (short)buff.Length;
            // Bases are read from the last one backwards and complemented (A<->T, C<->G, N stays
            // N), so Chars holds the reverse complement.
            int i, actualLength = (RawLength + 5) / 6, start = buff.Length - 1;

            Chars = new char[actualLength];
            for (i = 0; i < actualLength; i++) // 5^6=15625 values can be represented using they are from 31 to 15655.
            {
                int a = 31;
                for (int mulFactor = 3125; mulFactor >= 1 && start >= 0; mulFactor /= 5, start--)
                {
                    byte c = buff[start];
                    // 'T' and unlisted bytes add nothing and therefore become code 0, i.e. 'A'
                    // after complementing.
                    switch (c)
                    {
                        case (byte)'A':
                            a += 3 * mulFactor;
                            break;
                        case (byte)'C':
                            a += 2 * mulFactor;
                            break;
                        case (byte)'G':
                            a += mulFactor;
                            break;
                        case (byte)'N':
                            a += 4 * mulFactor;
                            break;
                        case (byte)'a':
                            a += 3 * mulFactor;
                            break;
                        case (byte)'c':
                            a += 2 * mulFactor;
                            break;
                        case (byte)'g':
                            a += 1 * mulFactor;
                            break;
                        case (byte)'n':
                            a += 4 * mulFactor;
                            break;
                    }
                }
                Chars[i] = (char)a;
            }
        }
        #endregion

        /// <summary>
        /// Computes the hash code of the array of characters that represents the compact string.
        /// </summary>
        public override int GetHashCode()
        {
            // Only the last one or two chars feed the hash, so sequences that differ only earlier
            // collide; equal Chars always give equal hashes.
            if (Chars.Length == 0)
                return 0;
            if (Chars.Length < 2)
                return 12223 * Chars[0];
            else
                return 11139 * Chars[Chars.Length - 1] + Chars[Chars.Length - 2]-31;
        }

        /// <summary>
        /// Returns the nucleotide code at the 'mer' index.
        /// Index of the first nucleotide is 0, second one is 1 and so on.
        /// The codes of A,C,G,T,N are 0,1,2,3,4.
        /// </summary>
        public int GetBasecode(int mer)
        {
            // Base mer lives in char mer/6 at digit mer%6; e.g. mer 8 is digit 2 of char 1, read
            // as (code % 625) / 125.
            int whichChar = mer / 6, remainder = mer - whichChar * 6;
            int code = Chars[whichChar] - 31;

            switch(remainder)
            {
                case 0: return code / 3125;
                case 1: code %= 3125; return code / 625;
                case 2: code %= 625; return code / 125;
                case 3: code %= 125; return code / 25;
                case 4: code %= 25; return code / 5;
                case 5: code %= 5; return code;
                default: return 0;
            }
        }

        // Converts the compact string back to its original one and returns the resulting byte array.
        // The length of the array is equal to the raw length of the original sequence.
        public byte[] ToByteArray()
        {
            byte[] output = new byte[RawLength];

            int ii = 0;
            for (int k = 0; k < Chars.Length; ++k)
            {
                int charCode = Chars[k] - 31;
                for (int mulFactor = 3125; mulFactor >= 1 && ii < RawLength ; mulFactor /= 5, ++ii)
                {
                    // Digits are peeled off most significant first; subtracting quotient*mulFactor
                    // leaves the remaining lower digits.
                    int quotient = charCode / mulFactor;
                    switch(quotient)
                    {
                        case 1: output[ii] = (byte)'C'; break;
                        case 2: output[ii] = (byte)'G'; break;
                        case 3: output[ii] = (byte)'T'; break;
                        case 4: output[ii] = (byte)'N'; break;
                        case 0: output[ii] = (byte)'A'; break;
                    }
                    charCode -= quotient * mulFactor;
                }
            }

            return output;
        }

        // Indicates whether the sequence is incomplete, i.e., contains the 'N'.
        public bool IsIncomplete()
        {
            int ii = 0;
            for (int k = 0; k < Chars.Length; ++k)
            {
                int charCode = Chars[k] - 31;
                for (int mulFactor = 3125; mulFactor >= 1 && ii < RawLength ; mulFactor /= 5, ++ii)
                {
                    int quotient = charCode / mulFactor;
                    if(quotient == 4)   // quotient equals to 4 only for 'N' nucleotide
                        return true;
                    charCode -= quotient * mulFactor;
                }
            }

            return false;
        }

        // Returns a char array whose content is a converted form of the compact string.
        public char[] ToCharArray()
        {
            char[] output = new char[RawLength];
            for (int k = 0; k < Chars.Length; k++)
            {
                int from = k * 6;
                int to = from + 5;
                // The last char may hold fewer than six bases, so its range is clipped to
                // RawLength-1.
                if (to >= RawLength)
                    to = RawLength - 1;
                CodeLookup.ToChars( output, from, to, Chars[k]);
            }
            return output;
        }

        // To reconstruct the reverse complement of the sequence.
        public char[] ToCharArrayR()
        {
            char[] output = new char[RawLength];
            // Chars are written from the end of the output backwards, so the sequence comes out
            // reversed; ToCharsR also complements each base.
            int to = RawLength - 1;
            for (int k = 0; k < Chars.Length; k++)
            {
                int from = to - 5;
                if (from < 0)
                    from = 0;
                CodeLookup.ToCharsR(output, to, from, Chars[k]);
                to = from - 1;
            }

            return output;
        }

        /// <summary>
        /// Converts the array of chars that represents the coded sequence to a new string as a sequence of nucleotide letters.
        /// </summary>
        public string CodedString()
        {
            return new string( CodedChars());
        }

        /// <summary>
        /// Compacts the nucleotide string as containing the codes of the nucleotides and stores the last character as the ASCII code of the total sequence length.
        /// </summary>
        /// <returns>Returns the array of chars after compaction.</returns>
        public char[] CodedChars()
        {
            // One extra char carries RawLength so the CompactString(char[]) constructor can
            // restore the exact length.
            char[] needed = new char[Chars.Length+1];
            Array.Copy( Chars, needed, Chars.Length);
            needed[Chars.Length] = Convert.ToChar( RawLength);
            return needed;
        }

        /// <summary>
        /// Returns the original sequence from the compact array in a form of an string.
        /// </summary>
        public override string ToString()
        {
            return new string(ToCharArray());
        }

        public string ToRCString()
        {
            return new string(ToCharArrayR());
        }

        /// <summary>
        /// Extracts and returns the compacted representation of the first 'nLength' number of nucleotides of the instance of the CompactString on which this method is called.
        /// </summary>
        /// <param name="nLength">Indicates how many nucleotides from the beginning of the DNA sequence have to be maintained in the new compacted string.</param>
        /// <returns>Returns a compacted string which contains the first 'nLength' number of nucleotides of the original DNA sequence. </returns>
        public CompactString CompactHead(int nLength)
        {
            // Whole chars before the last one are copied directly; only the final, possibly
            // partial char is rebuilt so digits past nLength stay zero.
            int actualLength = (nLength+5)/6, i = 0;
            char[] ch = new char[actualLength];

            // With nLength 0, actualLength is 0 and the write to index -1 below fails, so nLength
            // must be at least 1.
            if (actualLength > 1)
            {
                for (; i < actualLength - 1; i++)
                {
                    ch[i] = Chars[i];
                }
            }

            int j = (actualLength - 1) * 6, a = 31;
            for(int mulFactor= 3125; mulFactor >= 1 && j < nLength ; mulFactor /= 5, j++)
            {
                int code = GetBasecode(j);
                a += code * mulFactor;
            }
            ch[actualLength - 1] = (char)a;
            return new CompactString(ch, nLength);
        }

        /// <summary>
        /// Extracts and returns the compacted representation of the last 'nLength' number of nucleotides of the instance of the CompactString on which this method is called.
        /// </summary>
        /// <param name="nLength">Indicates how many nucleotides from the end of the DNA sequence have to be maintained in the new compacted string.</param>
        /// <returns>Returns a compacted string which contains the last 'nLength' number of nucleotides of the original DNA sequence. </returns>
        public CompactString CompactTail(int nLength)
        {
            int actualLength = (nLength + 5) / 6;
            char[] ch = new char[actualLength];

            // Starting at RawLength-nLength, bases are repacked six per char because the tail
            // rarely starts on a char boundary.
            int n = 0, s = RawLength - nLength;
            for (int j = 0; j < actualLength; j++)
            {
                int a = 31;
                int mulFactor = 3125;
                while (mulFactor >= 1 && n < nLength)
                {
                    int code = GetBasecode(s);
                    a += code * mulFactor;
                    mulFactor /= 5;
                    n++;
                    s++;
                }
                ch[j] = (char)a;
            }
            return new CompactString(ch, nLength);
        }

        /// <summary>
        /// Computes the integer code of a sequence part taken from the head of the string.
        /// </summary>
        /// <param name="begin">Special position in the string from which the user wishes to take out a part of it in the form of an integer value. The first character is at the position 0.</param>
        /// <param name="nCodeLen">Determines the length of the wanted part to be taken out of the CompactString on which this method is called.</param>
        /// <returns>Returns an integer value which represents the raw sequence part of the sequence.</returns>
        public int ToIntCodeFromHead(int begin, int nCodeLen)
        {
            int res = 0;

            // Decoding starts at the char holding begin; digits before begin are decoded only to
            // advance and are not added to the result.
            int fromIdx = begin / 6; // first character to be taken in consideration.
            int from = fromIdx * 6;
            int toIdx = (begin + nCodeLen - 1) / 6; // last character to be taken in consideration.

            for (int i = fromIdx; i <= toIdx; i++)
            {
                int charcode = Chars[i] - 31;
                for (int mulFactor = 3125; mulFactor >= 1 && from < begin + nCodeLen; mulFactor /= 5, from++)
                {
                    int quotient = charcode / mulFactor;
                    charcode -= quotient * mulFactor;
                    if (from >= begin)
                    {
                        if (quotient == 4) // meaning: N, cancels the return value.
                            return -1;

                        // Each base takes two bits, first base highest; e.g. "GT" gives (2<<2)+3 =
                        // 11. Over 15 bases overflows int.
                        res = res << 2;
                        res += quotient;
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// Computes the integer code of a reverse complement sequence part taken from the tail end of the string.
        /// </summary>
        /// <param name="begin">Special position in the string from which the user wishes to take out a part of it in the form of an integer value. The last character is at the position 0.</param>
        /// <param name="nCodeLen">Determines the length of the wanted part to be taken out of the CompactString on which this method is called.</param>
        /// <returns>Returns an integer value which represents the reverse complement sequence part of the sequence.</returns>
        public int ToIntCodeFromTail(int begin, int nCodeLen)
        {
            int res = 0;
            int mulFactor2 = 1;
            // The window is counted from the end of the sequence: begin 0 means the last nCodeLen
            // bases.
            int reverseStart = RawLength - nCodeLen - begin;

            int fromIdx = reverseStart / 6; // first character to be taken in consideration.
            int from = fromIdx * 6;

            for (int i = fromIdx; i < Chars.Length; i++)
            {
                int charcode = Chars[i] - 31;
                for (int mulFactor = 3125; mulFactor >= 1 && from < reverseStart + nCodeLen; mulFactor /= 5, from++)
                {
                    int quotient = charcode / mulFactor;
                    charcode -= quotient * mulFactor;
                    if (from >= reverseStart)
                    {
                        if (quotient == 4) // meaning: N, cancels the return value.
                            return -1;
                        
                        // 3-quotient complements the base, and the first base in the window lands
                        // in the lowest two bits, which reverses the order; e.g. "AC" gives 3 +
                        // 2*4 = 11.
                        res += (3 - quotient) * mulFactor2;
                        mulFactor2 = mulFactor2<<2;
                    }
                }
            }
            return res;
        }

        // Computes the integer value of nCodeLen number of characters from the head of the sequence
        public int HeadCode(int nCodeLen)
        {
            int res = 0;
            int n = 0;
            int toIdx = (nCodeLen - 1) / 6;
            for (int j = 0; j <= toIdx; j++)
            {
                int charcode = Chars[j] - 31;
                for (int mulFactor = 3125; mulFactor >= 1 && n < nCodeLen; mulFactor /= 5, n++)
                {
                    int quotient = charcode / mulFactor;
                    // The shift comes before the N check, so any N returns -1 no matter where it
                    // sits.
                    res = res << 2;
                    if (quotient == 4) // meaning: N, cancels the return value.
                        return -1;
                    res += quotient;
                    charcode -= quotient * mulFactor;
                }
            }
            return res;
        }

        // Computes the integer value of nCodeLen number of reverse complemented characters from the tail of the sequence
        public int HeadCodeR(int nCodeLen)
        {
            int res = 0;
            int mulFactor2 = 1;
            // The same as ToIntCodeFromTail with begin 0: the reverse complement of the last
            // nCodeLen bases.
            int reverseStart = RawLength - nCodeLen;

            int fromIdx = reverseStart / 6; // first character to be taken in consideration.
            int from = fromIdx * 6;

            for (int i = fromIdx; i < Chars.Length; i++)
            {
                int charcode = Chars[i] - 31;
                for (int mulFactor = 3125; mulFactor >= 1 && from < RawLength; mulFactor /= 5, from++)
                {
                    int quotient = charcode / mulFactor;
                    charcode -= quotient * mulFactor;
                    if (from >= reverseStart)
                    {
                        if (quotient == 4) // meaning: N, cancels the return value.
                            return -1;
                        res += (3 - quotient) * mulFactor2;
                        mulFactor2 = mulFactor2 << 2;
                    }
                }
            }
            return res;
        }

        // Computes the integer value of nCodeLen number of reverse complemented characters from the tail of the sequence
        public int TailCode(int nCodeLen)
        {
            int res = 0;
            int mulFactor2 = 1;
            // The computation is identical to HeadCodeR.
            int reverseStart = RawLength - nCodeLen;

            int fromIdx = reverseStart / 6;
            int from = fromIdx * 6;

            for (int i = fromIdx; i < Chars.Length; i++)
            {
                int charcode = Chars[i] - 31;
                for (int mulFactor = 3125; mulFactor >= 1 && from < RawLength; mulFactor /= 5, from++)
                {
                    int quotient = charcode / mulFactor;
                    charcode -= quotient * mulFactor;
                    if (from >= reverseStart)
                    {
                        if (quotient == 4) // meaning: N, cancels the return value.
                            return -1;

                        res += (3-quotient) * mulFactor2;
                        mulFactor2 = mulFactor2 << 2;
                    }
                }
            }
            return res;
        }

        // Computes the integer value of nCodeLen number of characters from the head of the sequence
        public int TailCodeR(int nCodeLen)
        {
            // The computation is identical to HeadCode: the forward head bases, not the tail.
            int res = 0, n = 0;
            int toIdx = (nCodeLen - 1) / 6;
            for (int j = 0; j <= toIdx; j++)
            {
                int charcode = Chars[j] - 31;
                for (int mulFactor = 3125; mulFactor >= 1 && n < nCodeLen; mulFactor /= 5, n++)
                {
                    int quotient = charcode / mulFactor;
                    res = res << 2;
                    if (quotient == 4) // meaning: N, cancels the return value.
                        return -1;
                    res += quotient;
                    charcode -= quotient * mulFactor;
                }
            }
            return res;
        }

        /// The 'Reverse' method builds the reversed string corresponding to the compact string attached
        /// to the instance and returns the newly built instance of CompactString.
        public CompactString Reverse()
        {
            char[] revchr = new char[Chars.Length];
            // Reading runs from the last base to the first, regrouping into six-base chars from
            // the front, so char boundaries need not match the original's.
            int ii = RawLength - 1;

            int count = 0;
            for (int k = 0; k < Chars.Length; ++k)
            {
                int sum = 31;
                int mulFactor = 3125;
                while (mulFactor >= 1 && count < RawLength)
                {
                    int code = GetBasecode(ii);
                    sum += code * mulFactor;
                    mulFactor /= 5;
                    ++count;
                    --ii;
                }
                revchr[k] = (char)sum;
            }
            return new CompactString(revchr, RawLength);
        }

        /// The 'ReverseComplement' method builds the reverse complement of the string corresponding to
        /// the compact string attached to the instance and returns the newly built instance of CompactString.
        public CompactString ReverseComplement()
        {
            char[] revchr = new char[Chars.Length];
            int ii = RawLength - 1;

            int count = 0;
            for (int k = 0; k < Chars.Length; ++k)
            {
                int sum = 31;
                int mulFactor = 3125;
                while (mulFactor >= 1 && count < RawLength)
                {
                    int code = GetBasecode(ii);
                    // Code 3 (T) adds nothing and so becomes A, the complement.
                    switch (code)
                    {
                        case 0: sum += 3 * mulFactor; break;
                        case 1: sum += 2 * mulFactor; break;
                        case 2: sum += mulFactor; break;
                        case 4: sum += 4 * mulFactor; break;
                    }
                    mulFactor /= 5;
                    ++count;
                    --ii;
                }
                revchr[k] = (char)sum;
            }
            return new CompactString(revchr, RawLength);
        }

        public int Length
        {
            get
            {
                return RawLength;
            }
        }

        /// <summary>
        /// Counts N bases; the constructor that calls it discards the result.
        /// </summary>
        private int ComputeNCount()
        {
            int ii = 0;

            int nCount = 0;
            for (int k = 0; k < Chars.Length; ++k)
            {
                int charCode = Chars[k] - 31;
                for (int mulFactor = 3125; mulFactor >= 1 && ii < RawLength ; mulFactor /= 5, ++ii)
                {
                    int quotient = charCode / mulFactor;
                    if(quotient == 4)   // quotient equals to 4 only for 'N' nucleotide
                        ++nCount;
                    charCode -= quotient * mulFactor;
                }
            }

            return nCount;
        }
        /* The member function returns
           -1 if this string instance precedes y in an implementation-defined sort order.
           +1 if this instance follows y
            0  if the two values are equals.
        */
        public int CompareTo(CompactString y)
        {
            // Plain char order gives a sort over packed bases; where the chars they share are
            // equal, the shorter sequence comes first.
            for (int i = 0; i < this.Chars.Length && i < y.Chars.Length; ++i)
            {
                if (this.Chars[i] > y.Chars[i])
                {
                    return 1;
                }
                else if (this.Chars[i] < y.Chars[i])
                {
                    return -1;
                }
            }
            return this.RawLength.CompareTo(y.RawLength);
        }
    }
}
