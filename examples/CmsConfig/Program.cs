// Example: reads a CMS configuration document (the file named on the command line, or the embedded
// Hardware resource), deserialises it into the class of its root, prints what it holds and writes it back
// (to the second argument's file, or to stdout).
using System;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;
using qualelia.IoConfiguration.Xml.CMS;

namespace CmsConfig
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            byte[] pData = args.Length > 0 ? File.ReadAllBytes(args[0]) : velleNex.Config.Properties.Resources.Hardware;
            string mRoot;
            using (XmlReader pReader = XmlReader.Create(new MemoryStream(pData)))
            {
                mRoot = pReader.MoveToContent() == XmlNodeType.Element ? pReader.LocalName : "";
            }
            Type pType = mRoot == "HardwareKonfiguration" ? typeof(HardwareKonfiguration_CMU2HW)
                : mRoot == "AnalyseKonfiguration" ? typeof(AnalysisConfiguration_CMU2AN)
                : mRoot == "MessbedingungKonfiguration" ? typeof(MeasuringConditionKonfiguration_CMU2MC) : null;
            if (pType == null)
            {
                Console.Error.WriteLine("Unknown root element '" + mRoot + "'");
                return 1;
            }
            XmlSerializer pSerializer = new XmlSerializer(pType);
            object pConfig = pSerializer.Deserialize(new MemoryStream(pData));
            Print(mRoot, pConfig, "");

            XmlSerializerNamespaces pNamespaces = new XmlSerializerNamespaces();
            pNamespaces.Add("", "");
            TextWriter pWriter = args.Length > 1 ? new StreamWriter(args[1]) : Console.Out;
            pSerializer.Serialize(pWriter, pConfig, pNamespaces);
            pWriter.WriteLine();
            pWriter.Flush();
            if (args.Length > 1)
            {
                pWriter.Close();
            }
            return 0;
        }

        // Prints the values an object holds; child objects and collections indented below it.
        private static void Print(string name, object value, string indent)
        {
            Console.WriteLine(indent + name + ": " + value.GetType().Name);
            foreach (PropertyInfo pProp in value.GetType().GetProperties())
            {
                EditorBrowsableAttribute pBrowsable = pProp.GetCustomAttribute<EditorBrowsableAttribute>();
                if (pProp.Name.EndsWith("Specified") || (pBrowsable != null && pBrowsable.State == EditorBrowsableState.Never))
                {
                    continue;
                }
                object pValue = pProp.GetValue(value);
                if (pValue == null)
                {
                    continue;
                }
                if (pValue is string || pValue.GetType().IsValueType)
                {
                    Console.WriteLine(indent + "  " + pProp.Name + " = " + pValue);
                }
                else if (pValue is IEnumerable pItems)
                {
                    int mIndex = 0;
                    foreach (object pItem in pItems)
                    {
                        Print(pProp.Name + "[" + mIndex++ + "]", pItem, indent + "  ");
                    }
                }
                else
                {
                    Print(pProp.Name, pValue, indent + "  ");
                }
            }
        }
    }
}
