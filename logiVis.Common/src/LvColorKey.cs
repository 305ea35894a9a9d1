using System;
using System.Text;
using System.Drawing.Imaging;
using System.Drawing;

namespace vellaro.logiVis.Common
{
    /// <summary>
    /// Holds only static members and is abstract, so it is never instantiated.
    /// </summary>
    public abstract class LvColorKey
    {
        /// <summary>
        /// Enumerator of StateEnum
        /// NoErrors = everything is ok
        /// Errors = there were errors
        /// </summary>
        public enum StateEnum { NoErrors, Errors };

        /// <summary>
        /// Gets the imageattributes for a certain picture
        /// </summary>
        /// <param name="pByteArray">ByteArray reprsesenting a picture</param>
        /// <param name="pImageAttributes">ImageAttributes of the picture</param>
        /// <param name="pImageFormat">ImageFormat</param>
        /// <returns>True, if a transparent color was found</returns>
        public static bool GetAttributes(byte[] pByteArray, ref ImageAttributes pImageAttributes, ImageFormat pImageFormat)
        {
            Color lTransparentColor;
            if (GetColorKey(pByteArray, out lTransparentColor, pImageFormat))
            {
                // Low and high key are the same colour, so only pixels of exactly that colour are
                // drawn transparent. pImageAttributes must not be null.
                pImageAttributes.SetColorKey(lTransparentColor, lTransparentColor);
                return true;
            }
            else
            {
                // Clears any key left from an earlier picture so it does not carry over.
                pImageAttributes.ClearColorKey();
                return false;
            }
        }

        /// <summary>
        /// Gets the transparent colour of an picture
        /// </summary>
        /// <param name="pByteArray">ByteArray containing a picture (PNG and GIF supported)</param>
        /// <param name="pTransparentColor">Transparent color</param>
        /// <param name="pImageFormat">Image format</param>
        /// <returns>True, if the operation succeeded</returns>
        public static bool GetColorKey(byte[] pByteArray, out Color pTransparentColor, ImageFormat pImageFormat)
        {
            // The format argument is not used; the type is detected from the bytes themselves.
            return GetColorKey(pByteArray, out pTransparentColor);
        }

        /// <summary>
        /// Gets the transparent colour of a picture 
        /// (Supported formats GIF and PNG)
        /// </summary>
        /// <param name="pPictureByteArray">Bytearray</param>
        /// <param name="pTransparentColor">Transparent color</param>
        /// <returns>True, if the transparency information about 
        /// a picture was found</returns>
        public static bool GetColorKey(byte[] pPictureByteArray, out Color pTransparentColor)
        {
            // Checking the picture type
            pTransparentColor = Color.Empty;
            // Only GIF and PNG are examined. Every other type returns false with Color.Empty.
            PictureTypeEnum lPicType = CheckPictureType(pPictureByteArray);

            // It´s a GIF
            if (lPicType == PictureTypeEnum.GIF)
            {
                LvGIFDecoder decoder = new LvGIFDecoder(pPictureByteArray);
                if (decoder.GetTransparentColor(ref pTransparentColor))
                {
                    return true;
                }
                else
                {
                    // Resets the colour in case the decoder wrote to it before failing.
                    pTransparentColor = Color.Empty;
                    return false;
                }
            }
            // It´s a PNG
            else if (lPicType == PictureTypeEnum.PNG)
            {
                LvPNGDecoder decoder = new LvPNGDecoder(pPictureByteArray);
                if (decoder.GetTransparentColor(ref pTransparentColor))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Checks the picture type
        /// </summary>
        /// <param name="pByteArray">Bytearray</param>
        /// <returns>Picture type</returns>
        private static PictureTypeEnum CheckPictureType(byte[] pByteArray)
        {
            // Check for gif
            String lPictureTypeString = System.Text.Encoding.ASCII.GetString(pByteArray, 0, 3);
            // GIF files begin with the ASCII text "GIF" at offset 0. CheckString ignores case, so
            // "gif" matches as well.
            PictureTypeEnum lPictureType = CheckString(lPictureTypeString);

            // Check for png
            if (lPictureType != PictureTypeEnum.GIF)
            {
                // PNG files have "PNG" at offsets 1 to 3, after one leading non-ASCII byte. At
                // least four bytes are needed here, otherwise GetString throws.
                lPictureTypeString = System.Text.Encoding.ASCII.GetString(pByteArray, 1, 3);
                return CheckString(lPictureTypeString);
            }
            else
            {
                return lPictureType;
            }
        }

        /// <summary>
        /// Checks the string for supported file formats
        /// </summary>
        /// <param name="pPictureTypeString">String detremining the picture type</param>
        /// <returns>Supported picture type</returns>
        private static PictureTypeEnum CheckString(string pPictureTypeString)
        {
            // It´s a GIF
            if (pPictureTypeString.ToLower(System.Globalization.CultureInfo.InvariantCulture) == "gif")
            {
                return PictureTypeEnum.GIF;
            }
            // It´s a PNG
            else if (pPictureTypeString.ToLower(System.Globalization.CultureInfo.InvariantCulture) == "png")
            {
                return PictureTypeEnum.PNG;
            }
            else
            {
                return PictureTypeEnum.NotSupported;
            }
        }

        /// <summary>
        /// Picture type 
        /// GIF = gif
        /// PNG = png
        /// NotSupported = A kind of file that is not supported
        /// </summary>
        public enum PictureTypeEnum { GIF, PNG, NotSupported };
    }
}
