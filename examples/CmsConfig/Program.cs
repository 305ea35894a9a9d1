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
        /// <summary>
        /// The exit code is 0 after a successful round trip and 1 for an unrecognised root.
        /// </summary>
        private static int Main(string[] pArgs)
        {
            // The bytes are read once and parsed twice, first for the root name and then by the
            // serializer, each time from a new MemoryStream.
            byte[] lData = pArgs.Length > 0 ? File.ReadAllBytes(pArgs[0]) : velleNex.Config.Properties.Resources.Hardware;
            string lRoot;
            using (XmlReader lReader = XmlReader.Create(new MemoryStream(lData)))
            {
                // MoveToContent skips the declaration, comments and whitespace up to the root. Any
                // other node type gives an empty name, which matches no class below.
                lRoot = lReader.MoveToContent() == XmlNodeType.Element ? lReader.LocalName : "";
            }
            // Only the local name is compared, so the namespace is ignored; for example
            // <HardwareKonfiguration> selects HardwareKonfiguration_CMU2HW.
            Type lType = lRoot == "HardwareKonfiguration" ? typeof(HardwareKonfiguration_CMU2HW)
                : lRoot == "AnalyseKonfiguration" ? typeof(AnalysisConfiguration_CMU2AN)
                : lRoot == "MessbedingungKonfiguration" ? typeof(MeasuringConditionKonfiguration_CMU2MC) : null;
            if (lType == null)
            {
                Console.Error.WriteLine("Unknown root element '" + lRoot + "'");
                return 1;
            }
            XmlSerializer lSerializer = new XmlSerializer(lType);
            object lConfig = lSerializer.Deserialize(new MemoryStream(lData));
            Print(lRoot, lConfig, "");

            XmlSerializerNamespaces lNamespaces = new XmlSerializerNamespaces();
            // Mapping the empty prefix to the empty namespace stops the serializer from adding its
            // default xsi and xsd declarations to the written root.
            lNamespaces.Add("", "");
            TextWriter lWriter = pArgs.Length > 1 ? new StreamWriter(pArgs[1]) : Console.Out;
            lSerializer.Serialize(lWriter, lConfig, lNamespaces);
            lWriter.WriteLine();
            lWriter.Flush();
            // Only a file writer is closed; Console.Out is flushed above but stays open.
            if (pArgs.Length > 1)
            {
                lWriter.Close();
            }
            return 0;
        }

        // Prints the values an object holds; child objects and collections indented below it.
        private static void Print(string pName, object pValue, string pIndent)
        {
            Console.WriteLine(pIndent + pName + ": " + pValue.GetType().Name);
            foreach (PropertyInfo lProp in pValue.GetType().GetProperties())
            {
                EditorBrowsableAttribute lBrowsable = lProp.GetCustomAttribute<EditorBrowsableAttribute>();
                // XmlSerializer's "Specified" flags and properties hidden from the editor are
                // bookkeeping, not configuration values.
                if (lProp.Name.EndsWith("Specified") || (lBrowsable != null && lBrowsable.State == EditorBrowsableState.Never))
                {
                    continue;
                }
                object lValue = lProp.GetValue(pValue);
                if (lValue == null)
                {
                    continue;
                }
                // Strings must be tested before IEnumerable, because a string is also a sequence
                // of chars and would otherwise be printed one char at a time.
                if (lValue is string || lValue.GetType().IsValueType)
                {
                    Console.WriteLine(pIndent + "  " + lProp.Name + " = " + lValue);
                }
                else if (lValue is IEnumerable lItems)
                {
                    int lIndex = 0;
                    foreach (object lItem in lItems)
                    {
                        // Each item is named after the collection property with its position, e.g.
                        // Channels[0], Channels[1], and indented one level deeper.
                        Print(lProp.Name + "[" + lIndex++ + "]", lItem, pIndent + "  ");
                    }
                }
                else
                {
                    Print(lProp.Name, lValue, pIndent + "  ");
                }
            }
        }
    }
}
