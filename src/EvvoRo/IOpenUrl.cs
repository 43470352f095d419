/*
 * Internal single-method contract for opening a URL passed as a string.
 */
namespace EvvoRo
{
    internal interface IOpenUrl
    {
        void OpenUrl(string url);
    }
}
