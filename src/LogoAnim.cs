/*
 * Shows a logo animation once; when it ends, or on any later load, ads are shown, SoundObj enabled
 * and the parent hidden.
 */
using UnityEngine;
public class LogoAnim : MonoBehaviour 
{
	public GameObject SoundObj;
	/// <summary>
	/// Static, so it survives scene reloads and lets Awake skip the animation.
	/// </summary>
	public static bool OnAnimDone = false;

	void Awake()
	{
		if (OnAnimDone) {
			ConsoliAds.Instance.ShowBanner(9);
			ConsoliAds.Instance.ShowInterstitial (0);
			SoundObj.SetActive(true);
			gameObject.transform.parent.gameObject.SetActive(false);
		
		}
		
	}
	private void CallAd()
	{
		
	}
	private void OnAnimEnd()
	{
		ConsoliAds.Instance.ShowBanner(9);
		ConsoliAds.Instance.ShowInterstitial (0);
		OnAnimDone = true;
		SoundObj.SetActive (true);
		gameObject.transform.parent.gameObject.SetActive(false);
	}

}
