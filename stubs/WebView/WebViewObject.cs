// Stand-in for the unity-webview plugin's WebViewObject: an in-app web view that fetches nothing and prints when it opens or closes.
using System;
using UnityEngine;

#pragma warning disable 0414 // callbacks are kept but never called

/// <summary>
/// Keeps the web view's state only. Prints <c>[webview] open URL</c> when it becomes visible with a URL
/// loaded (or loads a new URL while visible), and <c>[webview] close</c> when a shown view is hidden or
/// destroyed. No page is fetched and no callback is ever called.
/// </summary>
public class WebViewObject : MonoBehaviour
{
    [NonSerialized] private Action<string> _onMessage;
    [NonSerialized] private Action<string> _onError;
    [NonSerialized] private Action<string> _onHttpError;
    [NonSerialized] private Action<string> _onLoaded;
    [NonSerialized] private Action<string> _onStarted;
    [NonSerialized] private bool _initialized;
    [NonSerialized] private bool _visible;
    [NonSerialized] private string _url;
    [NonSerialized] private string _shownUrl;
    [NonSerialized] private int _left, _top, _right, _bottom;

    public bool IsInitialized => _initialized;

    /// <summary>The URL last given to LoadURL, or null.</summary>
    public string Url => _url;

    public int MarginLeft => _left;
    public int MarginTop => _top;
    public int MarginRight => _right;
    public int MarginBottom => _bottom;

    /// <summary>Prepares the view; callbacks are kept but never called.</summary>
    public void Init(
        Action<string> cb = null,
        bool transparent = false,
        bool zoom = true,
        string ua = "",
        Action<string> err = null,
        Action<string> httpErr = null,
        Action<string> ld = null,
        bool enableWKWebView = false,
        int wkContentMode = 0,
        Action<string> started = null,
        Action<string> hooked = null,
        bool separated = false)
    {
        _onMessage = cb;
        _onError = err;
        _onHttpError = httpErr;
        _onLoaded = ld;
        _onStarted = started;
        _initialized = true;
    }

    public void LoadURL(string url)
    {
        if (string.IsNullOrEmpty(url)) return;
        _url = url;
        Announce();
    }

    public void SetVisibility(bool v)
    {
        _visible = v;
        if (v) Announce();
        else Hide();
    }

    public bool GetVisibility() => _visible;

    public void SetMargins(int left, int top, int right, int bottom, bool relative = false)
    {
        _left = left;
        _top = top;
        _right = right;
        _bottom = bottom;
    }

    public void EvaluateJS(string js)
    {
    }

    public void Reload()
    {
    }

    public bool CanGoBack() => false;

    public bool CanGoForward() => false;

    public void GoBack()
    {
    }

    public void GoForward()
    {
    }

    private void Announce()
    {
        if (!_visible || _url == null || _url == _shownUrl) return;
        _shownUrl = _url;
        Console.WriteLine("[webview] open " + _url);
    }

    private void Hide()
    {
        if (_shownUrl == null) return;
        _shownUrl = null;
        Console.WriteLine("[webview] close");
    }

    private void OnDestroy()
    {
        _visible = false;
        Hide();
    }
}
