using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;

namespace vellaro.logiVis.Common
{
    /// <summary>
    /// GIF decoding class
    /// </summary>
    public class LvGIFDecoder
    {
        /// <summary>
        /// Backing store transparent colour
        /// </summary>
        private Color mTransparentColor;

        /// <summary>
        /// Determines wether an error happened
        /// </summary>
        private LvColorKey.StateEnum mError;

        /// <summary>
        /// List that determines the actual color table
        /// </summary>
        private List<Color> mActiveColorTableList;
        
        /// <summary>
        /// Member Variables
        /// </summary>
        private List<Color> mGlobalColorTableList = new List<Color>();
        private List<Color> mLocalColorTableList = new List<Color>();

        private byte[] mByteArray;
        private string mSignature;
        private string mVersion;
        private bool mGlobalColorTableExist;
        /// <summary>
        /// Number of entries, not bytes. Each entry takes three bytes.
        /// </summary>
        private Int64 mSizeGlobalColorTable;

        private byte mTransparentColorIndex;
        private bool mTransparentColorFlag;
        private int mBlockSize;

        private bool mLocalColorTableExist;
        private Int64 mSizeLocalColorTable;

        /// <summary>
        /// Where the search for the next block starts: after the global colour table, then after
        /// the graphic control extension
        /// </summary>
        private int mBlockStart;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="pByteArray">Bytearray containing the GIF picture</param>
        public LvGIFDecoder(byte[] pByteArray)
        {
            mByteArray = pByteArray;
        }
        

        /// <summary>
        /// Method for getting the transparent colour of a picture
        /// </summary>
        public bool GetTransparentColor(ref Color pRefTransparentColor)
        {
            if (mByteArray.Length < 0)
            {

                return false;
            }

            // The header result is only checked near the end, after the other readers have run.
            mError = ReadHeader();

            // The comparison is case-sensitive. A failed header read leaves mSignature null, which
            // also ends here.
            if (mSignature != "GIF")
            {

                return false;
            }

            if (ReadLogicalScreenDescriptor() == LvColorKey.StateEnum.Errors)
            {
                return false;
            }

            if (mGlobalColorTableExist)
            {
                if (ReadGlobalColorTable() == LvColorKey.StateEnum.Errors)
                {
                    return false;
                }
            }

            // The transparent index is looked up in the global table, or in the image's local
            // table where it has one.
            mActiveColorTableList = mGlobalColorTableList;

            if (ReadGraphicsControlExtension() == LvColorKey.StateEnum.Errors)
            {
                return false;
            }

            if (ReadImageDescriptor() == LvColorKey.StateEnum.Errors)
            {

                return false;
            }

            if (mError == LvColorKey.StateEnum.Errors)
            {
                return false;
            }

            if (mLocalColorTableExist)
            {
                mActiveColorTableList = mLocalColorTableList;
            }

            // With no colour table, or an index past its end, no colour is reported.
            if (mTransparentColorFlag && mTransparentColorIndex < mActiveColorTableList.Count)
            {
                mTransparentColor = mActiveColorTableList[mTransparentColorIndex];
                pRefTransparentColor = mTransparentColor;

                return true;
            }

            return false;
        }

        #region Private Methods
             /// <summary>
        /// Reads the Gif header
        /// </summary>
        /// <returns>Success</returns>
        private LvColorKey.StateEnum ReadHeader()
        {
            try
            {
                mSignature = System.Text.Encoding.ASCII.GetString(mByteArray, 0, 3);
                mVersion = System.Text.Encoding.ASCII.GetString(mByteArray, 3, 3);
            }
            catch
            {
                LvDebug.WriteLine("error");
                return LvColorKey.StateEnum.Errors;
            }

            return LvColorKey.StateEnum.NoErrors;
        }

        /// <summary>
        /// Reading the logical screen descriptor
        /// </summary>
        /// <returns>Sucess</returns>
        private LvColorKey.StateEnum ReadLogicalScreenDescriptor()
        {
            try
            {                
                // Reading the globalColorTableFlag
                int lPackedField = mByteArray[10];
                // Byte 10 is the packed field of the logical screen descriptor, after the 6-byte
                // header and the width and height. Bit 7 marks a global colour table.
                lPackedField = lPackedField & 0x80;
                if (lPackedField != 0)
                {
                    mGlobalColorTableExist = true;
                }
                else
                {
                    mGlobalColorTableExist = false;
                }

                // Determining the size of the global color table
                lPackedField = mByteArray[10];
                lPackedField = lPackedField & 0x07;
                // The low three bits n give 2^(n+1) entries; n = 7 gives 256 entries, 768 bytes.
                mSizeGlobalColorTable = Convert.ToInt64(Math.Pow(Convert.ToDouble(2), Convert.ToDouble(lPackedField + 1)));
                mBlockStart = mGlobalColorTableExist ? 13 + 3 * (int)mSizeGlobalColorTable : 13;
            }
            catch
            {
                return LvColorKey.StateEnum.Errors;
            }

            return LvColorKey.StateEnum.NoErrors;
        }

