// Stand-in for the four ad networks' SDKs (Vungle, Unity Ads, AdColony, Tapjoy): no ad is fetched or
// shown. A network is ready once set up; each ad "shown" writes a line and is counted.
using System.Collections.Generic;

public class AdNetwork
{
    /// <summary>False when no network has an ad ready; a test may set it.</summary>
    public static bool adsReady = true;
    /// <summary>Every ad shown, as "network: kind".</summary>
    public static List<string> shown = new List<string>();

    private readonly string networkName;
    private bool initialised;

    public AdNetwork(string networkName)
    {
        this.networkName = networkName;
    }

    public void initialise()
    {
        initialised = true;
    }

    public bool isReady()
    {
        return initialised && adsReady;
    }

    public void show(string kind)
    {
        if (!isReady())
            return;
        shown.Add(networkName + ": " + kind);
        UnityEngine.Debug.Log("Ad shown by " + networkName + ": " + kind);
    }
}
