/*
 * Pairs an integer range with a color. Minimum and Maximum are stored separately, and nothing here
 * keeps Minimum at or below Maximum. A new instance has both bounds at zero and Color at the
 * default empty Color value.
 */
using System;
using System.ComponentModel;
using System.Drawing;

namespace vellaro.logiVis.ControlLib.Collections
{
	// ########################################################################################

	public class DynamicColor
	{
		private int mMaxValue;
		private int mMinValue;
		private Color mDynColor;
        
        /// <summary>
        /// Leaves every field at its default, so a caller must set the range and the color before
        /// the entry means anything.
        /// </summary>
        public DynamicColor()
        {
		}

		// #######################################################################
		#region --- Properties       ---

		[Category("Range")]
		public int Minimum
		{
			get { return mMinValue; }
			set { mMinValue = value; }
		}

		[Category("Range")]
		public int Maximum
		{
			get { return mMaxValue; }
			set { mMaxValue = value; }
		}

		[Category("Color")]
		public Color Color
		{
			get { return mDynColor; }
			set { mDynColor = value; }
		}
		#endregion

	}

	// ########################################################################################
}
