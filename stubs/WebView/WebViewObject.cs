// Stand-in for the unity-webview plugin's WebViewObject: an in-app web view that fetches nothing and prints when it opens or closes.
using System;
using UnityEngine;

/// <summary>
/// Prints <c>[webview] open URL</c> when it becomes visible with a URL loaded (or loads a new one while
/// visible), and <c>[webview] close</c> when a shown view is hidden or destroyed.
/// </summary>
public class WebViewObject : MonoBehaviour
{
    [NonSerialized] bool _visible;
    [NonSerialized] string _url, _shownUrl;

    public void Init() { }

    public void SetMargins(int left, int top, int right, int bottom) { }

    public void LoadURL(string url)
    {
        _url = url;
        if (_visible) SetVisibility(true);
    }

    public void SetVisibility(bool v)
    {
        _visible = v;
        if (v && _url != null && _url != _shownUrl) Console.WriteLine("[webview] open " + (_shownUrl = _url));
        else if (!v && _shownUrl != null) { _shownUrl = null; Console.WriteLine("[webview] close"); }
    }

    void OnDestroy() => SetVisibility(false);
}
