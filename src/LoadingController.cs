/*
 * Covers the screen with a loading image sized to the camera view. It hides itself once an
 * interstitial ad is loaded or 5 seconds have passed, whichever comes first. act ensures the hide
 * happens only once.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingController : MonoBehaviour
{
    [SerializeField]
    AdManager adManager;
    Main main;
    private float startTime;
    private bool act;


    public Transform imgLoading;

    void Start()
    {
        adManager = GameObject.Find("AdManager").GetComponent<AdManager>();
        main = GameObject.Find("Canvas").GetComponent<Main>();

        startTime = Time.time;
        setLoading();

        act = false;
    }

    // Update is called once per frame
    void Update()
    {
        if (!act)
        {
            if (adManager.isInterstitialLoaded())
            {
                this.gameObject.SetActive(false);
                act = true;
            }

            // Seconds are converted to milliseconds, so this fires after 5 seconds.
            if (!act && (Time.time - startTime) * 1000f > 5000f)
            {
                this.gameObject.SetActive(false);
                act = true;
            }
        }



    }

    /// <summary>
    /// Scales the image to fill the orthographic view. For example, orthographicSize 5 gives a
    /// height of 10 units, and a 1080×1920 screen gives a width of 5.625. A 2×4 sprite therefore
    /// scales by 2.8125 and 2.5.
    /// </summary>
    public void setLoading()
    {
        Image img_loading = imgLoading.gameObject.GetComponent<Image>();
        float cameraHeight = Camera.main.orthographicSize * 2.0f; // Camera height Unit
        float cameraWidth = cameraHeight / Screen.height * Screen.width; // Camera width Unit
        imgLoading.localScale = new Vector3(cameraWidth / img_loading.sprite.bounds.size.x, cameraHeight / img_loading.sprite.bounds.size.y, 1.0f);
    }
}
