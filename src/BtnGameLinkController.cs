/*
 * Stores a link record and, when clicked, opens the Android market details page whose id is the
 * record's getUrl value.
 */
using UnityEngine;
using UnityEngine.UI;

public class BtnGameLinkController : MonoBehaviour {

    private LinkInfo linkInfo;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public void setLinkInfo(LinkInfo link)
    {
        linkInfo = link;
    }

    /// <summary>
    /// Call setLinkInfo first, because linkInfo stays null until then and getUrl would throw.
    /// </summary>
    public void OnClicked()
    {
        string url = linkInfo.getUrl();
        Application.OpenURL("market://details?id=" + url);
    }
}
