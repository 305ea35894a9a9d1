/*
 * A picture control that keeps reloading an image from a path or URL and draws it stretched over
 * its client area. Initialize builds the full URL according to PicturePathCategory, wraps it in an
 * LvBitmap and starts a background thread. While the parent is visible, that thread reloads the
 * bitmap about every RefreshRate milliseconds and invalidates the control. OnPaint then draws the
 * picture over the container background or the back color. StopRefresh, called from Dispose,
 * aborts and joins the thread.
 */
namespace vellaro.logiVis.ControlLib
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Drawing;
	using System.Threading;
	using System.Windows.Forms;
	using vellaro.logiVis.Common;
	using vellaro.logiVis.Model;
	using vellaro.logiVis.ControlHost;

	[Designer(typeof(DynPictureViewDesigner))]
	[ToolboxBitmap(typeof(PictureBox))]
	public partial class DynPictureView : LvBaseControl, ILvTagView, ILvRefLocator
	{
		public enum PathCategory
		{
			Absolute,
			RelativeToWebserver,
			RelativeToProjectDirectory
		}
		private AutoResetEvent		mAutoEvent;
		private Thread				mRefreshThread;
		/// <summary>
		/// The refresh loop checks this at the start of each pass; nothing in this class sets it
		/// back to false.
		/// </summary>
		private bool				mStopRefreshing;
		private string				mPicturePathProperty;
		private string				mPicturePath;
		private PathCategory		mPicturePathCategory;
		private int					mRefreshRate;
		private LvBitmap			mBitmapToDraw;
		private ILvRefResolver		mRefResolver;
		private Bitmap				mRefContainerBackground;

		/// <summary>
		/// Static, so every DynPictureView shares one lock and reloads never overlap across
		/// instances.
		/// </summary>
		static private object		mRefreshLock = new object();
		private List<LvTagBase>		mTags = new List<LvTagBase>();

		public event LvDataExchange.DataChangedEventHandler DataChanged;

		//Designer
		public DynPictureView()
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

		[Category("Picture")]
		[DefaultValue(PathCategory.Absolute)]
		public PathCategory PicturePathCategory
		{
			get{return mPicturePathCategory;}
			set
			{
				mPicturePathCategory = value;
				// Resets the working path to the raw property text. The URL is only rebuilt in
				// Initialize, and mBitmapToDraw is not recreated here.
				mPicturePath = mPicturePathProperty;
				LoadPictureFromURL();
			}
		}

		[Category("Picture")]
		public int RefreshRate
		{
			get{return mRefreshRate;}
			set
			{
				// Values under 200 ms are raised to 200, so 50 becomes 200.
				if(value < 200)
				{
					value = 200;
				}
				if(value > Int32.MaxValue)
				{
					value = Int32.MaxValue;
				}
			
				mRefreshRate = value;
			}
		}

		[Category("Picture")]
		[DefaultValue(0)]
		public string PicturePath
		{
			get{return mPicturePathProperty;}
			set
			{
				mPicturePathProperty = value;
				mPicturePath = mPicturePathProperty;
				LoadPictureFromURL();
			}
		}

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

		public bool IsRunning
		{
			get
			{
				if(mRefreshThread != null)
				{
					// Join(0) returns at once and gives false while the thread still runs. A
					// finished thread is released through Free, so this getter also clears the
					// thread field and closes the wait handle.
					if(mRefreshThread.Join(0) == false)
					{
						return true;
					}
					else
					{
						Free();
					}
				}
				return false;
			}
		}

		#endregion

		private void mTimerRefresh_Tick(object sender, EventArgs e)
		{
			LoadPictureFromURL();
		}

		private void Free()
		{
			mRefreshThread = null;
			// This may only run after the refresh thread has ended, because DoRefresh waits on
			// this handle.
			mAutoEvent.Close();
			mAutoEvent = null;
		}

		private void StartRefresh()
		{
			mAutoEvent = new AutoResetEvent(false);
			mRefreshThread = new Thread(new ThreadStart(DoRefresh));
			mRefreshThread.Name = Name + "_RefreshThread";
			mRefreshThread.Start();
		}
		private void StopRefresh()
		{
			mStopRefreshing = true;
			if (IsRunning)
			{
				// Abort interrupts the loop, even during its wait. WaitForStop then blocks until
				// the thread is gone and only then closes the handle.
				mRefreshThread.Abort();
				WaitForStop();
			}
		}
		private void WaitForStop()
		{
			if (mRefreshThread != null)
			{
				mRefreshThread.Join();
				Free();
			}
		}

		internal void DoRefresh()
		{
			while (!mStopRefreshing)
			{
				if(this.Parent != null && this.Parent.Visible == true)
				{
					if(ControlHost != null)
					{
						ControlHost.LogMessage(Name, "INF", Name + ": Refreshing picture from URL '" + mPicturePath + "'");
					}
					LoadPictureFromURL();
				}
				mAutoEvent.WaitOne(mRefreshRate, false);
			}
		}
		private void BuildURL(string pProjectURLBase, string pPictPath)
		{
			// Take a base with scheme and authority S and folder F, and a path P. Absolute yields
			// P, RelativeToProjectDirectory yields the base followed directly by P, and
			// RelativeToWebserver yields S + "/" + P, which drops F. Plain concatenation means the
			// base must end in a separator.
			switch(mPicturePathCategory)
			{
				case PathCategory.Absolute:
				{
					mPicturePath = mPicturePathProperty;
					break;
				}
				case PathCategory.RelativeToProjectDirectory:
				{
					mPicturePath = pProjectURLBase + mPicturePathProperty;
					break;
				}
				case PathCategory.RelativeToWebserver:
				{
					Uri uriProjURLBase = new Uri(pProjectURLBase);
					mPicturePath = uriProjURLBase.GetLeftPart(UriPartial.Authority) + @"/" + mPicturePathProperty;
					break;
				}
				default:	mPicturePath = "";	break;
			}
		}

		private void LoadPictureFromURL()
		{
			if(Parent == null || (Parent != null && Parent.Visible == false))
			{
				return;
			}

			try
			{
				if(mBitmapToDraw != null)
				{
					// Only one thread can reload at a time
					lock (mRefreshLock)
					{
						mBitmapToDraw.ReloadBitmap();
					}
					Invalidate();
				}
			}
			catch(Exception ex)
			{
				if(ControlHost != null)
				{
					ControlHost.LogMessage(Name, "ERR", ex.Message);
				}
				else
				{
					Console.WriteLine(ex.Message);
				}
			}
		}

		/// <summary>
		/// Left empty so the background is drawn only in OnPaint. There it is skipped when the
		/// picture or the container background already covers the area.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs e)
		{
		}
		protected override void OnPaint(PaintEventArgs e)
		{
			bool drawBackColor = true;
			if(BackColor == Color.Transparent)
			{
				if(ContainerBackground != null)
				{
					// Copies the part of the container background that lies under this control. At
					// Location (30, 40) with size 100x50, the source rectangle is (30, 40, 100,
					// 50).
					e.Graphics.DrawImage(ContainerBackground, ClientRectangle, new Rectangle(Location.X, Location.Y, Width, Height), GraphicsUnit.Pixel);
				}
				drawBackColor = false;
			}

			if(mBitmapToDraw != null && mBitmapToDraw.Bitmap != null)
			{
				if (Environment.OSVersion.Platform == PlatformID.Win32NT)
				{
					//We're running on Windows
					e.Graphics.DrawImage(mBitmapToDraw.Bitmap, ClientRectangle, 0, 0, mBitmapToDraw.Bitmap.Width, mBitmapToDraw.Bitmap.Height, GraphicsUnit.Pixel);
				}
				else
				{
					//We're probably running on Mono/Linux so we need to set the transparency
					e.Graphics.DrawImage(mBitmapToDraw.Bitmap, ClientRectangle, 0, 0, mBitmapToDraw.Bitmap.Width, mBitmapToDraw.Bitmap.Height, GraphicsUnit.Pixel, mBitmapToDraw.ImageAttributes);
				}
				drawBackColor = false;
			}

			// The back color is painted only when it is not Transparent and no bitmap was drawn.
			if(drawBackColor == true)
			{
				base.OnPaintBackground(e);
			}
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
			SetValue(this, pDataTag.TagName, pDataTag.ValueRaw.ToString());
		}

		#endregion

		public override void Initialize(string pProjectURLBase, ILvControlHost pControlHost, bool pLoggingEnabled)
		{
			base.Initialize (pProjectURLBase, pControlHost, pLoggingEnabled);

			// BuildURL runs only when a path was set; otherwise the bitmap is created with the
			// empty or null path.
			if(String.IsNullOrEmpty(mPicturePath) == false)
			{
				BuildURL(pProjectURLBase, mPicturePathProperty);
			}

			mBitmapToDraw = new LvBitmap(mPicturePath);
			// Each call starts another thread and wait handle and replaces the references held
			// before.
			StartRefresh();
		}

		#region ILvRefLocator Members

		public void SetRefResolver(ILvRefResolver pRefResolver)
		{
			mRefResolver = pRefResolver;
		}

		public List<string> GetReferences()
		{
			return null;
		}

		#endregion


	}
}
