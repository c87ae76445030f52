// Stand-in for the UniWebView plugin (UniWebView, UniWebViewEdgeInsets, UniWebViewHelper): nothing is shown; the view records the URL or HTML it was given and raises OnLoadComplete at the next frame.
using UnityEngine;

public class UniWebView : MonoBehaviour
{
	public delegate void LoadCompleteDelegate(UniWebView webView, bool success, string errorMessage);

	public delegate UniWebViewEdgeInsets InsetsForScreenOrientationDelegate(UniWebView webView, UniWebViewOrientation orientation);

	public event LoadCompleteDelegate OnLoadComplete;

	public event InsetsForScreenOrientationDelegate InsetsForScreenOreitation;

	public string url;

	public string LoadedHTML;

	public bool autoShowWhenLoadComplete = false;

	public bool showSpinnerWhenLoading;

	public bool IsShowing { get; private set; }

	public UniWebViewEdgeInsets insets = new UniWebViewEdgeInsets(0, 0, 0, 0);

	bool mLoading;

	public void Load()
	{
		mLoading = true;
	}

	public void Load(string aUrl)
	{
		url = aUrl;
		Load();
	}

	public void LoadHTMLString(string htmlString, string baseUrl)
	{
		LoadedHTML = htmlString;
		mLoading = true;
	}

	public void SetShowSpinnerWhenLoading(bool show)
	{
		showSpinnerWhenLoading = show;
	}

	public void Show(bool fade = false, UniWebViewTransitionEdge direction = UniWebViewTransitionEdge.None, float duration = 0.4f, System.Action finishAction = null)
	{
		if (InsetsForScreenOreitation != null) insets = InsetsForScreenOreitation(this, UniWebViewOrientation.Portrait);
		IsShowing = true;
		// Only sets IsShowing and runs finishAction at once; fade, edge and duration are ignored,
		// where UniWebView animates a native view.
		if (finishAction != null) finishAction();
	}

	public void Hide(bool fade = false, UniWebViewTransitionEdge direction = UniWebViewTransitionEdge.None, float duration = 0.4f, System.Action finishAction = null)
	{
		IsShowing = false;
		if (finishAction != null) finishAction();
	}

	public void Stop()
	{
		mLoading = false;
	}

	protected virtual void Update()
	{
		if (!mLoading) return;
		mLoading = false;
		if (autoShowWhenLoadComplete) Show();
		// Every load reports success with no error one frame later, whether or not the URL or HTML
		// could load.
		if (OnLoadComplete != null) OnLoadComplete(this, true, null);
	}
}

public class UniWebViewEdgeInsets
{
	public int top, left, bottom, right;

	public UniWebViewEdgeInsets(int aTop, int aLeft, int aBottom, int aRight)
	{
		top = aTop;
		left = aLeft;
		bottom = aBottom;
		right = aRight;
	}
}

public static class UniWebViewHelper
{
	public static int screenHeight
	{
		get { return Screen.height; }
	}

	public static int screenWidth
	{
		get { return Screen.width; }
	}
}
