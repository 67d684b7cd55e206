/*
 * Shows the privacy page, opening the system browser in the macOS editor and an inset in-app web
 * view elsewhere. While the web view exists, the close button and backing panel are visible.
 * closeWebView destroys the view and brings back the privacy-policy object.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class WebView : MonoBehaviour {

	public AdManager adManager;
	private WebViewObject webViewObject;
	public Button btnClose;
	public GameObject privacyPolicy;
	public GameObject panel;

	private static Action<string> ev;

	// Use this for initialization
	void Start () {
		btnClose.gameObject.SetActive (false);
		panel.SetActive (false);
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void StartWebView()
	{
		string url = "http://www.studio.example/privacy.php";
		if (Application.platform == RuntimePlatform.OSXEditor) {
			Application.OpenURL (url);
		} else {
			privacyPolicy.SetActive (false);
			panel.SetActive (true);
			webViewObject = (new GameObject ("WebViewObject")).AddComponent<WebViewObject> ();
			webViewObject.Init ((msg) => {
				Debug.Log (string.Format ("CallFromJS[{0}]", msg));
			}, false, "Mozilla/5.0 (iPhone; CPU iPhone OS 7_1_2 like Mac OS X) AppleWebKit/537.51.2 (KHTML, like Gecko) Version/7.0 Mobile/11D257 Safari/9537.53", null, null, false);
			webViewObject.LoadURL (url);
			webViewObject.SetVisibility (true);
			// Insets the view by 200 units at the sides and 100 at the top and bottom, and the
			// close button sits at that inset's top-right corner.
			webViewObject.SetMargins (200, 100, 200, 100);
			btnClose.transform.position = new Vector2 (Screen.width - 200, Screen.height - 100);
			btnClose.gameObject.SetActive (true);
		}
	}

	public void closeWebView()
	{
		// Assumes StartWebView has already created webViewObject on a non-editor platform.
		Destroy (webViewObject.gameObject);
		btnClose.gameObject.SetActive (false);
		panel.SetActive (false);
		privacyPolicy.gameObject.SetActive (true);
	}
}