        /// <summary>
        /// Reads the global color table
        /// </summary>
        /// <returns>Success</returns>
        private LvColorKey.StateEnum ReadGlobalColorTable()
        {
            try
            {
                for (int i = 0; i < mSizeGlobalColorTable; i++)
                {
                    // The table starts at byte 13, after the 6-byte header and the 7-byte screen
                    // descriptor. Entry i is red, green, blue at 13 + 3i. A truncated table throws
                    // and is reported as Errors.
                    int lRed   = mByteArray[13 + i * 3];
                    int lGreen = mByteArray[14 + i * 3];
                    int lBlue  = mByteArray[15 + i * 3];

                    Color lColor = Color.FromArgb(lRed, lGreen, lBlue);
                    mGlobalColorTableList.Add(lColor);
                }

                return LvColorKey.StateEnum.NoErrors;
            }
            catch
            {
                return LvColorKey.StateEnum.Errors;
            }
        }

        /// <summary>
        /// Reads the GraphicsExtensionBlock of a gif picture
        /// </summary>
        /// <returns>Success</returns>
        private LvColorKey.StateEnum ReadGraphicsControlExtension()
        {
            try
            {
                // Only the first pair of extension introducer 0x21 and graphic control label 0xF9
                // after the global colour table is read.
                for (int i = mBlockStart; i < mByteArray.Length; i++)
                {
                    try
                    {
                        // Looking on a fixed position for this structur
                        if (mByteArray[i] == 0x21 && mByteArray[i + 1] == 0xf9)
                        {
                            // and reading the relevant informations
                            mBlockSize = mByteArray[i + 2];
                            // Offsets from the introducer: +2 block size, +3 packed field, +4 and
                            // +5 delay, +6 transparent index. Bit 0 of the packed field is the
                            // transparency flag.
                            int lPackedField = mByteArray[i + 3];

                            // Reading the transparenColorFlag
                            if ((lPackedField & 0x01) != 0)
                            {
                                mTransparentColorFlag = true;
                            }
                            else
                            {
                                mTransparentColorFlag = false;
                            }

                            // Reading the transparant color index
                            mTransparentColorIndex = mByteArray[i + 6];
                            // The image descriptor follows the block and its terminator.
                            mBlockStart = i + 4 + mBlockSize;

                            break;
                        }
                    }
                    catch
                    {
                        // A pair too near the end throws when reading past the array. The loop
                        // stops, keeps what was already read and still returns NoErrors.
                        break;
                    }
                }

                // With no extension found the flag stays false, so no colour is reported.
                return LvColorKey.StateEnum.NoErrors;
            }
            catch
            {
                return LvColorKey.StateEnum.Errors;
            }
        }

        /// <summary>
        /// Reads the image descriptor
        /// </summary>
        /// <returns>Sucess</returns>
        private LvColorKey.StateEnum ReadImageDescriptor()
        {
            int lArrayPos = 0;
            // This loop has no catch, so a separator within the last 9 bytes throws out of
            // GetTransparentColor.
            for (int i = mBlockStart; i < mByteArray.Length; i++)
            {
                // 0x2C is the image separator. Only the first one after the global colour table and
                // the graphic control extension is read.
                if (mByteArray[i] == 0x2c)
                {
                    // Position of the ImageDescriptor
                    lArrayPos = i;

                    // Skip the ImageDescriptor
                    lArrayPos += 9;

                    // First section of the packed field
                    int lPackedField = mByteArray[lArrayPos];
                    // lArrayPos now points at the packed field, 9 bytes after the separator and
                    // past four 2-byte fields. The low three bits n give 2^(n+1) entries.
                    mSizeLocalColorTable = 2 << (lPackedField & 0x07);

                    // Determine if there are local color descriptors
                    if ((lPackedField & 0x80) != 0)
                    {
                        mLocalColorTableExist = true;
                    }
                    else
                    {
                        mLocalColorTableExist = false;
                    }

                    // Read in local color descriptors (optional)
                    if (mLocalColorTableExist)
                    {
                        // Local entries start right after the packed field, three bytes each.
                        lArrayPos += 1;
                        for (int j = 0; j < mSizeLocalColorTable; ++j)
                        {

                            Color lColor = Color.FromArgb((int)mByteArray[lArrayPos + j * 3],
                                                          (int)mByteArray[lArrayPos + j * 3 + 1],
                                                          (int)mByteArray[lArrayPos + j * 3 + 2]);

                            mLocalColorTableList.Add(lColor);
                        }

                        break;
                    }

                    break;
                }
            }

            return LvColorKey.StateEnum.NoErrors;
        }
        #endregion
    }
}
