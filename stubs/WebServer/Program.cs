// Stand-in for the web server that serves a project's files to the viewer, together with its SOAP
// run-time plug-in (the HTTPDRTSComm service that webSERVER in logiVis.Comm calls under
// /plugins/soap). It serves a folder over HTTP GET, asks for Basic authentication on the files it
// is told to protect, and answers every POST as a SOAP 1.1 rpc/encoded call GetValues or
// WriteString over a table of variables loaded at start from a values file. Written from the
// callers only.
//
// Command line:
//   WebServerStandIn.exe --port N --root FOLDER --values FILE
//                        [--protect "PATTERN;PATTERN"] [--user NAME] [--password TEXT]
// PATTERN is a path relative to the root, '/' separated, with * and ? wildcards (case-insensitive).
//
// Values file: one variable a line, "name<TAB>type<TAB>value" (any run of spaces or tabs between
// the parts; the value is the rest of the line). type is sent as xsi:type: int, double, boolean or
// string. Empty lines and lines starting with '#' are skipped. Writes change the table in memory
// only; WriteString answers 0 (written), -1 (unknown name) or -2 (value does not fit the type).
// The target (aTarget) is only written to the console log, one line per call
// ("GetValues TARGET name,name" / "WriteString TARGET name = value -> result").

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Security;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;

namespace WebServerStandIn
{
    class Program
    {
        const string SoapEnvNs = "http://schemas.xmlsoap.org/soap/envelope/";
        const string SoapEncNs = "http://schemas.xmlsoap.org/soap/encoding/";

        class Variable
        {
            public string mType;
            public string mValue;
        }

        static Dictionary<string, Variable> mTable = new Dictionary<string, Variable>();
        static string mRoot;
        static Regex mProtected;
        static string mAuthorization;

        static int Main(string[] pArgs)
        {
            int lPort = 0;
            string lValues = null;
            string lUser = "";
            string lPassword = "";
            for (int i = 0; i + 1 < pArgs.Length; i += 2)
            {
                string lValue = pArgs[i + 1];
                switch (pArgs[i])
                {
                    case "--port": lPort = int.Parse(lValue); break;
                    case "--root": mRoot = Path.GetFullPath(lValue); break;
                    case "--values": lValues = lValue; break;
                    case "--protect":
                        mProtected = new Regex("^(" + Regex.Escape(lValue).Replace(@"\*", ".*").Replace(@"\?", ".").Replace(";", "|") + ")$", RegexOptions.IgnoreCase);
                        break;
                    case "--user": lUser = lValue; break;
                    case "--password": lPassword = lValue; break;
                    default: lPort = -1; i = pArgs.Length; break;
                }
            }
            if (lPort <= 0 || mRoot == null || lValues == null || pArgs.Length % 2 != 0)
            {
                Console.Error.WriteLine("usage: WebServerStandIn.exe --port N --root FOLDER --values FILE [--protect \"PATTERN;PATTERN\"] [--user NAME] [--password TEXT]");
                return 2;
            }
            mAuthorization = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(lUser + ":" + lPassword));
            foreach (string lLine in File.ReadAllLines(lValues))
            {
                Match lMatch = Regex.Match(lLine, @"^\s*([^#\s]\S*)\s+(\S+)\s*(.*)");
                if (!lMatch.Success)
                    continue;
                Variable lVariable = new Variable();
                lVariable.mType = lMatch.Groups[2].Value;
                lVariable.mValue = Normalise(lVariable.mType, lMatch.Groups[3].Value);
                if (lVariable.mValue == null)
                    throw new FormatException("unknown type or value not of its type: " + lLine);
                mTable[lMatch.Groups[1].Value] = lVariable;
            }

            HttpListener lListener = new HttpListener();
            lListener.Prefixes.Add("http://127.0.0.1:" + lPort + "/");
            lListener.Start();
            Console.WriteLine("Listening on http://127.0.0.1:" + lPort + "/ (root " + mRoot + ", " + mTable.Count + " variables)");
            while (true)
            {
                HttpListenerContext lContext = lListener.GetContext();
                try
                {
                    Handle(lContext);
                }
                catch (Exception lException)
                {
                    Console.WriteLine("Error: " + lException.Message);
                    try { lContext.Response.StatusCode = 500; } catch { }
                }
                try { lContext.Response.Close(); } catch { }
            }
        }

        /// <summary>
        /// Gives the value in the schema's text form for its type, or null if it does not fit.
        /// Booleans accept any case and 0/1; numbers use '.' as decimal point.
        /// </summary>
        static string Normalise(string pType, string pValue)
        {
            CultureInfo lInvariant = CultureInfo.InvariantCulture;
            string lText = pValue.Trim().ToLowerInvariant();
            try
            {
                switch (pType)
                {
                    case "string": return pValue;
                    case "boolean": return lText == "1" || lText == "true" ? "true" : lText == "0" || lText == "false" ? "false" : null;
                    case "int": return int.Parse(lText, lInvariant).ToString(lInvariant);
                    case "double": return XmlConvert.ToString(double.Parse(lText, NumberStyles.Float, lInvariant));
                }
            }
            catch (FormatException) { }
            catch (OverflowException) { }
            return null;
        }

