// Stand-in for UniWebView 2.x's UniWebViewMessage: a "scheme://path?args" URL sent by the page.
using System;

public struct UniWebViewMessage
{
    public UniWebViewMessage(string rawMessage)
    {
        string rest = rawMessage.Substring(rawMessage.IndexOf("://", StringComparison.Ordinal) + 3);
        int query = rest.IndexOf('?');
        path = Uri.UnescapeDataString(query < 0 ? rest : rest.Substring(0, query));
    }

    public string path { get; private set; }
}
