// Plain stand-in for the ConsoliAds ad service: each call logs what it would show; no ads are shown.
using UnityEngine;

public class ConsoliAds
{
    public static readonly ConsoliAds Instance = new ConsoliAds();

    public void ShowBanner(int placeholder) { Debug.Log("ConsoliAds: banner " + placeholder); }
    public void HideBanner() { Debug.Log("ConsoliAds: hide banner"); }
    public void ShowInterstitial(int placeholder) { Debug.Log("ConsoliAds: interstitial " + placeholder); }
    public void LogScreen(string screen) { Debug.Log("ConsoliAds: screen " + screen); }
}
