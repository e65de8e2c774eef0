/*
 * Covers the screen with a loading image until an interstitial ad is loaded or five seconds pass,
 * then deactivates its own object once. setLoading stretches the image so its sprite fills the
 * orthographic camera's view.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingController : MonoBehaviour {

    [SerializeField] private AdManager adManager;
    private Main main;
    private float startTime;
    private bool hidden;
    public Transform imgLoading;

    // Use this for initialization
    void Start () {
        adManager = GameObject.Find("AdManager").GetComponent<AdManager>();
        main = GameObject.Find("Canvas").GetComponent<Main>();
        startTime = Time.time;
        setLoading();
        hidden = false;
	}

    // Update is called once per frame
    void Update () {
        if (!hidden)
        {
            if (adManager.isInterstitialLoaded())
            {
                gameObject.SetActive(false);
                hidden = true;
            }
            // Elapsed time times 1000 gives milliseconds, so this fires after 5 seconds unless the
            // ad branch already hid the object.
            if (!hidden && (Time.time - startTime) * 1000 > 5000f)
            {
                gameObject.SetActive(false);
                hidden =true;
            }
        }
	}

    public void setLoading()
    {
        Image tempImg = imgLoading.gameObject.GetComponent<Image>();
        float height = Camera.main.orthographicSize * 2;
        // With orthographicSize 5 on a 1920x1080 screen, the view is 10 units high and about 17.78
        // wide; each is divided by the sprite's size.
        float width = height / Screen.height * Screen.width;
        imgLoading.localScale = new Vector3(width/tempImg.sprite.bounds.size.x, height/ tempImg.sprite.bounds.size.y,1);
    }
}
