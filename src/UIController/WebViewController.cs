/*
 * Shows web pages in a native web view above a titled UI frame. OpenURL reuses or creates one
 * UniWebView component per URL, fetches the page itself with WWW and loads the HTML into that
 * view. The view is shown only when its load completes while the panel is still open. Close hides
 * the current view but keeps it cached for the next open of that URL. The insets stored on each
 * open size the view through the orientation callback.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class WebViewController : SimpleSingleton<WebViewController>
{
    [SerializeField]
    public Text Title;

    [SerializeField]
    public GameObject WebViewUIContainer;

    private UniWebView CurrentWebView;

    private const float FadeTime = 0.2f;

    /// <summary>
    /// Insets are fractions of screen size; for example, 0.13 of a 1920-pixel-high screen gives a
    /// 249-pixel top inset.
    /// </summary>
    public const float WebViewWidthInset = 0.03f;
    public const float WebViewTopInset = 0.13f;
    public const float WebViewBottonInset = 0.08f;

    private float WidthInset;
    private float TopInset;
    private float BottonInset;

    public bool IsDisplayed { get; private set; }

    /// <summary>
    /// Web views keyed by URL; entries stay here after Close, so reopening a URL reuses its
    /// component.
    /// </summary>
    public Dictionary<string, UniWebView> WebViews = new Dictionary<string, UniWebView>();

    protected override void Awake()
    {
        base.Awake();

        WebViewUIContainer.gameObject.SetActive(false);
    }

    #region open close
    public void OpenURL(string URL)
    {
        OpenURL(URL, string.Empty);
    }

    UniWebView AddNewWebView(string URL)
    {
        if (WebViews.ContainsKey(URL))
        {
            return WebViews[URL];
        }

        UniWebView webview = gameObject.AddComponent<UniWebView>();
        webview.url = URL;
        // Auto show is off, so the view appears only through OnWebViewLoadComplete, after the
        // panel-open check.
        webview.autoShowWhenLoadComplete = false;
        webview.OnLoadComplete += OnWebViewLoadComplete;
        webview.InsetsForScreenOreitation += InsetsForScreenOreitation;

        WebViews.Add(URL, webview);
        return webview;
    }

    UniWebView GetWebViewForURL(string URL)
    {
        UniWebView webView = null;
        bool success = WebViews.TryGetValue(URL, out webView);
        if (!success)
        {
            webView = AddNewWebView(URL);
        }
        return webView;
    }

    public void OpenURL(string URL, string title, float topInset = WebViewTopInset, float bottomInset = WebViewBottonInset, float widthInset = WebViewWidthInset)
    {
        WidthInset = widthInset;
        TopInset = topInset;
        BottonInset = bottomInset;

        IsDisplayed = true;

        this.Title.text = title;
        gameObject.SetActive(true);

        WebViewUIContainer.gameObject.SetActive(true);

        CurrentWebView = GetWebViewForURL(URL);

        if (CurrentWebView != null)
        {
            CurrentWebView.SetShowSpinnerWhenLoading(true);

            // Stopping earlier loads keeps a slower response for a previous URL from replacing
            // this page.
            StopAllCoroutines();
            StartCoroutine(LoadHTML_IE(URL));
        }
    }

    IEnumerator LoadHTML_IE(string url)
    {
        WWW request = new WWW(url);
        yield return request;

        // An empty response, or a panel closed during the download, leaves the view unchanged.
        if(!string.IsNullOrEmpty(request.text))
        {
            if (IsDisplayed && CurrentWebView != null)
            {
                CurrentWebView.LoadHTMLString(request.text, string.Empty);
            }
        }
    }

    void OnWebViewLoadComplete(UniWebView view, bool success, string errorMsg)
    {
        // A load that finishes after Close is ignored, because by then IsDisplayed is false and
        // CurrentWebView is null.
        if (IsDisplayed && CurrentWebView != null)
        {
            CurrentWebView.Show(false, UniWebViewTransitionEdge.None, 0.4f);
        }
    }

    public void Close()
    {
        IsDisplayed = false;

        if (CurrentWebView != null)
        {
            CurrentWebView.Stop();
            CurrentWebView.Hide(false, UniWebViewTransitionEdge.None, 0.4f);
            CurrentWebView = null;
        }

        WebViewUIContainer.gameObject.SetActive(false);
    }

    public void OnTap_Close()
    {
        Close();
    }
    #endregion

    UniWebViewEdgeInsets InsetsForScreenOreitation(UniWebView webView, UniWebViewOrientation orientation)
    {
        // The same width inset is used for both the left and the right edge.
        int widthInset = (int)(UniWebViewHelper.screenWidth * WidthInset);
        int topInset = (int)(UniWebViewHelper.screenHeight * TopInset);
        int bottomInset = (int)(UniWebViewHelper.screenHeight * BottonInset);

        return new UniWebViewEdgeInsets(topInset, widthInset, bottomInset, widthInset); // Top, left, bottom, right.
    }
}
