/*
 * Opens a resource named by a path or URI and returns it as a stream, as raw bytes plus a Bitmap,
 * as a Bitmap alone, or as an XmlDocument. Each method builds a Uri and branches on its host type:
 * Basic, as with a local file path, is read from disk, while DNS, IPv4 and IPv6 hosts are fetched
 * with an HTTP request. GetStream and GetByteArrayAndBitmap catch every exception and report
 * failure as Stream.Null or false, GetBitmap returns null when loading fails, and GetXmlDocument
 * lets exceptions reach the caller.
 */
using System;
using System.IO;
using System.Net;
using System.Drawing;
using System.Xml;

namespace vellaro.logiVis.Common
{
    public class LvStream
    {
        /// <summary>
        /// The caller owns the returned stream and should dispose it; for web paths it is the live
        /// response stream. Stream.Null comes back for unsupported host types and after any
        /// exception.
        /// </summary>
        public static Stream GetStream(string pPath)
        {
            try
            {
                Uri UriPath = new Uri(pPath);
                switch (UriPath.HostNameType)
                {
                    case UriHostNameType.Basic:
                        return new FileStream(pPath, System.IO.FileMode.Open, FileAccess.Read);
                    case UriHostNameType.Dns:
                    case UriHostNameType.IPv4:
                    case UriHostNameType.IPv6:
                        HttpWebRequest httpRequest = (HttpWebRequest)WebRequest.Create(pPath);
                        HttpWebResponse webResponse = (HttpWebResponse)httpRequest.GetResponse();
                        return webResponse.GetResponseStream();
                    default:
                        return Stream.Null;
                }

            }
            catch
            {
            }
            // Reached only after the catch, since every case of the switch returns.
            return Stream.Null;
        }

        /// <summary>
        /// Reads the whole resource into memory, then returns its bytes together with a Bitmap
        /// decoded from the same bytes. Returns false for unsupported host types or after any
        /// exception.
        /// </summary>
        public static Boolean GetByteArrayAndBitmap(string pPath, out byte[] pByteArray, out Bitmap pBitmap)
        {
            pByteArray = null;
            pBitmap = null;
            
            try
            {
                Uri UriPath = new Uri(pPath);
                byte [] buffer = null;
                int bytesRead;
                MemoryStream TempMemStream = null;
                switch (UriPath.HostNameType)
                {
                    case UriHostNameType.Basic:
                        FileStream fs = new FileStream(pPath, System.IO.FileMode.Open, FileAccess.Read);
                        TempMemStream = new MemoryStream();
                        // Copies in 32 KB chunks until Read returns 0, which marks the end of the
                        // stream.
                        buffer = new Byte[32768];
                        do
                        {
                            bytesRead = fs.Read(buffer, 0, buffer.Length);
                            if (bytesRead > 0)
                            {
                                TempMemStream.Write(buffer, 0, bytesRead);
                            }
                        }
                        while (bytesRead > 0);

                        fs.Close();

                        // ToArray makes a copy, so pByteArray does not depend on the stream the
                        // bitmap keeps.
                        pByteArray = TempMemStream.ToArray();
                        // GDI+ needs the source stream for the bitmap's lifetime, so TempMemStream
                        // is not closed here. The bitmap is read from the start.
                        TempMemStream.Position = 0;
                        pBitmap = new Bitmap(TempMemStream);
                        break;
                    case UriHostNameType.Dns:
                    case UriHostNameType.IPv4:
                    case UriHostNameType.IPv6:
                        HttpWebRequest httpRequest = (HttpWebRequest)WebRequest.Create(pPath);
                        HttpWebResponse webResponse = (HttpWebResponse)httpRequest.GetResponse();
                        httpRequest.Timeout = 2000;
                        Stream webStream = webResponse.GetResponseStream();

                        // Same buffering as the file case, with the response stream as the source.
                        TempMemStream = new MemoryStream();
                        buffer = new Byte[32768];
                        do
                        {
                            bytesRead = webStream.Read(buffer, 0, buffer.Length);
                            if (bytesRead > 0)
                            {
                                TempMemStream.Write(buffer, 0, bytesRead);
                            }
                        }
                        while (bytesRead > 0);

                        webStream.Close();

                        pByteArray = TempMemStream.ToArray();
                        TempMemStream.Position = 0;
                        pBitmap = new Bitmap(TempMemStream);
                        break;
                    default:
                        return false;
                }
            }
            catch
            {
                return false;
            }

            return true;

        }

