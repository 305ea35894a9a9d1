/*
 * Internal contract for showing error and informational messages, each with a caption.
 */
namespace vellaro.logiVis.View
{
    internal interface ILvMessaging
    {
        void ErrorMessage(string pMessage, string pCaption);

        void InfoMessage(string pMessage, string pCaption);
    }
}
