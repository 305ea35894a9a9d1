/*
 * A user control that fills itself with a docked WebBrowser and navigates it whenever the Website
 * property is assigned.
 */
namespace vellaro.logiVis.ControlLib
{
	using System;
	using System.Diagnostics;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;

	public class Browser : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.WebBrowser mWebBrowser;
		private System.Windows.Forms.WebBrowser mWebBrowserNew = new WebBrowser();
		
		private string mWebSiteURL;
		private System.ComponentModel.IContainer components = null;

		//Designer
		public Browser()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		//Properties
		[Category("Web")]
		[DefaultValue(0)]
		public string Website
		{
			get{return mWebSiteURL;}
			set
			{
				mWebSiteURL = value;
				// Navigation runs on every assignment, even when the same URL is set again.
				LoadNewWebSite();
			}
		}

		private void LoadNewWebSite()
		{
			try
			{
				// new Uri throws for null, empty or relative text; the exception is caught below,
				// so Navigate is not called.
				mWebBrowser.Navigate(new Uri(mWebSiteURL));
			}
			catch(Exception ex)
			{
				// Failures go only to the trace output, tagged with the control's Name; the caller
				// is not told.
				Trace.WriteLine(this.Name + ": Error: " + ex.Message);
			}
		}

		// Die verwendeten Ressourcen bereinigen.
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
				if(mWebBrowser != null)
				{
					mWebBrowser.Dispose();
				}
			}
			if( disposing )
			{
				mWebBrowserNew.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Vom Komponenten-Designer generierter Code
		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung.
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			this.mWebBrowser = new System.Windows.Forms.WebBrowser();
			this.SuspendLayout();
			// 
			// mWebBrowser
			// 
			this.mWebBrowser.Dock = System.Windows.Forms.DockStyle.Fill;
			this.mWebBrowser.Location = new System.Drawing.Point(0, 0);
			this.mWebBrowser.Name = "mWebBrowser";
			this.mWebBrowser.Size = new System.Drawing.Size(150, 150);
			// 
			// Browser
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.Controls.Add(this.mWebBrowser);
			this.Name = "Browser";
			this.ResumeLayout(false);

		}
		#endregion
	}
}
