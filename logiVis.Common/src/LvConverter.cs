/*
 * Turns setting strings into a Font, a Color or a value of a requested type. The three static
 * methods share no state and can be called in any order. ConvertToFont reads a semicolon-separated
 * "name;sizeunit;styles" string, ConvertToColor reads comma-separated components or a colour name,
 * and ConvertToType picks a System.Convert call by the requested type. ConvertToColor and
 * ConvertToType catch conversion errors and fall back to a default or to the input string;
 * ConvertToFont lets parse errors propagate to its caller.
 */
using System;
using System.Drawing;
using System.Globalization;

namespace vellaro.logiVis.Common
{
    /// <summary>
    /// Converter
    /// </summary>
    public class LvConverter
    {
        /// <summary>
        /// Gets a font from a string representation
        /// (font;size[display|doc|pt|in|mm|px|world]; [Regular|Bold ...])
        /// </summary>
        /// <param name="pValue">String representation of a font</param>
        /// <returns>Font</returns>
        public static Font ConvertToFont(string pValue)
        {
            // Trim the value
            String lTrimmedValue = pValue.Trim();

            // Default font attrivutes
            FontStyle lStyle = FontStyle.Regular;
            // Defaults used when the string leaves out a size, unit or style: 10 pixels, regular.
            Single lEmSize = 10.0f;
            String lFontUnit = "px";
            GraphicsUnit lUnit = GraphicsUnit.Pixel;

            // Fallback font
            if (lTrimmedValue.Length == 0)
            {
                // An empty or whitespace-only value gives Arial 10 regular. This Font constructor
                // takes no unit, so its size is in points, not the pixel default set above.
                return new Font("Arial", lEmSize, lStyle);
            }

            // Splitting all the values
            String[] lValueArray = lTrimmedValue.Split(';');
            if (lValueArray.Length < 1)
            {
                return new Font("Arial", lEmSize, lStyle);
            }

            // Determining the name of the font
            String lFontName = lValueArray[0];

            // Determining the size and the unit
            if (lValueArray.Length > 1)
            {
                // Determining the font size
                for (int i = 0; i < lValueArray[1].Length; i++)
                {
                    // The number ends at the first letter. For "12.5mm", i is 4, the size is 12.5
                    // and the unit is "mm".
                    if (Char.IsLetter(lValueArray[1][i]))
                    {
                        // The invariant culture makes the decimal point a dot on every machine. A
                        // part that starts with a letter, such as "pt", leaves an empty number,
                        // and the conversion throws out of this method.
                        lEmSize = (Single)Convert.ToDouble(lValueArray[1].Substring(0, i), System.Globalization.CultureInfo.InvariantCulture);
                        // The unit is everything from the first letter on, so "12pt bold" would
                        // give "pt bold" and match no case below.
                        lFontUnit = lValueArray[1].Substring(i);
                        break;
                    }
                }

                // Mapping the unit
                switch (lFontUnit)
                {
                    // Unit names are matched case-sensitively, so "PT" falls through to the
                    // default.
                    case "display":
                        lUnit = GraphicsUnit.Display;
                        break;
                    case "doc":
                        lUnit = GraphicsUnit.Document;
                        break;
                    case "pt":
                        lUnit = GraphicsUnit.Point;
                        break;
                    case "in":
                        lUnit = GraphicsUnit.Inch;
                        break;
                    case "mm":
                        lUnit = GraphicsUnit.Millimeter;
                        break;
                    case "px":
                        lUnit = GraphicsUnit.Pixel;
                        break;
                    case "world":
                        lUnit = GraphicsUnit.World;
                        break;
                    // An unknown unit keeps the pixel default.
                    default:
                        break;
                }
            }

            // Determining the FontStyle(s)
            if (lValueArray.Length > 2)
            {
                // Every part from the third on is scanned, and one part may name several styles.
                for (int i = 2; i < lValueArray.Length; i++)
                {
                    String lStyleString = lValueArray[i];

                    // Matching is a case-insensitive substring search, so "BoldItalic" sets both
                    // Bold and Italic. Regular is the zero flag and adds nothing to the styles
                    // already set.
                    if (lStyleString.IndexOf("Regular", System.StringComparison.OrdinalIgnoreCase) != -1)
                    {
                        lStyle = lStyle;
                    }
                    if (lStyleString.IndexOf("Bold", System.StringComparison.OrdinalIgnoreCase) != -1)
                    {
                        // Styles are OR-ed together, so "Arial;12pt;Bold;Underline" gives Bold |
                        // Underline.
                        lStyle = lStyle | FontStyle.Bold;
                    }
                    if (lStyleString.IndexOf("Italic", System.StringComparison.OrdinalIgnoreCase) != -1)
                    {
                        lStyle = lStyle | FontStyle.Italic;
                    }
                    if (lStyleString.IndexOf("Strikeout", System.StringComparison.OrdinalIgnoreCase) != -1)
                    {
                        lStyle = lStyle | FontStyle.Strikeout;
                    }
                    if (lStyleString.IndexOf("Underline", System.StringComparison.OrdinalIgnoreCase) != -1)
                    {
                        lStyle = lStyle | FontStyle.Underline;
                    }
                }
            }

            // Creating the font
            return new Font(lFontName, lEmSize, lStyle, lUnit);
        }

