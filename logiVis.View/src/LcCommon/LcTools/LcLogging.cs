/*
 * Turns a semicolon-separated settings string into one of three singleton loggers, and supplies
 * the severity filter and line formatting those loggers share. GetLogger parses TYPE, LEVEL,
 * SERVER and PORT pairs, folds LEVEL into a bit mask of Level flags, and passes that mask to the
 * chosen logger's Instance method. Each logger's Log overloads first call GetValidSeverity with
 * its stored mask and return early when it fails. The trace and TCP loggers then build the text
 * with GetLogMessage.
 */
using System;
using System.Diagnostics;
using System.Globalization;

namespace vellaro.LcCommon.LcTools
{
    public static class LcLogging
    {
        /// <summary>
        /// Each named level is a single bit, so several can be OR-ed into one mask; All sets the
        /// low eight bits and so covers every defined flag.
        /// </summary>
        internal enum Level : int
        {
            None = 0x0,        // No logging
            Debug = 0x1,       // Enable Debug logging
            Info = 0x2,        // Enable Information logging
            Warning = 0x4,     // Enable Warning logging
            Error = 0x8,       // Enable Error logging
            Fatal = 0x10,       // Enable Fatal logging
            All = 0xFF,    // Enable all logging
        }

        /// <summary>
        /// The out strings always come back, parsed or left at their defaults, even when null is
        /// returned. Null results from an unknown TYPE or from any exception during setup, which is
        /// written to Trace.
        /// </summary>
        internal static ILogging GetLogger(string pLoggingParams, out string pType, out string pLevel, out string pServer, out string pPort)
        {
            ILogging lLogger = null;
            pType = "debug";
            pLevel = "all";
            pServer = "127.0.0.1";
            pPort = "4000";

            try
            {
                // Split into components: "TYPE=[Debug,TCP,Trace];
                //                         LEVEL=[None,All,Debug,Info,Warning,Error,Fatal] [,Debug,Info,Warning,Error,Fatal]; 
                //                         SERVER=[name or IP];PORT=[4000]"
                string[] lAllParams = pLoggingParams.Split(';');
                foreach (string lParam in lAllParams)
                {
                    // A segment that does not split into exactly two parts, such as an empty one
                    // after a trailing ';' or a value containing '=', is skipped. Keys are
                    // case-insensitive, values are kept as written, and a repeated key overwrites
                    // the earlier one.
                    string[] lKeyValue = lParam.Split('=');
                    if (lKeyValue.Length == 2)
                    {
                        if (lKeyValue[0].ToUpper(CultureInfo.InvariantCulture) == "TYPE")
                            pType = lKeyValue[1];
                        if (lKeyValue[0].ToUpper(CultureInfo.InvariantCulture) == "LEVEL")
                            pLevel = lKeyValue[1];
                        if (lKeyValue[0].ToUpper(CultureInfo.InvariantCulture) == "SERVER")
                            pServer = lKeyValue[1];
                        if (lKeyValue[0].ToUpper(CultureInfo.InvariantCulture) == "PORT")
                            pPort = lKeyValue[1];
                    }
                }

                // check logging level to start
                int lLevel = (int)LcLogging.Level.None;
                // Matching is by substring, so "warn,err" gives Warning|Error = 0x4|0x8 = 0xC. A
                // value containing "all" anywhere gives 0xFF outright. Text matching none of the
                // prefixes leaves the mask at None (0), and that mask lets no entry through.
                if (pLevel.IndexOf("ALL", StringComparison.OrdinalIgnoreCase) >= 0)
                    lLevel = (int)LcLogging.Level.All;
                else
                {
                    if (pLevel.IndexOf("FAT", StringComparison.OrdinalIgnoreCase) >= 0)
                        lLevel |= (int)LcLogging.Level.Fatal;
                    if (pLevel.IndexOf("ERR", StringComparison.OrdinalIgnoreCase) >= 0)
                        lLevel |= (int)LcLogging.Level.Error;
                    if (pLevel.IndexOf("WAR", StringComparison.OrdinalIgnoreCase) >= 0)
                        lLevel |= (int)LcLogging.Level.Warning;
                    if (pLevel.IndexOf("INF", StringComparison.OrdinalIgnoreCase) >= 0)
                        lLevel |= (int)LcLogging.Level.Info;
                    if (pLevel.IndexOf("DEB", StringComparison.OrdinalIgnoreCase) >= 0)
                        lLevel |= (int)LcLogging.Level.Debug;
                }

                // PORT is converted only in the TCP branch, so a non-numeric port affects only TCP
                // setups.
                switch (pType.ToUpper(CultureInfo.InvariantCulture))
                {
                    case "DEBUG":
                        lLogger = LcDebugLogger.Instance(lLevel);
                        break;
                    case "TRACE":
                        lLogger = LcTraceLogger.Instance(lLevel);
                        break;
                    case "TCP":
                        // A port that is not an int throws here, the catch below traces it, and
                        // null is returned.
                        lLogger = LcTcpLogger.Instance(lLevel, pServer,
                            Convert.ToInt32(pPort, CultureInfo.InvariantCulture));
                        break;
                    default:
                        break;
                }
            }
            catch (Exception e)
            {
                Trace.WriteLine("LcLogging: Error on setting up logging service (parameters='"
                    + pLoggingParams + "')" + Environment.NewLine + e.Message);
            }
            return lLogger;
        }