        static void Handle(HttpListenerContext pContext)
        {
            HttpListenerRequest lRequest = pContext.Request;
            HttpListenerResponse lResponse = pContext.Response;
            byte[] lData = null;
            if (lRequest.HttpMethod == "POST")
            {
                lResponse.ContentType = "text/xml; charset=utf-8";
                lData = Encoding.UTF8.GetBytes(HandleSoap(lRequest.InputStream));
            }
            else
            {
                string lRelativePath = Uri.UnescapeDataString(lRequest.Url.AbsolutePath).TrimStart('/');
                string lFile = Path.GetFullPath(Path.Combine(mRoot, lRelativePath));
                if (!lFile.StartsWith(mRoot + Path.DirectorySeparatorChar) || !File.Exists(lFile))
                {
                    lResponse.StatusCode = 404;
                }
                else if (mProtected != null && mProtected.IsMatch(lRelativePath) && lRequest.Headers["Authorization"] != mAuthorization)
                {
                    lResponse.StatusCode = 401;
                    lResponse.AddHeader("WWW-Authenticate", "Basic realm=\"project\"");
                }
                else
                {
                    lData = File.ReadAllBytes(lFile);
                }
            }
            if (lData != null)
            {
                lResponse.ContentLength64 = lData.Length;
                lResponse.OutputStream.Write(lData, 0, lData.Length);
            }
        }

        static string HandleSoap(Stream pInput)
        {
            XmlDocument lDocument = new XmlDocument();
            lDocument.XmlResolver = null;
            lDocument.Load(pInput);
            XmlElement lBody = (XmlElement)lDocument.GetElementsByTagName("Body", SoapEnvNs)[0];
            XmlElement lCall = (XmlElement)lBody.SelectSingleNode("*");
            string lTarget = Part(lBody, lCall, "aTarget").InnerText;
            string lAnswer;
            if (lCall.LocalName == "GetValues")
            {
                List<string> lNames = new List<string>();
                foreach (XmlNode lItem in Part(lBody, lCall, "aNames").ChildNodes)
                    lNames.Add(lItem.InnerText);
                StringBuilder lBuilder = new StringBuilder("<tns:GetValuesResponse><Result xsi:type=\"soapenc:Array\" soapenc:arrayType=\"types:RTSData[" + lNames.Count + "]\">");
                foreach (string lName in lNames)
                {
                    Variable lVariable;
                    // An unknown name gets an RTSData without iValue, which the client reads as null.
                    lBuilder.Append(mTable.TryGetValue(lName, out lVariable)
                        ? "<Item xsi:type=\"types:RTSData\"><iValue xsi:type=\"xsd:" + lVariable.mType + "\">" + SecurityElement.Escape(lVariable.mValue) + "</iValue></Item>"
                        : "<Item xsi:type=\"types:RTSData\" />");
                }
                lAnswer = lBuilder.Append("</Result></tns:GetValuesResponse>").ToString();
                Console.WriteLine("GetValues " + lTarget + " " + string.Join(",", lNames));
            }
            else if (lCall.LocalName == "WriteString")
            {
                string lName = Part(lBody, lCall, "aVarName").InnerText;
                string lValue = Part(lBody, lCall, "aValue").InnerText;
                int lResult = -1;
                Variable lVariable;
                if (mTable.TryGetValue(lName, out lVariable))
                {
                    string lNormalised = Normalise(lVariable.mType, lValue);
                    lResult = -2;
                    if (lNormalised != null)
                    {
                        lVariable.mValue = lNormalised;
                        lResult = 0;
                    }
                }
                lAnswer = "<tns:WriteStringResponse><Result xsi:type=\"xsd:short\">" + lResult + "</Result></tns:WriteStringResponse>";
                Console.WriteLine("WriteString " + lTarget + " " + lName + " = " + lValue + " -> " + lResult);
            }
            else
                throw new FormatException("unknown method " + lCall.LocalName);
            return "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"" + SoapEnvNs + "\" xmlns:soapenc=\"" + SoapEncNs +
                "\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\"" +
                " xmlns:tns=\"http://tempuri.org/HTTPDRTSComm/message/\" xmlns:types=\"http://tempuri.org/HTTPDRTSComm/type/\">" +
                "<soap:Body soap:encodingStyle=\"" + SoapEncNs + "\">" + lAnswer + "</soap:Body></soap:Envelope>";
        }

        /// <summary>
        /// The call's part of that name, following an rpc/encoded href="#id" to the multi-ref
        /// element in the body that it names.
        /// </summary>
        static XmlElement Part(XmlElement pBody, XmlElement pCall, string pName)
        {
            XmlElement lPart = (XmlElement)pCall.SelectSingleNode(pName);
            string lReference = lPart.GetAttribute("href");
            return lReference.StartsWith("#") ? (XmlElement)pBody.SelectSingleNode("*[@id='" + lReference.Substring(1) + "']") : lPart;
        }
    }
}
