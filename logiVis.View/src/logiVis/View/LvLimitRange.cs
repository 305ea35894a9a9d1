/*
 * Holds an inclusive numeric range, reads a pair of bounds from XML child elements, and tests
 * values against it. ReadLimitRange is static and yields only the two numbers, so a caller builds
 * the range from them. CheckValue accepts a value only if it converts to double and lies within
 * Min and Max.
 */
using System;
using System.Globalization;
using System.Xml;

namespace vellaro.logiVis.View
{
    /// <summary>
    /// Range with a minimum and a maximum limit.
    /// </summary>
    public class LvLimitRange
    {
        private double mMin;
        private double mMax;

        public LvLimitRange(double pMin, double pMax)
        {
            Min = pMin;
            Max = pMax;
        }

        /// <summary>
        /// Limit minimum
        /// </summary>
        public double Min
        {
            get
            {
                return mMin;
            }
            set
            {
                mMin = value;
            }
        }

        /// <summary>
        /// Limit maximum
        /// </summary>
        public double Max
        {
            get
            {
                return mMax;
            }
            set
            {
                mMax = value;
            }
        }

        /// <summary>
        /// Both out values are zeroed first, so they are 0 when false is returned. True needs both
        /// a Maximum and a Minimum child; if either repeats, the last one wins. Min greater than
        /// Max is not checked.
        /// </summary>
        public static bool ReadLimitRange(XmlNode pXmlNode, out double pMin, out double pMax)
        {
            double lMin = pMin = pMax = (double)0;  // set min und max to zero and init min and max with load data
            double lMax = lMin;
            bool lMaxFlag = false, lMinFlag = false;

            if (pXmlNode.HasChildNodes)
            {
                XmlNodeList lChildNodes = pXmlNode.ChildNodes;
                foreach (XmlNode lNode in lChildNodes)
                {
                    // Every child node must be an element, since the cast throws for any other
                    // node kind.
                    XmlElement lChildElement = (XmlElement)lNode;
                    switch (lChildElement.Name)
                    {
                        case "Maximum":
                            // The invariant culture makes '.' the decimal separator whatever the
                            // UI culture is, so "2.5" reads as 2.5.
                            lMax = Convert.ToDouble(lChildElement.GetAttribute("value"),
                                                    CultureInfo.InvariantCulture);
                            lMaxFlag = true;
                            break;
                        case "Minimum":
                            lMin = Convert.ToDouble(lChildElement.GetAttribute("value"),
                                                    CultureInfo.InvariantCulture);
                            lMinFlag = true;
                            break;
                        default:
                            // do nothing, ignore item
                            break;
                    }
                }
            }
            if (lMaxFlag && lMinFlag)
            {
                pMin = lMin;
                pMax = lMax;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Example with range 0..10: "7" gives 7.0 and true, 10 gives true because both ends are
        /// inclusive, and 11 gives false. Input that cannot convert, such as "abc" or null, throws
        /// inside the try and gives false. The null provider means strings are parsed in the
        /// current culture.
        /// </summary>
        internal bool CheckValue(object pValue)
        {
            try
            {
                double lValue = (double)Convert.ChangeType(pValue, typeof(double), null);
                if (lValue >= Min
                    && lValue <= Max)
                    return true;
            }
            catch
            {   // whenever something went wrong - we cannot determine if the value is out of bounds...
            }
            return false;
        }
    }
}
