/*
 * Builds a horizontally scrolling strip of buttons linking to other games, plus an optional
 * ad-free button. Start asks WebDBHelper for the game list and, when isPaid is false, the
 * paid-version list. Update then polls WebDBHelper's flags each frame. Once the list arrives it is
 * parsed, the entry equal to appName is dropped, the rest are merged into the local database
 * through DBHelper, and icons missing on disk are queued for download. When isMain is set and the
 * downloads end, one list item is created per database row. The arrow handlers animate the
 * container in whole item-plus-gap steps between initPoint and the right-hand limit.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.IO;
using LitJson;
using UnityEngine.SceneManagement;

public class MoreGamesController : MonoBehaviour {

	public Main main;
	public bool isPaid;
	public bool isMain;
	public DBHelper dbHelper;
	public WebDBHelper webDBHelper;
	public InternetChecker internetChecker;
	public Transform btnLeft;
	public Transform btnRight;
	public Transform container;
	public Transform scrollView;
	public Transform parent;
	public Transform btnAdFree;
	public GameObject listItem;

	public string appName;

	/// <summary>
	/// Scroll speed in position units per second; the Lerp fraction is elapsed time times speed
	/// divided by journeyLength.
	/// </summary>
	float speed = 500f;

	/// <summary>
	/// linkList holds server entries other than this app; linkListDB holds the database rows, and
	/// those rows, not linkList, become the buttons.
	/// </summary>
	List<LinkInfo> linkList = new List<LinkInfo> ();
	List<LinkInfo> linkListDB = new List<LinkInfo> ();

	string iconurl;
	string paidUrl;

	private int itemCnt;
	private int downloadedCnt;

	private float itemWidth;
	private float containerWidth;
	private float gapWidth;
	private float scrollViewWidth;
	/// <summary>
	/// initPoint is the container's x when the buttons are built and is the leftmost scroll stop;
	/// the other stop is initPoint - containerWidth + scrollViewWidth * ratioWidth.
	/// </summary>
	private float initPoint;
	private float move;
	private float startTime;
	private float journeyLength;

	private float ratioWidth;
	private float ratioHeight;

	private Vector3 startPosition;
	private Vector3 endPosition;

	private WWW www;
	private WWW wwwPaid;

	/// <summary>
	/// loadComplete makes the list parse run once; saveToDb tells the activation block in Update
	/// that parsing has finished.
	/// </summary>
	private bool loadComplete;
	private bool isDownloading;
	private bool btnLoaded;
	private bool paidUrlComplete;
	private bool saveToDb;

	/// <summary>
	/// Cleared after the panel is shown or hidden, so that decision is made only once.
	/// </summary>
	private bool activateMoreGames = true;

	/// <summary>
	/// Set by the arrow handlers; while set, Update moves the container a step each frame.
	/// </summary>
	private bool rightClicked;
	private bool leftClicked;

	// Use this for initialization
	void Awake () {
		
	}
	void Start () {
		// The width is read unscaled and is multiplied by ratioWidth wherever it is compared with
		// positions.
		scrollViewWidth = GameObject.Find ("Canvas").transform.Find ("MoreGames").Find ("ScrollView").transform.GetComponent<RectTransform> ().rect.width;
		// Both arrows stay grey until buttons exist.
		setBtnEnabled (false, false);
		if (internetChecker.isInternetAvailable ()) 
		{
			getDataFromUrl ();
			// The images and arrows stay hidden until the download result decides whether to show
			// the panel.
			setActiveMoreGamesImages (false);

			if (!isPaid)
			{
				// The ad-free button appears only once the paid list contains an entry named
				// appName.
				setActiveBtnAdFree (false);
				if (internetChecker.isInternetAvailable ()) 
				{
					getPaidDataFromUrl ();
				}
			}
		} 
		else 
		{
			if (!isPaid)
			{
				setActiveBtnAdFree (false);
			}
			// With no connection, the whole panel is hidden and no request is made.
			setActiveMoreGames (false);

		}
	}

	// Update is called once per frame
	void Update () {
		Debug.Log ("downloading");
		// Waits for the main list and, when isPaid is false, also the paid list. Because
		// WebDBHelper sets those flags only on success, a failed request leaves this block waiting
		// with the images hidden.
		if (activateMoreGames)
		{
			if (!isPaid)
			{
				if (webDBHelper.isDownLoaded () && webDBHelper.isDownLoadedPaid () && saveToDb) {
					if (downloadedCnt > 0)
					{
						setActiveMoreGamesImages (true);
					}
					else
					{
						setActiveMoreGames (false);
					}

					activateMoreGames = false;
				}
			}
			else
			{
				if (webDBHelper.isDownLoaded () && saveToDb)
				{
					if (downloadedCnt > 0)
					{
						setActiveMoreGamesImages (true);
					}
					else
					{
						setActiveMoreGames (false);
					}

					activateMoreGames = false;
				}
			}
		}

		// The JSON holds a "list" array whose objects carry name, url and an optional icon_url. A
		// missing icon_url becomes an empty string, and WebDBHelper then skips that icon.
		if (!loadComplete && webDBHelper.isDownLoaded ()) {
			if (www.error == null) {
				JsonData jsonObject = JsonMapper.ToObject (www.text);
				for (int i = 0; i < jsonObject ["list"].Count; i++) {
					string name = jsonObject ["list"] [i] ["name"].ToString ();
					string url = jsonObject ["list"] [i] ["url"].ToString ();
					string iconUrl = string.Empty;
					if (jsonObject ["list"] [i].ContainsKey ("icon_url") && jsonObject ["list"] [i] ["icon_url"] != null) {
						iconUrl = jsonObject ["list"] [i] ["icon_url"].ToString ();
					}
					if (appName != name) {
						LinkInfo li = new LinkInfo ();
						li.setName (name);
						li.setUrl (url);
						li.setIconUrl (iconUrl);
						linkList.Add (li);
					}
				}
				this.downloadedCnt = linkList.Count;
				// An empty list leaves the database untouched, yet saveToDb is still set, so the
				// activation block then hides the panel because downloadedCnt is 0.
				if (linkList.Count != 0) {
					dbHelper.connectDB ();
					dbHelper.deleteRows ("LinkList");
					// If rows are still present after deleteRows, new names are added only when
					// the server list is longer than the stored list; otherwise every entry is
					// inserted.
					int rowCnt = dbHelper.rowCheck ();
					if (rowCnt > 0) {
						linkListDB = dbHelper.getLinkList ();
						if(compareLists ())
						{
							for (int i = 0; i < linkList.Count; i++) {
								bool check = false;
								// Matching is by name only, so a server entry whose name is
								// already stored is not inserted again even if its url changed.
								for (int j = 0; j < linkListDB.Count; j++) {
									if (linkList [i].getName () == linkListDB [j].getName ()) {
										check = true;
									}
								}
								if (!check) {
									dbHelper.addLinkInfoToList (linkList [i].getName (), linkList [i].getUrl (), linkList [i].getIconUrl ());
								}
							}
						}
					} else {
						for (int i = 0; i < linkList.Count; i++) {
							dbHelper.addLinkInfoToList (linkList [i].getName (), linkList [i].getUrl (), linkList [i].getIconUrl ());
						}
					}

					rowCnt = dbHelper.rowCheck ();
					// Re-reads the table so linkListDB includes the rows just inserted.
					linkListDB = dbHelper.getLinkList ();
					int cnt = linkListDB.Count;

					if (cnt > 0) {
						// Starts icon downloads and sets isDownloading, which lets the isMain
						// branch build the buttons later.
						downloadFileFromURL (linkListDB);
					}

					dbHelper.closeDB ();
				}
				saveToDb = true;
				loadComplete = true;
			}
		}
		if (isMain)
		{
			// The entry named appName supplies the package id used by OnClickedAdFree.
			if (!isPaid && !paidUrlComplete && webDBHelper.isDownLoadedPaid ()) {
				Debug.Log("downloaded");
				if (wwwPaid.error == null) {
					JsonData jsonObject = JsonMapper.ToObject (wwwPaid.text);
					for (int i = 0; i < jsonObject ["list"].Count; i++) {
						string name = jsonObject ["list"] [i] ["name"].ToString ();
						string url = jsonObject ["list"] [i] ["url"].ToString ();
						if (appName == name) {
							setPaidUrl (url);
							setActiveBtnAdFree (true);
						}
					}
					paidUrlComplete = true;
				} else {
					Debug.Log ("error occured");
				}
			}

			// The buttons are built once, after WebDBHelper reports that no icon download is
			// pending.
			if (isDownloading) {
				if (!webDBHelper.isImageDownLoading ()) {
					loadLinkBtns ();
					isDownloading = false;
				}
			}
		}
		if (btnLoaded) {
			// Recomputed while the layout width is still below the total width of the items. The
			// gap is the spare width split over itemCnt + 1 slots, e.g. (1000 - 4*215) / 5 = 28.
			if (containerWidth < itemWidth * itemCnt) {
				containerWidth = container.transform.GetComponent<RectTransform> ().rect.width*ratioWidth;
				gapWidth = (containerWidth - itemWidth * itemCnt) / (itemCnt + 1);
				Debug.Log (containerWidth + ", " + itemWidth + ", " + gapWidth);
			}
			// Greys an arrow when the container is within 6 units of the matching scroll stop.
			if (container.position.x >= initPoint - 6)
			{
				setBtnEnabled (false, true);
			} 
			else if (container.position.x <= initPoint - containerWidth + scrollViewWidth*ratioWidth + 6)
			{
				setBtnEnabled (true, false);
			}
			else
			{
				setBtnEnabled (true, true);
			}
		}

		if (rightClicked)
		{
			float distCovered = (Time.time - startTime) * speed;
			// For example, with journeyLength 250 the move ends after 0.5 s; Lerp clamps the
			// fraction at 1, and the flag clears once the rounded x equals the target.
			float fracJourney = distCovered / journeyLength;
			container.position = Vector3.Lerp (startPosition, endPosition, fracJourney);
			if (Mathf.Round (container.position.x) == Mathf.Round (endPosition.x)) {
				rightClicked = false;
			}
			Debug.Log (container.position.x + "e = " + endPosition.x + ", " + rightClicked);
		}
		if (leftClicked)
		{
			float distCovered = (Time.time - startTime) * speed;
			float fracJourney = distCovered / journeyLength;
			container.position = Vector3.Lerp (startPosition, endPosition, fracJourney);
			if (Mathf.Round (container.position.x) == Mathf.Round (endPosition.x)) {
				leftClicked = false;
				// Snaps exactly onto initPoint so the left-arrow check at initPoint - 6 treats the
				// strip as fully scrolled back.
				if (Mathf.Round (endPosition.x) == Mathf.Round (initPoint)) {
					container.position = new Vector2 (initPoint, container.position.y);
				}
			}
			Debug.Log (container.position.x + "e = " + endPosition.x + ", " + leftClicked);
		}
	}

	public void setPaidUrl(string url)
	{
		paidUrl = url;
	}

	private void setActiveMoreGames(bool active)
	{
		parent.gameObject.SetActive (active);
	}
	private void setActiveMoreGamesImages(bool active)
	{
		parent.Find("Image").gameObject.SetActive(active);
		btnLeft.gameObject.SetActive (active);
		btnRight.gameObject.SetActive (active);
	}
	private void setActiveBtnAdFree(bool active)
	{
		btnAdFree.gameObject.SetActive (active);
	}

	public void OnClickedAdFree()
	{
		// Opens the store details page for the package id saved by setPaidUrl.
		Application.OpenURL ("market://details?id=" + paidUrl);
	}

	private void getScreenRatio()
	{
		// Scale factors against a 1280x720 reference; a 1920-pixel-wide screen gives ratioWidth
		// 1.5.
		ratioWidth = Screen.width/1280f;
		ratioHeight = Screen.height/720f;

	}

	private void loadLinkBtns()
	{
		itemCnt = linkListDB.Count;
		fileExistCheck (linkListDB);
		getScreenRatio ();
		// With more than two items, scrolling right is possible, so the right arrow starts
		// enabled.
		if (itemCnt > 2) 
		{
			setBtnEnabled (false, true);
		}
		// Captured before any item is added, so it is the unscrolled start position.
		initPoint= container.position.x;

		for (int i = 0; i < linkListDB.Count; i++) {
			GameObject listItemObj = Instantiate(listItem);
			listItemObj.transform.GetComponent<BtnGameLinkController> ().setLinkInfo (linkListDB[i]);
			// Loads the icon saved as <name>.png; if the file is absent, the prefab's own sprite
			// stays.
			Sprite spr = LoadPNG(linkListDB[i].getName());
			if (spr != null) {
				listItemObj.transform.GetComponent<Image> ().sprite = spr;
			}
			listItemObj.transform.SetParent(container, false);
			// Every item is treated as having the same width; the width of the last item created
			// is kept.
			itemWidth = listItemObj.transform.GetComponent<RectTransform> ().rect.width * ratioWidth;

		}
		btnLoaded = true;
	}
	public string getAppName()
	{
		return appName;
	}

	/// <summary>
	/// Passing false for a side loads the "_grey" sprite variant for that arrow.
	/// </summary>
	private void setBtnEnabled(bool left, bool right)
	{
		string spriteStr = "Sprites/btn_arrow_left";
		if (!left) {
			spriteStr += "_grey";
		}
		btnLeft.transform.GetComponent<Image> ().sprite = Resources.Load <Sprite> (spriteStr);
		spriteStr = "Sprites/btn_arrow_right";
		if (!right) {
			spriteStr += "_grey";
		}
		btnRight.transform.GetComponent<Image> ().sprite = Resources.Load <Sprite> (spriteStr);
	}

	/// <summary>
	/// Steps are counted from the right-hand stop endPos. For example, with item plus gap 220 and
	/// pos = endPos + 440, cnt = round(2) + 1 = 3 and the target is endPos + 660. A target at or
	/// beyond initPoint is clamped to it, and moves shorter than 10 units jump there at once.
	/// </summary>
	public void OnClickedBtnLeft()
	{
		float pos = container.position.x;
		float endPos = initPoint - containerWidth + scrollViewWidth * ratioWidth;
		if (pos < initPoint - 5)
		{
			scrollView.GetComponent<ScrollRect> ().StopMovement ();
			startTime = Time.time;
			if (pos == endPos + 6) {
				move = endPos + itemWidth + gapWidth;
			} else {
				float moveVal = pos - endPos;
				moveVal = Mathf.Round (moveVal);
				int cnt = (int)Mathf.Round (moveVal / (itemWidth + gapWidth)) + 1;
				move = endPos + (itemWidth + gapWidth) * cnt;
				if (cnt == itemCnt - 2) {
					move += 8 * ratioWidth;
				}
			}
			startPosition = new Vector3 (pos, container.position.y, 0);
			endPosition = new Vector3 ((int)move, container.position.y, 0);
			journeyLength = Vector3.Distance (startPosition, endPosition);
			if (move >= initPoint) {
				move = initPoint;
				endPosition = new Vector3 (move, container.position.y, 0);
				leftClicked = true;
			} else if (journeyLength < 10) {
				container.position = new Vector2 (move, container.position.y);
			} else {
				leftClicked = true;
			}
		}
	}

	/// <summary>
	/// Mirrors the left handler but counts steps from initPoint. For example, pos = initPoint - 220
	/// with a step of 220 gives cnt 2 and the target initPoint - 440. A target past the right-hand
	/// stop is clamped to it.
	/// </summary>
	public void OnClickedBtnRight()
	{
		float pos = container.position.x;
		if (pos > initPoint - containerWidth + scrollViewWidth * ratioWidth + 6)
		{
			scrollView.GetComponent<ScrollRect> ().StopMovement ();
			startTime = Time.time;
			if (pos == initPoint) {
				move = initPoint - itemWidth - gapWidth;
			} else {
				float moveVal = initPoint - pos;
				moveVal = Mathf.Round (moveVal);
				int cnt = (int)Mathf.Round (moveVal / (itemWidth + gapWidth)) + 1;
				move = initPoint - (itemWidth + gapWidth) * cnt;
				if (cnt == itemCnt-2) {
					move -= 6 * ratioWidth;
				}
			}
			startPosition = new Vector3 (pos, container.position.y, 0);
			endPosition = new Vector3 (move, container.position.y, 0);
			journeyLength = Vector3.Distance (startPosition, endPosition);
			if (move <= initPoint - containerWidth + scrollViewWidth * ratioWidth) {
				move = initPoint - containerWidth + scrollViewWidth * ratioWidth;
				endPosition = new Vector3 (move, container.position.y, 0);
				rightClicked = true;
			} else if (journeyLength < 10) {
				container.position = new Vector2 (move, container.position.y);
			} else {
				rightClicked = true;
			}
		}
	}

	/// <summary>
	/// A separator is appended to the folder before the prefix test, so a sibling folder whose name
	/// merely starts with the same text does not match; any path error yields false.
	/// </summary>
	private static bool isInFolder(string folder, string path)
	{
		try {
			string baseFull = Path.GetFullPath (folder).TrimEnd (Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
			return Path.GetFullPath (path).StartsWith (baseFull, StringComparison.Ordinal);
		} catch (Exception) {
			return false;
		}
	}

	/// <summary>
	/// True only when the server list has more entries than the stored list.
	/// </summary>
	private bool compareLists()
	{
		if (linkList.Count > linkListDB.Count) {
			return true;
		} else {
			return false;
		}
	}

	private void getDataFromUrl()
	{
		www = webDBHelper.GET ();
	}

	private void getPaidDataFromUrl()
	{
		wwwPaid = webDBHelper.getPaidUrl ();
	}

	/// <summary>
	/// Only entries without a saved icon file are handed to WebDBHelper.
	/// </summary>
	public void downloadFileFromURL(List<LinkInfo> linkInfoList)
	{
		List<LinkInfo> downloadList = fileExistCheck (linkInfoList);
		webDBHelper.downloadIcons (downloadList);
		isDownloading = true;
		Debug.Log ("download image");
	}

	/// <summary>
	/// Builds persistentDataPath/&lt;name&gt;.png on every platform branch and returns the entries
	/// whose file does not exist.
	/// </summary>
	public List<LinkInfo> fileExistCheck(List<LinkInfo> linkInfoList)
	{
		List<LinkInfo> downloadList = new List<LinkInfo> ();
		for (int i = 0; i < linkInfoList.Count; i++) {
			string path = Application.persistentDataPath + "/" + linkInfoList [i].getName () + ".png";
			if (Application.platform != RuntimePlatform.OSXEditor) {
				path = Application.persistentDataPath + "/" + linkInfoList [i].getName () + ".png";
			}
			else
			{
				path = Application.persistentDataPath + "/" + linkInfoList [i].getName () + ".png";
			}

			if (!File.Exists (path)) {
				downloadList.Add (linkInfoList [i]);
			}
		}
		Debug.Log (downloadList.Count.ToString ());
		return downloadList;
	}

	/// <summary>
	/// Returns null when the path resolves outside persistentDataPath or the file is missing.
	/// LoadImage resizes the placeholder 215x149 texture to the image's own size, and the sprite
	/// pivot is the centre.
	/// </summary>
	public Sprite LoadPNG(string fileName)
	{
		string path = Application.persistentDataPath + "/" + fileName + ".png";
		if (Application.platform != RuntimePlatform.OSXEditor) {
			path = Application.persistentDataPath + "/" + fileName + ".png";
		}
		else
		{
			path = Application.persistentDataPath + "/" + fileName + ".png";
		}
		UnityEngine.Sprite sprite = null;
		if (isInFolder (Application.persistentDataPath, path) && File.Exists (path)) {
			byte[] texByte = System.IO.File.ReadAllBytes (path);
			UnityEngine.Texture2D texture = new UnityEngine.Texture2D (215, 149, TextureFormat.RGB565, false);
			texture.LoadImage (texByte);
			texture.name = Path.GetFileNameWithoutExtension (path);
			sprite = Sprite.Create (texture, new Rect (0, 0, texture.width, texture.height), new Vector2 (0.5f, 0.5f));
		}
		return sprite;
	}
}
