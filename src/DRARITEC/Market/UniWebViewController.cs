/*
 * Shows market pages in a single UniWebView. Show builds the view on first use, on a GameObject
 * named "WebView" found or created, then loads and displays the URL. Messages from the page with
 * path "close" tear the view down; any other path is treated as an app id and opened as a market
 * details URL outside the app. On pause the view is hidden; on resume it is destroyed and rebuilt
 * at its last URL. CloseWebView unhooks, hides and destroys the view and clears the field so the
 * next Show rebuilds it.
 */
using UnityEngine;

namespace DRARITEC.Market
{
    public class UniWebViewController : MonoBehaviour
    {
        private UniWebView _webView;
	
        public void Show(string url)
        {
            if (_webView == null)
            {
                InitWebView();
            }

            _webView.Load(url);
            _webView.Show();
        }

        private void InitWebView()
        {
            // Reuses an existing object with that name, adding a new UniWebView component to it.
            GameObject webViewObject = GameObject.Find("WebView") ?? new GameObject("WebView");

            _webView = webViewObject.AddComponent<UniWebView>();
            _webView.insets = new UniWebViewEdgeInsets(0, 0, 0, 0);
            _webView.toolBarShow = false;
            _webView.SetShowSpinnerWhenLoading(true);
            // Show calls Show itself right after Load, so automatic display is turned off.
            _webView.autoShowWhenLoadComplete = false;
            _webView.openLinksInExternalBrowser = true;
		
            _webView.OnReceivedMessage += OnReceivedMessage;
            _webView.OnWebViewShouldClose += OnWebViewShouldClose;
        }
        
        private void OnReceivedMessage(UniWebView webView, UniWebViewMessage message)
        {
            Debug.Log("[Market] Message: " + (message.path ?? "null"));
            switch (message.path)
            {
                case "close":
                    CloseWebView();
                    break;
                default:
                    // Any path other than "close", including null, is passed on as the id for a
                    // market URL.
                    string url = message.path;
                    OnClickOnLink(url);
                    break;
            }
        }
        
        private bool OnWebViewShouldClose(UniWebView webView)
        {
            CloseWebView();
            // Cleanup runs first; returning true lets the view close.
            return true;
        }
        
        #region OnClick
        
        [ContextMenu("TestClickOnLinkInEditor")]
        void TestClickOnLinkInEditor()
        {
            OnClickOnLink(null);
        }

        private void OnClickOnLink(string url)
        {
            OpenMarketURL(url);
        }
        private void OpenMarketURL(string url)
        {
            string marketURL = createMarketURL(url);
            Debug.Log("[Market] Open market url: " + marketURL);
            Application.OpenURL(marketURL);
        }
        
        private void OnApplicationPause(bool pause)
        {
            if (_webView != null)
            {
                if (pause)
                {
                    _webView.Hide();
                }
                else
                {
                    Debug.Log("[Market] reopened");
                    // The URL is read before CloseWebView clears _webView, then used to rebuild
                    // the view.
                    string url = _webView.url;
                    CloseWebView();
                    Show(url);
                }
            }
        }

        #endregion

        private void OnDestroy()
        {
            CloseWebView();
        }

        #region Utils
        
        private string createMarketURL(string url)
        {
            url = "market://details?id=" + url;
            return url;
        }

        /// <summary>
        /// Handlers are removed before destroying so they no longer call back into this object; the
        /// null check makes repeat calls, such as from OnDestroy after a close, do nothing.
        /// </summary>
        private void CloseWebView()
        {
            if (_webView != null)
            {
                _webView.OnWebViewShouldClose -= OnWebViewShouldClose;
                _webView.OnReceivedMessage -= OnReceivedMessage;
                
                _webView.Hide();
                Destroy(_webView);
                _webView = null;
            }
        }

        #endregion
    }
}
