// Stand-in for the web server that serves a project's files to the viewer, together with its SOAP
// run-time plug-in (the HTTPDRTSComm service that webSERVER in logiVis.Comm calls under
// /plugins/soap). It serves a folder over HTTP GET, asks for Basic authentication on the files it
// is told to protect, and answers the SOAP 1.1 rpc/encoded calls GetValues and WriteString from a
// table of variables loaded at start from a values file. Written from the callers only.
//
// Command line:
//   WebServerStandIn.exe --port N --root FOLDER --values FILE
//                        [--protect "PATTERN;PATTERN"] [--user NAME] [--password TEXT]
// PATTERN is a path relative to the root, '/' separated, with * and ? wildcards (case-insensitive).
//
// Values file: one variable a line, "name<TAB>type<TAB>value" (any run of spaces or tabs between
// name and type and between type and value; the value is the rest of the line and may hold spaces
// or be empty). type is an XML schema type name sent as xsi:type: int, short, long, byte,
// unsignedByte, unsignedShort, unsignedInt, float, double, boolean, string, dateTime.
// Empty lines and lines starting with '#' are skipped. Writes change the table in memory only.
// The target (aTarget) is not used to look names up; it is only written to the console log, one
// line per call ("GetValues TARGET name,name" / "WriteString TARGET name = value -> result").

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;

namespace WebServerStandIn
{
    class Program
    {
        const string SoapEnvNs = "http://schemas.xmlsoap.org/soap/envelope/";
        const string SoapEncNs = "http://schemas.xmlsoap.org/soap/encoding/";
        const string XsiNs = "http://www.w3.org/2001/XMLSchema-instance";
        const string XsdNs = "http://www.w3.org/2001/XMLSchema";
        const string MessageNs = "http://tempuri.org/HTTPDRTSComm/message/";
        const string TypeNs = "http://tempuri.org/HTTPDRTSComm/type/";

        class Variable
        {
            public string mType;
            public string mValue;
        }

        static Dictionary<string, Variable> mTable = new Dictionary<string, Variable>();
        static string mRoot;
        static List<Regex> mProtected = new List<Regex>();
        static string mUser = "";
        static string mPassword = "";

        static int Main(string[] args)
        {
            int port = 0;
            string values = null;
            string protect = null;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--port": port = int.Parse(args[i + 1], CultureInfo.InvariantCulture); break;
                    case "--root": mRoot = Path.GetFullPath(args[i + 1]); break;
                    case "--values": values = args[i + 1]; break;
                    case "--protect": protect = args[i + 1]; break;
                    case "--user": mUser = args[i + 1]; break;
                    case "--password": mPassword = args[i + 1]; break;
                    default: return Usage("unknown option " + args[i]);
                }
            }
            if (args.Length % 2 != 0)
                return Usage("option without value: " + args[args.Length - 1]);
            if (port <= 0 || mRoot == null || values == null)
                return Usage("--port, --root and --values are required");

