/*
 * Drives the main menu. Start restores the sound setting and background music, and screens change
 * by playing tween components forward or in reverse. currentScreen tells BackBtnPressed which
 * screen to leave. Choosing a level stores its scene index and reverses the level panel; when that
 * tween finishes, ChangeLevel shows Loading and an interstitial and loads the scene 2 s later. The
 * static backFromGame flag makes Start skip the main screen and open level selection directly.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;

public class MainMenu : MonoBehaviour {


    /// <summary>
    /// BackBtnPressed acts only on "Modes" and "Levelselect"; any other value makes the back button
    /// do nothing.
    /// </summary>
    private string currentScreen = "Main";
    public GameObject logo;
    public GameObject SoundBtn;
	public GameObject MusicBtn;
    public GameObject settingsPopup;
    /// <summary>
    /// Index 1 is the icon shown while sound is on; Start uses index 0 when sound is off.
    /// </summary>
    public Texture[] SoundText;
AudioSource btnTap;
    public GameObject Indicators;

    private int lstManNum;


    private GameObject MAN;
    public GameObject ManStartPos;
	/// <summary>
	/// When true at Start, the menu opens on level selection; Start clears it, so it applies to one
	/// menu load only.
	/// </summary>
	public static bool backFromGame = false;

    public GameObject feedbackPopup;
    private bool feedbackShow;

    public GameObject[] buttons;

    public GameObject Loading;
    public GameObject LevelSelection;
    public GameObject modeSelection;
	public GameObject CrossPromoImage;
	public GameObject PrivacyBtn;

	/// <summary>
	/// Static, so it stays true across menu reloads in one run; only the first Start of a run
	/// resets FeedbackCount to 0.
	/// </summary>
	private static bool canShowFeedback;
	public Image BlackImage;

	public GameObject BGSound;

	bool BusScene , SniperScene;

	bool canPressBack;

	/// <summary>
	/// CheckUnlockedLevels fills the first 10 entries with children of LevelBtnParent.
	/// </summary>
	GameObject[] LevelButtons;
	int UnlockedLevel;

	public GameObject LevelBtnParent;

	void Start () 
	{
		// Writing the value back (default 1) creates the "Sound" key, so later GetInt("Sound")
		// calls without a default read 1 on first launch instead of 0.
		PlayerPrefs.SetInt ("Sound", PlayerPrefs.GetInt ("Sound", 1));
		Time.timeScale = 1;
		// The black overlay fades to transparent almost at once (0.01 s), ignoring timeScale.
		BlackImage.CrossFadeAlpha (0f, 0.01f, true);
		PlayerPrefs.SetInt ("LevelSelected",1);

		LevelButtons = new GameObject[16] ;
		Time.timeScale = 1;
		PlayerPrefs.SetInt ("Sound", PlayerPrefs.GetInt ("Sound", 1));
        // An object named "BtnTap" with an AudioSource must exist in the scene; the button
        // handlers play it.
        btnTap = GameObject.Find("BtnTap").GetComponent<AudioSource>();
		if (PlayerPrefs.GetInt ("Sound", 1) == 1) 
		{
		}

		if (GameObject.Find ("BGsound")) 
		{
			GameObject.Find ("BGsound").transform.position = GameObject.Find ("Main Camera").transform.position;

		}

        if (PlayerPrefs.GetInt("Sound") == 1)
        {
			if (GameObject.Find ("BGsound")) 
			{
				// Music that is already playing is not restarted; its volume is tweened from 0.2
				// to 1.0 over 1.5 s.
				if (!GameObject.Find ("BGsound").GetComponent<AudioSource> ().isPlaying) 
				{
					GameObject.Find ("BGsound").GetComponent<AudioSource> ().Play ();
				} 
				else 
				{
					GameObject.Find ("BGsound").AddComponent<TweenVolume> ();
					GameObject.Find ("BGsound").GetComponent<TweenVolume> ().from = 0.2f;
					GameObject.Find ("BGsound").GetComponent<TweenVolume> ().to = 1.0f;
					GameObject.Find ("BGsound").GetComponent<TweenVolume> ().duration = 1.5f;
					GameObject.Find ("BGsound").GetComponent<TweenVolume> ().PlayForward ();
					// Removes the added TweenVolume after 1.5 s, when it ends, so repeated visits do not
					// stack components.
					StartCoroutine ("RemoveTweenVol");
				}
                SoundBtn.GetComponent<RawImage>().texture = SoundText[1];
			}
        }
        else
        {
            SoundBtn.GetComponent<RawImage>().texture = SoundText[0];
			if (GameObject.Find ("BGsound")) 
			{
				GameObject.Find ("BGsound").GetComponent<AudioSource> ().Stop ();
			}
        }

        if (!canShowFeedback)
        {
            canShowFeedback = true;
            PlayerPrefs.SetInt("FeedbackCount", 0);
        }

        // Each menu load that is not a return from a level adds one to FeedbackCount;
        // NotNowPressed sets it back to 0.
        if(!backFromGame)
        PlayerPrefs.SetInt("FeedbackCount", PlayerPrefs.GetInt("FeedbackCount", 0) + 1);

        canPressBack = false;
		// Return path: the intro tweens on the logo and main buttons are disabled, buttons[4]
		// slides in, and EnableModes opens level selection after 1 s.
		if (backFromGame) 
		{
			PrivacyBtn.SetActive (false);
            
			backFromGame = false;
            currentScreen = "Modes";
            logo.GetComponent<TweenPosition>().enabled = false;
            logo.GetComponent<TweenRotation>().enabled = false;
            buttons[0].GetComponent<TweenPosition>().enabled = false;
            buttons[1].GetComponent<TweenPosition>().enabled = false;
            buttons[2].GetComponent<TweenPosition>().enabled = false;
            buttons[5].GetComponent<TweenPosition>().enabled = false;
            buttons[2].GetComponent<TweenPosition>().onFinished.Add(new EventDelegate(this, "EnableBack"));

            buttons[4].GetComponent<TweenPosition>().PlayForward();
			StartCoroutine("EnableModes", "level");
			ConsoliAds.Instance.LogScreen ("Level Selection");
		}
		else
			ConsoliAds.Instance.LogScreen ("MainMenu");
    }

	/// <summary>
	/// Named by string in EventDelegate callbacks, so renaming it silently breaks them.
	/// </summary>
	void EnableBack()
	{
		canPressBack = true;
	}

    /// <summary>
    /// Flips Indicators every 0.5 s and then restarts itself, so once started it keeps blinking
    /// until stopped or the object is disabled.
    /// </summary>
    IEnumerator ToggleIndicators()
    {
        yield return new WaitForSeconds(0.5f);
        Indicators.SetActive(!Indicators.activeSelf);
        StartCoroutine("ToggleIndicators");
    }

    /// <summary>
    /// Expects BGsound to still exist 1.5 s after Start.
    /// </summary>
    IEnumerator RemoveTweenVol()
    {
        yield return new WaitForSeconds(1.5f);
		Destroy (GameObject.Find ("BGsound").GetComponent<TweenVolume> ());
    }



    /// <summary>
    /// Hides the main screen and, after 1 s, opens level selection; Loading stays visible for 6 s
    /// through WaitForSelection.
    /// </summary>
    public void PlayBtnPressed()
    {
		canPressBack = false;
        if (PlayerPrefs.GetInt("Sound") == 1)
        {
            btnTap.Play();
        }
		StartCoroutine (WaitForSelection ());
		Loading.SetActive (true);
		PrivacyBtn.SetActive (false);
		ConsoliAds.Instance.ShowInterstitial (1);
		ConsoliAds.Instance.LogScreen ("Level Selection");
		if (GameObject.Find ("BGsound")) 
		{
			// Unparenting lets BGsound stop following, or being deactivated with, its former
			// parent.
			GameObject.Find ("BGsound").transform.parent = null;

		}

        
           
		logo.GetComponent<TweenPosition>().PlayReverse();
        logo.GetComponent<TweenRotation>().PlayReverse();
        // EnableModes changes this to "Levelselect" after 1 s; until then BackBtnPressed matches
        // no case and does nothing.
        currentScreen = "level";
        buttons[0].GetComponent<TweenPosition>().PlayReverse();
		buttons[1].GetComponent<TweenPosition>().PlayReverse();
		buttons[2].GetComponent<TweenPosition>().PlayReverse();
		buttons[5].GetComponent<TweenPosition>().PlayReverse();
        buttons[2].GetComponent<TweenPosition>().onFinished.Add(new EventDelegate(this, "EnableBack"));

        buttons[4].GetComponent<TweenPosition>().PlayForward();
        StartCoroutine("EnableModes", "level");
           
    }

	IEnumerator WaitForSelection()
	{
		yield return new WaitForSeconds (6f);
		Loading.SetActive (false);
	}

	/// <summary>
	/// Started by name with one string argument. "mode" slides in each child of modeSelection, and
	/// "level" opens the level panel and refreshes the lock state. Any other value only clears
	/// canPressBack.
	/// </summary>
	IEnumerator EnableModes(string param)
	{
		canPressBack = false;
		yield return new WaitForSeconds(1f);

		if (param == "mode") 
		{
			foreach (Transform obj in modeSelection.transform) 
			{
				obj.GetComponent<TweenPosition> ().PlayForward ();
				obj.GetComponent<TweenPosition>().onFinished.Add(new EventDelegate(this, "EnableBack"));
			}
		}
		if (param == "level") 
		{
            currentScreen = "Levelselect";
			LevelSelection.GetComponent<TweenPosition> ().PlayForward ();
			LevelSelection.GetComponent<TweenPosition> ().onFinished.Add (new EventDelegate (this, "EnableBack"));
			CheckUnlockedLevels ();
		}
	}

    /// <summary>
    /// If the feedback popup is open, it is closed and the main buttons are shown again before the
    /// store page opens.
    /// </summary>
    public void RateBtnPressed()
    {
        if (PlayerPrefs.GetInt("Sound") == 1)
        {
            btnTap.Play();
        }
        if(feedbackShow)
        {
            feedbackShow = false;
            feedbackPopup.GetComponent<TweenScale>().PlayReverse();
            foreach (GameObject obj in buttons)
            {
                obj.SetActive(true);
            }
        }
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.secretagent.herosurvival");
    }

    /// <summary>
    /// Closes the popup, restores the buttons and resets FeedbackCount to 0, so the count starts
    /// over.
    /// </summary>
    public void NotNowPressed()
    {
        feedbackShow = false;
        feedbackPopup.GetComponent<TweenScale>().PlayReverse();
        foreach (GameObject obj in buttons)
        {
            obj.SetActive(true);
        }

        PlayerPrefs.SetInt("FeedbackCount", 0);
    }

    public void MoreGameBtnPressed()
    {
        if (PlayerPrefs.GetInt("Sound") == 1)
        {
            btnTap.Play();
        }
        Application.OpenURL("https://play.google.com/store/apps/developer?id=Example+Studio");
    }

    public void SoundBtnPressed()
    {
        if (PlayerPrefs.GetInt("Sound") == 1)
        {
            btnTap.Play();
        }
        // The tap plays before the toggle, so it is heard only when turning sound off. Turning it
        // off hides the icon (no texture, alpha 0); turning it on restores SoundText[1] at full
        // alpha.
        if (PlayerPrefs.GetInt("Sound", 1) == 1)
        {
            PlayerPrefs.SetInt("Sound", 0);
            SoundBtn.GetComponent<RawImage>().texture = null;
            SoundBtn.GetComponent<RawImage>().color = new Color(1, 1, 1, 0);
        }
        else
        {
            PlayerPrefs.SetInt("Sound", 1);
            SoundBtn.GetComponent<RawImage>().texture = SoundText[1];
            SoundBtn.GetComponent<RawImage>().color = new Color(1, 1, 1, 1);
        }
    }
	/// <summary>
	/// The same toggle on the "Music" key, which also stops or starts BGsound. With no key stored,
	/// the default of 1 makes the first press turn music off.
	/// </summary>
	public void MusicBtnPressed()
	{
		if (PlayerPrefs.GetInt("Music") == 1)
		{
			btnTap.Play();
		}
		if (PlayerPrefs.GetInt("Music", 1) == 1)
		{
			PlayerPrefs.SetInt("Music", 0);
			MusicBtn.GetComponent<RawImage>().texture = null;
			MusicBtn.GetComponent<RawImage>().color = new Color(1, 1, 1, 0);
			if (GameObject.Find ("BGsound")) 
			{
				GameObject.Find ("BGsound").GetComponent<AudioSource> ().Stop ();
			}
		}
		else
		{
			PlayerPrefs.SetInt("Music", 1);
			MusicBtn.GetComponent<RawImage>().texture = SoundText[1];
			MusicBtn.GetComponent<RawImage>().color = new Color(1, 1, 1, 1);
			if (GameObject.Find ("BGsound")) 
			{
				GameObject.Find ("BGsound").GetComponent<AudioSource> ().Play ();
			}
		}

	}


    


    /// <summary>
    /// Slides buttons[4] out at once (delay 0) and back in after 0.8 s, then sets the delay back to
    /// 0.5 s so its next forward play waits half a second.
    /// </summary>
    IEnumerator WaitForBackBtn()
    {
        buttons[4].GetComponent<TweenPosition>().delay = 0;
        buttons[4].GetComponent<TweenPosition>().PlayReverse();
        yield return new WaitForSeconds(0.8f);
        buttons[4].GetComponent<TweenPosition>().PlayForward();
		buttons[4].GetComponent<TweenPosition>().delay = 0.5f;
    }

    /// <summary>
    /// Reverses each mode option's tween and, after 1 s, EnableModes("level") opens level
    /// selection; sender is only printed.
    /// </summary>
    public void ModeSelect(GameObject sender)
    {
		canPressBack = false;
        if (PlayerPrefs.GetInt("Sound") == 1)
        {
            btnTap.Play();
        }
       
        StartCoroutine(WaitForBackBtn());
        currentScreen = "Levelselect";
       
        print(sender.name);
		foreach (Transform obj in modeSelection.transform) 
		{
			obj.GetComponent<TweenPosition> ().PlayReverse ();
			obj.GetComponent<TweenPosition>().onFinished.Add(new EventDelegate(this, "EnableBack"));
		}
        StartCoroutine("EnableModes", "level");
   }

    public void LevelSelected(int level)
    {
        if (PlayerPrefs.GetInt("Sound") == 1)
        {
            btnTap.Play();
        }
        CrossPromoImage.SetActive(false);
        buttons[4].GetComponent<TweenPosition>().PlayReverse();
        // level is a scene build index; wait() later loads that scene.
        PlayerPrefs.SetInt("LevelSelected", level);
        
        EnablePlayer();
    }

	/// <summary>
	/// Loading continues only when the panel's reverse tween finishes, through the RemoveTween
	/// callback.
	/// </summary>
	void EnablePlayer()
	{
		LevelSelection.GetComponent<TweenPosition> ().PlayReverse ();
		LevelSelection.GetComponent<TweenPosition>().onFinished.Add(new EventDelegate(this, "RemoveTween"));
	}

	/// <summary>
	/// Public and named by string in an EventDelegate, so its name must stay as it is.
	/// </summary>
	public void RemoveTween()
	{
		print ("inside");
        ChangeLevel();
    }

    /// <summary>
    /// Timeline: FOV tween at 0 s, black overlay fading to opaque over 2 s from 3.5 s, then
    /// ChangeLevel at 6 s.
    /// </summary>
    IEnumerator MovePlayer()
    {
        Camera.main.GetComponent<TweenFOV>().PlayForward();
        yield return new WaitForSeconds(1.5f);
      
        yield return new WaitForSeconds(2f);
        BlackImage.CrossFadeAlpha(1f, 2f, true);
        yield return new WaitForSeconds(2.5f);
        
        ChangeLevel();
    }

    /// <summary>
    /// Hides the banner and shows Loading; the scene loads from wait().
    /// </summary>
    private void ChangeLevel()
    {
		ConsoliAds.Instance.HideBanner ();
        Loading.SetActive(true);
        StartCoroutine(wait());
    }

    /// <summary>
    /// After requesting interstitial 2, waits 2 s and then loads the build index stored in
    /// "LevelSelected" (default 1).
    /// </summary>
    IEnumerator wait()
    {
        ConsoliAds.Instance.ShowInterstitial(2);

        yield return new WaitForSeconds(2);
        SceneManager.LoadSceneAsync(PlayerPrefs.GetInt("LevelSelected", 1));
    }

    /// <summary>
    /// Open state is read from the popup's x scale, so a press while it is still growing (scale
    /// &lt; 1) plays it forward again instead of closing it.
    /// </summary>
    public void settingsBtnPressed()
    {
        if (settingsPopup.transform.localScale.x < 1)
        {
            logo.SetActive(false);
            settingsPopup.GetComponent<TweenScale>().PlayForward();
        }
        else
        {
            settingsPopup.GetComponent<TweenScale>().PlayReverse();
            logo.SetActive(true);
        }
    }

    void callAds()
    {
        
    }

	/// <summary>
	/// From "Modes" or "Levelselect", returns to "Main": shows interstitial 0, plays the logo and
	/// buttons 0–2 and 5 forward, and reverses backBtn. "Modes" also reverses each mode option;
	/// "Levelselect" also re-shows PrivacyBtn and reverses the level panel.
	/// </summary>
	public void BackBtnPressed(GameObject backBtn)
	{
		print ("clicked cs " + currentScreen);
        if (PlayerPrefs.GetInt("Sound") == 1)
        {
            btnTap.Play();
        }
		canPressBack = false;
        if (currentScreen == "Modes")
        {
            currentScreen = "Main";
			ConsoliAds.Instance.ShowInterstitial (0);
			ConsoliAds.Instance.LogScreen ("Main Menu");
            logo.GetComponent<TweenPosition>().PlayForward();
            logo.GetComponent<TweenRotation>().PlayForward();
            foreach (Transform obj in modeSelection.transform)
            {
                obj.GetComponent<TweenPosition>().PlayReverse();
                obj.GetComponent<TweenPosition>().onFinished.Add(new EventDelegate(this, "EnableBack"));

            }
			for (int i = 0; i < 3; i++) {
				buttons [i].GetComponent<TweenPosition> ().PlayForward ();
			}
			buttons[5].GetComponent<TweenPosition> ().PlayForward ();
			buttons[2].GetComponent<TweenPosition>().onFinished.Add(new EventDelegate(this, "EnableBack"));
            backBtn.GetComponent<TweenPosition>().PlayReverse();
        }
        
		else if (currentScreen == "Levelselect")
        {
			print ("hmm ");
			PrivacyBtn.SetActive (true);
            currentScreen = "Main";
            logo.GetComponent<TweenPosition>().PlayForward();
            logo.GetComponent<TweenRotation>().PlayForward();
			ConsoliAds.Instance.ShowInterstitial(0);
			ConsoliAds.Instance.LogScreen ("Main Menu");
            LevelSelection.GetComponent<TweenPosition>().PlayReverse();
            
			for (int i = 0; i < 3; i++) {
				buttons [i].GetComponent<TweenPosition> ().PlayForward ();
			}
			buttons[5].GetComponent<TweenPosition> ().PlayForward ();
			buttons[2].GetComponent<TweenPosition>().onFinished.Add(new EventDelegate(this, "EnableBack"));
            backBtn.GetComponent<TweenPosition>().PlayReverse();
		}
	}


	/// <summary>
	/// "UnLockedLevels" holds a count (default 1), and button i is unlocked when i+1 &lt;= count.
	/// For example, a count of 3 unlocks buttons 0–2 with "unlock" hidden, while buttons 3–9 stay
	/// non-interactable with "unlock" shown. LevelBtnParent needs at least 10 children, each with a
	/// Button and an "unlock" child.
	/// </summary>
	void CheckUnlockedLevels()
	{
		UnlockedLevel = PlayerPrefs.GetInt ("UnLockedLevels", 1);
		for (int i = 0; i < 10; i++) 
		{
			LevelButtons [i] = LevelBtnParent.transform.GetChild(i).gameObject;
			if (i+1 <= UnlockedLevel) {

				LevelBtnParent.transform.GetChild (i).gameObject.GetComponent<Button> ().interactable = true;
				LevelBtnParent.transform.GetChild (i).transform.FindChild ("unlock").gameObject.SetActive (false);
			
			}
			else
			{
				LevelBtnParent.transform.GetChild (i).gameObject.GetComponent<Button> ().interactable = false;
				LevelBtnParent.transform.GetChild (i).transform.FindChild ("unlock").gameObject.SetActive (true);
			}
		}
	}

	/// <summary>
	/// Loads build index 15 asynchronously behind the Loading overlay.
	/// </summary>
	public void ShopBtnPressed()
	{
		Loading.SetActive (true);
		SceneManager.LoadSceneAsync (15);
	}
}
