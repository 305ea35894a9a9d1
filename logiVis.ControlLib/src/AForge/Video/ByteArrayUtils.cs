/*
 * Searches byte arrays for a byte sequence. Compare tests for a match at one fixed offset, while
 * Find scans a bounded range, using Array.IndexOf to jump to each candidate first byte before
 * checking the rest.
 */
namespace AForge.Video
{
    using System;

    internal class ByteArrayUtils
    {
        /// <summary>
        /// There is no bounds check, so array must hold needle.Length bytes from startIndex on, or
        /// an IndexOutOfRangeException is thrown.
        /// </summary>
        public static bool Compare(byte[] array, byte[] needle, int startIndex)
        {
            int needleLength = needle.Length;
            int needleIndex = 0;
            int arrayIndex = startIndex;
            while (needleIndex < needleLength)
            {
                if (array[arrayIndex] != needle[needleIndex])
                {
                    return false;
                }
                needleIndex++;
                arrayIndex++;
            }
            return true;
        }

        public static int Find(byte[] array, byte[] needle, int startIndex, int sourceLength)
        {
            int needleLength = needle.Length;
            while (sourceLength >= needleLength)
            {
                // The count leaves room for a whole needle, so with sourceLength 10 and a 3-byte
                // needle, only startIndex to startIndex+7 are searched.
                int position = Array.IndexOf<byte>(array, needle[0], startIndex, (sourceLength - needleLength) + 1);
                if (position == -1)
                {
                    return -1;
                }
                int matched = 0;
                for (int i = position; matched < needleLength; i++)
                {
                    if (array[i] != needle[matched])
                    {
                        break;
                    }
                    matched++;
                }
                if (matched == needleLength)
                {
                    return position;
                }
                // The skipped bytes and the failed candidate are dropped from the range. For
                // example, start 0, length 10, failed match at 4 gives start 5, length 5.
                sourceLength -= (position - startIndex) + 1;
                startIndex = position + 1;
            }
            return -1;
        }
    }
}