            LoadValues(values);
            if (protect != null)
            {
                foreach (string p in protect.Split(';'))
                {
                    if (p.Trim().Length > 0)
                        mProtected.Add(new Regex("^" + Regex.Escape(p.Trim().Replace('\\', '/').TrimStart('/')).Replace(@"\*", ".*").Replace(@"\?", ".") + "$", RegexOptions.IgnoreCase));
                }
            }

            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Console.WriteLine("Listening on http://127.0.0.1:" + port + "/ (root " + mRoot + ", " + mTable.Count + " variables)");
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                try
                {
                    Handle(context);
                }
                catch (Exception ex)
                {
                    Console.WriteLine("Error: " + ex.Message);
                    try { context.Response.StatusCode = 500; } catch { }
                }
                try { context.Response.Close(); } catch { }
            }
        }

        static int Usage(string pError)
        {
            Console.Error.WriteLine(pError);
            Console.Error.WriteLine("usage: WebServerStandIn.exe --port N --root FOLDER --values FILE [--protect \"PATTERN;PATTERN\"] [--user NAME] [--password TEXT]");
            return 2;
        }

        static void LoadValues(string pFile)
        {
            foreach (string line in File.ReadAllLines(pFile))
            {
                if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#"))
                    continue;
                Match m = Regex.Match(line, @"^\s*(\S+)[ \t]+(\S+)(?:[ \t](.*))?$");
                if (!m.Success)
                    throw new FormatException("values file line not 'name type value': " + line);
                Variable v = new Variable();
                v.mType = m.Groups[2].Value;
                v.mValue = Normalise(v.mType, m.Groups[3].Value.TrimStart(' ', '\t'));
                if (v.mValue == null)
                    throw new FormatException("unknown type or value not of its type: " + line);
                mTable[m.Groups[1].Value] = v;
            }
        }

        /// <summary>
        /// Gives the value in the schema's text form for its type, or null if it does not fit.
        /// Booleans accept any case and 0/1; numbers use '.' as decimal point.
        /// </summary>
        static string Normalise(string pType, string pValue)
        {
            CultureInfo inv = CultureInfo.InvariantCulture;
            string s = pValue.Trim();
            try
            {
                switch (pType)
                {
                    case "string": return pValue;
                    case "boolean":
                        if (s == "1" || s.ToLower() == "true") return "true";
                        if (s == "0" || s.ToLower() == "false") return "false";
                        return null;
                    case "int": return int.Parse(s, NumberStyles.Integer, inv).ToString(inv);
                    case "short": return short.Parse(s, NumberStyles.Integer, inv).ToString(inv);
                    case "long": return long.Parse(s, NumberStyles.Integer, inv).ToString(inv);
                    case "byte": return sbyte.Parse(s, NumberStyles.Integer, inv).ToString(inv);
                    case "unsignedByte": return byte.Parse(s, NumberStyles.Integer, inv).ToString(inv);
                    case "unsignedShort": return ushort.Parse(s, NumberStyles.Integer, inv).ToString(inv);
                    case "unsignedInt": return uint.Parse(s, NumberStyles.Integer, inv).ToString(inv);
                    case "float": return XmlConvert.ToString(float.Parse(s, NumberStyles.Float, inv));
                    case "double": return XmlConvert.ToString(double.Parse(s, NumberStyles.Float, inv));
                    case "dateTime": return XmlConvert.ToString(DateTime.Parse(s, inv), XmlDateTimeSerializationMode.RoundtripKind);
                    default: return null;
                }
            }
            catch (FormatException) { return null; }
            catch (OverflowException) { return null; }
        }

        static void Handle(HttpListenerContext pContext)
        {
            HttpListenerRequest req = pContext.Request;
            HttpListenerResponse resp = pContext.Response;
            string path = req.Url.AbsolutePath;
            if (req.HttpMethod == "POST" && path.Contains("/plugins/soap"))
            {
                HandleSoap(req, resp);
                Console.WriteLine("POST " + req.Url.PathAndQuery + " " + resp.StatusCode);
                return;
            }
            if (req.HttpMethod != "GET")
            {
                resp.StatusCode = 405;
                Console.WriteLine(req.HttpMethod + " " + path + " 405");
                return;
            }
            string rel = Uri.UnescapeDataString(path).TrimStart('/');
            string file = Path.GetFullPath(Path.Combine(mRoot, rel));
            if (!file.StartsWith(mRoot + Path.DirectorySeparatorChar, StringComparison.Ordinal) || !File.Exists(file))
            {
                resp.StatusCode = 404;
            }
            else if (IsProtected(rel) && !Authorised(req.Headers["Authorization"]))
            {
                resp.StatusCode = 401;
                resp.AddHeader("WWW-Authenticate", "Basic realm=\"project\"");
            }
            else
            {
                byte[] data = File.ReadAllBytes(file);
                resp.ContentType = ContentType(file);
                resp.ContentLength64 = data.Length;
                resp.OutputStream.Write(data, 0, data.Length);
            }
            Console.WriteLine("GET " + path + " " + resp.StatusCode);
        }

        static bool IsProtected(string pRelPath)
        {
            foreach (Regex r in mProtected)
            {
                if (r.IsMatch(pRelPath))
                    return true;
            }
            return false;
        }

        static bool Authorised(string pHeader)
        {
            if (pHeader == null || !pHeader.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase))
                return false;
            try
            {
                string pair = Encoding.UTF8.GetString(Convert.FromBase64String(pHeader.Substring(6).Trim()));
                return pair == mUser + ":" + mPassword;
            }
            catch (FormatException)
            {
                return false;
            }
        }

        static string ContentType(string pFile)
        {
            switch (Path.GetExtension(pFile).ToLowerInvariant())
            {
                case ".xml": return "text/xml";
                case ".htm":
                case ".html": return "text/html";
                case ".txt": return "text/plain";
                case ".png": return "image/png";
                case ".jpg":
                case ".jpeg": return "image/jpeg";
                case ".gif": return "image/gif";
                case ".bmp": return "image/bmp";
                default: return "application/octet-stream";
            }
        }

        static void HandleSoap(HttpListenerRequest pReq, HttpListenerResponse pResp)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            string answer;
            try
            {
                doc.Load(pReq.InputStream);
                XmlNamespaceManager ns = new XmlNamespaceManager(doc.NameTable);
                ns.AddNamespace("soap", SoapEnvNs);
                XmlElement body = (XmlElement)doc.SelectSingleNode("/soap:Envelope/soap:Body", ns);
                if (body == null)
                    throw new FormatException("no SOAP envelope body");
                XmlElement call = null;
                foreach (XmlNode n in body.ChildNodes)
                {
                    if (n is XmlElement) { call = (XmlElement)n; break; }
                }
                if (call == null)
                    throw new FormatException("empty SOAP body");
                if (call.LocalName == "GetValues")
                    answer = GetValues(body, Text(body, Part(call, "aTarget")), Part(call, "aNames"));
                else if (call.LocalName == "WriteString")
                    answer = WriteString(Text(body, Part(call, "aTarget")), Text(body, Part(call, "aVarName")), Text(body, Part(call, "aValue")));
                else
                    throw new FormatException("unknown method " + call.LocalName);
            }
            catch (Exception ex)
            {
                pResp.StatusCode = 500;
                answer = Envelope(false, "<soap:Fault><faultcode>soap:Client</faultcode><faultstring>" + Escape(ex.Message) + "</faultstring></soap:Fault>");
            }
            byte[] data = Encoding.UTF8.GetBytes(answer);
            pResp.ContentType = "text/xml; charset=utf-8";
            pResp.ContentLength64 = data.Length;
            pResp.OutputStream.Write(data, 0, data.Length);
        }

        static XmlElement Part(XmlElement pCall, string pName)
        {
            foreach (XmlNode n in pCall.ChildNodes)
            {
                if (n is XmlElement && n.LocalName == pName)
                    return (XmlElement)n;
            }
            throw new FormatException("missing part " + pName);
        }

        /// <summary>
        /// Follows an rpc/encoded href="#id" to the multi-ref element in the body that it names.
        /// </summary>
        static XmlElement Deref(XmlElement pBody, XmlElement pElement)
        {
            string href = pElement.GetAttribute("href");
            if (!href.StartsWith("#"))
                return pElement;
            foreach (XmlNode n in pBody.ChildNodes)
            {
                if (n is XmlElement && ((XmlElement)n).GetAttribute("id") == href.Substring(1))
                    return (XmlElement)n;
            }
            throw new FormatException("unresolved href " + href);
        }

        static string Text(XmlElement pBody, XmlElement pElement)
        {
            XmlElement e = Deref(pBody, pElement);
            return e.GetAttribute("nil", XsiNs) == "true" ? null : e.InnerText;
        }

        static string GetValues(XmlElement pBody, string pTarget, XmlElement pNames)
        {
            List<string> names = new List<string>();
            XmlElement array = Deref(pBody, pNames);
            foreach (XmlNode n in array.ChildNodes)
            {
                if (n is XmlElement)
                    names.Add(Text(pBody, (XmlElement)n));
            }
            StringBuilder sb = new StringBuilder();
            sb.Append("<tns:GetValuesResponse><Result xsi:type=\"soapenc:Array\" soapenc:arrayType=\"types:RTSData[" + names.Count + "]\">");
            lock (mTable)
            {
                foreach (string name in names)
                {
                    Variable v;
                    // An unknown name gets an RTSData without iValue, which the client reads as null.
                    if (name != null && mTable.TryGetValue(name, out v))
                        sb.Append("<Item xsi:type=\"types:RTSData\"><iValue xsi:type=\"xsd:" + v.mType + "\">" + Escape(v.mValue) + "</iValue></Item>");
                    else
                        sb.Append("<Item xsi:type=\"types:RTSData\" />");
                }
            }
            sb.Append("</Result></tns:GetValuesResponse>");
            Console.WriteLine("GetValues " + pTarget + " " + string.Join(",", names.ToArray()));
            return Envelope(true, sb.ToString());
        }

        /// <summary>
        /// Result 0: written; -1: unknown name; -2: value does not fit the variable's type.
        /// </summary>
        static string WriteString(string pTarget, string pName, string pValue)
        {
            short result;
            lock (mTable)
            {
                Variable v;
                if (pName == null || !mTable.TryGetValue(pName, out v))
                    result = -1;
                else
                {
                    string value = Normalise(v.mType, pValue ?? "");
                    if (value == null)
                        result = -2;
                    else
                    {
                        v.mValue = value;
                        result = 0;
                    }
                }
            }
            Console.WriteLine("WriteString " + pTarget + " " + pName + " = " + pValue + " -> " + result);
            return Envelope(true, "<tns:WriteStringResponse><Result xsi:type=\"xsd:short\">" + result + "</Result></tns:WriteStringResponse>");
        }

        static string Envelope(bool pEncoded, string pBody)
        {
            return "<?xml version=\"1.0\" encoding=\"utf-8\"?>" +
                "<soap:Envelope xmlns:soap=\"" + SoapEnvNs + "\" xmlns:soapenc=\"" + SoapEncNs + "\" xmlns:xsi=\"" + XsiNs +
                "\" xmlns:xsd=\"" + XsdNs + "\" xmlns:tns=\"" + MessageNs + "\" xmlns:types=\"" + TypeNs + "\">" +
                "<soap:Body" + (pEncoded ? " soap:encodingStyle=\"" + SoapEncNs + "\"" : "") + ">" + pBody + "</soap:Body></soap:Envelope>";
        }

        static string Escape(string pText)
        {
            return pText.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;").Replace("\"", "&quot;");
        }
    }
}
