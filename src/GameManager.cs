/*
 * Runs a play session: it counts elapsed time, shows it with the score, counts kills to trigger
 * ads, toggles pause and decides which dinosaur the player controls. Awake finds the scene's
 * AdManager, EnemyManager and camera and makes the object tagged Player the first dinosaur.
 * Dinosaur scripts call back through getPlayerPosition, Clicked, addScore, subEnemyCnt and
 * IsPlaying, so every dinosaur reads the same pause state and player transform. switchPlayer hands
 * the player role to another object by retagging the old one and making it AI.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using System.Net;

public class GameManager : MonoBehaviour {

    public float gameMinute = 3f;
    public Text textTimeLeft;
    /// <summary>
    /// Derived each frame from timePlaying in Update and used only for the displayed clock.
    /// </summary>
    private int roundedSeconds;
    private int displayMinutes;                                               
    private int displaySeconds;
    private float timePlaying;
    private int score;
    private int killCnt;
    public Text temp;
    public Text textScore;
    private GameObject pauseButton;
    private GameObject playButton;
    private bool isPlaying = true;
    public Transform bgDinoBtns;
    public Transform btnAnky;
    public Transform btnAnkySel;
    public Transform btnBrach;
    public Transform btnBrachSel;
    public Transform btnRex;
    public Transform btnRexSel;
    public Transform btnTric;
    public Transform btnTricSel;
    public Transform btn5;
    public Transform btn5Sel;
    private EnemyManager enemyManager;
    private Camera mainCamera;
    private Transform player;
    private GameObject playerObj;
    private string currentPlayerType;
    [SerializeField] private AdManager adManager;
    private bool adSet;
    /// <summary>
    /// Number of the next ad to show; Update shows ad n once killCnt divided by the ad-per-kill
    /// value reaches n.
    /// </summary>
    private int adCount;
    private bool isTapjoySet;
    /// <summary>
    /// Set once in Awake; ads are attempted only when that check passed.
    /// </summary>
    private bool isInternetAvailable;
    /// <summary>
    /// Copied from setAsPlayer of the current player dinosaur.
    /// </summary>
    private bool flying;

    void Awake () {
        adManager = GameObject.Find("AdManager").GetComponent<AdManager>();
        // Registers this manager with the AdManager before any ad is shown.
        adManager.setGameManager(this);
        if (adManager.isInterstitialLoaded())
        {
            adManager.showInterstitial();
        }
        timePlaying = 0f;
        score = 0;
        killCnt = 0;
        // Starting at 1 makes the first ad wait for one full block of kills.
        adCount = 1;
        updateTextScore(1);
		enemyManager = FindObjectOfType<EnemyManager> ();
		mainCamera = FindObjectOfType<Camera> ();
        // The object tagged Player starts as species Dino1; setPlayer already refreshes the
        // buttons, so the next call repeats that highlight.
        setPlayer("Player", "Dino1");
        updateDinoButtons();
        pauseButton = GameObject.Find("Pause");
        playButton = GameObject.Find("play");
        // The play button is shown only while paused; PauseGame swaps the two buttons.
        playButton.SetActive(false);
        // A blocking web request during Awake; its result decides once for the whole session
        // whether ads run.
        if (IsConnected("http://www.google.com"))
        {
            isInternetAvailable = true;
        }
    }

    void Update(){
        if (isPlaying)
        {
            timePlaying += Time.deltaTime;
            // Rounding up shows 00:01 from the first frame; at 125.3 seconds it becomes 126, shown
            // as 02:06.
            roundedSeconds = Mathf.CeilToInt(timePlaying);
            displaySeconds = roundedSeconds % 60;
            displayMinutes = roundedSeconds / 60;

            textTimeLeft.text = string.Format("{0:00}:{1:00}", displayMinutes, displaySeconds);
            updateTextScore(score);
            
            // Integer division: with 5 kills per ad, kills 5 to 9 give 1 and fire the first ad,
            // then adCount becomes 2 and the next ad waits for 10 kills. Other platforms show
            // nothing but still advance adCount.
            if (isInternetAvailable && killCnt / adManager.getAdPerKill() >= adCount)
            {
                if (Application.platform == RuntimePlatform.Android)
                {
                    adManager.showAds();
                }
                else if(Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    adManager.showRewardedVideo();
                }
                adCount++;
            }
        }
    }


    /// <summary>
    /// Counts any non-empty reply as connected; GetHtmlFromUri catches its own errors and returns
    /// empty.
    /// </summary>
    public bool IsConnected(string hostedURL = "http://www.google.com")
    {
        try
        {
            string htmlText = GetHtmlFromUri(hostedURL);

            if (htmlText == string.Empty)
                return false;
            return true;
        }
        catch (IOException)
        {
            return false;
        }
    }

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
                    using (StreamReader sr = new StreamReader(resp.GetResponseStream()))
                    {
                        // All 80 slots are appended, including unread ones left as '\0', so a 2xx
                        // response always yields 80 characters.
                        char[] cs = new char[80];
                        sr.Read(cs, 0, cs.Length);
                        foreach (char ch in cs)
                        {
                            html += ch;
                        }
                    }
                }
            }
        }
        catch
        {
            // Any exception while sending or reading becomes an empty result.
            return string.Empty;
        }

        return html;
    }

    void setAds()
    {
        adManager.setVungle();
        adManager.setUnity();
        adManager.setAdColony();
        adManager.setTapJoy();
    }

    void showAds()
    {
        adManager.showAds();
    }

    private void updateTextScore(int newScore)
    {
        textScore.text = "Score : " + newScore.ToString();
    }



    /// <summary>
    /// True only on the frame Fire1 is released, so one tap issues one move.
    /// </summary>
    public bool Clicked(){
        if (Input.GetButtonUp("Fire1"))
        {
            return true;
        }
        return false;
    }

    public Vector2 GetCurrentPosition(){
        // Screen pixels; dino_cs turns this into a ray against the floor.
        return Input.mousePosition;
    }

    public Vector3 getPlayerPosition() {
        return player.position;
    }

    /// <summary>
    /// Each call also counts one kill, which drives the ad schedule in Update.
    /// </summary>
    public void addScore(int score)
    {
        this.score += score;
        killCnt++;
    }

    public void subEnemyCnt()
    {
        // Lets a dying enemy lower EnemyManager's count so its repeating spawn can refill.
        enemyManager.SubEnemy();
    }

    /// <summary>
    /// While paused, Update stops the clock and ad checks, and dinosaurs stop moving and attacking
    /// because they read IsPlaying.
    /// </summary>
    public void PauseGame()
    {
        if (isPlaying)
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

    public void switchPlayer(string type)
    {
        // The outgoing dinosaur gets its species tag back and turns AI before the object tagged
        // with the new type becomes the player; if no object has that tag, setPlayer changes
        // nothing.
        playerObj.tag = currentPlayerType;
        // The species string picks which script's AI flag to set, so it has to match the script on
        // the object.
        if (currentPlayerType == "Dino1")
        {
            playerObj.GetComponent<rex_cs>().AI = true;
        } else if(currentPlayerType == "Dino2")
        {
            playerObj.GetComponent<ptera_cs>().AI = true;
        } else if (currentPlayerType == "Dino3")
        {
            playerObj.GetComponent<brach_cs>().AI = true;
        } else if (currentPlayerType == "Dino4")
        {
            playerObj.GetComponent<tric_cs>().AI = true;
        } else if (currentPlayerType == "Dino5")
        {
            playerObj.GetComponent<anky_cs>().AI = true;
        }
        setPlayer(type, type);
    }

    /// <summary>
    /// playerTag picks the object and type picks the species script; Awake passes Player with
    /// Dino1, while switchPlayer passes the same value for both.
    /// </summary>
    public void setPlayer(string playerTag, string type)
    {
        GameObject tempPlayer = GameObject.FindGameObjectWithTag(playerTag);
        if (tempPlayer != null)
        {
            playerObj = tempPlayer;
            // Retagging takes it out of the species tags that OnTriggerStay treats as targets.
            playerObj.tag = "Player";
            player = playerObj.transform;
            currentPlayerType = type;
            if (type == "Dino1")
            {
                flying = playerObj.GetComponent<rex_cs>().setAsPlayer();
            } else if (type == "Dino2")
            {
                flying = playerObj.GetComponent<ptera_cs>().setAsPlayer();
            } else if (type == "Dino3")
            {
                flying = playerObj.GetComponent<brach_cs>().setAsPlayer();
            }
            else if (type == "Dino4")
            {
                flying = playerObj.GetComponent<tric_cs>().setAsPlayer();
            }
            else if (type == "Dino5")
            {
                flying = playerObj.GetComponent<anky_cs>().setAsPlayer();
            }

            cam_cs mainCam = mainCamera.GetComponent<cam_cs>();
            // The camera follows whichever transform is the current player.
            mainCam.updateTarget(player);
            updateDinoButtons();
        }
    }

    /// <summary>
    /// Hides every object tagged DinoBtnSel by setting alpha to 0, then shows the one named btn
    /// plus the type plus Sel, for example btnDino3Sel for Dino3.
    /// </summary>
    public void updateDinoButtons()
    {
        GameObject[] tempImageobjects = GameObject.FindGameObjectsWithTag("DinoBtnSel");
        foreach (GameObject obj in tempImageobjects)
        {
            Image img = obj.GetComponent<Image>();
            img.setTransparency(0f);
        }

        string buttonSelName = "btn" + currentPlayerType + "Sel";
        Debug.Log("Show button : " + buttonSelName);
        GameObject buttonSel = GameObject.Find(buttonSelName);
        Image imgSel = buttonSel.GetComponent<Image>();
        imgSel.setTransparency(100f);
    }

    /// <summary>
    /// Moves the score, clock, species buttons and their overlays, the button background and the
    /// play and pause buttons down by height, keeping x and setting z to 0; each call moves them
    /// further.
    /// </summary>
    public void setBgTop(float height)
    {
        textScore.transform.position = new Vector3(textScore.transform.position.x, textScore.transform.position.y - height, 0);
        textTimeLeft.transform.position = new Vector3(textTimeLeft.transform.position.x, textTimeLeft.transform.position.y - height, 0);

        btnRex.position = new Vector3(btnRex.position.x, btnRex.position.y - height, 0);
        btnRexSel.position = new Vector3(btnRexSel.position.x, btnRexSel.position.y - height, 0);
        btnAnky.position = new Vector3(btnAnky.position.x, btnAnky.position.y - height, 0);
        btnAnkySel.position = new Vector3(btnAnkySel.position.x, btnAnkySel.position.y - height, 0);
        btnBrach.position = new Vector3(btnBrach.position.x, btnBrach.position.y - height, 0);
        btnBrachSel.position = new Vector3(btnBrachSel.position.x, btnBrachSel.position.y - height, 0);
        btnTric.position = new Vector3(btnTric.position.x, btnTric.position.y - height, 0);
        btnTricSel.position = new Vector3(btnTricSel.position.x, btnTricSel.position.y - height, 0);
        btn5.position = new Vector3(btn5.position.x, btn5.position.y - height, 0);
        btn5Sel.position = new Vector3(btn5Sel.position.x, btn5Sel.position.y - height, 0);
        bgDinoBtns.position = new Vector3(bgDinoBtns.position.x, bgDinoBtns.position.y - height, 0);

        playButton.transform.position = new Vector3(playButton.transform.position.x, playButton.transform.position.y - height, 0);
        pauseButton.transform.position = new Vector3(pauseButton.transform.position.x, pauseButton.transform.position.y - height, 0);
    }
}
