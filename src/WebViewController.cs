using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows the bonus page in a web view over the panels; it lives across scene loads.
/// </summary>
public class WebViewController : MonoBehaviour {
	/// <summary>
	/// TextAsset holding the bonus page's address.
	/// </summary>
	private const string BONUS_URL_PATH = "Setting/BonusUrl";

	/// <summary>
	/// Space in pixels kept free at the top for the panel's close button.
	/// </summary>
	private const int TOP_MARGIN = 100;

	private static WebViewController _instance;

	private WebViewObject _webViewObject;

	//-----------------------------Properties-----------------------------
	/// <summary>
	/// Created on first use with its own GameObject and web view.
	/// </summary>
	public static WebViewController Instance {
		get {
			if (_instance == null) {
				GameObject go = new GameObject("WebViewController");
				_instance = go.AddComponent<WebViewController>();
				DontDestroyOnLoad(go);
			}
			return _instance;
		}
	}

	//-----------------------------Methods-----------------------------
	/// <summary>
	/// Loads the bonus page, read from Resources/Setting/BonusUrl, and shows it.
	/// </summary>
	public IEnumerator<float> ShowWebView() {
		string url = Resources.Load<TextAsset>(BONUS_URL_PATH).text.Trim();

		_webViewObject.SetMargins(0, TOP_MARGIN, 0, 0);
		_webViewObject.LoadURL(url);
		_webViewObject.SetVisibility(true);
		yield break;
	}

	public void CloseWebView() {
		_webViewObject.SetVisibility(false);
	}

	void Awake() {
		_webViewObject = gameObject.AddComponent<WebViewObject>();
		_webViewObject.Init();
	}
}
