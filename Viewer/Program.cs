/*
 * Parses the command-line options into locals, builds a form holding an LvView that fills it, and
 * hands the options to the view in the form's Shown handler, which Application.Run raises once the
 * form is first displayed. Inside that handler the control mapping is always loaded first and the
 * project last, after the server mapping, appearance, limit and compliance calls. A malformed
 * command line prints the usage text and ends with exit code 2 before any window is created.
 */
using System;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using vellaro.logiVis.View;

namespace vellaro.logiVis.Viewer
{
    /// <summary>
    /// Starts the viewer: a form with an LvView, the control mapping beside the assemblies and the
    /// project given on the command line. Each option maps onto one call of the view.
    /// </summary>
    static class Program
    {
        private const string Usage =
            "logiVis.Viewer [-ctrlmap file] [-srvmap file] [-server name] [-backcolor color] [-hidetree]\n" +
            "               [-maxpages n] [-maxtags n] [-compliance] project";

        [STAThread]
        static int Main(string[] pArgs)
        {
            // Used unless -ctrlmap names another file; it is loaded in every run.
            string myCtrlMapping = "CtrlMapping.xml";
            string mySrvMapping = null;
            string mySrvOverride = null;
            string myBackColor = null;
            string myProject = null;
            bool myHideTree = false;
            bool myCompliance = false;
            // Zero means no limit was given; only values above zero reach the view, so negative
            // numbers are dropped too.
            int myMaxPages = 0;
            int myMaxTags = 0;
            try
            {
                // An option at the end with no value makes pArgs[++i] run past the array, and a
                // non-numeric or overflowing number fails in Convert; both land in the catch
                // below.
                for (int i = 0; i < pArgs.Length; i++)
                {
                    switch (pArgs[i])
                    {
                        case "-ctrlmap": myCtrlMapping = pArgs[++i]; break;
                        case "-srvmap": mySrvMapping = pArgs[++i]; break;
                        case "-server": mySrvOverride = pArgs[++i]; break;
                        case "-backcolor": myBackColor = pArgs[++i]; break;
                        case "-hidetree": myHideTree = true; break;
                        case "-maxpages": myMaxPages = Convert.ToInt32(pArgs[++i], CultureInfo.InvariantCulture); break;
                        case "-maxtags": myMaxTags = Convert.ToInt32(pArgs[++i], CultureInfo.InvariantCulture); break;
                        case "-compliance": myCompliance = true; break;
                        // Any argument that is not an option becomes the project and the last one
                        // wins, so "a b" loads "b" and a misspelt "-foo" is taken as a project.
                        default: myProject = pArgs[i]; break;
                    }
                }
            }
            catch (Exception)
            {
                Console.Error.WriteLine(Usage);
                return 2;
            }

            Form myForm = new Form();
            myForm.Text = "logiVis";
            myForm.Size = new System.Drawing.Size(1024, 768);
            LvView myView = new LvView();
            myView.Dock = DockStyle.Fill;
            myForm.Controls.Add(myView);
            // The view is configured only once the form is shown, not before Application.Run.
            myForm.Shown += delegate
            {
                myView.LoadCtrlMapping(myCtrlMapping);
                if (mySrvMapping != null)
                    myView.LoadSrvMapping(mySrvMapping);
                if (myBackColor != null)
                    myView.SetBackColor(myBackColor);
                if (myHideTree)
                    myView.HideTreeView();
                if (myMaxPages > 0)
                    myView.MaxPageSwitches(myMaxPages);
                if (myMaxTags > 0)
                    myView.MaxDataTags(myMaxTags);
                if (myCompliance)
                    Console.WriteLine("Compliance check: " + myView.DoComplianceChecks(myView.BasePath));
                if (myProject != null)
                {
                    // A local project goes as its full path, which is an absolute URI too.
                    if (myProject.IndexOf("://", StringComparison.Ordinal) < 0)
                        myProject = Path.GetFullPath(myProject);
                    // mSrvOverride stays null when -server was not given.
                    myView.LoadProject(myProject, mySrvOverride);
                }
            };
            Application.Run(myForm);
            // Application.Run blocks until the form is closed, so 0 is returned only after the
            // window is gone.
            return 0;
        }
    }
}
