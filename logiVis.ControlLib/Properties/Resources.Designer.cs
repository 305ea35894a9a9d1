// Strongly typed access to Properties/Resources.resx (category texts, messages and the
// WebCamControl button images), written in the layout of a generated resource class.
namespace vellaro.logiVis.ControlLib.Properties
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources()
        {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (ReferenceEquals(resourceMan, null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("vellaro.logiVis.ControlLib.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        internal static string PropCatColor
        {
            get
            {
                return ResourceManager.GetString("PropCatColor", resourceCulture);
            }
        }

        internal static string PropCatConnectionProperties
        {
            get
            {
                return ResourceManager.GetString("PropCatConnectionProperties", resourceCulture);
            }
        }

        internal static string PropCatDynamicProperties
        {
            get
            {
                return ResourceManager.GetString("PropCatDynamicProperties", resourceCulture);
            }
        }

        internal static string PropCatLine
        {
            get
            {
                return ResourceManager.GetString("PropCatLine", resourceCulture);
            }
        }

        internal static string PropCatRange
        {
            get
            {
                return ResourceManager.GetString("PropCatRange", resourceCulture);
            }
        }

        internal static string ErrorSetPropertyValue
        {
            get
            {
                return ResourceManager.GetString("ErrorSetPropertyValue", resourceCulture);
            }
        }

        internal static string FilterGraphicsFiles
        {
            get
            {
                return ResourceManager.GetString("FilterGraphicsFiles", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap arrowD
        {
            get
            {
                object obj = ResourceManager.GetObject("arrowD", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap arrowDL
        {
            get
            {
                object obj = ResourceManager.GetObject("arrowDL", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap arrowDR
        {
            get
            {
                object obj = ResourceManager.GetObject("arrowDR", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap arrowL
        {
            get
            {
                object obj = ResourceManager.GetObject("arrowL", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap arrowR
        {
            get
            {
                object obj = ResourceManager.GetObject("arrowR", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap arrowU
        {
            get
            {
                object obj = ResourceManager.GetObject("arrowU", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap arrowUL
        {
            get
            {
                object obj = ResourceManager.GetObject("arrowUL", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap arrowUR
        {
            get
            {
                object obj = ResourceManager.GetObject("arrowUR", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap PositHome
        {
            get
            {
                object obj = ResourceManager.GetObject("PositHome", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
    }
}
