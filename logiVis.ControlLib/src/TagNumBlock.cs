/*
 * A numeric input control that shows a caption on the left and the current value right-aligned
 * just before a button. The button opens a NumBlock keypad next to the control, seeded with the
 * current value and the configured button sizes. An OK result becomes the new value, is repainted
 * and is raised through DataChanged with the control's tag. Initialize builds that single tag from
 * the connection properties. ValueChanged updates the shown value when its own tag reports.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Drawing.Text;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms.Design;
using vellaro.logiVis.Common;
using vellaro.logiVis.Model;
using vellaro.logiVis.ControlHost;
using vellaro.logiVis.Designer.Common;

namespace vellaro.logiVis.ControlLib
{
	#region Designer

	[Designer(typeof(TagNumBlockDesigner))]
	[ToolboxBitmap(typeof(TextBox))]

	public partial class TagNumBlock : LvBaseControl, ILvTagView
	{
		/// <summary>
		/// Scan rate handed to the tag; it is 500 unless set.
		/// </summary>
		private uint						mScanRate = 500;
		private xhmiAccessRights			mAccessRights;
		private string						mServerName;
		private string						mItemName;
		private xhmiItemType				mItemType;
		private string						mLabelName = String.Empty;

		private const int DefValBtnWidth = 40;
		private const int DefValBtnHeight = 40;
		private const int DefValBtnTextSize = 10;
		private const int DefValSpacing = 10;

		/// <summary>
		/// The shown value, kept in the invariant culture so the click handler can parse it back.
		/// It starts at 0 so the first click parses.
		/// </summary>
		private string						mValueString = "0";

		private int mButtonWidth = DefValBtnWidth;
		private int mButtonHeight = DefValBtnHeight;
		private int mButtonTextSize = DefValBtnTextSize;
		private int mSpace = DefValSpacing;

		private Bitmap mRefContainerBackground;

		private List<LvTagBase>	mTags = new List<LvTagBase>();

		public event LvDataExchange.DataChangedEventHandler DataChanged;

		//Designer
		public TagNumBlock()
		{
			Init();
		}

		private void Init()
		{
			InitializeComponent();
			if(Name != null)
			{
				Name = null;
			}
		}


		#region Properties
		#region Connection Properties

		//Connection Properties
		[LCategory("PropCatConnectionProperties")]
		public uint ScanRate
		{
			get{return mScanRate;}
			set{mScanRate = value;}
		}
		[LCategory("PropCatConnectionProperties")]
		public xhmiAccessRights AccessRights
		{
			get{return mAccessRights;}
			set{mAccessRights = value;}
		}
		[LCategory("PropCatConnectionProperties")]
		public string ServerName
		{
			get{return mServerName;}
			set{mServerName = value;}
		}
		[LCategory("PropCatConnectionProperties")]
		public string ItemName
		{
			get{return mItemName;}
			set{mItemName = value;}
		}
		[LCategory("PropCatConnectionProperties")]
		public xhmiItemType ItemType
		{
			get{return mItemType;}
			set{mItemType = value;}
		}
		#endregion
		#region Appearance


		/// <summary>
		/// Gibt die Breite in Pixel des Buttons an.
		/// </summary>
		[Category("Appearance")]
		[DefaultValue(DefValBtnWidth)]
		public int ButtonWidth
		{
			get { return mButtonWidth; }
			set
			{
				// Zero and negative values are ignored and the old width stays, so setting -5
				// leaves the default of 40.
				if (value > 0 && value < Int32.MaxValue)
				{
					mButtonWidth = value;
				}
			}
		}

		/// <summary>
		/// Gibt die Höhe in Pixel des Buttons an.
		/// </summary>
		[Category("Appearance")]
		[DefaultValue(DefValBtnHeight)]
		public int ButtonHeight
		{
			get { return mButtonHeight; }
			set
			{
				if (value > 0 && value < Int32.MaxValue)
				{
					mButtonHeight = value;
				}
			}
		}

		/// <summary>
		/// Gibt die Breite des Leerraums zwischen den Buttons an.
		/// </summary>
		[Category("Appearance")]
		[DefaultValue(DefValSpacing)]
		public int Spacing
		{
			get { return mSpace; }
			set
			{
				// Unlike the button sizes, a spacing of 0 is accepted.
				if (value >= 0 && value < Int32.MaxValue)
				{
					mSpace = value;
				}
			}
		}

		/// <summary>
		/// Gibt die Größe des Schriftzeichen am Button an.
		/// </summary>
		[Category("Appearance")]
		[DefaultValue(DefValBtnTextSize)]
		public int ButtonTextSize
		{
			get { return mButtonTextSize; }
			set
			{
				if (value > 0 && value < Int32.MaxValue)
				{
					mButtonTextSize = value;
				}
			}
		}

		/// <summary>
		/// Gibt die Labetexteigenschaft an.
		/// </summary>
		public string Caption
		{
			get { return mLabelName; }
			set
			{
				mLabelName = value;
				// The label is never added to Controls. It only holds the text that OnPaint draws.
				mTagnameLbl.Text = value;
				Invalidate();
			}
		}
		#endregion
		#region NonBrowsable
		[Browsable(false)]
		public Bitmap ContainerBackground
		{
			get
			{
				if(mRefContainerBackground == null && ControlHost != null)
				{
					mRefContainerBackground = ControlHost.GetContainerBackground();
				}
				return mRefContainerBackground;
			}
		}
		#endregion
		#endregion
		#region Methods

		// Cliks Eventhandling 
		private void btnNumBlock_Click(object sender, System.EventArgs e)
		{
			try
			{

				// The shown value is kept in the invariant culture. Text that does not parse throws,
				// and the exception is logged below, so the keypad does not open.
				double	value = Convert.ToDouble(mValueString, CultureInfo.InvariantCulture);
				NumBlock dlg = new NumBlock(value, mButtonWidth, mButtonHeight, mSpace, mButtonTextSize);

				// Position des NumBlock's verändern und ansschließen 
				Point location = PointToScreen(new Point(0, 0));
				// PointToScreen(0,0) is the control's top-left corner on screen, and adding Width
				// moves it to the control's right edge. For example, a control at (100, 200) with
				// width 377 gives (477, 200).
				location.X += Width; 
 
				dlg.Location = location; 

				// Any result other than OK leaves the value and the tag untouched.
				if (dlg.ShowDialog(this) != DialogResult.OK)
					return;

				// Formatted in the invariant culture, so 3.5 is stored as 3.5 even under a culture
				// that writes 3,5.
				mValueString = dlg.MRueckgabewert.ToString(CultureInfo.InvariantCulture);
				this.Invalidate();
				
				if (DataChanged != null)//we need this check, if there is no event attached
				{
					// The event carries the first tag. Before Initialize the list is empty, so the
					// index throws and the catch below logs it.
					DataChanged(this, new DataChangedEventArgs(mTags[0], mValueString));
				}
			}
			catch (Exception exp)
			{
				// Without a host the exception is dropped silently.
				if (ControlHost != null)
				{
					ControlHost.LogMessage(Name, "ERR", exp.Message);
				}
			}
		}

		protected override void OnPaintBackground(PaintEventArgs e)
		{
			// A transparent control copies the part of the container background under it. Without
			// a container background, or with a solid back color, the normal background is
			// painted.
			if(BackColor == Color.Transparent)
			{
				if(ContainerBackground != null)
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
			SolidBrush brush = new SolidBrush(ForeColor);
			
			SizeF sizeLbl = e.Graphics.MeasureString(mTagnameLbl.Text, Font);
		
			// The caption is vertically centred: with Height 34 and a text height of 14, it is
			// drawn at y = 10.
			e.Graphics.DrawString(mTagnameLbl.Text, Font, brush, 0, (Height - (int)sizeLbl.Height) / 2);
			//position of the textbox is relative to button with
			SizeF sizeVal = e.Graphics.MeasureString(mValueString, Font);
			// The value ends 2 pixels left of the button. With Width 377, button width 34 and text
			// width 20, x = 377 - 34 - 2 - 20 = 321.
			e.Graphics.DrawString(mValueString, Font, brush, Width - mButtonNumBlock.Width - 2 - (int)sizeVal.Width, (Height - (int)sizeVal.Height) / 2);

			brush.Dispose();
			
		}

		#region ILvTagView Members
		void ILvTagView.ClearError()
		{
		}

		object ILvTagView.GetControl()
		{
			return null;
		}

		uint ILvTagView.GetTags(out List<vellaro.logiVis.Model.LvTagBase> pTags)
		{
			GetDynCollectionTags(ref mTags);
			pTags = mTags;
			return (uint)mTags.Count;
		}

		void ILvTagView.ShowError(string pErrorTxt)
		{
		}

		void ILvTagView.ValueChanged(LvTag pDataTag)
		{
			// Only the control's own tag changes the shown value. It is stored in the invariant
			// culture so the next click can parse it.
			if (pDataTag.TagName == mItemName)
			{
				mValueString = Convert.ToString(pDataTag.ValueRaw, CultureInfo.InvariantCulture);
			}

			// Every tag is forwarded as text; a null ValueRaw throws here.
			SetValue(this, pDataTag.TagName, pDataTag.ValueRaw.ToString());
			Invalidate();
		}

		#endregion

		public override void Initialize(string pProjectURLBase, ILvControlHost pControlHost, bool pLoggingEnabled)
		{
			base.Initialize(pProjectURLBase, pControlHost, pLoggingEnabled);

			LvTagBase tagData = new LvTagBase();
			// Designer enums map to model enums by member name, ignoring case; Enum.Parse throws
			// when no member matches.
			tagData.AccessRights = (vellaro.logiVis.Model.LvTagBase.LvAccessRights)Enum.Parse(typeof(vellaro.logiVis.Model.LvTagBase.LvAccessRights), AccessRights.ToString(), true);
			tagData.TagName = mItemName;
			tagData.ScanRate = mScanRate;
			tagData.SrvName = mServerName;
			tagData.TagType = (vellaro.logiVis.Model.LvTagBase.LvValueType)Enum.Parse(typeof(vellaro.logiVis.Model.LvTagBase.LvValueType), ItemType.ToString(), true);
			// Each call adds another tag, but the click handler only uses the first.
			mTags.Add(tagData);

			// Puts the caption into the label so that OnPaint draws it.
			mTagnameLbl.Text = mLabelName;
		}
		#endregion
	}


	#endregion
}
