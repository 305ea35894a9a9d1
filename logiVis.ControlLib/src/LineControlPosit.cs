/*
 * Computes a fixed set of reference points for a rectangle from its origin, size and pen width:
 * the centre, the midpoint of each border and the four corners. The constructor stores its
 * arguments and then calls CalcPoints, and no setter exists afterwards, so every property keeps
 * the values from construction. With corner correction on, only the four corners are pulled inward
 * by an amount derived from the pen width. The centre and border midpoints never are.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Globalization;



namespace vellaro.logiVis.ControlLib
{
    internal class LineControlPosit
    {
        private Point mPointOrigin;              // Upperleft Corner of a Controll
        private Point mPointCenterControl;       // Center of the Control
        private Point mPointCenterTopBorder;     // CenterPoint of the top border
        private Point mPointCenterBottomBorder;  // CenterPoint of the bottom border
        private Point mPointCenterLeftBorder;    // CentterPoint of the left border
        private Point mPointCenterRightBorder;   // CentterPoint of the right border
        private Point mPointTopRight;            // Corner of the Rectangle, corrected by penwidth
        private Point mPointTopLeft;             // Corner of the Rectangle, corrected by penwidth
        private Point mPointDownRight;			 // Corner of the Rectangle, corrected by penwidth
        private Point mPointDownLeft;            // Corner of the Rectangle, corrected by penwidth

        private int mWidth;                      // WidthSize of Control
        private int mHeight;                     // HeightSize of Control
        /// <summary>
        /// Selects which branch CalcPoints takes for the corners; the centre and border midpoints
        /// do not depend on it.
        /// </summary>
        private bool mCornerCorrection;          // DrawMode
        private int mPenLineWidth;        // Linewidth

        /// <summary>
        /// Sizes are not checked; a negative width simply places the right-hand points to the left
        /// of the origin, since every point is plain addition.
        /// </summary>
        public LineControlPosit(int pXPosition, int pYPosition, int pWidth, int pHeight, bool pCornerCorrection, int pPenLineWidth)
        {
            mPointOrigin.X = pXPosition;
            mPointOrigin.Y = pYPosition;

            mWidth = pWidth;
            mHeight = pHeight;

            mCornerCorrection = pCornerCorrection;
            mPenLineWidth = pPenLineWidth;

            CalcPoints();
        }

        public Point PointCenterControl
        {
            get
            {
                return mPointCenterControl;
            }
        }

        public Point PointCenterTopBorder
        {
            get
            {
                return mPointCenterTopBorder;
            }
        }

        public Point PointCenterBottomBorder
        {
            get
            {
                return mPointCenterBottomBorder;
            }
        }
        
        public Point PointCenterLeftBorder
        {
            get
            {
                return mPointCenterLeftBorder;
            }
        }

        public Point PointCenterRightBorder
        {
            get
            {
                return mPointCenterRightBorder;
            }
        }

        public Point PointTopRight
        {
            get
            {
                return mPointTopRight;
            }
        }

        public Point PointTopLeft
        {
            get
            {
                return mPointTopLeft;
            }
        }

        public Point PointDownRight
        {
            get
            {
                return mPointDownRight;
            }
        }
        public Point PointDownLeft
        {
            get
            {
                return mPointDownLeft;
            }
        }


        /// <summary>
        /// Reports only the origin and the centre, formatted with the current culture; the border
        /// and corner points are not included.
        /// </summary>
        public override string ToString()
        {
            return String.Format(CultureInfo.CurrentCulture, "PointOfOrigin: x = {0} y = {1} \n PointCenter: x = {2} y = {3}",
                                    mPointOrigin.X, mPointOrigin.Y, mPointCenterControl.X, mPointCenterControl.Y);

        }

        /// <summary>
        /// Halves use integer division, so odd sizes round down: with origin X 10 and width 11, the
        /// centre and the top and bottom midpoints get X 15. The corner inset is penwidth / 2 / √2,
        /// rounded by Convert.ToInt32 to the nearest integer, with halves going to the even value:
        /// pen width 1 gives 0.35 and becomes 0, pen width 2 gives 0.71 and becomes 1, and pen
        /// width 6 gives 2.12 and becomes 2.
        /// </summary>
        private void CalcPoints()
        {
            // Calculates the border Point of the control with penwidth correction
            int correction = Convert.ToInt32((Convert.ToDouble(mPenLineWidth) / 2 / Math.Sqrt(2)));

            mPointCenterControl.X = mPointOrigin.X + (mWidth / 2);
            mPointCenterControl.Y = mPointOrigin.Y + (mHeight / 2);

            mPointCenterTopBorder.X = mPointOrigin.X + (mWidth / 2);
            mPointCenterTopBorder.Y = mPointOrigin.Y;

            mPointCenterBottomBorder.X = mPointOrigin.X + (mWidth / 2);
            mPointCenterBottomBorder.Y = mPointOrigin.Y + mHeight;

            mPointCenterLeftBorder.X = mPointOrigin.X;
            mPointCenterLeftBorder.Y = mPointOrigin.Y + (mHeight / 2);

            mPointCenterRightBorder.X = mPointOrigin.X + mWidth;
            mPointCenterRightBorder.Y = mPointOrigin.Y + (mHeight / 2);


            // Example: origin (10,20), width 100, height 50 and pen width 6 give an inset of 2, so
            // TopLeft is (12,22) and DownRight is (108,68). Without correction the same values
            // give (10,20) and (110,70).
            if (mCornerCorrection)
            {
                // With Correction
                mPointTopLeft.X = mPointOrigin.X + correction;
                mPointTopLeft.Y = mPointOrigin.Y + correction;

                mPointTopRight.X = mPointOrigin.X + mWidth - correction;
                mPointTopRight.Y = mPointOrigin.Y + correction;

                mPointDownLeft.X = mPointOrigin.X + correction;
                mPointDownLeft.Y = mPointOrigin.Y + mHeight - correction;

                mPointDownRight.X = mPointOrigin.X + mWidth - correction;
                mPointDownRight.Y = mPointOrigin.Y + mHeight - correction;

            }
            else
            {
                // Without correction
                mPointTopLeft = mPointOrigin;

                mPointTopRight.X = mPointOrigin.X + mWidth;
                mPointTopRight.Y = mPointOrigin.Y;

                mPointDownLeft.X = mPointOrigin.X;
                mPointDownLeft.Y = mPointOrigin.Y + mHeight;

                mPointDownRight.X = mPointOrigin.X + mWidth;
                mPointDownRight.Y = mPointOrigin.Y + mHeight;
            }
        }
    }
}
