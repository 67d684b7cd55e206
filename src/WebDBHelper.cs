/*
 * Handles the network side of the more-games panel. GET and getPaidUrl each start a request and a
 * coroutine that sets downloaded or downloadedPaid only when the request finishes without error,
 * and callers poll those flags. downloadIcons queues a list, and Update starts one icon download
 * at a time. The counter advances on success, on failure or on an empty icon URL, so
 * isImageDownLoading turns false once every entry has been handled. Icons are re-encoded and saved
 * as <name>.png under persistentDataPath.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class WebDBHelper : MonoBehaviour {

	public MoreGamesController moreGamesController;

	public string iosAdSequenceUrl;
	public string androidAdSequenceUrl;

	public string androidUrl;
	public string iOSUrl;
	public string androidPaidUrl;
	public string iOSPaidUrl;

	private string appName;

	private bool downloaded;
	private bool downloadedPaid;
	private bool isDownLoading;
	private bool adSequenceDownLoaded;

	private int downloadCnt;
	private int downloadedCnt;

	private bool imageDownLoaded = true;
	private List<LinkInfo> downloadList = new List<LinkInfo>();

	// Use this for initialization
	void Awake () {
		// Awake runs before any Start, so appName is set before the controller's Start calls
		// getPaidUrl.
		appName = moreGamesController.getAppName ();
	}
	void Start () {
	}

	// Update is called once per frame
	void Update () {
		if (isDownLoading) {
			if (downloadedCnt < downloadCnt) {
				// imageDownLoaded acts as a lock so only one icon download runs at a time; an
				// empty icon URL is counted at once without a request.
				if (imageDownLoaded) {
					imageDownLoaded = false;
					if (downloadList [downloadedCnt].getIconUrl () != string.Empty) {
						StartCoroutine (
							downloadImageFromUrl (downloadList [downloadedCnt].getIconUrl (), downloadList [downloadedCnt].getName ())
						);
					} else {
						imageDownLoaded = true;
						downloadedCnt++;
					}
				}
			} else {
				isDownLoading = false;
			}
		}
	}
	public WWW GET()
	{
		string url = androidUrl;
		WWW www = new WWW(url);
		StartCoroutine(WaitForRequest(www, false));
	    return www;
	}

	public WWW getPaidUrl()
	{
		// appName is appended straight onto the configured base URL.
		string url = androidPaidUrl + appName;
		WWW www = new WWW (url);

		Debug.Log (url);
		Debug.Log (androidPaidUrl);
		Debug.Log (appName);
		StartCoroutine (WaitForRequest (www, true));
		return www;
	}

	public WWW getAdSequenceUrl()
	{
		string url = androidAdSequenceUrl + appName;
		WWW www = new WWW (url);

		Debug.Log (url);
		Debug.Log (androidPaidUrl);
		Debug.Log (appName);
		StartCoroutine (WaitForRequest (www, "sequence"));
		return www;
	}

	public WWW POST(string url, Dictionary<string, string> post)
	{
		WWWForm form = new WWWForm();
		foreach(KeyValuePair<string, string> post_arg in post)
		{
			form.AddField(post_arg.Key, post_arg.Value);
		}
		WWW www = new WWW(url, form);

		StartCoroutine(WaitForRequest(www, false));
		return www;
	}

	/// <summary>
	/// Only a request without error sets a flag, so after a failure isDownLoaded or
	/// isDownLoadedPaid stays false.
	/// </summary>
	private IEnumerator WaitForRequest(WWW www, bool paid)
	{
		yield return www;
		if (www.error == null)
		{
			Debug.Log("WWW Ok!: " + www.text);
			if (paid) {
				downloadedPaid = true;
			} else {
				downloaded = true;
			}
		}
	}

	/// <summary>
	/// The string argument selects this overload, which sets the ad-sequence flag instead.
	/// </summary>
	private IEnumerator WaitForRequest(WWW www, string type)
	{
		yield return www;
		if (www.error == null)
		{
			Debug.Log("WWW Ok!: " + www.text);
			adSequenceDownLoaded = true;
		}
	}

	/// <summary>
	/// Resets the counter for a new batch; an empty list makes Update clear isDownLoading on its
	/// next frame.
	/// </summary>
	public void downloadIcons(List<LinkInfo> list)
	{
		isDownLoading = true;
		downloadList = list;
		downloadedCnt = 0;
		this.downloadCnt = list.Count;
	}

	public IEnumerator downloadImageFromUrl(string url, string fileName)
	{
		WWW www = new WWW (url);
		yield return www;

		if (www.error == null) {
			Debug.Log ("Image Save");
			Texture2D icon = www.texture;
			int width = icon.width;
			int height = icon.height;
			// Pixels are copied into an RGB565 texture, so the saved PNG keeps reduced colour
			// depth and no alpha.
			Texture2D texture = new Texture2D (width, height, TextureFormat.RGB565, false);
			texture.SetPixels (0, 0, width, height, icon.GetPixels ());
			texture.Apply ();

			byte[] bytes = texture.EncodeToPNG ();
			Debug.Log (bytes);
			string path = Application.persistentDataPath + "/" + fileName + ".png";
			if (Application.platform != RuntimePlatform.OSXEditor) {
				path = Application.persistentDataPath + "/" + fileName + ".png";
			}
			else
			{
				path = Application.persistentDataPath + "/" + fileName + ".png";
			}
			// The file is written only when the resolved path stays inside persistentDataPath.
			if (isInFolder (Application.persistentDataPath, path)) {
				File.WriteAllBytes (path, bytes);
			}
			imageDownLoaded = true;
			downloadedCnt++;
			Debug.Log (downloadedCnt);
		} else {
			StopCoroutine ("downloadImageFromUrl");
			// A failed download is still counted, so the queue moves on to the next entry.
			imageDownLoaded = true;
			downloadedCnt++;
		}
	}

	public bool isImageDownLoading()
	{
		return isDownLoading;
	}

	private static bool isInFolder(string folder, string path)
	{
		try {
			string baseFull = Path.GetFullPath (folder).TrimEnd (Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
			return Path.GetFullPath (path).StartsWith (baseFull, System.StringComparison.Ordinal);
		} catch (System.Exception) {
			return false;
		}
	}
	/// <summary>
	/// Setting the flag false stops Update from starting another download until a running one sets
	/// it true.
	/// </summary>
	public void refreshImageDownLoaded()
	{
		imageDownLoaded = false;
	}
		
	public bool isDownLoaded()
	{
		return downloaded;
	}

	public bool isDownLoadedPaid()
	{
		return downloadedPaid;
	}

	public bool isSequenceDownloaded()
	{
		return adSequenceDownLoaded;
	}
}
