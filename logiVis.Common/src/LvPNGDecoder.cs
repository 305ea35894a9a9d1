/*
 * Finds the transparent color of an 8-bit indexed PNG held in memory as bytes. GetTransparentColor
 * drives the work: it reads the IHDR header, and only for bit depth 8 and color type 3 (indexed
 * color) does it read the PLTE palette and the tRNS alpha list and pick a color from them. Each
 * reader scans the raw bytes for the ASCII chunk type tag instead of walking the chunks in order,
 * and takes the chunk length from the four big-endian bytes just before the tag. The readers leave
 * their results in the struct fields, which CalcTranspColor then combines, so the readers must run
 * first.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace vellaro.logiVis.Common
{
    /// <summary>
    /// http://www.w3.org/TR/2003/REC-PNG-20031110/#11tRNS
    /// </summary>
    internal class LvPNGDecoder
    {
        /// <summary>
        /// Whole PNG file as passed to the constructor; each reader scans it again from the
        /// beginning.
        /// </summary>
        byte[] mByteArray;
        IHDRheader mIHDRheader;
        /// <summary>
        /// Set whenever a reader reports Errors and never cleared, so once set, every later
        /// GetTransparentColor call on this instance returns false.
        /// </summary>
        bool mError;
        /// <summary>
        /// ColorTable stays null until a PLTE chunk has been read, and CalcTranspColor checks for
        /// that null.
        /// </summary>
        PLTE mPLTEtable;
        /// <summary>
        /// AlphaValues stays null until a tRNS chunk has been read; CalcTranspColor checks for that
        /// too.
        /// </summary>
        TRNS mtRNS;

        public LvPNGDecoder(byte[] pByteArray)
        {
            mByteArray = pByteArray;
        }

        /// <summary>
        /// Returns true when the image is 8-bit indexed and no reader reported an error. For such
        /// images pRefTransparentColor is overwritten even when false is returned; for any other
        /// image it is left unchanged and false is returned at once.
        /// </summary>
        public bool GetTransparentColor(ref Color pRefTransparentColor)
        {
            if (ReadIHDRImageHeader() == LvColorKey.StateEnum.Errors)
            {
                mError = true;
            }

            // Only 8-bit palette images are handled, because for the other color types a tRNS
            // chunk holds one color sample rather than one alpha byte per palette index.
            if (mIHDRheader.BitDepth == 8 && mIHDRheader.ColorType == 3)
            {
                if (ReadPLTE() == LvColorKey.StateEnum.Errors)
                {
                    mError = true;
                }

                if (ReadTRNS() == LvColorKey.StateEnum.Errors)
                {
                    mError = true;
                }

                // Runs even when PLTE or tRNS reading failed; a table that was never filled makes
                // CalcTranspColor return Color.Empty.
                pRefTransparentColor = CalcTranspColor();
            }
            else
            {
                return false;
            }
            if (mError == false)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// The 13 IHDR data bytes follow the tag directly, so the fields are read at offsets 4 to
        /// 16 from it, and the loop bound keeps i + 16 inside the array. Only the first match is
        /// used.
        /// </summary>
        private LvColorKey.StateEnum ReadIHDRImageHeader()
        {
            for (int i = 0; i + 16 < mByteArray.Length; i++)
            {
                if (mByteArray[i] == (byte)'I' &&
                    mByteArray[i + 1] == (byte)'H' &&
                    mByteArray[i + 2] == (byte)'D' &&
                    mByteArray[i + 3] == (byte)'R')
                {
                    // Width and height are big-endian 32-bit values: each byte is shifted into its
                    // slot, masked and added, so 00 00 01 F4 gives 256 + 244 = 500.
                    mIHDRheader.Width = Convert.ToUInt32((mByteArray[i + 4] << 24) & 0xff000000);
                    mIHDRheader.Width += Convert.ToUInt32((mByteArray[i + 5] << 16) & 0x00ff0000);
                    mIHDRheader.Width += Convert.ToUInt32((mByteArray[i + 6] << 8) & 0x0000ff00);
                    mIHDRheader.Width += Convert.ToUInt32((mByteArray[i + 7]) & 0x000000ff);
                    mIHDRheader.Height = Convert.ToUInt32((mByteArray[i + 8] << 24) & 0xff000000);
                    mIHDRheader.Height += Convert.ToUInt32((mByteArray[i + 9] << 16) & 0x00ff0000);
                    mIHDRheader.Height += Convert.ToUInt32((mByteArray[i + 10] << 8) & 0x0000ff00);
                    mIHDRheader.Height += Convert.ToUInt32((mByteArray[i + 11]) & 0x000000ff);
                    mIHDRheader.BitDepth = mByteArray[i + 12];
                    mIHDRheader.ColorType = mByteArray[i + 13];
                    mIHDRheader.CompressionMethod = mByteArray[i + 14];
                    mIHDRheader.FilterMethod = mByteArray[i + 15];
                    mIHDRheader.InterlacedMethod = mByteArray[i + 16];
                    return LvColorKey.StateEnum.NoErrors;
                }
            }
            return LvColorKey.StateEnum.NoErrors;
        }

        private LvColorKey.StateEnum ReadPLTE()
        {
            // Starting at 4 keeps i - 4, the first length byte in front of the tag, inside the
            // array.
            for (int i = 4; i + 3 < mByteArray.Length; i++)
            {
                if ((mByteArray[i] == (byte)'P') &&
                    (mByteArray[i + 1] == (byte)'L') &&
                    (mByteArray[i + 2] == (byte)'T') &&
                    (mByteArray[i + 3] == (byte)'E'))
                {
                    // The length counts data bytes only, and each palette entry is 3 bytes (R, G,
                    // B), so a length of 12 gives 4 colors.
                    mPLTEtable.PaletteLength = Convert.ToUInt32((mByteArray[i - 4] << 24) & 0xff000000);
                    mPLTEtable.PaletteLength += Convert.ToUInt32((mByteArray[i - 3] << 16) & 0x00ff0000);
                    mPLTEtable.PaletteLength += Convert.ToUInt32((mByteArray[i - 2] << 8) & 0x0000ff00);
                    mPLTEtable.PaletteLength += Convert.ToUInt32((mByteArray[i - 1]) & 0x000000ff);

                    // A length that is not a multiple of 3 ends the search with NoErrors and
                    // leaves ColorTable as it was.
                    if (mPLTEtable.PaletteLength % 3 != 0)
                    {
                        break;
                    }
                    // The cast to long keeps the sum from overflowing int; a chunk whose declared
                    // data runs past the end of the array is rejected as Errors.
                    if ((long)i + 4 + mPLTEtable.PaletteLength > mByteArray.Length)
                    {
                        return LvColorKey.StateEnum.Errors;
                    }
                    mPLTEtable.ColorTable = new List<Color>();
                    // Steps past the tag so i points at the first palette byte; entry j then
                    // starts at i + 3j.
                    i += 4;
                    for (int j = 0; j < mPLTEtable.PaletteLength / 3; j++)
                    {
                        byte R = mByteArray[i + j * 3];
                        byte G = mByteArray[i + j * 3 + 1];
                        byte B = mByteArray[i + j * 3 + 2];
                        // FromArgb with three arguments yields an opaque color with alpha 255.
                        Color C = Color.FromArgb(R, G, B);
                        mPLTEtable.ColorTable.Add(C);
                    }
                    return LvColorKey.StateEnum.NoErrors;
                }
            }
            return LvColorKey.StateEnum.NoErrors;
        }

        /// <summary>
        /// In an indexed image tRNS holds one alpha byte per palette index, starting at index 0,
        /// and may be shorter than the palette.
        /// </summary>
        private LvColorKey.StateEnum ReadTRNS()
        {
            // Scanning continues after a match, so a later tRNS tag in the data replaces the
            // values read earlier.
            for (int i = 4; i + 3 < mByteArray.Length; i++)
            {
                if ((mByteArray[i] == (byte)'t') &&
                    (mByteArray[i + 1] == (byte)'R') &&
                    (mByteArray[i + 2] == (byte)'N') &&
                    (mByteArray[i + 3] == (byte)'S'))
                {
                    mtRNS.PaletteLength = Convert.ToUInt32((mByteArray[i - 4] << 24) & 0xff000000);
                    mtRNS.PaletteLength += Convert.ToUInt32((mByteArray[i - 3] << 16) & 0x00ff0000);
                    mtRNS.PaletteLength += Convert.ToUInt32((mByteArray[i - 2] << 8) & 0x0000ff00);
                    mtRNS.PaletteLength += Convert.ToUInt32((mByteArray[i - 1]) & 0x000000ff);

                    // Same bound check as for PLTE: the declared data must fit inside the array.
                    if ((long)i + 4 + mtRNS.PaletteLength > mByteArray.Length)
                    {
                        return LvColorKey.StateEnum.Errors;
                    }

                    mtRNS.AlphaValues = new List<byte>();
                    i += 4;
                    // Copies exactly PaletteLength bytes starting just after the tag.
                    for (int j = i; j < i + mtRNS.PaletteLength; j++)
                    {
                        mtRNS.AlphaValues.Add(mByteArray[j]);
                    }
                }
            }
            return LvColorKey.StateEnum.NoErrors;
        }

        /// <summary>
        /// Returns the RGB of the last palette entry whose alpha is 0, as an opaque color, or
        /// Color.Empty when either table is missing or no alpha is 0. Indices past the shorter list
        /// are not examined, so palette entries without an alpha byte count as opaque. Example:
        /// alphas [255, 0, 0] over palette [red, green, blue] give blue.
        /// </summary>
        private Color CalcTranspColor()
        {
            Color ResultColor = Color.Empty;
            Color tempColor = Color.Empty;
            if (mtRNS.AlphaValues == null || mPLTEtable.ColorTable == null)
            {
                return ResultColor;
            }
            for (int i = 0; i < mtRNS.AlphaValues.Count && i < mPLTEtable.ColorTable.Count; i++)
            {
                if (mtRNS.AlphaValues[i] == 0)
                {
                    tempColor = mPLTEtable.ColorTable[i];
                    tempColor = Color.FromArgb(
                        tempColor.R,
                        mPLTEtable.ColorTable[i].G,
                        mPLTEtable.ColorTable[i].B);

                    // Assigning when the colors differ and keeping them when they are equal both
                    // leave ResultColor equal to this entry, which is why the last match wins.
                    if (!ResultColor.Equals(tempColor))
                    {
                        tempColor = mPLTEtable.ColorTable[i];
                        ResultColor = Color.FromArgb(
                            tempColor.R,
                            mPLTEtable.ColorTable[i].G,
                            mPLTEtable.ColorTable[i].B);
                    }
                }
            }
            return ResultColor;
        }

        /// <summary>
        /// Chunk Decoding - Header
        /// http://www.w3.org/TR/2003/REC-PNG-20031110/#11IHDR
        /// </summary>
        private struct IHDRheader
        {
            public uint Width;
            public uint Height;
            /// <summary>
            /// BitDepth is the bits per sample or per palette index; ColorType 3 means indexed
            /// color.
            /// </summary>
            public byte BitDepth;
            public byte ColorType;
            public byte CompressionMethod;
            public byte FilterMethod;
            public byte InterlacedMethod;

            /// <summary>
            /// Builds a multi-line text of all header fields for debugging.
            /// </summary>
            public override string ToString()
            {
                return
                    "PNG Header" +
                    "Width: " + Width +
                    "\r\nHeight: " + Height +
                    "\r\nBitDepth: " + BitDepth +
                    "\r\nColorType: " + ColorType +
                    "\r\nCompressionMethod: " + CompressionMethod +
                    "\r\nFilterMethod: " + FilterMethod +
                    "\r\nInterlacedMethod: " + InterlacedMethod;
            }
        }

        /// <summary>
        /// Chunk Decoding -
        /// http://www.w3.org/TR/2003/REC-PNG-20031110/#11PLTE
        /// </summary>
        private struct PLTE
        {
            /// <summary>
            /// Byte length of the PLTE data as read from the file, which is three times the number
            /// of colors.
            /// </summary>
            public UInt32 PaletteLength;
            public List<Color> ColorTable;

            public override string ToString()
            {
                string C = "";
                // Walks PaletteLength / 3 entries, so ColorTable must have been filled from the
                // same chunk.
                for (int i = 0; i < PaletteLength / 3; i++)
                {
                    C += "R:" + ColorTable[i].R;
                    C += "G:" + ColorTable[i].G;
                    C += "B:" + ColorTable[i].B;
                    C += "\r\n";
                }
                return
                    "PLTE" +
                    "PaletteLength: " + PaletteLength + "\r\n" +
                    C;
            }
        }

        /// <summary>
        /// Chunk Decoding
        /// http://www.w3.org/TR/2003/REC-PNG-20031110/#11tRNS
        /// </summary>
        private struct TRNS
        {
            /// <summary>
            /// Byte length of the tRNS data, equal to the number of alpha values read.
            /// </summary>
            public uint PaletteLength;
            public List<byte> AlphaValues;

            public override string ToString()
            {
                string C = "";
                // Indexes AlphaValues up to PaletteLength, so both must come from the same chunk.
                for (int i = 0; i < PaletteLength; i++)
                {
                    C += "A:" + AlphaValues[i];
                    C += "\r\n";
                }

                return
                    "tRMS\r\n" +
                    "PaletteLength: " + PaletteLength + "\r\n" +
                    C;
            }
        }
    }
}
