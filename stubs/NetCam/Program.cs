// Stand-in for the pan/tilt network camera (a device) that WebCamIndicator shows and WebCamControl
// steers. Written from those callers only. It listens on 127.0.0.1 and
//  - serves an MJPEG stream (multipart/x-mixed-replace, boundary "frame", one JPEG part every
//    200 ms) at "/" and "/video.mjpg". Each 320x240 frame shows a grid with its axes through the
//    centre, a red crosshair at pixel (160 + pan, 120 - tilt), the pan/tilt values and a frame
//    counter;
//  - takes the pan/tilt commands GET /pt/ptctrl.cgi?mv=DIR,STEP, DIR one of U, D, L, R, UL, UR,
//    DL, DR (move STEP degrees; pan is kept within -150..150, tilt within -110..110) or H (home:
//    pan and tilt 0), answering "OK" (200) or 400 for an unknown command. Each command is
//    printed as "mv=DIR,STEP -> pan P tilt T".
// With --user, every request must carry Basic credentials of that user and password (else 401).
//
// Command line:
//   NetCamStandIn.exe --port N [--user NAME] [--password TEXT]

using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace NetCamStandIn
{
    class Program
    {
        const string Boundary = "frame";
        const int FrameWidth = 320;
        const int FrameHeight = 240;
        const int FramePeriod = 200; // ms
        const int PanLimit = 150;
        const int TiltLimit = 110;

        static readonly object mSync = new object();
        static int mPan;
        static int mTilt;
        static int mFrameCount;
        static string mAuthorization;

        static int Main(string[] args)
        {
            int port = 0;
            string user = null;
            string password = "";
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--port": port = int.Parse(args[i + 1], CultureInfo.InvariantCulture); break;
                    case "--user": user = args[i + 1]; break;
                    case "--password": password = args[i + 1]; break;
                }
            }
            if (port <= 0)
            {
                Console.Error.WriteLine("usage: NetCamStandIn.exe --port N [--user NAME] [--password TEXT]");
                return 1;
            }
            if (!string.IsNullOrEmpty(user))
            {
                mAuthorization = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(user + ":" + password));
            }

            HttpListener listener = new HttpListener();
            string prefix = "http://127.0.0.1:" + port.ToString(CultureInfo.InvariantCulture) + "/";
            listener.Prefixes.Add(prefix);
            listener.Start();
            Console.WriteLine("NetCam stand-in on " + prefix + " (stream " + prefix + "video.mjpg, commands " + prefix + "pt/ptctrl.cgi?mv=DIR,STEP)");
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                Thread thread = new Thread(delegate () { Handle(context); });
                thread.IsBackground = true;
                thread.Start();
            }
        }

        static void Handle(HttpListenerContext pContext)
        {
            HttpListenerResponse response = pContext.Response;
            try
            {
                string path = pContext.Request.Url.AbsolutePath;
                if (mAuthorization != null && pContext.Request.Headers["Authorization"] != mAuthorization)
                {
                    response.AddHeader("WWW-Authenticate", "Basic realm=\"NetCam\"");
                    Answer(response, 401, "Unauthorized");
                }
                else if (path == "/pt/ptctrl.cgi")
                {
                    string move = pContext.Request.QueryString["mv"];
                    if (Move(move))
                    {
                        Answer(response, 200, "OK");
                    }
                    else
                    {
                        Answer(response, 400, "Unknown command: " + move);
                    }
                }
                else if (path == "/" || path == "/video.mjpg")
                {
                    Stream(response);
                }
                else
                {
                    Answer(response, 404, "Not found");
                }
            }
            catch (Exception)
            {
                // The client went away (a stream viewer stopping): drop the connection.
                response.Abort();
            }
        }

        static void Answer(HttpListenerResponse pResponse, int pStatus, string pText)
        {
            byte[] body = Encoding.ASCII.GetBytes(pText);
            pResponse.StatusCode = pStatus;
            pResponse.ContentType = "text/plain";
            pResponse.ContentLength64 = body.Length;
            pResponse.OutputStream.Write(body, 0, body.Length);
            pResponse.Close();
        }

        /// <summary>
        /// Applies "DIR,STEP" (STEP optional, default 1). False for an unknown direction or step.
        /// </summary>
        static bool Move(string pMove)
        {
            if (string.IsNullOrEmpty(pMove))
            {
                return false;
            }
            string[] parts = pMove.Split(',');
            int step = 1;
            if (parts.Length > 2 || (parts.Length == 2 && !int.TryParse(parts[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out step)))
            {
                return false;
            }
            int pan = 0;
            int tilt = 0;
            switch (parts[0].ToUpperInvariant())
            {
                case "U": tilt = step; break;
                case "D": tilt = -step; break;
                case "L": pan = -step; break;
                case "R": pan = step; break;
                case "UL": tilt = step; pan = -step; break;
                case "UR": tilt = step; pan = step; break;
                case "DL": tilt = -step; pan = -step; break;
                case "DR": tilt = -step; pan = step; break;
                case "H": break;
                default: return false;
            }
            lock (mSync)
            {
                if (parts[0].ToUpperInvariant() == "H")
                {
                    mPan = 0;
                    mTilt = 0;
                }
                else
                {
                    mPan = Math.Max(-PanLimit, Math.Min(PanLimit, mPan + pan));
                    mTilt = Math.Max(-TiltLimit, Math.Min(TiltLimit, mTilt + tilt));
                }
                Console.WriteLine("mv=" + pMove + " -> pan " + mPan + " tilt " + mTilt);
            }
            return true;
        }

        static void Stream(HttpListenerResponse pResponse)
        {
            pResponse.StatusCode = 200;
            pResponse.ContentType = "multipart/x-mixed-replace; boundary=" + Boundary;
            Stream output = pResponse.OutputStream;
            while (true)
            {
                byte[] jpeg = DrawFrame();
                byte[] head = Encoding.ASCII.GetBytes("--" + Boundary + "\r\nContent-Type: image/jpeg\r\nContent-Length: " +
                    jpeg.Length.ToString(CultureInfo.InvariantCulture) + "\r\n\r\n");
                output.Write(head, 0, head.Length);
                output.Write(jpeg, 0, jpeg.Length);
                output.Write(new byte[] { 13, 10 }, 0, 2);
                output.Flush();
                Thread.Sleep(FramePeriod);
            }
        }

        static byte[] DrawFrame()
        {
            int pan;
            int tilt;
            int frame;
            lock (mSync)
            {
                pan = mPan;
                tilt = mTilt;
                frame = ++mFrameCount;
            }
            using (Bitmap bitmap = new Bitmap(FrameWidth, FrameHeight))
            using (Graphics g = Graphics.FromImage(bitmap))
            using (Font font = new Font(FontFamily.GenericSansSerif, 9f))
            using (MemoryStream memory = new MemoryStream())
            {
                int cx = FrameWidth / 2;
                int cy = FrameHeight / 2;
                g.Clear(Color.FromArgb(30, 40, 60));
                using (Pen grid = new Pen(Color.FromArgb(70, 90, 120)))
                {
                    for (int x = cx % 20; x < FrameWidth; x += 20)
                    {
                        g.DrawLine(grid, x, 0, x, FrameHeight);
                    }
                    for (int y = cy % 20; y < FrameHeight; y += 20)
                    {
                        g.DrawLine(grid, 0, y, FrameWidth, y);
                    }
                }
                using (Pen axis = new Pen(Color.FromArgb(150, 170, 200)))
                {
                    g.DrawLine(axis, cx, 0, cx, FrameHeight);
                    g.DrawLine(axis, 0, cy, FrameWidth, cy);
                }
                int mx = cx + pan;
                int my = cy - tilt;
                using (Pen marker = new Pen(Color.Red, 3))
                {
                    g.DrawEllipse(marker, mx - 10, my - 10, 20, 20);
                    g.DrawLine(marker, mx - 16, my, mx + 16, my);
                    g.DrawLine(marker, mx, my - 16, mx, my + 16);
                }
                g.DrawString("pan " + pan + "  tilt " + tilt, font, Brushes.White, 4, 4);
                g.DrawString("frame " + frame + "  " + DateTime.Now.ToString("HH:mm:ss", CultureInfo.InvariantCulture), font, Brushes.White, 4, FrameHeight - 18);
                bitmap.Save(memory, ImageFormat.Jpeg);
                return memory.ToArray();
            }
        }
    }
}