        public static Bitmap GetBitmap(string pPath)
        {
            return GetBitmap(pPath, null);
        }

        /// <summary>
        /// When pAuthenticationString is non-empty it is sent unchanged after "Basic ", so it must
        /// already be the encoded credentials the Basic scheme expects. Load failures give null,
        /// and the file case also writes a debug line; unsupported host types return null as well.
        /// </summary>
        public static Bitmap GetBitmap(string pPath, string pAuthenticationString)
        {
            Bitmap bitmap = null;
            Uri UriPath = new Uri(pPath);

            switch (UriPath.HostNameType)
            {
                case UriHostNameType.Basic:
                    try
                    {
                        // LocalPath turns a file: URI string into a plain path for the Bitmap
                        // constructor.
                        bitmap = new Bitmap(UriPath.LocalPath);
                    }
                    catch
                    {
                        LvDebug.WriteLine("Can not load the picture: " + pPath);
                    }
                    break;
                case UriHostNameType.Dns:
                case UriHostNameType.IPv4:
                case UriHostNameType.IPv6:
                    Stream s = null;
                    HttpWebResponse Response = null;
                    try
                    {
                        HttpWebRequest Request = (HttpWebRequest)WebRequest.Create(pPath);
                        if (!string.IsNullOrEmpty(pAuthenticationString))
                        {
                            Request.Headers.Add("Authorization", "Basic " + pAuthenticationString);
                        }
                        Response = (HttpWebResponse)Request.GetResponse();
                        s = Response.GetResponseStream();
                        // GDI+ needs the source stream for the bitmap's lifetime, so the bitmap
                        // keeps a copy of it and the response stream can be closed.
                        MemoryStream lCopy = new MemoryStream();
                        s.CopyTo(lCopy);
                        lCopy.Position = 0;
                        bitmap = new Bitmap(lCopy);
                        s.Close();
                        Response.Close();
                    }
                    catch
                    {
                        // Either may still be null when the failure happened before it was
                        // assigned.
                        if (s != null)
                        {
                            s.Close();
                        }
                        if (Response != null)
                        {
                            Response.Close();
                        }
                        return null;
                    }
                    break;
                default:
                    break;
            }
            return bitmap;
        }

        public static XmlDocument GetXmlDocument(string pPath)
        {
            return GetXmlDocument(pPath, null);
        }

        /// <summary>
        /// Exceptions from the URI, the request or the parser are not caught. An unsupported host
        /// type returns an empty document.
        /// </summary>
        public static XmlDocument GetXmlDocument(string pPath, string pAuthenticationString)
        {
            XmlDocument Document = new XmlDocument();
            // With no resolver, external DTDs and entities referenced by the XML are not fetched.
            Document.XmlResolver = null;
            Uri UriPath = new Uri(pPath);

            switch (UriPath.HostNameType)
            {
                case UriHostNameType.Basic:
                    // Passes pPath itself, where GetBitmap uses the URI's LocalPath.
                    Document.Load(pPath);
                    break;
                case UriHostNameType.Dns:
                case UriHostNameType.IPv4:
                case UriHostNameType.IPv6:
                    Stream s;
                    HttpWebRequest Request = (HttpWebRequest)WebRequest.Create(pPath);
                    // Unlike GetBitmap, an empty string still adds the header; only null skips it.
                    if (pAuthenticationString != null)
                    {
                        Request.Headers.Add("Authorization", "Basic " + pAuthenticationString);
                    }
                    HttpWebResponse Response = (HttpWebResponse)Request.GetResponse();
                    s = Response.GetResponseStream();
                    Document.Load(s);
                    s.Close();
                    break;
                default:
                    break;
            }
           
            
            return Document;
        }

    }
}
