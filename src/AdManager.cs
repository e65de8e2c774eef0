using UnityEngine;

/// <summary>
/// Drives the ad networks; lives on the "AdManager" object of the title scene and is kept across
/// the load of the game scene.
/// </summary>
public class AdManager : MonoBehaviour {

    // One ad for every this many kills.
    [SerializeField] private int adPerKill = 5;
    private GameManager gameManager;
    private AdNetwork vungle = new AdNetwork("Vungle");
    private AdNetwork unityAds = new AdNetwork("Unity Ads");
    private AdNetwork adColony = new AdNetwork("AdColony");
    private AdNetwork tapjoy = new AdNetwork("Tapjoy");

    void Awake () {
        DontDestroyOnLoad(gameObject);
    }

    // Sets the networks up at start.
    void Start () {
        setVungle();
        setUnity();
        setAdColony();
        setTapJoy();
    }

    public void setGameManager(GameManager gameManager)
    {
        this.gameManager = gameManager;
    }

    public bool isInterstitialLoaded()
    {
        return adColony.isReady();
    }

    public void showInterstitial()
    {
        adColony.show("interstitial");
    }

    public int getAdPerKill()
    {
        return adPerKill;
    }

    /// <summary>
    /// The ad shown on Android.
    /// </summary>
    public void showAds()
    {
        vungle.show("video");
    }

    /// <summary>
    /// The ad shown on iPhone.
    /// </summary>
    public void showRewardedVideo()
    {
        unityAds.show("rewarded video");
    }

    public void setVungle()
    {
        vungle.initialise();
    }

    public void setUnity()
    {
        unityAds.initialise();
    }

    public void setAdColony()
    {
        adColony.initialise();
    }

    public void setTapJoy()
    {
        tapjoy.initialise();
    }
}
