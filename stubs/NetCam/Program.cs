// Stand-in for the pan/tilt network camera (a device) that WebCamIndicator shows and WebCamControl
// steers. Written from those callers only. It listens on 127.0.0.1 and
//  - serves an MJPEG stream (multipart/x-mixed-replace, boundary "frame", one JPEG part every
//    200 ms) at /video.mjpg. Each 320x240 frame is a dark background with a filled red 12x12
//    square centred at pixel (160 + pan, 120 - tilt);
//  - takes the pan/tilt commands GET /pt/ptctrl.cgi?mv=DIR,STEP, DIR one of U, D, L, R, UL, UR,
//    DL, DR (move STEP degrees; pan is kept within -150..150, tilt within -110..110) or H (home:
//    pan and tilt 0), answering "OK". Each command is printed as "mv=DIR,STEP -> pan P tilt T".
// With --user, every request must carry Basic credentials of that user and password (else 401).
//
// Command line:
//   NetCamStandIn.exe --port N [--user NAME] [--password TEXT]

using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace NetCamStandIn
{
    class Program
    {
        static readonly object mSync = new object();
        static int mPan;
        static int mTilt;
        static string mAuthorization;

        static void Main(string[] pArgs)
        {
            int lPort = 0;
            string lUser = null;
            string lPassword = "";
            for (int i = 0; i + 1 < pArgs.Length; i += 2)
            {
                switch (pArgs[i])
                {
                    case "--port": lPort = int.Parse(pArgs[i + 1]); break;
                    case "--user": lUser = pArgs[i + 1]; break;
                    case "--password": lPassword = pArgs[i + 1]; break;
                }
            }
            if (!string.IsNullOrEmpty(lUser))
            {
                mAuthorization = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(lUser + ":" + lPassword));
            }

            HttpListener lListener = new HttpListener();
            lListener.Prefixes.Add("http://127.0.0.1:" + lPort + "/");
            lListener.Start();
            Console.WriteLine("NetCam stand-in on http://127.0.0.1:" + lPort + "/video.mjpg");
            while (true)
            {
                HttpListenerContext lContext = lListener.GetContext();
                new Thread(delegate () { Handle(lContext); }).Start();
            }
        }

        static void Handle(HttpListenerContext pContext)
        {
            HttpListenerRequest lRequest = pContext.Request;
            HttpListenerResponse lResponse = pContext.Response;
            try
            {
                if (mAuthorization != null && lRequest.Headers["Authorization"] != mAuthorization)
                {
                    lResponse.StatusCode = 401;
                    lResponse.AddHeader("WWW-Authenticate", "Basic realm=\"NetCam\"");
                }
                else if (lRequest.Url.AbsolutePath == "/video.mjpg")
                {
                    Stream(lResponse);
                }
                else if (lRequest.Url.AbsolutePath == "/pt/ptctrl.cgi")
                {
                    // Stays 400 if the command is not "DIR,STEP".
                    lResponse.StatusCode = 400;
                    Move(lRequest.QueryString["mv"]);
                    lResponse.StatusCode = 200;
                    lResponse.OutputStream.Write(Encoding.ASCII.GetBytes("OK"), 0, 2);
                }
                else
                {
                    lResponse.StatusCode = 404;
                }
                lResponse.Close();
            }
            catch (Exception)
            {
                // The client went away (a stream viewer stopping) or sent a bad command.
                lResponse.Abort();
            }
        }

        /// <summary>
        /// Applies "DIR,STEP": each of U, D, L, R in DIR moves STEP that way; H goes home.
        /// </summary>
        static void Move(string pMove)
        {
            string[] lParts = pMove.Split(',');
            string lDirection = lParts[0];
            int lStep = int.Parse(lParts[1]);
            lock (mSync)
            {
                if (lDirection == "H")
                {
                    mPan = 0;
                    mTilt = 0;
                }
                mPan = Math.Max(-150, Math.Min(150, mPan + (lDirection.Contains("R") ? lStep : lDirection.Contains("L") ? -lStep : 0)));
                mTilt = Math.Max(-110, Math.Min(110, mTilt + (lDirection.Contains("U") ? lStep : lDirection.Contains("D") ? -lStep : 0)));
                Console.WriteLine("mv=" + pMove + " -> pan " + mPan + " tilt " + mTilt);
            }
        }

        static void Stream(HttpListenerResponse pResponse)
        {
            pResponse.ContentType = "multipart/x-mixed-replace; boundary=frame";
            while (true)
            {
                using (Bitmap lBitmap = new Bitmap(320, 240))
                using (Graphics lGraphics = Graphics.FromImage(lBitmap))
                using (MemoryStream lJpeg = new MemoryStream())
                {
                    lGraphics.Clear(Color.FromArgb(30, 40, 60));
                    lGraphics.FillRectangle(Brushes.Red, 154 + mPan, 114 - mTilt, 12, 12);
                    lBitmap.Save(lJpeg, ImageFormat.Jpeg);
                    byte[] lHead = Encoding.ASCII.GetBytes("\r\n--frame\r\nContent-Type: image/jpeg\r\n\r\n");
                    pResponse.OutputStream.Write(lHead, 0, lHead.Length);
                    lJpeg.WriteTo(pResponse.OutputStream);
                }
                Thread.Sleep(200);
            }
        }
    }
}
