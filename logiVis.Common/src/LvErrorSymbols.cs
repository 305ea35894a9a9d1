using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace vellaro.logiVis.Common
{
    /// <summary>
    /// Class for drawing an error symbol when something goes wrong
    /// </summary>
    public class LvErrorSymbols
    {
        /// <summary>
        /// Brush to use for drawing the background
        /// </summary>
        private static SolidBrush mSolidBrush = new SolidBrush(Color.White);

        /// <summary>
        /// Pen to use for drawing the cross
        /// </summary>
        private static Pen mPen = new Pen(Color.Red, 5);

        /// <summary>
        /// Draws the not found symbol onto the graphics of a paint event
        /// </summary>
        /// <param name="pPaintEventArgs">Paint event arguments</param>
        /// <param name="pClientRectangle">Rectangle to draw into</param>
        public static void DrawNotFoundBitmap(PaintEventArgs pPaintEventArgs, Rectangle pClientRectangle)
        {
            // Paint the Background 
            pPaintEventArgs.Graphics.FillRectangle(mSolidBrush, pClientRectangle);

            // Drawing the red cross
            pPaintEventArgs.Graphics.DrawLine(mPen, 0, 0, pClientRectangle.Width, pClientRectangle.Height);
            // Both lines end at Width and Height, measured from the origin of the graphics.
            pPaintEventArgs.Graphics.DrawLine(mPen, pClientRectangle.Width, 0, 0, pClientRectangle.Height);
        }

        /// <summary>
        /// Draws a bitmap object, that tells you the image is not to be found
        /// </summary>
        /// <param name="pBitmapRectangle">Recangle of the bitmap</param>
        /// <returns>Bitmap object</returns>
        public static Bitmap DrawNotFoundBitmap(Rectangle pBitmapRectangle)
        {
            // Width and height must be positive, otherwise Bitmap throws ArgumentException. The
            // returned bitmap belongs to the caller.
            Bitmap lBitmap = new Bitmap(pBitmapRectangle.Width, pBitmapRectangle.Height);
            Graphics lGraphics = Graphics.FromImage(lBitmap);

            // Paint the Background 
            lGraphics.FillRectangle(mSolidBrush, pBitmapRectangle);

            // Drawing the red cross
            lGraphics.DrawLine(mPen, 0, 0, pBitmapRectangle.Width, pBitmapRectangle.Height);
            // Second diagonal. For the 100 by 100 placeholder, both lines run corner to corner
            // with the shared 5 pixel red pen.
            lGraphics.DrawLine(mPen, pBitmapRectangle.Width, 0, 0, pBitmapRectangle.Height);
            lGraphics.Dispose();

            return lBitmap;
        }
    }
}
