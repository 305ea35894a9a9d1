/*
 * Describes one dynamic image entry: a value range Min..Max plus an image path, whose bitmap is
 * fetched from the control host on first access. ReadDynImage parses such an entry from an XML
 * node's Min, Max and FileName child elements. It reports through its return value whether all
 * three were present.
 */
using System;
using System.Xml;
using System.Globalization;
using vellaro.logiVis.Common;
using vellaro.logiVis.ControlHost;

namespace vellaro.logiVis.View {
   public class LvDynImage {
      private int mMin;
      /// <summary>
      /// These field defaults never survive construction, because the constructor always assigns
      /// both Min and Max.
      /// </summary>
      private int mMax = int.MaxValue;
      private string mImgPath;
      private string mImgBasePath;
      private LvBitmap mImg;

      private ILvControlHost mControlHost;

      public LvDynImage(int pMin, int pMax, string pImgPath, string pImgBasePath, ILvControlHost pControlHost) {
         Min = pMin;
         Max = pMax;
         ImgPath = pImgPath;
         ImgBasePath = pImgBasePath;
         mControlHost = pControlHost;
      }
      public int Min {
         get { return mMin; }
         set { mMin = value; }
      }
      public int Max {
         get { return mMax; }
         set { mMax = value; }
      }
      public string ImgPath {
         get { return mImgPath; }
         set { mImgPath = value; }
      }
      public string ImgBasePath {
         get { return mImgBasePath; }
         set { mImgBasePath = value; }
      }
      // This Img loads lazy!
      public LvBitmap Img {
         // Loads through the host from ImgBasePath + ImgPath, joined by plain concatenation, so
         // the base path must carry its own trailing separator. A null result is not stored, so
         // the lookup is tried again on the next access.
         get {
            if (mImg == null && mControlHost != null) {
               mImg = mControlHost.GetLvBitmap(ImgBasePath + ImgPath);
            }
            return mImg;
         }
         set { mImg = value; }
      }

      /// <summary>
      /// The outputs stay at zero and empty unless Min, Max and a non-empty FileName are all
      /// present; on false, any partial values are discarded. When an element appears twice, the
      /// later one wins. Values are parsed with the invariant culture, so a missing or non-numeric
      /// value attribute throws FormatException.
      /// </summary>
      public static bool ReadDynImage(XmlNode pXmlNode, out int pMin, out int pMax, out string pImgPath) {
         bool myHasImgpath = false;
         bool myHasMin = false;
         bool myHasMax = false;

         int myMin = 0;
         int myMax = 0;
         pMin = myMin;
         pMax = myMax;
         string myFilename = "";
         pImgPath = "";

         if (pXmlNode.HasChildNodes) {
            XmlNodeList myNodeList = pXmlNode.ChildNodes;
            foreach (XmlNode myNode in myNodeList) {
               XmlElement myDynChild = (XmlElement)myNode;
               switch (myDynChild.Name) {
                  case "Max":
                     myMax = Convert.ToInt32(myDynChild.GetAttribute("value"), CultureInfo.InvariantCulture);
                     myHasMax = true;
                     break;
                  case "Min":
                     myMin = Convert.ToInt32(myDynChild.GetAttribute("value"), CultureInfo.InvariantCulture);
                     myHasMin = true;
                     break;
                  case "FileName":
                     myFilename = myDynChild.GetAttribute("value");
                     myHasImgpath = true;
                     break;
               }
            }
         }

         if (myHasMax && myHasMin && myHasImgpath && !string.IsNullOrEmpty(myFilename)) {
            pMin = myMin;
            pMax = myMax;
            pImgPath = myFilename;
            return true;
         } else {
            return false;
         }
      }
   } //End Class LvDynImage
} //End Namespace
