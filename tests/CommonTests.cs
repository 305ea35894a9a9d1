using System.Drawing;
using System.Linq;
using vellaro.logiVis.Common;
using Xunit;

namespace vellaro.logiVis.Tests
{
    /// <summary>
    /// The picture helpers of logiVis.Common.
    /// </summary>
    public class CommonTests
    {
        /// <summary>A 1x1 GIF: global table (none if empty), transparent index, local table (none if empty).</summary>
        private static byte[] Gif(byte[] pGlobal, byte pTransparentIndex, byte[] pLocal)
        {
            byte[] lHeader = { 0x47, 0x49, 0x46, 0x38, 0x39, 0x61, 1, 0, 1, 0, (byte)(pGlobal.Length > 0 ? 0x80 : 0), 0, 0 };
            byte[] lExtension = { 0x21, 0xF9, 4, 1, 0, 0, pTransparentIndex, 0 };
            byte[] lDescriptor = { 0x2C, 0, 0, 0, 0, 1, 0, 1, 0, (byte)(pLocal.Length > 0 ? 0x80 : 0) };
            byte[] lData = { 2, 2, 0x44, 1, 0, 0x3B };
            return lHeader.Concat(pGlobal).Concat(lExtension).Concat(lDescriptor).Concat(pLocal).Concat(lData).ToArray();
        }

        [Fact]
        public void GifTransparentColourIsTakenFromTheImagesColourTable()
        {
            Color lColor;
            // a palette entry 0x21 0xF9 (the bytes that open the graphic control extension)
            Assert.True(LvColorKey.GetColorKey(Gif(new byte[] { 0x21, 0xF9, 0, 0, 0, 255 }, 1, new byte[0]), out lColor));
            Assert.Equal(Color.Blue.ToArgb(), lColor.ToArgb());
            // no global table: the index is one of the image's local table
            Assert.True(LvColorKey.GetColorKey(Gif(new byte[0], 1, new byte[] { 255, 0, 0, 0, 255, 0 }), out lColor));
            Assert.Equal(Color.Lime.ToArgb(), lColor.ToArgb());
            Assert.False(LvColorKey.GetColorKey(Gif(new byte[] { 255, 0, 0, 0, 255, 0 }, 5, new byte[0]), out lColor));
        }
    }
}
