/*
 * Drives the in-level UI: the pause, resume, restart, next and home buttons, the objective
 * dismissal, and the delayed success and fail panels that HealthScript starts. Each button plays a
 * tap sound when the Sound preference is 1, and every button except pause sets time scale to 1.
 * Pause sets time scale to 0 and shows an interstitial ad through ConsoliAds. The end-of-level
 * coroutines stop the GamePlayManager timer, hide the gameplay UI, wait, and then show the panel.
 */
using UnityEngine;
using System.Collections;

public class UIManager : MonoBehaviour {

    #region Button SFX

    /// <summary>
    /// Looked up in Start by the object name BtnTap, so an object with that name and an AudioSource
    /// must exist in the scene.
    /// </summary>
    AudioSource btnTap;

    #endregion

    public float RequiredTimeScale = 1;

    public float waitForLevelEnd = 2;

    public GameObject RedScreen;

    public GameObject GameplayUI;
    public GameObject PausePanel;
    public GameObject LevelSuccessPanel;
    public GameObject LevelFailPanel;
    public GameObject MiniMap;
    public GameObject loading;
    public GameObject prisonerCounterText;

    /// <summary>
    /// Set in Start and cleared when an end panel shows its ad, so the success and fail paths
    /// together show at most one ad per scene load.
    /// </summary>
    bool canShowAd;

    void Start()
    {
        canShowAd = true;
        Time.timeScale = RequiredTimeScale;
        btnTap = GameObject.Find("BtnTap").GetComponent<AudioSource>();
        if (MiniMap)
        {
            // Hides the minimap after a 0.06-second delay. ObjectiveOkBtnPressed shows it again.
            StartCoroutine(DisableMap());
        }
        ConsoliAds.Instance.HideBanner();
    }
    IEnumerator DisableMap()
    {
        yield return new WaitForSeconds(.06f);
        MiniMap.SetActive(false);
    }
    public void ObjectiveOkBtnPressed(GameObject sender)
    {

        if (PlayerPrefs.GetInt("Sound") == 1)
        {
            btnTap.Play();
        }
        Time.timeScale = 1;

        // Expects a TweenColor on the sender's parent, whose tween plays in reverse while wait
        // hides that parent's children.
        sender.transform.parent.GetComponent<TweenColor>().PlayReverse();
        StartCoroutine(wait(sender));
        if (MiniMap)
        {
            MiniMap.SetActive(true);
        }
       
    }
    /// <summary>
    /// Hides each child of the sender's parent immediately. One second later it shows the gameplay
    /// UI and hides the parent. Time scale is set to 1 just before, so that second is real time.
    /// </summary>
    IEnumerator wait(GameObject sender)
    {
        for (int i = 0; i < sender.transform.parent.childCount; i++)
        {
            sender.transform.parent.GetChild(i).gameObject.SetActive(false);
           
        }
        yield return new WaitForSeconds(1);
        GameplayUI.SetActive(true);
        sender.transform.parent.gameObject.SetActive(false);
    }
   
    public void PauseBtnPressed()
    {
        if (PlayerPrefs.GetInt("Sound") == 1)
        {
            btnTap.Play();
        }
      
        // At time scale 0, scaled WaitForSeconds coroutines stall until ResumeBtnPressed restores
        // the scale to 1.
        Time.timeScale = 0;
        if (MiniMap)
        {
            MiniMap.SetActive(false);
        }
        PauseBtnsAnimation("Pause");
        GameplayUI.SetActive(false);
        ConsoliAds.Instance.ShowInterstitial(3);
    }
    void PauseBtnsAnimation(string Param)
    {
        if (Param == "Pause")
        {
            PausePanel.SetActive(true);
        }
        else
        {
            PausePanel.SetActive(false);
            
        }
    }
   
    public void ResumeBtnPressed()
    {
        if (PlayerPrefs.GetInt("Sound") == 1)
        {
            btnTap.Play();
        }
        if (MiniMap)
        {
            MiniMap.SetActive(true);
        }
        Time.timeScale = 1;
        PauseBtnsAnimation("Reverse");
        GameplayUI.SetActive(true);
    }
    public void RestartBtnPressed()
    {
        if (PlayerPrefs.GetInt("Sound") == 1)
        {
            btnTap.Play();
        }
        Time.timeScale = 1;
        loading.SetActive(true);
        Application.LoadLevel(Application.loadedLevel);
    }
    public void NextBtnPressed()
    {
        ConsoliAds.Instance.ShowInterstitial(1);
        if (PlayerPrefs.GetInt("Sound") == 1)
        {
            btnTap.Play();
        }
      
        Time.timeScale = 1;
        // Sets MainMenu's static backFromGame before loading scene index 0.
        MainMenu.backFromGame = true;
        loading.SetActive(true);
        Application.LoadLevel(0);
    }
    public void HomeBtnPressed()
    {
        if (PlayerPrefs.GetInt("Sound") == 1)
        {
            btnTap.Play();
        }
       
        Time.timeScale = 1;
        loading.SetActive(true);
        Application.LoadLevel(0);
    }
    public IEnumerator  ShowLevelSuccess()
    {
        FindObjectOfType<GamePlayManager>().allowTimer = false;
        GameplayUI.SetActive(false);
        if (MiniMap)
        {
            MiniMap.SetActive(false);
        }       
        // This wait runs in scaled time: with the 0.7 scale HealthScript sets, a waitForLevelEnd
        // of 2 lasts about 2.86 real seconds.
        yield return new WaitForSeconds(waitForLevelEnd);
      
        // Unlocks the next level only if it is higher than what is stored. Finishing level 3 with
        // UnLockedLevels at 3 stores 4; with 5 stored, it stays 5.
        if (PlayerPrefs.GetInt("LevelSelected", 1) + 1 > PlayerPrefs.GetInt("UnLockedLevels", 1))
        {
            PlayerPrefs.SetInt("UnLockedLevels", PlayerPrefs.GetInt("LevelSelected", 1) + 1);
        }
        LevelSuccessPanel.SetActive(true);

        if (canShowAd)
        {
            canShowAd = false;
            ConsoliAds.Instance.ShowInterstitial(4);
        }
        
    }
    public IEnumerator  ShowLevelFail()
    {
        FindObjectOfType<GamePlayManager>().allowTimer = false;
        GameplayUI.SetActive(false);
        if (MiniMap)
        {
            MiniMap.SetActive(false);
        }
        yield return new WaitForSeconds(waitForLevelEnd);     
        // Like the success path, the fail panel appears only after the scaled waitForLevelEnd
        // delay.
        LevelFailPanel.SetActive(true);
        if (canShowAd)
        {
            canShowAd = false;
            ConsoliAds.Instance.ShowInterstitial(5);
        }
    }

}
