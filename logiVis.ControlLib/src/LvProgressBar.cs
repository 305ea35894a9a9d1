/*
 * Draws a value-driven bar inside a control, fed by data tags from a control host. Initialize
 * registers two tags, one for the bar value and one for the color value. ValueChanged receives
 * their updates, clamps the value into Minimum..Maximum, picks a bar color from the dynamic color
 * ranges and invalidates. Each paint recomputes the bar rectangle from value, orientation and
 * range, renders background and bar into a buffer the size of the control, and copies the clipped
 * part to the screen. The bar is a solid fill in the current color or the BarPicture image,
 * stretched or tiled and possibly animated.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using vellaro.logiVis.Model;
using vellaro.logiVis.Designer.Common;
using vellaro.logiVis.Common;
using vellaro.logiVis.ControlHost;
using vellaro.logiVis.ControlLib.Collections;

namespace vellaro.logiVis.ControlLib
{
	[ToolboxBitmap(typeof(ProgressBar))]
	[Designer(typeof(LvProgressBarDesigner))]
	public class LvProgressBar : LvBaseControl, ILvTagView, ILvRefLocator
	{
		#region Fields

		/// <summary>
		/// Holds the value from before the most recent Value assignment; the Value setter writes it
		/// before storing the clamped new one.
		/// </summary>
		private int mOldValue;
		/// <summary>
		/// Set by SetRefResolver; while it is null, BarPicture paths are stored and loaded exactly
		/// as given.
		/// </summary>
		private ILvRefResolver mRefResolver;
		private LvBitmap mBitmapToDraw;
		/// <summary>
		/// Cache behind ContainerBackground, filled from the control host on the first read that
		/// finds a host attached.
		/// </summary>
		private Bitmap mRefContainerBackground;
		/// <summary>
		/// Off-screen buffer the size of the control, created on the first paint and dropped on
		/// every resize.
		/// </summary>
		private Bitmap mBitmapBuffer;
		/// <summary>
		/// Frame-change handler pointing at OnNextFrame, passed to both ImageAnimator.Animate and
		/// ImageAnimator.StopAnimate.
		/// </summary>
		private EventHandler mFrameChangedEH;
		private PictureLayout mBarPictureLayout;
		/// <summary>
		/// Bar area in client coordinates, recomputed by CalculateBarRect before each paint.
		/// </summary>
		private Rectangle mBarRect;
		/// <summary>
		/// Kept in the resolver's unresolved form; LoadPicture resolves it again before reading the
		/// file.
		/// </summary>
		private string mBarPicture;
		private System.ComponentModel.IContainer components;

		#endregion Fields

		#region Properties

		[
		Editor(typeof(LvProgressBarFilenameEditor), typeof(System.Drawing.Design.UITypeEditor)),
		Category("Bar"),
		]
		public string BarPicture
		{
			get { return mBarPicture; }
			set
			{ 
                // The setter stores the unresolved location and reloads at once, so assigning the
                // same path again rebuilds the bitmap and restarts any animation.
                if( mRefResolver != null ) 
                    mBarPicture = mRefResolver.UnresolveLocation(this, value);
                else 
                    mBarPicture = value;
                LoadPicture();
            }
		}

		/// <summary>
		/// Layout of graphic picture
		/// </summary>
		public enum PictureLayout
		{
			Stretch = 0,
			Tile = 1
		}

		[
		Category("Bar"),
		DefaultValue(PictureLayout.Stretch),
		]	
		public PictureLayout BarPictureLayout
		{
			get { return mBarPictureLayout;}
			set { mBarPictureLayout = value; this.Invalidate();}
		}

		[
		Category("Color")
		]	
		public new Color BackColor
		{
			get { return base.BackColor;}
			set { base.BackColor = value; }
		}

		[
		Category("Common"),
		]
		public new BorderStyle BorderStyle
		{
			get { return base.BorderStyle; }
			set { base.BorderStyle = value; }
		}
		#endregion Properties

		#region Client Properties

		/// <summary>
		/// Color ranges scanned in order by UpdateBarColor; each entry is read as a DynamicColor
		/// with an inclusive Minimum..Maximum range.
		/// </summary>
		public System.Collections.ArrayList dynColors = new System.Collections.ArrayList();
		private uint mScanRate = 500;
		private uint mColorScanRate = 500;

        private Color mCurrentColor = Color.Empty;
        private List<LvTagBase> mTags = new List<LvTagBase>();

		[
		DefaultValueAttribute(typeof(uint),"500"),
		LCategory("PropCatConnectionProperties"),
		]	
		public uint ScanRate
		{
			get { return mScanRate; }
			set { mScanRate = value; }
		}
		
		private xhmiAccessRights mAccessRights;
		[
		DefaultValueAttribute(default(xhmiAccessRights)),
		LCategory("PropCatConnectionProperties"),
		]	
		public xhmiAccessRights AccessRights
		{
			get { return mAccessRights; }
			set { mAccessRights = value; }
		}
		private string mServerName;
		[
		LCategory("PropCatConnectionProperties"),
		]	
		public string ServerName
		{
			get { return mServerName; }
			set { mServerName = value; }
		}
		private string mItemName;
		[
		DefaultValue(""),
		LCategory("PropCatConnectionProperties"),
		]	
		public string ItemName
		{
			get { return mItemName; }
			set { mItemName = value; }
		}
		private xhmiItemType mItemType;
		[
		DefaultValueAttribute(default(xhmiItemType)),
		LCategory("PropCatConnectionProperties"),
		]	
		public xhmiItemType ItemType
		{
			get { return mItemType; }
			set { mItemType = value; }
		}

		private int mMaxValue = 100;
		[
		Category("Bar"),
		DefaultValue(100),
		]	
		public int Maximum
		{
			get{return mMaxValue;}
			set
			{
				// Maximum never drops below Minimum: with Minimum 20, setting 10 stores 20. Each
				// bound is checked against the other's current value, so raise Maximum before
				// Minimum when moving the range up (with range 0..100, setting Minimum 200 first
				// stores 100). The current Value is not clamped again here.
				if(value < mMinValue)
				{
					mMaxValue = mMinValue;
				}
				else
				{
					mMaxValue = value;
				}
			}
		}
		
		private int mMinValue = 0;
		[
		Category("Bar"),
		DefaultValue(0),
			
		]	
		public int Minimum
		{
			get{return mMinValue;}
			set
			{
				// Mirror of Maximum: a Minimum above the current Maximum is cut down to that
				// Maximum.
				if(value > mMaxValue)
				{
					mMinValue = mMaxValue;
				}
				else
				{
					mMinValue = value;
				}
			}
		}

		private BarOrientation mBarOrientation = BarOrientation.LeftRight;
		[
		Category("Bar"),
		DefaultValue(BarOrientation.LeftRight),	
		]	
		public BarOrientation Orientation
		{
			get{return mBarOrientation;}
			set
			{
				mBarOrientation = value;
				this.Invalidate();
			}
		}

		public enum BarOrientation
		{
			TopDown,
			BottomUp,
			LeftRight,
			RightLeft
		}

		/// <summary>
		/// Scan rate default value for color tag
		/// </summary>
		[DefaultValue(typeof(uint),"500"),
		LCategory("PropCatConnectionProperties")]
		public uint ColorScanRate
		{
			get { return mColorScanRate; }
			set { mColorScanRate = value; }
		}
		/// <summary>
		/// Access rights for tag
		/// </summary>
		private xhmiAccessRights mColorAccessRights;
		[DefaultValueAttribute(default(xhmiAccessRights)),
		LCategory("PropCatConnectionProperties")]	
		public xhmiAccessRights ColorAccessRights
		{
			get { return mColorAccessRights; }
			set { mColorAccessRights = value; }
		}

		private string mColorServerName;
		[DefaultValueAttribute(0),
		LCategory("PropCatConnectionProperties"),
		]	
		public string ColorServerName
		{
			get { return mColorServerName; }
			set { mColorServerName = value; }
		}
		private string mColorItemName;
		[DefaultValueAttribute(0),
		LCategory("PropCatConnectionProperties")]	
		public string ColorItemName
		{
			get { return mColorItemName; }
			set { mColorItemName = value; }
		}
		private xhmiItemType mColorItemType;
		[DefaultValueAttribute(default(xhmiItemType)),
		LCategory("PropCatConnectionProperties"),
		]	
		public xhmiItemType ColorItemType
		{
			get { return mColorItemType; }
			set { mColorItemType = value; }
		}

		/// <summary>
		/// Bar value, kept within Minimum..Maximum by the Value setter.
		/// </summary>
		private int mValue = 0;
		/// <summary>
		/// Last color tag value, truncated to int and matched against the DynamicColor ranges.
		/// </summary>
		private int mColorValue = 0;

		private Color mDefaultBarColor = Color.Blue;
		[
		Category("Bar"),
		DefaultValue(typeof(Color),"Blue"),	
		]	
		public Color DefaultBarColor
		{
			get{return mDefaultBarColor;}
			set{mDefaultBarColor = value;}
		}

		private DynamicColorCollection mDynamicColorCollection = null;
		[
		Category("Bar"),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		Editor(typeof(System.ComponentModel.Design.CollectionEditor),typeof(System.Drawing.Design.UITypeEditor))]
		public DynamicColorCollection DynColorCollection
		{
			get
			{
				// Created on first read and bound to this control; the property has no setter, so
				// the designer serializes its contents instead of replacing it.
				if(this.mDynamicColorCollection == null)
					mDynamicColorCollection = new DynamicColorCollection(this);
				return this.mDynamicColorCollection;	
			}
		}

		#endregion Client Properties

		#region Methods
		
		public LvProgressBar() : base()
		{
			this.InitializeComponent();

            mFrameChangedEH = new EventHandler(this.OnNextFrame);
		}
		private void OnNextFrame(object o, EventArgs e)
		{
			// Called by ImageAnimator when an animated picture reaches its next frame;
			// UpdateFrames advances the frame and the repaint shows it.
			System.Drawing.ImageAnimator.UpdateFrames();
			this.Invalidate();
		}

		private void LoadPicture()
		{
			string lResolvedPath = mBarPicture;
			// A null or empty path skips loading, so any previously loaded bitmap stays and is
			// still drawn.
			if( !string.IsNullOrEmpty(lResolvedPath) ) 
			{
				if( this.mRefResolver != null ) 
					lResolvedPath = this.mRefResolver.ResolveLocation(this, lResolvedPath);

				// The old bitmap stops animating before it is replaced, so its frame events stop
				// triggering repaints.
				if( this.mBitmapToDraw != null ) 
					System.Drawing.ImageAnimator.StopAnimate(this.mBitmapToDraw.Bitmap, this.mFrameChangedEH);
	
				this.mBitmapToDraw = new LvBitmap(lResolvedPath);
				if( this.mBitmapToDraw.CanAnimate ) 
                    System.Drawing.ImageAnimator.Animate(this.mBitmapToDraw.Bitmap, this.mFrameChangedEH);
			}
			this.Invalidate();
		}

        private void UpdateBarColor()
        {
            // Picks a range containing mColorValue, bounds inclusive, and falls back to
            // DefaultBarColor when none does. Example: ranges 0..50 green and 51..100 red with
            // value 70 give red. A matching entry whose color equals the current one does not end
            // the loop, so a later matching range can still replace it.
            bool lFound = false;
            for (int i = 0; i < this.dynColors.Count; i++)
            {
                try
                {
                    DynamicColor dynamicColor = this.dynColors[i] as DynamicColor;
                    if (mColorValue <= dynamicColor.Maximum && mColorValue >= dynamicColor.Minimum)
                    {
                        lFound = true;
                        if (CurrentColor != dynamicColor.Color)
                        {
							CurrentColor = dynamicColor.Color;
							break;
                        }
                    }
                }
                catch
                {
                    // An entry that is not a DynamicColor becomes null and throws above; the bar
                    // falls back to DefaultBarColor and the scan continues with the next entry.
                    CurrentColor = DefaultBarColor;
                }
            }
            if (!lFound)
            {
                CurrentColor = DefaultBarColor;
            }
        }

		#endregion Client Methods

		#region Bar

		[
		Browsable(false),
		]	
		private Color CurrentColor
		{
			get
			{
                // Color.Empty means no color chosen yet; the first read latches DefaultBarColor,
                // so a later change to DefaultBarColor only shows once UpdateBarColor runs again.
                if( mCurrentColor == Color.Empty) 
                    mCurrentColor = DefaultBarColor;
				return mCurrentColor;
			}
			set{ mCurrentColor = value; }
		}

		[
		Browsable(false),
		]	
		private int Value
		{
            get { return mValue; }
			set
			{
                // Clamps into Minimum..Maximum: with range 0..100, assigning 150 stores 100 and
                // assigning -5 stores 0.
                mOldValue = mValue;
                if (value < mMinValue)
					mValue = mMinValue;
				else if (value > mMaxValue)
					mValue = mMaxValue;
				else
					mValue = value;
			}
		}

		#endregion bar

		#region ILvTagView Members

		void ILvTagView.ClearError()
		{
		}

		object ILvTagView.GetControl()
		{
            return null;
		}

        uint ILvTagView.GetTags(out List<LvTagBase> pTags)
        {
			// The mTags list itself is handed out, not a copy, after GetDynCollectionTags has been
			// given it; the returned count is its length.
			GetDynCollectionTags(ref mTags);
			pTags = mTags;
			return (uint)mTags.Count;
        }

        void ILvTagView.ShowError(string pErrorTxt)
		{
		}

		void ILvTagView.ValueChanged(LvTag pDataTag)
		{
			// Updates whose quality is not Good are ignored. A tag counts only when both its name
			// and its scan rate match the configured ones, and one update runs both blocks if
			// value and color settings name the same tag.
			if (pDataTag.TagQuality == LvTag.Quality.Good)
			{
				if (pDataTag.TagName == mColorItemName
					&& pDataTag.ScanRate == mColorScanRate)
				{
					try
					{
						// Raw values are converted to double and truncated toward zero, so 42.9
						// becomes 42 and -1.5 becomes -1.
						double lDblValue = (double)LvTagBase.ConvertValue(pDataTag.ValueRaw, LvTagBase.LvValueType.DOUBLE);
                        mColorValue = (int)lDblValue;
						UpdateBarColor();
						Invalidate();
					}

					catch (Exception e)
					{
						// Conversion errors are logged through the host when one is attached and
						// are otherwise dropped; the bar keeps its previous color.
						if( this.ControlHost != null )
                            this.ControlHost.LogMessage(this.Name, "ERR", e.Message);
					}

				}

				if (pDataTag.TagName == mItemName
					&& pDataTag.ScanRate == mScanRate)
				{
					try
					{
						double lDblValue = (double)LvTagBase.ConvertValue(pDataTag.ValueRaw,LvTagBase.LvValueType.DOUBLE);
						int lValue = (int)lDblValue;
						// Compared with the clamped current value: with Maximum 100 and Value 100,
						// a raw 150 still differs, is clamped back to 100 and triggers a redraw.
						if(lValue != this.Value) 
						{
							Value = lValue;
							UpdateBar();
						}
					}

					catch (Exception e)
					{
						if( this.ControlHost != null )
                            this.ControlHost.LogMessage(this.Name, "ERR", e.Message);
					}
				}

				SetValue(this, pDataTag.TagName, pDataTag.ValueRaw.ToString());
			}
		}

		private void UpdateBar()
		{
			CalculateBarRect();
			Invalidate();
		}

		private void CalculateBarRect()
		{
			float lPercent = 0;
			// When Maximum equals Minimum the fraction stays 0, which avoids dividing by zero and
			// draws an empty bar.
			if(mMaxValue > mMinValue) 
				lPercent = (float)(this.Value - mMinValue )/(float)(mMaxValue - mMinValue);
			// In the designer a fixed 75 percent bar is shown whatever the value.
			if( this.DesignMode )
				lPercent = 0.75F;
			
			// The bar starts as the full client area and is shortened along one axis. Example:
			// client width 200, range 0..100, Value 40 gives width 80; RightLeft then sets X to
			// 120 so the bar sits at the right edge, while LeftRight keeps X at 0.
			mBarRect = this.ClientRectangle;
			switch(Orientation)
			{
			case BarOrientation.RightLeft:
				mBarRect.Width = ((int)(mBarRect.Width * lPercent));
				mBarRect.X = this.ClientRectangle.Width - mBarRect.Width;
				break;
			case BarOrientation.LeftRight:
				mBarRect.Width = ((int)(mBarRect.Width * lPercent));
				break;
			case BarOrientation.BottomUp:
				mBarRect.Height = ((int)(mBarRect.Height * lPercent));
				mBarRect.Y = this.ClientRectangle.Height - mBarRect.Height;
				break;
			case BarOrientation.TopDown:
				mBarRect.Height = ((int)(mBarRect.Height * lPercent));
				break;
			}

		}

		public override void Initialize(string pProjectURLBase, vellaro.logiVis.ControlHost.ILvControlHost pControlHost, bool pLoggingEnabled)
		{
			base.Initialize(pProjectURLBase, pControlHost, pLoggingEnabled);

			// Add tag "ItemName"
			LvTagBase lTagBase = new LvTagBase();
			// Access rights and item type are mapped to the tag enums by name, ignoring case, so
			// each name must exist in the target enum or Enum.Parse throws.
			lTagBase.AccessRights = (LvTagBase.LvAccessRights)System.Enum.Parse(typeof(LvTagBase.LvAccessRights), this.mAccessRights.ToString(), true);
			lTagBase.TagName = this.mItemName;
			lTagBase.ScanRate = this.mScanRate;
			lTagBase.SrvName = this.mServerName;
			lTagBase.TagType = (LvTagBase.LvValueType)System.Enum.Parse(typeof(LvTagBase.LvValueType), this.mItemType.ToString(), true);
			// The value tag is appended first and the color tag second; each call to Initialize
			// appends both again.
			mTags.Add(lTagBase);

			// Add tag "ColorItemName"
			lTagBase = new LvTagBase();
			lTagBase.AccessRights = (LvTagBase.LvAccessRights)System.Enum.Parse(typeof(LvTagBase.LvAccessRights), this.mColorAccessRights.ToString(), true);
			lTagBase.TagName = this.mColorItemName;
			lTagBase.ScanRate = this.mColorScanRate;
			lTagBase.SrvName = this.mColorServerName;
			lTagBase.TagType = (LvTagBase.LvValueType)System.Enum.Parse(typeof(LvTagBase.LvValueType), this.mColorItemType.ToString(), true);
			mTags.Add(lTagBase);

		}

		public event LvDataExchange.DataChangedEventHandler DataChanged;

		#endregion ITagView Members

		#region Drawing

		/// <summary>
		/// Empty, so the framework paints no background of its own; DrawBitmapBuffer paints the
		/// background into the buffer instead.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs e)
		{
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			// The rectangle is recomputed on every paint, so changes to size, range or orientation
			// show up without UpdateBar being called.
			CalculateBarRect();
			this.DrawBitmapBuffer(mBarRect);
			// Only the invalidated clip area is copied, at the same coordinates in the buffer and
			// on screen.
			e.Graphics.DrawImage(this.mBitmapBuffer, e.ClipRectangle, e.ClipRectangle, GraphicsUnit.Pixel);

		}

		private void DrawBitmapBuffer(Rectangle pDstRect)
		{
			if(this.mBitmapBuffer == null)
			{
				// Created at the current control size; ProgressBar_Resize discards it so a later
				// paint recreates it at the new size.
				this.mBitmapBuffer = new Bitmap(this.Width, this.Height);
			}
			using(Graphics g = Graphics.FromImage(this.mBitmapBuffer))
			{
				// Clear background.
				g.Clear(this.BackColor);

				// Draw the background from the container. (= background image and/or parent background color) only if the control's backcolor is transparent
				if(this.BackColor == Color.Transparent) 
				{
					// The part of the container background behind this control is taken at the
					// control's Location, with the control's width and height.
					if(this.ContainerBackground != null)
					{
						g.DrawImage(
							this.ContainerBackground, 
							this.ClientRectangle,
							new Rectangle(this.Location.X, this.Location.Y, this.Width, this.Height),
							GraphicsUnit.Pixel);
					} 
					else
					{
						// Without a container background, the base background painting is drawn
						// onto the buffer.
						base.OnPaintBackground(new PaintEventArgs(g, this.ClientRectangle));
					}
				}
				// Draw the image.
				if(this.mBitmapToDraw != null && this.mBitmapToDraw.Bitmap != null)
				{
					int lPicWidth = 0;
					int lPicHeight = 0;

					// The same bitmap object is locked around every size read and draw,
					// serializing access with any other code that locks it.
					lock(this.mBitmapToDraw.Bitmap)
					{
						lPicWidth  = this.mBitmapToDraw.Bitmap.Width;
						lPicHeight = this.mBitmapToDraw.Bitmap.Height;
					}
					// Draw with ImageAttributes
					Rectangle lSrcRect = new Rectangle(0, 0, lPicWidth, lPicHeight);	
					Rectangle lDstRct = pDstRect ;										
					// Tile passes the bar size and control size to BitmapAnchor with an anchor per
					// orientation: LeftRight keeps UpperLeft with X inverted, RightLeft uses
					// UpperRight with X inverted, BottomUp uses LowerLeft and TopDown UpperLeft,
					// both of those with Y inverted instead.
					if(this.BarPictureLayout == PictureLayout.Tile)
					{
						BitmapAnchor.EdgePosition edgePosition = BitmapAnchor.EdgePosition.UpperLeft;
						bool lInvertY = false;
						bool lInvertX = true;
						switch(Orientation)
						{
							case BarOrientation.RightLeft:
								edgePosition = BitmapAnchor.EdgePosition.UpperRight;
								break;
							case BarOrientation.BottomUp:
								edgePosition = BitmapAnchor.EdgePosition.LowerLeft;
								lInvertX = false;
								lInvertY = true;
								break;
							case BarOrientation.TopDown:
								lInvertX = false;
								lInvertY = true;
								break;
						}
						BitmapAnchor.TileBitmap(g, this.mBitmapToDraw, 
							lDstRct.Width, lDstRct.Height, 
							this.Width, this.Height, 
							edgePosition, lInvertY, lInvertX);
					}
					else
					{
                        // Stretch scales the whole picture into the bar rectangle, applying the
                        // bitmap's ImageAttributes when it has them.
                        if( this.mBitmapToDraw.ImageAttributes != null ) 
						    lock(this.mBitmapToDraw.Bitmap)
							{
								g.DrawImage(this.mBitmapToDraw.Bitmap, lDstRct, lSrcRect.X, lSrcRect.Y, lSrcRect.Width, lSrcRect.Height, GraphicsUnit.Pixel, this.mBitmapToDraw.ImageAttributes);
							}
                        else
                        {
							lock(this.mBitmapToDraw.Bitmap)
							{
								g.DrawImage(this.mBitmapToDraw.Bitmap, lDstRct, lSrcRect, GraphicsUnit.Pixel);
							}
                        }
					}
				} 
				else
				{				
					// Draw solid rectangle 
					using(Brush b = new SolidBrush(CurrentColor))
					{
						// Without a picture the bar is a solid fill in the color chosen by
						// UpdateBarColor.
						g.FillRectangle(b, pDstRect);
					}
				}
			}
		}
		#endregion Drawing

		#region ILvRefLocator Members - Control referencing

		[Browsable(false)]
		public Bitmap ContainerBackground
		{
			get
			{
				// Fetched from the host and cached; while no host is attached it stays null and is
				// requested again on the next read.
				if(this.mRefContainerBackground == null && this.ControlHost != null)
				{
					this.mRefContainerBackground = this.ControlHost.GetContainerBackground();
				}
				return this.mRefContainerBackground;
			}
		}

		public List<string> GetReferences() 
		{
			List<string> lRefList = new List<string>();
            // Reports the stored form from the BarPicture setter, which may be null or empty when
            // no picture is set.
            lRefList.Add(mBarPicture);
			return lRefList;
		}
		public void SetRefResolver(ControlHost.ILvRefResolver pRefResolver)
		{
			this.mRefResolver = pRefResolver;
		}

		#endregion ILvRefLocator Members

		#region ProgressBar Designer

		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				if(components != null)
				{
					components.Dispose();
				}

				// The buffer belongs to this control and is released with it.
				if(this.mBitmapBuffer != null)
					this.mBitmapBuffer.Dispose();
			}

			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.SuspendLayout();
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.ResumeLayout(false);
			this.Resize += new System.EventHandler(this.ProgressBar_Resize);
		}

		#endregion ProgressBar Designer
	
		#region ProgressBar Resize

		void ProgressBar_Resize(object sender, System.EventArgs e)
		{
			if(this.mBitmapBuffer != null)
				this.mBitmapBuffer.Dispose();
			// Setting null after disposing makes the next paint allocate a buffer at the new size.
			this.mBitmapBuffer = null;
			this.Invalidate();
		}
		#endregion ProgressBar Resize

	}
}
