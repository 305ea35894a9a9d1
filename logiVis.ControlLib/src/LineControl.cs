/*
 * Draws one of eight line shapes inside its bounds as a Windows Forms control and changes the line
 * colour at runtime from tag values. Width, style, join and colour make up the pen, and a cached
 * LineControlPosit supplies the points. Initialize builds a tag from the connection properties.
 * When the host reports a value for it, ValueChanged picks a colour from the DynamicColors ranges
 * and repaints. AnimationCollection stores those ranges in the control's animationArrayList, and
 * each range is a DynColorCollection. At design time LineControlDesigner hides some properties
 * and, on a left-button drop of DragConnectionData, writes the connection properties in one
 * transaction.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Reflection;
//
using vellaro.logiVis.ControlHost;
using vellaro.logiVis.Model;
using vellaro.logiVis.Designer.Common;

namespace vellaro.logiVis.ControlLib
{
	[Designer(typeof(LineControlDesigner)),
	ToolboxBitmap("LineControl.bmp")]
	public class LineControl : LvBaseControl, ILvTagView
	{
		/// <summary>
		/// Backing store for DynamicColors; AnimationCollection reads and writes this list
		/// directly. Its order decides which range wins in ValueChanged.
		/// </summary>
		public System.Collections.ArrayList animationArrayList = new ArrayList(); 
		public enum LineTypeEnum
		{
			HorizontalLine,
			VerticalLine,
			BowLeftUp,
			BowLeftDown,
			BowRightDown,
			BowRightUp,
			CrossUp,
			CrossDown
		}

		/// <summary>
		/// Draw casts these values straight to DashStyle, so each number must match that enum:
		/// Solid 0, Dash 1, Dot 2, DashDot 3, DashDotDot 4.
		/// </summary>
		public enum LineStyleEnum
		{
			Solid = 0,
			Dot = 2,
			DashDotDot= 4,
			DashDot = 3,
			Dash = 1
		}

		private LineTypeEnum mLineType;
		private LineStyleEnum mLineStyle;
		private uint mLineWidth = 5u;
		/// <summary>
		/// Colour actually used by Draw; it may hold a range colour picked by ValueChanged.
		/// </summary>
		private Color mLineColor = Color.Black;
		private LineJoin mLineJoin = LineJoin.Bevel;
		/// <summary>
		/// Point layout for the current size and width; null means Draw rebuilds it before use.
		/// </summary>
		private LineControlPosit mLineControlPosit;
		private AnimationCollection mAnimation;
		/// <summary>
		/// Configured colour; the LineColor property exposes it, and ValueChanged falls back to it
		/// when no range matches.
		/// </summary>
		private Color mLineColorWithoutAnimation = Color.Black; 
		private uint mScanRate = 500u;
		private xhmiAccessRights mAccessRight;
		private String mServerName;
		private String mItemName;
		private xhmiItemType mItemType;
		private System.ComponentModel.IContainer components = null;
		/// <summary>
		/// Holds the control's own tag from Initialize; GetTags also adds the dynamic-collection
		/// tags to it.
		/// </summary>
		private List<LvTagBase> mTags = new List<LvTagBase>();
		private Bitmap mRefContainerBackground;

		public event Model.LvDataExchange.DataChangedEventHandler DataChanged;
		
		public LineControl()
		{
			Init();
		}

		[
		DefaultValue(LineTypeEnum.HorizontalLine),
		LCategory("PropCatLine")]
		public LineTypeEnum LineType
		{
			get{ return mLineType;}
			set
			{
				mLineType = value;
				// Recreating the handle makes the control repaint with the new setting.
				RecreateHandle();
			}
		}

		
		[	DefaultValue(typeof(System.Drawing.Color), "Black"),
			LCategory("PropCatLine")]
		public Color LineColor
		{
			// The getter returns the configured colour, not the animated one, so a temporary range
			// colour never shows in the grid. The setter sets both fields so the change is visible
			// at once.
			get{ return mLineColorWithoutAnimation;}
			set
			{
				mLineColorWithoutAnimation = value;
				mLineColor = value;
				RecreateHandle();
			}
		}

		
		[DefaultValue(5), LCategory("PropCatLine")]
		public uint LineWidth
		{
			get{ return mLineWidth;}
			set
			{
				mLineWidth = value;
				// The point inset depends on the width, so the cached layout is dropped here and
				// rebuilt by the next Draw.
				mLineControlPosit = null;
				RecreateHandle();
			}
		}

		[LCategory("PropCatLine"), 
		DefaultValue(LineStyleEnum.Solid)]
		public LineStyleEnum LineStyle
		{
			get{ return mLineStyle;}
			set
			{
				mLineStyle = value;
				RecreateHandle();
			}
		}

		[LCategory("PropCatLine"), 
		DefaultValue(System.Drawing.Drawing2D.LineJoin.Bevel)]
		public LineJoin LineJoin
		{
			get{ return mLineJoin;}
			set
			{
				mLineJoin = value;
				RecreateHandle();
			}
		}
		[LCategory("PropCatLine"), 
		DefaultValue(typeof(System.Drawing.Color), "Black"),
		Editor(typeof(System.ComponentModel.Design.CollectionEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public AnimationCollection DynamicColors
		{
			get{ 
				// Created on first use and bound to this control, so the items live in
				// animationArrayList.
				if (mAnimation == null)
					mAnimation = new AnimationCollection(this);
				return mAnimation;
			}
		}
		[
		DefaultValue(500), 
		LCategory("PropCatConnectionProperties")]
		public uint ScanRate
		{
			get{ return mScanRate;}
			set{ mScanRate = value;}
		}
		[LCategory("PropCatConnectionProperties"), 
		Browsable(false), 
		DefaultValue(xhmiAccessRights.OPCRead)]
		public xhmiAccessRights AccessRights
		{
			get{ return mAccessRight;}
			set{ mAccessRight = value;}
		}
		[LCategory("PropCatConnectionProperties")]
		public String ServerName
		{
			get{ return mServerName;}
			set{ mServerName = value;}
		}
		[LCategory("PropCatConnectionProperties")]
		public String ItemName
		{
			get{ return mItemName;}
			set{  mItemName = value;}
		}
		[LCategory("PropCatConnectionProperties")]
		public xhmiItemType ItemType
		{
			get{ return mItemType;}
			set{ mItemType = value; }
		}

		private void LineControl_Resize(object sender, System.EventArgs e)
		{
			// Point positions depend on both size and line width and are only rebuilt here or on
			// the first draw after they were dropped (at start or by a new LineWidth).
			mLineControlPosit =new LineControlPosit(0, 0, Width, Height, true, (int)mLineWidth);
		}

		//line draw function
		public void Draw(Graphics g) 
		{
			// The field is unsigned, so this only stops drawing for a width of 0.
			if(mLineWidth <= 0) return;

			//create a LineControlPosit to calculate the position of the different points which will be used to draw the real line
			if(mLineControlPosit == null)
				mLineControlPosit = new LineControlPosit(0, 0, Width, Height, true, (int)mLineWidth);

			//use a array of points to draw polylines
			Point[] pts = new Point[3];
			pts[0] = Point.Empty;
			pts[1] = mLineControlPosit.PointCenterControl;
			pts[2] = Point.Empty;
			
			//create the pen which will draw the line
			Pen p = new Pen(mLineColor, mLineWidth);
			// The numeric cast works only because LineStyleEnum values equal the DashStyle values.
			p.DashStyle = (DashStyle)mLineStyle;
			p.LineJoin = mLineJoin;

			// Disposes the pen after drawing, whichever case runs.
			using(p)
			{//draw the line, depend on the type of the line
				switch(mLineType)
				{
					// CrossUp runs from the bottom-left to the top-right corner point, and
					// CrossDown from the top-left to the bottom-right.
					case LineTypeEnum.CrossUp:
						g.DrawLine(p, mLineControlPosit.PointDownLeft.X, mLineControlPosit.PointDownLeft.Y, mLineControlPosit.PointTopRight.X, mLineControlPosit.PointTopRight.Y);
						break;

					case LineTypeEnum.CrossDown:
						g.DrawLine(p, mLineControlPosit.PointTopLeft.X, mLineControlPosit.PointTopLeft.Y, mLineControlPosit.PointDownRight.X, mLineControlPosit.PointDownRight.Y);
						break;

					// Each bow is a two-segment polyline from a side's midpoint, through the
					// centre, to the top or bottom midpoint. LineJoin shapes the corner at the
					// centre.
					case LineTypeEnum.BowLeftDown:	
						pts[0] = mLineControlPosit.PointCenterLeftBorder;
						pts[2] = mLineControlPosit.PointCenterBottomBorder;
						g.DrawLines(p, pts);
						break;

					case LineTypeEnum.BowLeftUp:
						pts[0] = mLineControlPosit.PointCenterLeftBorder;
						pts[2] = mLineControlPosit.PointCenterTopBorder;
						g.DrawLines(p, pts);
						break;

					case LineTypeEnum.BowRightDown:
						pts[0] = mLineControlPosit.PointCenterRightBorder;
						pts[2] = mLineControlPosit.PointCenterBottomBorder;
						g.DrawLines(p, pts);
						break;

					case LineTypeEnum.BowRightUp:
						pts[0] = mLineControlPosit.PointCenterRightBorder;
						pts[2] = mLineControlPosit.PointCenterTopBorder;
						g.DrawLines(p, pts);
						break;

					case LineTypeEnum.HorizontalLine:
						g.DrawLine(p, mLineControlPosit.PointCenterLeftBorder.X, mLineControlPosit.PointCenterLeftBorder.Y, mLineControlPosit.PointCenterRightBorder.X, mLineControlPosit.PointCenterRightBorder.Y);
						break;
						
					case LineTypeEnum.VerticalLine:
						g.DrawLine(p, mLineControlPosit.PointCenterTopBorder.X, mLineControlPosit.PointCenterTopBorder.Y, mLineControlPosit.PointCenterBottomBorder.X, mLineControlPosit.PointCenterBottomBorder.Y);
						break;
				}
			}
		}
		 
		protected override void OnPaint(PaintEventArgs e)
		{
			Draw(e.Graphics);
		}

		protected override void OnPaintBackground(PaintEventArgs e)
		{
			// With a transparent BackColor, the control copies the part of the container
			// background under it, taken at Location with the control's size, so the line appears
			// over the parent's picture. Without such an image, the base painting is used.
			if(this.BackColor == Color.Transparent)
			{
				if(ContainerBackground != null)
					e.Graphics.DrawImage(this.ContainerBackground, this.ClientRectangle, new Rectangle(this.Location.X,this.Location.Y, this.Width, this.Height), GraphicsUnit.Pixel);
				else
				{
					base.OnPaintBackground(e);
					return;
				}	
			}
			else
			{
				base.OnPaintBackground (e);
			}			
		}
		#region ILvTagView Members
		uint ILvTagView.GetTags(out List<LvTagBase> pTags)
		{
			// GetDynCollectionTags extends mTags in place, and the same list is handed out, so the
			// count returned equals the list's size.
			this.GetDynCollectionTags(ref mTags);
			pTags = mTags;
			return (uint)(pTags.Count);
		}

		object ILvTagView.GetControl()
		{
			return null;
		}

		void ILvTagView.ValueChanged(LvTag pDataTag)
		{
			// A missing tag or a null raw value is ignored, so the colour stays as it is.
			if(pDataTag == null || pDataTag.ValueRaw == null)
				return;

			if(LoggingEnabled)
				ControlHost.LogMessage(Name, "DEB", "New tag value = " + pDataTag.ValueRaw);
			
			// Every incoming tag is passed to SetValue by name first; only the control's own
			// ItemName goes on to the colour logic.
			SetValue(this, pDataTag.TagName, pDataTag.ValueRaw.ToString());
			// Only the control's own item drives the colour; the other tags are dynamic properties.
			if(pDataTag.TagName != mItemName)
				return;

			// The value is converted to double, then truncated toward zero to int, so 7.9 gives 7
			// and -2.5 gives -2. Ranges are checked in list order with inclusive bounds, and the
			// first match wins. With ranges 0..10 red and 5..20 green, a value of 7 gives red. A
			// repaint happens only when the colour actually changes.
			object valueConverted = LvTagBase.ConvertValue(pDataTag.ValueRaw, LvTagBase.LvValueType.DOUBLE);
			if(valueConverted == null)
			{
				if(LoggingEnabled)
					ControlHost.LogMessage(Name, "ERR", "Tag value " + pDataTag.ValueRaw + " cannot be converted to type 'double'!");
				return;
			}
			double _valueDouble = (double)valueConverted;
			int _valueInt = (int)_valueDouble;
			Color _currentColor = mLineColor;
			for(int i = 0; i < DynamicColors.Count; i++)
			{
				if(_valueInt >= mAnimation[i].Min && _valueInt <= mAnimation[i].Max)
				{
					if(_currentColor != mAnimation[i].DynColor)
					{
						mLineColor = mAnimation[i].DynColor;
						this.Invalidate();
					}
					return;
				}
			}
			// When no range matches, the configured colour is restored and the control repaints.
			mLineColor = mLineColorWithoutAnimation;
			this.Invalidate();
		}

		void ILvTagView.ShowError(string pErrorTxt)
		{}

		void ILvTagView.ClearError()
		{}

		#endregion ILvTagView Members
		
		#region IxhmiControl Members

		/// <summary>
		/// Builds the control's tag from the connection properties. Both enums are mapped by member
		/// name, ignoring case, so a name missing from the target enum makes Enum.Parse throw. Each
		/// call adds another tag to mTags.
		/// </summary>
		public override void Initialize(string pProjectURLBase, ILvControlHost pControlHost, bool pLoggingEnabled)
		{
			base.Initialize (pProjectURLBase, pControlHost, pLoggingEnabled);

			LvTagBase myTag = new LvTagBase();
			myTag.AccessRights = (LvTagBase.LvAccessRights)Enum.Parse(typeof(LvTagBase.LvAccessRights), mAccessRight.ToString(), true);
			myTag.TagName = mItemName;
			myTag.ScanRate = mScanRate;
			myTag.SrvName = mServerName;
			myTag.TagType = (LvTagBase.LvValueType)Enum.Parse(typeof(LvTagBase.LvValueType), mItemType.ToString(), true);
			mTags.Add(myTag);
		}
		
		[Browsable(false)]
		public Bitmap ContainerBackground
		{
			get
			{
				// The image is asked from the host on first access and kept. While there is no
				// host, or the host returns null, it is asked again on each access.
				if(mRefContainerBackground == null && ControlHost != null)
					mRefContainerBackground = this.ControlHost.GetContainerBackground();

				return mRefContainerBackground;
			}
		}
		
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			SuspendLayout();
			// 
			// LineControl
			// 
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			Name = "LineControl";
			Size = new System.Drawing.Size(146, 146);
			Resize += new System.EventHandler(this.LineControl_Resize);
			ResumeLayout(false);

		}
		#endregion Component Designer generated code

		private void Init()
		{
			InitializeComponent();
		
			if(this.Name != null)
				this.Name = null;
		}
	}
		
	/// <summary>
	/// Same IList wrapper pattern as DynamicPropertiesCollection, over
	/// LineControl.animationArrayList with DynColorCollection items. Insert, RemoveAt, the indexer
	/// setter and IList.Add raise Changed after modifying the list.
	/// </summary>
	public class AnimationCollection : IList
	{
		private LineControl owner;

		public AnimationCollection(LineControl pOwner)
		{
			owner = pOwner;
		}
	
		public void OnChanged()
		{
			if (Changed != null)
			{
				Changed(this, EventArgs.Empty);
			}
		}

		public DynColorCollection this[int index]
		{
			get
			{
				// Indexes from 0 to Count-1 are valid; any other index throws
				// ArgumentOutOfRangeException.
				if (index < 0 || index >= InnerArray.Count)
				{
					CultureInfo ci = CultureInfo.CurrentCulture;
					string msg = String.Format(ci, "Invalid Argument {0}: {1}", "index", index);
					throw new ArgumentOutOfRangeException(msg);
				}
				return((DynColorCollection)InnerArray[index]);
			}
			set
			{
				if (value == null)
					throw new ArgumentNullException ("value");

				if (index < 0 || index >= InnerArray.Count)
				{
					CultureInfo ci = CultureInfo.CurrentCulture;
					string msg = String.Format(ci, "Invalid Argument {0}: {1}", "index", index);
					throw new ArgumentOutOfRangeException(msg);
				}
				InnerArray[index] = value;
				OnChanged();
			}
		}
		
		internal ArrayList InnerArray
		{
			get { return owner.animationArrayList; }
		}
		public event EventHandler Changed;

		#region IList Members

		object IList.this[int index]
		{
			get
			{
				return this[index];
			}
			set
			{
				this[index] = (DynColorCollection) value;
			}
		}
		public IEnumerator GetEnumerator()
		{
			return InnerArray.GetEnumerator();
		}

		public int Count
		{
			get
			{
				return InnerArray.Count;
			}
		}

		public void RemoveAt(int index)
		{
			if (index < 0 || index >= InnerArray.Count)
			{
				CultureInfo ci = CultureInfo.CurrentCulture;
				string msg = String.Format(ci, "Invalid Argument {0}: {1}", "index", index);
				throw new ArgumentOutOfRangeException(msg);
			}
			InnerArray.RemoveAt(index);
			OnChanged();
		}

		/// <summary>
		/// A value not in the list is ignored and raises no Changed.
		/// </summary>
		public void Remove(object value)
		{
			int index = InnerArray.IndexOf(value, 0);
			if (index != -1) 
			{
				RemoveAt(index);
			}
		}

		public void Insert(int index, object value)
		{
			if (value == null)
				throw new ArgumentNullException ("value");
			
			// Count is allowed, so Insert(Count, x) appends x.
			if (index < 0 || index > InnerArray.Count)
			{
				CultureInfo ci = CultureInfo.CurrentCulture;
				string msg = String.Format(ci, "Invalid Argument {0}: {1}", "index", index);
				throw new ArgumentOutOfRangeException(msg);
			}

			InnerArray.Insert(index, value);
			OnChanged();
		}

		public int IndexOf(object value)
		{
			if (value == null)
			{
				CultureInfo ci = CultureInfo.CurrentCulture;
				string msg = String.Format(ci, "Invalid Argument {0}: {1}", "value", "null");
				throw new ArgumentNullException(msg);
			}
			return InnerArray.IndexOf(value);
		}

		public bool IsReadOnly
		{
			get
			{
				return false;
			}
		}

		public void Clear()
		{
			InnerArray.Clear();
		}

		bool IList.Contains(object value)
		{
			return IndexOf(value) != -1;
		}

		/// <summary>
		/// Element i goes to dest[index + i].
		/// </summary>
		void ICollection.CopyTo(Array dest, int index)
		{
			int count = InnerArray.Count;
			for (int i = 0; i < count; ++i)
			{
				dest.SetValue(InnerArray[i], i+index);
			}
		}

		int IList.Add(object item)
		{
			int i = InnerArray.Add(item);
			OnChanged();
			return i;
		}

		bool IList.IsFixedSize
		{
			get
			{
				return false;
			}
		}

		bool ICollection.IsSynchronized
		{
			get
			{
				return false;
			}
		}
		object ICollection.SyncRoot
		{
			get
			{
				return this;
			}
		}
		#endregion
	}

	/// <summary>
	/// One colour range for LineControl; ValueChanged matches truncated values against Min..Max,
	/// both inclusive. The default constructor leaves Color.Empty and the range 0..0. The
	/// three-argument constructor sets the bounds without the checks the setters apply.
	/// </summary>
	public class DynColorCollection
	{
		private Color mColor;
		private int mMin;
		private int mMax;

		public DynColorCollection(){
			mColor = Color.Empty;
		}

		public DynColorCollection(Color pColor, int pMin, int pMax)
		{
			mColor = pColor;
			mMax = pMax;
			mMin = pMin;
		}
		
		[DefaultValue(typeof(Color), "Black")]
		[LCategory("PropCatColor")]
		public Color DynColor
		{
			set{mColor = value;}
			get{return mColor;}
		}
		[LCategory("PropCatRange")]
		public int Max
		{
			// A Max below Min is dropped silently, and Min below has the mirror rule. To move
			// 0..10 to 20..30, set Max to 30 first, then Min to 20; setting Min first is ignored.
			set{
				if(value >= mMin)
					mMax = value;
			}
			get{return mMax;}
		}

		[LCategory("PropCatRange")]
		public int Min
		{	
			set
			{
				if(value <= mMax)
					mMin = value;
			}
			get{return mMin;}
		}
	}
	

	#region designer
	/// <summary>
	/// Adjusts LineControl's design-time behaviour: it filters the property grid, tracks a painting
	/// control and binds dropped connection data.
	/// </summary>
	internal class LineControlDesigner : LvBaseControlDesigner
	{
		System.Windows.Forms.Control mPaintingControl;

		protected override void PreFilterProperties (System.Collections.IDictionary properties) 
		{
			base.PreFilterProperties (properties);

			// Hides these properties from the property grid; ItemType is filled in from
			// drag-and-drop data, so it stays as a non-browsable copy that OnDragDrop sets.
			properties.Remove ("Font");
			properties.Remove ("ForeColor");
			PropertyDescriptor lItemType = (PropertyDescriptor)properties["ItemType"];
			if (lItemType != null)
				properties["ItemType"] = TypeDescriptor.CreateProperty(lItemType.ComponentType, lItemType, BrowsableAttribute.No);
			properties.Remove ("BorderStyle");
		}

		[
		Description ("The control this line should draw on."),
		DesignOnly(true),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		private Control PaintingControl {
			// Invalidates both the old and the new control, so both repaint when the target
			// changes.
			get {
				return mPaintingControl;
			}
			set {
				if (mPaintingControl != null)			
					mPaintingControl.Invalidate ();
				mPaintingControl = value;
				if (mPaintingControl != null)
					mPaintingControl.Invalidate ();
			}
		}


		protected override void Dispose(bool disposing) 
		{
			if( disposing ) 
			{
				// Removes the ComponentRemoved handler that Initialize added, then clears the
				// painting control.
				IComponentChangeService cs = (IComponentChangeService)GetService (typeof (IComponentChangeService));
				if (cs != null) 
				{
					cs.ComponentRemoved -= new ComponentEventHandler (OnComponentRemoved);
				}
				PaintingControl = null;
			}
			base.Dispose (disposing);
		}


		public override void Initialize (IComponent component) 
		{
			base.Initialize (component);
			IDesignerHost dhs = (IDesignerHost)GetService (typeof (IDesignerHost));
			if (dhs != null) 
			{
				// The designer's root component, when it is a Control, becomes the control to
				// paint on.
				Control cont = dhs.RootComponent as Control;
				if (cont != null)
					PaintingControl = cont;
			}
			IComponentChangeService cs = (IComponentChangeService)GetService (typeof (IComponentChangeService));
			if (cs != null) 
			{
				cs.ComponentRemoved += new ComponentEventHandler (OnComponentRemoved);
			}
		}

		private void OnComponentRemoved (object sender, ComponentEventArgs ce) 
		{
			// Clears the painting control when this designer's own control is removed from the
			// design surface.
			if (ce.Component == Control) 
				PaintingControl = null;
		}


		/// <summary>
		/// Event handler for receiving notification that a drag and drop
		/// operation has completed.
		/// </summary>
		protected override void OnDragDrop (DragEventArgs de) 
		{
			// Other data and a right-button drop (the binding menu) get only the base handling; a
			// left drop of a tag is bound here alone, once, in one transaction.
			DragConnectionData data = de.Data.GetData(typeof(DragConnectionData)) as DragConnectionData;
			if (data == null || MouseButton == MouseButtons.Right)
			{
				base.OnDragDrop (de);
			}
			else
			{

				//transaction begin

				IDesignerHost dhs = (IDesignerHost)GetService (typeof (IDesignerHost));
				DesignerTransaction tr = null;
				// Groups the following property changes into one designer transaction, which
				// Commit ends.
				tr = dhs.CreateTransaction("Load Components");
                
				PropertyDescriptor prop = TypeDescriptor.GetProperties (this.Component)["ServerName"];
				// Setting through TypeDescriptor lets the designer register the change. A property
				// that is missing, or whose type differs, is skipped.
				if(prop != null)
					if(prop.PropertyType == typeof(System.String))
						prop.SetValue(this.Component, data.ServerName);

				prop = TypeDescriptor.GetProperties (this.Component)["ItemName"];
				if(prop != null)
					if(prop.PropertyType == typeof(System.String))
					{
						// Array items get "[]" appended to the name; this also changes the dropped
						// data object.
						if(data.dimension > 0)
							data.ItemName += "[]";
						prop.SetValue(this.Component, data.ItemName);
					}

				prop = TypeDescriptor.GetProperties (this.Component)["AccessRights"];
				if(prop != null)
					if(prop.PropertyType == typeof(xhmiAccessRights))
						prop.SetValue(this.Component, data.AccessRights);

				prop = TypeDescriptor.GetProperties (this.Component)["ItemType"];
				if(prop != null)
					if(prop.PropertyType == typeof(xhmiItemType))
						prop.SetValue(this.Component, data.ItemType);

				ISelectionService selService = (ISelectionService)GetService (typeof (ISelectionService));

				if (null != selService) 
				{
					// Clears the selection and then selects this component again, so selection
					// listeners see a change after the new values are set.
					object[] noComps = {};
					selService.SetSelectedComponents (noComps);
					object[] comps = {this.Component};
					selService.SetSelectedComponents (comps);
				}
				tr.Commit();
				//transaction end
				EndFlashing();

			}

		}

		#endregion
	}
}
