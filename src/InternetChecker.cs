/*
 * Reports whether a blocking web request to a fixed default URL succeeds, using the same check as
 * GameManager. isInternetAvailable calls IsConnected, which counts any non-empty result of
 * GetHtmlFromUri as connected. The request runs on the calling thread.
 */
using UnityEngine;
using System.IO;
using System.Net;

public class InternetChecker : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public bool isInternetAvailable()
    {
        return IsConnected("http://www.google.com");
    }

    bool IsConnected(string hostedURL = "http://www.google.com")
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

    string GetHtmlFromUri(string resource)
    {
        // Stays empty unless the status is in the 2xx range.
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
                        // All 80 slots are appended, unread ones included as '\0', so any 2xx
                        // response gives 80 characters.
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
            // Any exception while sending or reading ends here as empty, which IsConnected reads
            // as offline.
            return string.Empty;
        }

        return html;
    }
}
