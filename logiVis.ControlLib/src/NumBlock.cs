using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace vellaro.logiVis.ControlLib
{
	/// <summary>
	/// Keypad dialog of TagNumBlock. It shows the current value; the first digit or decimal point
	/// starts a new number, backspace edits the shown one. OK stores the typed number in
	/// MRueckgabewert, Cancel leaves the start value there. The decimal separator is the one of the
	/// current culture.
	/// </summary>
	public class NumBlock : Form
	{
		private string mEntry;
		private bool mNewEntry = true;
		private double mRueckgabewert;
		private Label mDisplay;
		private string mDecimalSeparator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;

		public NumBlock(double pValue, int pBtnWidth, int pBtnHeight, int pSpacing, int pTextSize)
		{
			mRueckgabewert = pValue;
			mEntry = pValue.ToString(CultureInfo.CurrentCulture);

			Font lFont = new Font(FontFamily.GenericSansSerif, pTextSize);
			FormBorderStyle = FormBorderStyle.FixedToolWindow;
			StartPosition = FormStartPosition.Manual;
			ShowInTaskbar = false;
			MinimizeBox = false;
			MaximizeBox = false;
			ClientSize = new Size(4 * pBtnWidth + 5 * pSpacing, 5 * pBtnHeight + 6 * pSpacing);

			mDisplay = new Label();
			mDisplay.Font = lFont;
			mDisplay.BorderStyle = BorderStyle.Fixed3D;
			mDisplay.BackColor = Color.White;
			mDisplay.TextAlign = ContentAlignment.MiddleRight;
			mDisplay.Bounds = new Rectangle(pSpacing, pSpacing, 4 * pBtnWidth + 3 * pSpacing, pBtnHeight);
			mDisplay.Text = mEntry;
			Controls.Add(mDisplay);

			// Rows top to bottom, four keys each.
			string[] lKeys = { "7", "8", "9", "<-",
								 "4", "5", "6", "C",
								 "1", "2", "3", "+/-",
								 "0", mDecimalSeparator, "OK", "Esc" };
			for (int i = 0; i < lKeys.Length; i++)
			{
				Button lButton = new Button();
				lButton.Font = lFont;
				lButton.Text = lKeys[i];
				lButton.Bounds = new Rectangle(pSpacing + (i % 4) * (pBtnWidth + pSpacing),
					pSpacing + (i / 4 + 1) * (pBtnHeight + pSpacing), pBtnWidth, pBtnHeight);
				if (lKeys[i] == "OK")
				{
					lButton.DialogResult = DialogResult.OK;
					lButton.Click += new EventHandler(OK_Click);
					AcceptButton = lButton;
				}
				else if (lKeys[i] == "Esc")
				{
					lButton.DialogResult = DialogResult.Cancel;
					CancelButton = lButton;
				}
				else
				{
					lButton.Click += new EventHandler(Key_Click);
				}
				Controls.Add(lButton);
			}
		}

		/// <summary>
		/// The typed number after OK; the start value otherwise.
		/// </summary>
		public double MRueckgabewert
		{
			get { return mRueckgabewert; }
		}

		/// <summary>
		/// Applies one key: a digit, the decimal separator, "+/-", "&lt;-" (backspace) or "C" (clear).
		/// </summary>
		private void PressKey(string pKey)
		{
			if (pKey == "C")
			{
				mEntry = "0";
				mNewEntry = true;
			}
			else if (pKey == "<-")
			{
				mEntry = mEntry.Length > 0 ? mEntry.Substring(0, mEntry.Length - 1) : mEntry;
				if (mEntry == "" || mEntry == "-")
				{
					mEntry = "0";
					mNewEntry = true;
				}
				else
				{
					mNewEntry = false;
				}
			}
			else if (pKey == "+/-")
			{
				mEntry = mEntry.StartsWith("-") ? mEntry.Substring(1) : "-" + mEntry;
			}
			else
			{
				// The first digit or separator replaces the shown value.
				if (mNewEntry)
				{
					mEntry = "0";
					mNewEntry = false;
				}
				if (pKey == mDecimalSeparator)
				{
					if (mEntry.IndexOf(mDecimalSeparator, StringComparison.Ordinal) < 0)
						mEntry += pKey;
				}
				else if (mEntry == "0" || mEntry == "-0")
				{
					mEntry = mEntry.Substring(0, mEntry.Length - 1) + pKey;
				}
				else
				{
					mEntry += pKey;
				}
			}
			mDisplay.Text = mEntry;
		}

		private void Key_Click(object sender, EventArgs e)
		{
			PressKey(((Button)sender).Text);
		}

		private void OK_Click(object sender, EventArgs e)
		{
			mRueckgabewert = Double.Parse(mEntry, NumberStyles.Float, CultureInfo.CurrentCulture);
		}
	}
}
