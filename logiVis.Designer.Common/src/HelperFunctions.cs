/*
 * Loads a bitmap by copying a file's bytes into a memory stream, so the returned Bitmap reads from
 * memory and not from the file.
 */
using System.IO;
using System.Drawing;

namespace vellaro.logiVis.Designer.Common
{
	public static class HelperFunctions {
		public static Bitmap GetUnlockedBitmapFromFile(string pFileName) {
			FileStream fs = new FileStream(pFileName, FileMode.Open, FileAccess.Read);

			int leng;
			MemoryStream ms = new MemoryStream();
			byte[] tBuffer = new byte[32768];
			do {
				leng = fs.Read(tBuffer, 0, tBuffer.Length);
				if (leng > 0) {
					ms.Write(tBuffer, 0, leng);
				}
			} while (leng > 0);
			// The file handle is released before decoding; ms stays open because the Bitmap reads
			// from it.
			fs.Close();
			ms.ToArray();
			// Writing left the position at the end, so it is rewound before decoding.
			ms.Position = 0;
			return new Bitmap(ms);
		}
	}
}
