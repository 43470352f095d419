// Stand-in for UniWebView 2.x's UniWebView: a device web view; here it keeps its url and whether it is shown.
using UnityEngine;

public class UniWebView : MonoBehaviour
{
    public delegate void ReceivedMessageDelegate(UniWebView webView, UniWebViewMessage message);
    public delegate bool WebViewShouldCloseDelegate(UniWebView webView);

    public event ReceivedMessageDelegate OnReceivedMessage;
    public event WebViewShouldCloseDelegate OnWebViewShouldClose;

    public UniWebViewEdgeInsets insets;
    public bool toolBarShow;
    public bool autoShowWhenLoadComplete;
    public bool openLinksInExternalBrowser;

    private bool _showSpinnerWhenLoading;

    public string url { get; private set; }

    /// <summary>Whether the view is on screen (the host's part).</summary>
    public bool Shown { get; private set; }

    public void SetShowSpinnerWhenLoading(bool show)
    {
        _showSpinnerWhenLoading = show;
    }

    public void Load(string url)
    {
        this.url = url;
    }

    public void Show()
    {
        Shown = true;
    }

    public void Hide()
    {
        Shown = false;
    }

    /// <summary>The host's part: the page navigates to a "uniwebview://path?args" URL, which arrives as a message.</summary>
    public void ReceivePageUrl(string pageUrl)
    {
        var h = OnReceivedMessage;
        if (h != null) h(this, new UniWebViewMessage(pageUrl));
    }
}