        /// <summary>
        /// Converts a string value to a color type
        /// </summary>
        /// <param name="pValue">String value of a color</param>
        /// <param name="pDefaultColor">Default color</param>
        /// <returns>Color type</returns>
        public static Color ConvertToColor(string pValue, Color pDefaultColor)
        {
            try
            {
                // Only a comma after the first character selects the component form. Any other
                // value is treated as a colour name, such as "Red".
                if (pValue.IndexOf(',') > 0)
                {
                    String[] lString = pValue.Split(',');
                    if (lString.Length == 3)
                    {
                        // Three parts are red, green and blue with full alpha, so "255,0,0" is
                        // opaque red. A part outside 0 to 255 throws, and the catch returns the
                        // default.
                        return Color.FromArgb(Convert.ToInt32(lString[0], CultureInfo.InvariantCulture),
                                              Convert.ToInt32(lString[1], CultureInfo.InvariantCulture),
                                              Convert.ToInt32(lString[2], CultureInfo.InvariantCulture));
                    }
                    else if (lString.Length == 4)
                    {
                        // With four parts, alpha comes first: "128,0,0,255" is half-transparent
                        // blue.
                        return Color.FromArgb(Convert.ToInt32(lString[0], CultureInfo.InvariantCulture),
                                              Convert.ToInt32(lString[1], CultureInfo.InvariantCulture),
                                              Convert.ToInt32(lString[2], CultureInfo.InvariantCulture),
                                              Convert.ToInt32(lString[3], CultureInfo.InvariantCulture));
                    }
                }
                else
                {
                    // FromName does not throw for an unknown name. It returns a colour whose ARGB
                    // value is zero, so such names never reach the default.
                    return Color.FromName(pValue);
                }
            }
            catch
            {
                return pDefaultColor;
            }

            // Reached for component lists with other than three or four parts, such as "1,2".
            return pDefaultColor;
        }

        /// <summary>
        /// Converts a string value to a specific Propertytype
        /// </summary>
        /// <param name="pPropValue">Property values as a string</param>
        /// <param name="pPropertyType">Type to convert the string value to</param>
        /// <returns>Converted value</returns>
        public static Object ConvertToType(String pPropValue, Type pPropertyType)
        {
            // These conversions pass no format provider, so they use the current culture, unlike
            // the invariant parsing in the two methods above. Any failure returns the input
            // string, so a caller cannot rely on getting the requested type back.
            try
            {
                if (pPropertyType == typeof(System.Boolean))
                {
                    // Only "True" or "False", in any letter case, convert. An input such as "1"
                    // throws and comes back as the string.
                    return Convert.ToBoolean(pPropValue);
                }
                else if (pPropertyType == typeof(System.Byte))
                {
                    return Convert.ToByte(pPropValue);
                }
                else if (pPropertyType == typeof(System.Char))
                {
                    return Convert.ToChar(pPropValue);
                }
                else if (pPropertyType == typeof(System.DateTime))
                {
                    // Date formats follow the current culture, so the same string can parse
                    // differently on machines with other culture settings.
                    return Convert.ToDateTime(pPropValue);
                }
                else if (pPropertyType == typeof(System.Decimal))
                {
                    return Convert.ToDecimal(pPropValue);
                }
                else if (pPropertyType == typeof(System.Double))
                {
                    return Convert.ToDouble(pPropValue);
                }
                else if (pPropertyType == typeof(System.Int16))
                {
                    return Convert.ToInt16(pPropValue);
                }
                else if (pPropertyType == typeof(System.Int32))
                {
                    return Convert.ToInt32(pPropValue);
                }
                else if (pPropertyType == typeof(System.Int64))
                {
                    return Convert.ToInt64(pPropValue);
                }
                else if (pPropertyType == typeof(System.SByte))
                {
                    return Convert.ToSByte(pPropValue);
                }
                else if (pPropertyType == typeof(System.Single))
                {
                    return Convert.ToSingle(pPropValue);
                }
                else if (pPropertyType == typeof(System.String))
                {
                    return Convert.ToString(pPropValue);
                }
                else if (pPropertyType == typeof(System.UInt16))
                {
                    return Convert.ToUInt16(pPropValue);
                }
                else if (pPropertyType == typeof(System.UInt32))
                {
                    return Convert.ToUInt32(pPropValue);
                }
                else if (pPropertyType == typeof(System.UInt64))
                {
                    return Convert.ToUInt64(pPropValue);
                }
                else if (pPropertyType == typeof(System.Drawing.Point))
                {
                    // A point may be separated by a comma or a semicolon, so "3;4" and "3,4" both
                    // give (3, 4).
                    String[] lVector = pPropValue.Split(new char[] { ',', ';' });
                    if (lVector.Length == 2)
                    {
                        return new Point(Convert.ToInt32(lVector[0]), Convert.ToInt32(lVector[1]));
                    }
                    else
                    {
                        // This exception is caught just below, so the caller receives the raw
                        // string, not the exception.
                        throw new LvException("Wrong format to build an System.Drawing.Point object");
                    }
                }
                else
                {
                    // Types not listed here are returned as the unchanged string.
                    return pPropValue;
                }
            }
            catch
            {
                return pPropValue;
            }
        }
    }
}
