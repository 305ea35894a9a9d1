/*
 * Declares a logging contract where every overload takes a sender and a severity string, followed
 * by a message object (optionally with an exception) or a format string with one, two, three or
 * any number of arguments.
 */
namespace vellaro.LcCommon.LcTools
{
    public interface ILogging
    {
        void Log(string pSender, string pSeverity, object pMessage);

        void Log(string pSender, string pSeverity, object pMessage, System.Exception pException);

        void Log(string pSender, string pSeverity, string pFormat, object pArg1);

        void Log(string pSender, string pSeverity, string pFormat, object pArg1, object pArg2);

        void Log(string pSender, string pSeverity, string pFormat, object pArg1, object pArg2, object pArg3);

        void Log(string pSender, string pSeverity, string pFormat, params object[] pArgs);
    }
}
