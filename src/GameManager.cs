/*
 * Runs a play session. Awake wires up AdManager, resets the counters, takes the object tagged
 * "Player" as the controlled Dino1, hides the play button and checks connectivity once. While
 * playing, Update advances the clock, redraws the score and shows an ad each time kills reach the
 * next multiple of the ad interval. Switching dinos retags the old one with its type name and
 * hands it to AI. The new one is then tagged "Player", receives camera focus and has its selection
 * button highlighted.
 */
using System;
using System.Net;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
    public Text textTimeLeft;
    private int roundedSeconds;
    private int displayMinutes;
    private int displaySeconds;

    public float gameMinute = 3.0f;
    private float timePlaying;


    private int score;
    /// <summary>
    /// Counts addScore calls, one per kill whatever the points, and drives the ad threshold.
    /// </summary>
    private int killCnt;

    public Text temp; // 임시 결과값 표시
    public Text textScore; // 점수판 화면 표시용


    public Transform bgDinoBtns;

    public Transform btnAnky;
    public Transform btnAnkySel;
    public Transform btnBrach;
    public Transform btnBrachSel;
    public Transform btnRex;
    public Transform btnRexSel;
    public Transform btnTric;
    public Transform btnTricSel;

    /// <summary>
    /// Gates Update; PauseGame flips it and swaps which of the play and pause buttons is shown.
    /// </summary>
    private bool isPlaying = true;
    private GameObject pauseButton;
    private GameObject playButton;


    
    private EnemyManager enemyManager;
    private Camera mainCamera;

    private Transform player;
    private GameObject playerObj;
    /// <summary>
    /// Holds "Dino1" to "Dino4". It is the tag given back to a dino when it stops being the player,
    /// and it forms part of its selection button's name.
    /// </summary>
    private String currentPlayerType;

    private AdManager adManager;
    private bool adSet;
    /// <summary>
    /// The next kill multiple that triggers an ad. It starts at 1 and grows after each ad.
    /// </summary>
    private int adCount;

    private bool isTapjoySet;
    /// <summary>
    /// Set only once, in Awake. Ads in Update are shown only when it is true.
    /// </summary>
    private bool isInternetAvailable;

    private bool flying;

    void Awake()
    {
       
       
        // Requires a scene object named AdManager that carries the AdManager component.
        adManager = GameObject.Find("AdManager").GetComponent<AdManager>();

        adManager.setGameManager(this);

        if (adManager.isInterstitialLoaded())
        {
            adManager.showInterstitial();
        }
        timePlaying = 0f;
        score = 0;
        killCnt = 0;
        adCount = 1;

        // The label briefly reads 1 until the first playing frame of Update redraws it with the
        // real score of 0.
        updateTextScore(1);

        enemyManager = FindObjectOfType<EnemyManager>();
        mainCamera = FindObjectOfType<Camera>();


        //초기 player는 Player로 고정
        setPlayer("Player", "Dino1");
        updateDinoButtons();

        
        // Both lookups run before the play button is hidden, because GameObject.Find only returns
        // active objects.
        pauseButton = GameObject.Find("Pause");
        playButton = GameObject.Find("play");

        playButton.SetActive(false);



        // Makes a blocking web request, so Awake does not finish until it returns.
        if (IsConnected())
        {
            isInternetAvailable = true;
        }
        
    }
    void Update()
    {
        if (isPlaying == true)
        {
            timePlaying += Time.deltaTime;
            // Rounding up means 0.2 s shows 00:01 and 61.5 s becomes 62, shown as 01:02.
            roundedSeconds = Mathf.CeilToInt(timePlaying);
            displaySeconds = roundedSeconds % 60;
            displayMinutes = roundedSeconds / 60;

            textTimeLeft.text = string.Format("{0:00}:{1:00}", displayMinutes, displaySeconds);
            updateTextScore(score);

            // Integer division: with an interval of 5 and adCount 1, the ad shows at kill 5 and
            // the next at kill 10. At most one ad shows per frame, and getAdPerKill must not
            // return zero.
            if (this.isInternetAvailable == true && this.killCnt / adManager.getAdPerKill() >= this.adCount)
            {
              
                adManager.showAds();
                adCount++;
            }
   
        }
        
    }

    /// <summary>
    /// Returns true whenever GetHtmlFromUri yields a non-empty string, and false otherwise.
    /// </summary>
    public bool IsConnected( string hostedURL = "http://www.google.com")
    {
        try
        {
            string HtmlText = GetHtmlFromUri(hostedURL);
            if (HtmlText == string.Empty)
            {
                return false;
            } else
            {
                return true;
            }
    
        }catch (IOException){
            return false;
        }
    }

    /// <summary>
    /// Reads at most 80 characters of a reply whose status is 200 to 298 and returns them. Any
    /// other status gives an empty string, and so does any exception raised while getting or
    /// reading the reply. The whole 80-character buffer is appended, including unfilled '\0' slots,
    /// so any accepted reply produces a non-empty result.
    /// </summary>
    public string GetHtmlFromUri(string resource)
    {
      string html = string.Empty;
      HttpWebRequest req = (HttpWebRequest)WebRequest.Create(resource);
      try
      {
        using (HttpWebResponse resp = (HttpWebResponse)req.GetResponse())
        {
            bool isSuccess = (int)resp.StatusCode < 299 && (int)resp.StatusCode >= 200;
            if (isSuccess)
            {
              using (StreamReader reader = new StreamReader(resp.GetResponseStream()))
              {
                char[] cs = new char[80];
                reader.Read(cs, 0, cs.Length);
                foreach (char ch in cs)
                {
                   html += ch;
                }
              }
            }
        }
      }catch
      {
        return string.Empty;
      }

        return html;
    }

    private void updateTextScore(int newScore)
    {
        textScore.text = "Score : " + newScore.ToString();
    }

    /// <summary>
    /// True only on the frame in which Fire1 is released.
    /// </summary>
    public bool Clicked()
    {
        if (Input.GetButtonUp("Fire1") == true)
            return true;
        return false;
    }

    public Vector2 GetCurrentPosition()
    {
        return Input.mousePosition;
    }

    public Vector3 getPlayerPosition()
    {
        return player.position;
    }

    public void addScore(int score)
    {
        this.score += score;
        killCnt++;
    }

    /// <summary>
    /// Forwards to EnemyManager so its periodic spawn can replace the lost enemy.
    /// </summary>
    public void subEnemyCnt()
    {
        enemyManager.SubEnemy();
    }


    /// <summary>
    /// Affects only this class's clock and ad checks, plus the button swap; other scripts can read
    /// IsPlaying.
    /// </summary>
    public void PauseGame() // Unity내의 reference로 등록하여 Scene에 배치된 오브젝트 클릭에 대한 핸들러
    {
        if (isPlaying == true)
        {
            isPlaying = false;
            playButton.SetActive(true);
            pauseButton.SetActive(false);
        }
        else
        {
            isPlaying = true;
            playButton.SetActive(false);
            pauseButton.SetActive(true);
        }   
    }

    public bool IsPlaying()
    {
        return isPlaying;
    }


    /// <summary>
    /// Returns early if nothing carries the tag. Asking for the current type therefore does
    /// nothing, because that dino is tagged "Player". The old dino must be retagged before
    /// setPlayer runs, because setPlayer finds its target by tag.
    /// </summary>
    public void switchPlayer(String type)
    {
        if (GameObject.FindGameObjectWithTag(type) == null)
        {
            return;
        }
        playerObj.tag = currentPlayerType;

        if (currentPlayerType == "Dino1")
        {
            dime_cs DimePlayer = playerObj.GetComponent<dime_cs>();
            DimePlayer.AI = true;
        }
        else if (currentPlayerType == "Dino2")
        {
            steg_cs StegPlayer = playerObj.GetComponent<steg_cs>();
            StegPlayer.AI = true;
        }
        else if (currentPlayerType == "Dino3")
        {
            comp_cs CompPlayer = playerObj.GetComponent<comp_cs>();
            CompPlayer.AI = true;
        }
        else if (currentPlayerType == "Dino4")
        {
            ptera_cs ptePlayer = playerObj.GetComponent<ptera_cs>();
            ptePlayer.AI = true;
        }



        setPlayer(type, type);
    }

    /// <summary>
    /// Does nothing if no object has playerTag; only the first match is used. flying is copied from
    /// the chosen dino's script.
    /// </summary>
    public void setPlayer(String playerTag, String type)
    {
        GameObject newPlayerObj = GameObject.FindGameObjectWithTag(playerTag); // 현재 player찾기

        if (newPlayerObj != null)
        {
            playerObj = newPlayerObj;
            playerObj.tag = "Player"; // player로 변경
            player = playerObj.transform;
            currentPlayerType = type;

            if (type == "Dino1")
            {
                dime_cs DimePlayer = playerObj.GetComponent<dime_cs>();
                DimePlayer.setAsPlayer();
                this.flying = DimePlayer.getFlying();
            }
            else if (type == "Dino2")
            {
                steg_cs StegPlayer = playerObj.GetComponent<steg_cs>();
                StegPlayer.setAsPlayer();
                this.flying = StegPlayer.getFlying();
            }
            else if (type == "Dino3")
            {
                comp_cs CompPlayer = playerObj.GetComponent<comp_cs>();
                CompPlayer.setAsPlayer();
                this.flying = CompPlayer.getFlying();
            }
            else if (type == "Dino4")
            {
                ptera_cs ptePlayer = playerObj.GetComponent<ptera_cs>();
                ptePlayer.setAsPlayer();
                this.flying = ptePlayer.getFlying();
            }

      
            cam_cs cam_script = mainCamera.GetComponent<cam_cs>();
            cam_script.updateTarget(player);
        
        
            updateDinoButtons();
      }

    }

    /// <summary>
    /// Makes every "DinoBtnSel" image fully transparent, then shows the one named from the type,
    /// such as btnDino2Sel.
    /// </summary>
    public void updateDinoButtons()
    {
        GameObject[] selButtons;

        selButtons = GameObject.FindGameObjectsWithTag("DinoBtnSel");
        foreach (GameObject selButton in selButtons)
        {
            selButton.GetComponent<Image>().setTransparency(0.0f);
        }

        string selBtnId = "btn" + currentPlayerType + "Sel";
        GameObject currentPlayerSelBtn = GameObject.Find(selBtnId);
        currentPlayerSelBtn.GetComponent<Image>().setTransparency(100f);

    }

    /// <summary>
    /// Moves the score, the timer, every dino button, their background and the play and pause
    /// buttons down by height, setting z to 0. The shifts add up, so two calls move everything by
    /// twice the height.
    /// </summary>
    public void setBgTop(float height)
    {
        textScore.transform.position = new Vector3(textScore.transform.position.x, textScore.transform.position.y - height, 0f);
        textTimeLeft.transform.position = new Vector3(textTimeLeft.transform.position.x, textTimeLeft.transform.position.y - height, 0f);
           

        btnRex.position = new Vector3(btnRex.position.x, btnRex.position.y - height, 0f);
        btnRexSel.position = new Vector3(btnRexSel.position.x, btnRexSel.position.y - height, 0f);
               
        btnAnky.position = new Vector3(btnAnky.position.x, btnAnky.position.y - height, 0f);
        btnAnkySel.position = new Vector3(btnAnkySel.position.x, btnAnkySel.position.y - height, 0f);

        btnBrach.position = new Vector3(btnBrach.position.x, btnBrach.position.y - height, 0f);
        btnBrachSel.position = new Vector3(btnBrachSel.position.x, btnBrachSel.position.y - height, 0f);

        btnTric.position = new Vector3(btnTric.position.x, btnTric.position.y - height, 0f);
        btnTricSel.position = new Vector3(btnTricSel.position.x, btnTricSel.position.y - height, 0f);

        // bg
        bgDinoBtns.position = new Vector3(bgDinoBtns.position.x, bgDinoBtns.position.y - height, 0f);

        //play, pause button
        playButton.transform.position = new Vector3(playButton.transform.position.x, playButton.transform.position.y - height, 0f);
        pauseButton.transform.position = new Vector3(pauseButton.transform.position.x, pauseButton.transform.position.y - height, 0f);

    }
}
