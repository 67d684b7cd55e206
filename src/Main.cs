/*
 * Drives the start screen. A click appends a wait message, hides btnPlay and moves to scene 1.
 */
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Main : MonoBehaviour
{
    private AdManager adManager;
    public Text logText;


    // Start is called before the first frame update
    void Start()
    {
        adManager = GameObject.Find("AdManager").GetComponent<AdManager>();
    }

    // Update is called once per frame
    void Update()
    {
    }



    public void OnClick()
    {
        logText.text += "Please wait.....";
        // Finds btnPlay as a child of Canvas by name, so the button must sit directly under
        // Canvas.
        GameObject playBtn = GameObject.Find("Canvas").transform.Find("btnPlay").gameObject;
        playBtn.SetActive(false);



        NextPage();

    }



    public void NextPage()
    {
        // Scene 0 is unloaded before scene 1 loads.
        SceneManager.UnloadScene(0);
        SceneManager.LoadScene(1);

    }

    public void setText(string t)
    {
        this.logText.text = t;
    }


}