        /// <summary>
        /// Gives "[time severity] sender :: message", with the time formatted in the current
        /// culture.
        /// </summary>
        internal static string GetLogMessage(string pSender, string pSeverity, object pMessage)
        {
            return string.Format(CultureInfo.CurrentCulture, "[{0} {1}] {2} :: {3}",
                                 DateTime.Now, pSeverity, pSender, pMessage);
        }

        /// <summary>
        /// The prefix is formatted first and then joined in front of pFormat as one format string,
        /// so the caller's placeholders in pFormat still index pArgs from {0}.
        /// </summary>
        internal static string GetLogMessage(string pSender, string pSeverity, string pFormat, params object[] pArgs)
        {
            string lPrefix = string.Format(CultureInfo.CurrentCulture, "[{0} {1}] {2} :: ",
                                          DateTime.Now, pSeverity, pSender);
            return string.Format(CultureInfo.CurrentCulture, lPrefix + pFormat, pArgs);
        }

        /// <summary>
        /// Checks run from Fatal down to Debug, and the first prefix match whose bit is set in the
        /// mask wins. Labels are padded to seven characters so the entries line up. Example: mask
        /// 0xC with "Warning" passes at the third check (0xC &amp; 0x4 = 4), giving "WARNING";
        /// "Info" fails (0xC &amp; 0x2 = 0).
        /// </summary>
        internal static bool GetValidSeverity(int pLoggingLevel, string pSeverity, out string pSeverityString)
        {
            pSeverityString = null;

            if (pSeverity.StartsWith("fat", StringComparison.CurrentCultureIgnoreCase)
                && (pLoggingLevel & (int)LcLogging.Level.Fatal) > 0)
            {
                pSeverityString = "FATAL  ";
                return true;
            }
            if (pSeverity.StartsWith("err", StringComparison.CurrentCultureIgnoreCase)
                && (pLoggingLevel & (int)LcLogging.Level.Error) > 0)
            {
                pSeverityString = "ERROR  ";
                return true;
            }
            if (pSeverity.StartsWith("war", StringComparison.CurrentCultureIgnoreCase)
                && (pLoggingLevel & (int)LcLogging.Level.Warning) > 0)
            {
                pSeverityString = "WARNING";
                return true;
            }
            if (pSeverity.StartsWith("inf", StringComparison.CurrentCultureIgnoreCase)
                && (pLoggingLevel & (int)LcLogging.Level.Info) > 0)
            {
                pSeverityString = "INFO   ";
                return true;
            }
            if (pSeverity.StartsWith("deb", StringComparison.CurrentCultureIgnoreCase)
                && (pLoggingLevel & (int)LcLogging.Level.Debug) > 0)
            {
                pSeverityString = "DEBUG  ";
                return true;
            }
            // Reached for a filtered level or a severity matching no prefix; the out string stays
            // null.
            return false;
        }
    }
}
