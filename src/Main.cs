/*
 * Runs the first screen: the play button's handler shows a wait message, hides that button and
 * loads the scene at build index 1. setText lets other code write to the same text.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Main : MonoBehaviour
{
    private AdManager adManager;
    public Text logText;
    private float clickedTime;
    private float firstClickedTime;
    private int clickedCnt;
    private bool clicked;

    // Use this for initialization
    void Start ()
    {
        adManager = GameObject.Find("AdManager").GetComponent<AdManager>();
    }

    // Update is called once per frame
    void Update ()
    {
    }

    public void OnClick() {
        logText.text = "Please wait...";
        // Looks the button up by name under Canvas each click.
        GameObject.Find("Canvas").transform.Find("btnPlay").gameObject.SetActive(false);
        NextPage();
    }

    public void NextPage()
    {
        SceneManager.LoadScene(1);
    }

    public void setText(string t)
    {
        logText.text = t;
    }
}
