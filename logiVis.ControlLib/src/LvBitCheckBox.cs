/*
 * Shows an integer tag value as a row of drawn check boxes, one box per bit, next to a caption or
 * the value as text. Initialize turns the connection properties into one LvTagBase and adds it to
 * mTags, which the host then reads through GetTags. The host sends updates to ValueChanged. For
 * the control's own item, ValueChanged converts the raw value to an int, and SetValue copies its
 * low bits into mCheckBoxes and formats the text. OnPaint then lays the boxes out in groups of
 * four. With a transparent BackColor, the background is copied from the host's container bitmap.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Drawing.Design;
using System.Globalization;
using System.Windows.Forms;

using vellaro.logiVis.Model;
using vellaro.logiVis.ControlHost;
using vellaro.logiVis.Designer.Common;

namespace vellaro.logiVis.ControlLib
{
	[ToolboxBitmap(typeof(CheckBox))]
	[Designer(typeof(LvBitCheckBoxDesigner))]
	public class LvBitCheckBox : LvBaseControl, ILvTagView
	{
		public enum LvFieldFormat
		{
			Decimal,
			Hexadecimal,
		}

		/// <summary>
		/// Each value equals its bit count, and that count is also the number of boxes drawn. The
		/// loops cast it to int, so Byte_1 gives 8 boxes and Byte_4 gives 32.
		/// </summary>
		public enum LvBitChoice
		{
			Bit_1 = 1,
			Bit_4 = 4,
			Byte_1 = 8,
			Byte_2 = 16,
			Byte_4 = 32,
		}

		public enum DataPosition
		{
			front,
			end
		}

		private bool   mShowValue             = false;
		private LvFieldFormat mFieldFormat    = LvFieldFormat.Decimal;
        private LvBitChoice mBitChoice        = LvBitChoice.Bit_1;
		private LvFieldFormat mDataFormat     = LvFieldFormat.Decimal;
		private DataPosition mDataPosition    = DataPosition.front;

		private string mCaptionText           = "description";
		private string mValue                 = "data";
		/// <summary>
		/// Sized for 32 entries, the largest BitChoice, so every choice indexes within bounds.
		/// Entries beyond the current count keep old values but are not drawn.
		/// </summary>
		private bool[] mCheckBoxes           = new bool[(int)LvBitChoice.Byte_4];
		private Color  mTextColor             = Color.Black;

		private xhmiAccessRights mAccessRights;
		private string mServerName;
		private string mItemName;
		private uint mScanRate = 500;
		private xhmiItemType mItemType;
		private List<LvTagBase> mTags = new System.Collections.Generic.List<LvTagBase>();

		/// <summary>
		/// Filled lazily from the host and then kept. It is not refreshed after the first non-null
		/// result.
		/// </summary>
		private Bitmap mRefContainerBackground = null;

		private Pen mPenGray = new Pen(Color.FromArgb(128, 128, 128), 1.0f);
		private Pen mPenLightGray = new Pen(Color.FromArgb(212, 208, 200), 1.0f);
		private Pen mPenDarkGray = new Pen(Color.FromArgb(64, 64, 64), 1.0f);
		private Pen mPenBlack = new Pen(Color.Black, 1.0f);
		private SolidBrush mSolidBrushWhite = new SolidBrush(Color.White);

		private System.ComponentModel.IContainer components = null;

		// ###################################################################################

		public LvBitCheckBox()
		{
			InitializeComponent();
			MouseDown += new MouseEventHandler(LvBitCheckBox_MouseDown);
		}
		
		private void LvBitCheckBox_MouseDown(object sender, MouseEventArgs e)
		{
		}
		[Browsable(false)]
		public Bitmap ContainerBackground
		{
			get {
				// Queries the host only while the cache is empty and a host exists. A null result
				// is not cached, so the host is asked again on the next read.
				if ((mRefContainerBackground == null) &&
					(ControlHost != null))
				{
					mRefContainerBackground = ControlHost.GetContainerBackground();
				}
				return mRefContainerBackground;
			}
		}

		#region --- Properties       ---

		[DefaultValue(LvFieldFormat.Decimal)]
		[Category("Data")]
		private LvFieldFormat FieldFormat
		{
			get { return mFieldFormat; }
			set {
				mFieldFormat = value;
				this.Invalidate();
			}
		}


		[Category("Data")]
		public bool ShowData
		{
			get { return mShowValue; }
			set
			{
				mShowValue = value;
				this.Invalidate();
			}
		}

		[Category("Description")]
		public string CaptionText
		{
			get { return mCaptionText; }
			set
			{
				mCaptionText = value;
				this.Invalidate();
			}
		}

		[Category("Data")]
		public LvBitChoice BitChoice
		{
			get { return mBitChoice; }
			set
			{
				mBitChoice = value;
				this.Invalidate();
			}
		}

		[Category("Appearence")]
		public Color TextColor
		{
			get { return mTextColor; }
			set
			{
				mTextColor = value;
				this.Invalidate();
			}
		}

		[Category("Data")]
		public LvFieldFormat Format
		{
			get { return mDataFormat; }
			set
			{
				mDataFormat = value;
				this.Invalidate();
			}
		}

		[Category("Data")]
		public DataPosition Position
		{
			get { return mDataPosition; }
			set
			{
				mDataPosition = value;
				this.Invalidate();
			}
		}

		[Browsable(false)]
		private string ValueLbl
		{
			get { return mValue; }
			set
			{
				mValue = value;
				this.Invalidate();
			}
		}

		/// <summary>
		/// The connection properties here are read only in Initialize. Changing them afterwards
		/// does not alter the tag that was already created.
		/// </summary>
		[LCategory("PropCatConnectionProperties")]
		public uint ScanRate
		{
			get { return mScanRate; }
			set { 
				mScanRate = value;
			}
		}

		[LCategory("PropCatConnectionProperties")]		
		public xhmiAccessRights AccessRights
		{
			get { return mAccessRights; }
			set { 
				mAccessRights = value;
			}
		}

		[LCategory("PropCatConnectionProperties")]
		[DefaultValue(0)]
		public string ServerName
		{
			get { return mServerName; }
			set { 
				mServerName = value;
			}
		}

		[LCategory("PropCatConnectionProperties")]
		[DefaultValue(0)]
		public string ItemName
		{
			get { return mItemName; }
			set { 
				mItemName = value;
			}
		}

		[LCategory("PropCatConnectionProperties")]
		[DefaultValue(true)]
		public xhmiItemType ItemType
		{
			get { return mItemType; }
			set { 
				mItemType = value;
			}
		}

		#endregion

		/// <summary>
		/// Sets box i from bit i of pValue for the first BitChoice bits. With Bit_4 and pValue 10
		/// (binary 1010), the boxes become false, true, false, true. Bit 31 also works, because 1
		/// &lt;&lt; 31 is int.MinValue and the AND is non-zero for it. The text changes only while
		/// ShowData is true, so turning ShowData on later shows the last text stored, which starts
		/// as "data".
		/// </summary>
		private void SetValue(int pValue)
		{
			for (int i = 0; i < (int) this.BitChoice; i++)
			{
				if ((pValue & (1 << i)) != 0)
				{
					mCheckBoxes[i] = true;
				}
				else						   
				{							   
					mCheckBoxes[i] = false;
				}
			}
			if (this.ShowData)
			{
				if (mDataFormat == LvFieldFormat.Decimal)
				{
					ValueLbl = pValue.ToString(CultureInfo.CurrentCulture);                
				}
				else
				{
					// Hex formatting of a negative int gives its two's-complement digits, so -1
					// becomes "FFFFFFFF".
					ValueLbl = pValue.ToString("X", CultureInfo.CurrentCulture);         
				}
			}
		}

		// #################################################################################
		#region --- ILvTagView       ---
		void ILvTagView.ClearError()
		{
        }

		object ILvTagView.GetControl()
		{
			return null; ;
		}

		/// <summary>
		/// Hands out the control's own mTags list rather than a copy, and returns its count as
		/// uint.
		/// </summary>
		uint ILvTagView.GetTags(out List<LvTagBase> pTags)
		{
			GetDynCollectionTags(ref mTags);
			pTags = mTags;
			return (uint) mTags.Count;
		}

		void ILvTagView.ShowError(string pErrorTxt)
		{
		}

		#endregion
		
		public void ShowError(string pErrorTxt)
		{
		}
		
		/// <summary>
		/// Calls the base class first, so the host is set before the tag is built.
		/// </summary>
		public override void Initialize(string pProjectURLBase, ILvControlHost pControlHost, Boolean pLoggingEnabled)
		{
			base.Initialize(pProjectURLBase, pControlHost, pLoggingEnabled);
			LvTagBase tag = new LvTagBase();

			// den Dynamischen Property werte übergeben
			tag.AccessRights = (LvTagBase.LvAccessRights) 
							Enum.Parse(typeof(LvTagBase.LvAccessRights), mAccessRights.ToString());
			tag.TagName      = mItemName;
			tag.ScanRate     = mScanRate;
			tag.SrvName      = mServerName;
			tag.TagType      = (LvTagBase.LvValueType) 
								Enum.Parse(typeof(LvTagBase.LvValueType), mItemType.ToString());
			// Each call adds one more tag, so calling Initialize twice leaves two tags in mTags.
			this.mTags.Add(tag);
			Console.WriteLine("end Initialize");
        }

        public void ValueChanged(LvTag pDataTag)
        {                
            SetValue(this, pDataTag.TagName, pDataTag.ValueRaw.ToString());
            // Only the control's own item drives the bits; the other tags are dynamic properties.
            if (pDataTag.TagName != mItemName)
                return;
            double val =  (double) LvTagBase.ConvertValue(pDataTag.ValueRaw, LvTagBase.LvValueType.DOUBLE);
            // Truncates toward zero before the bits are taken: 5.9 becomes 5 and -2.7 becomes -2.
            // Through long, an unsigned 32-bit value keeps its bits: 0x80000000 gives bit 31.
            int resVal = (int) (long) val;

			// SetValue repaints only when ShowData changes the label, so the explicit Invalidate
			// is what redraws the boxes in every case.
			SetValue(resVal);
			this.Invalidate();			
        }

		// ########################################################################
		#region --- Events           ---
		public event LvDataExchange.DataChangedEventHandler DataChanged;
		#endregion

		// ##################################################################################
		#region --- Frame            ---
			
		protected override void OnPaintBackground(PaintEventArgs e)
		{
			// Fills a transparent control by copying the part of the container bitmap at the
			// control's Location. The control then shows what lies behind it.
			if (BackColor == Color.Transparent)
			{
				if (ContainerBackground != null)		
				{
					e.Graphics.DrawImage(ContainerBackground, ClientRectangle, new Rectangle(Location.X, Location.Y, Width, Height), GraphicsUnit.Pixel);
				}
				else
				{
					base.OnPaintBackground(e);
				}
			}
			else
			{
				base.OnPaintBackground(e);
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			int					Pos       = 0;
			SolidBrush			Colorbrush  = new SolidBrush(mTextColor);
			SizeF				TextSize    = new SizeF(0, 0);

			// With ShowData on and the position set to front, the value text takes the caption's
			// place. Otherwise the caption is drawn first, and any value goes at the end.
			if (mShowValue && (mDataPosition == DataPosition.front))
			{
				TextSize = e.Graphics.MeasureString(ValueLbl, Font);
				e.Graphics.DrawString(ValueLbl, Font, Colorbrush, Pos, Height / 2 - 6);
			}
			else
			{
				TextSize = e.Graphics.MeasureString(mCaptionText, Font);
				// The caption is centred vertically by its measured height. The value text is
				// drawn at Height / 2 - 6, the same top as the 13-pixel boxes.
				e.Graphics.DrawString(mCaptionText, Font, Colorbrush, 0, (Height - (int) TextSize.Height) / 2);
			}
			// Boxes start 4 pixels after the text. With text 40 pixels wide and Byte_1, the first
			// four boxes sit at x = 44, 63, 82 and 101.
			Pos = (int) TextSize.Width + 4;

            for (int i = 1; i <= (int) this.BitChoice; i++)
			{
				DrawCheckBox(mCheckBoxes[i-1], new Point(Pos, Height / 2 - 6), ref e);
				Pos += 13;
                if (i != (int) this.BitChoice)
				{
                    // After every fourth box except the last, the usual 6-pixel gap becomes 2
                    // pixels, a splitter line, then 2 more pixels. In the example, the splitter is
                    // at x = 116 and box five at 118.
                    if (i % 4 == 0)
					{
						Pos += 2;
						DrawSplitter(Pos, 2, ref e);
						Pos += 2;
					}
					else
					{
						Pos += 6;
					}
				}
			}
			// Leaves a 4-pixel gap after the last box, where the value is drawn when Position is
			// end.
			Pos += 4;

			if (mShowValue && (mDataPosition == DataPosition.end))
			{
				e.Graphics.DrawString(ValueLbl, Font, Colorbrush, Pos, Height / 2 - 6);
			}

			Colorbrush.Dispose();

		}
		#endregion
		// ##################################################################################

		private void DrawCheckBox(bool pChecked, Point pPoint, ref PaintEventArgs pPaintEventArgs)
		{
			// Draws a 13 by 13 white box with a sunken border: gray and dark gray along the top
			// and left, light gray along the bottom and right. When checked, it adds a tick made
			// of seven short vertical strokes, each 3 pixels tall.
			pPaintEventArgs.Graphics.FillRectangle(mSolidBrushWhite, new Rectangle(pPoint.X, pPoint.Y, 13, 13));
			pPaintEventArgs.Graphics.DrawLine(mPenGray, pPoint.X, pPoint.Y, pPoint.X + 11, pPoint.Y);
			pPaintEventArgs.Graphics.DrawLine(mPenGray, pPoint.X, pPoint.Y, pPoint.X, pPoint.Y + 11);
			pPaintEventArgs.Graphics.DrawLine(mPenLightGray, pPoint.X + 1, pPoint.Y + 11, pPoint.X + 11, pPoint.Y + 11);
			pPaintEventArgs.Graphics.DrawLine(mPenLightGray, pPoint.X + 11, pPoint.Y + 1, pPoint.X + 11, pPoint.Y + 11);
			pPaintEventArgs.Graphics.DrawLine(mPenDarkGray, pPoint.X + 1, pPoint.Y + 1, pPoint.X + 1, pPoint.Y + 10);
			pPaintEventArgs.Graphics.DrawLine(mPenDarkGray, pPoint.X + 1, pPoint.Y + 1, pPoint.X + 10, pPoint.Y + 1);
			if (pChecked)
			{
				pPaintEventArgs.Graphics.DrawLine(mPenBlack, pPoint.X + 3, pPoint.Y + 5, pPoint.X + 3, pPoint.Y + 7);
				pPaintEventArgs.Graphics.DrawLine(mPenBlack, pPoint.X + 4, pPoint.Y + 6, pPoint.X + 4, pPoint.Y + 8);
				pPaintEventArgs.Graphics.DrawLine(mPenBlack, pPoint.X + 5, pPoint.Y + 7, pPoint.X + 5, pPoint.Y + 9);
				pPaintEventArgs.Graphics.DrawLine(mPenBlack, pPoint.X + 6, pPoint.Y + 6, pPoint.X + 6, pPoint.Y + 8);
				pPaintEventArgs.Graphics.DrawLine(mPenBlack, pPoint.X + 7, pPoint.Y + 5, pPoint.X + 7, pPoint.Y + 7);
				pPaintEventArgs.Graphics.DrawLine(mPenBlack, pPoint.X + 8, pPoint.Y + 4, pPoint.X + 8, pPoint.Y + 6);
				pPaintEventArgs.Graphics.DrawLine(mPenBlack, pPoint.X + 9, pPoint.Y + 3, pPoint.X + 9, pPoint.Y + 5);
			}
		}

		private void DrawSplitter(int pDistance, int pWidth, ref PaintEventArgs pPaintEventArgs)
		{
			// Draws a vertical black line pWidth pixels wide, reaching 10 pixels above and below
			// the control's vertical centre.
			pPaintEventArgs.Graphics.DrawLine(new Pen(Color.Black, pWidth), pDistance, (this.Height / 2 - 10), pDistance, (this.Height / 2 + 10));
		}

                
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
				// Releases the pens and brush created when the fields were initialised. This
				// happens only on an explicit dispose.
				mPenBlack.Dispose();
				mPenDarkGray.Dispose();
				mPenLightGray.Dispose();
				mPenGray.Dispose();
				mSolidBrushWhite.Dispose();
            }
            base.Dispose(disposing);
        }

		/// <summary>
		/// AutoScaleMode None keeps the control from being rescaled, which the fixed pixel sizes in
		/// OnPaint rely on.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
		}

	}

}
