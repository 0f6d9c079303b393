// Stand-in for the ad service's AdManager: initializes, shows and hides the ad banner, printing each call.
using UnityEngine;

public class AdManager
{
    private static AdManager instance;

    public static AdManager Instance {
        get {
            if (instance == null) {
                instance = new AdManager();
            }
            return instance;
        }
    }

    public void InitializeAds()
    {
        Debug.Log("Ads: initialized");
    }

    public void ShowAds()
    {
        Debug.Log("Ads: shown");
    }

    public void HideAds()
    {
        Debug.Log("Ads: hidden");
    }
}
