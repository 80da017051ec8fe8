/*
 * Drives the main menu scene through its public button handlers and the frame clock, then checks
 * saved preferences, tween components, the background music and the screen and ad entries that get
 * logged. Each test starts with Open, which registers the scenes, opens the menu scene at index 0,
 * caches the MainMenu found there and, unless told not to, runs one frame so that Start-time work
 * has happened. Timing checks bracket each delay by running just under it and then just past it,
 * which pins both bounds of the wait. Several tests open the menu twice to see what a second visit
 * in the same run keeps or changes.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The example's main menu scene and its buttons.
public class MenuTests : EngineTest
{
    /// <summary>
    /// Reassigned by every Open call, so after a second Open it refers to the menu of the newly
    /// opened scene.
    /// </summary>
    MainMenu menu;

    /// <summary>
    /// Passing false skips the first frame, so a test can look at or change state before Start-time
    /// logic runs.
    /// </summary>
    MainMenu Open(bool runStart = true)
    {
        Scenes.RegisterAll();
        Engine.Open(Scenes.Menu, "MainMenu", 0);
        menu = Object.FindObjectOfType<MainMenu>();
        if (runStart) Engine.Frame();
        return menu;
    }

    /// <summary>
    /// Looked up by name on each read instead of being cached across Open calls.
    /// </summary>
    static AudioSource BGsound { get { return GameObject.Find("BGsound").GetComponent<AudioSource>(); } }

    [Fact]
    public void MenuOpensWithMusicAndCountsTheVisit()
    {
        Open();
        // The count is read after the first visit so that the second Open's increment can be
        // compared with it. The test does not assume any starting value.
        int visits = PlayerPrefs.GetInt("FeedbackCount");
        Assert.Equal(1, PlayerPrefs.GetInt("Sound"));
        Assert.Equal(1, PlayerPrefs.GetInt("LevelSelected"));
        Assert.True(BGsound.isPlaying);
        Assert.Equal(GameObject.Find("Main Camera").transform.position, BGsound.transform.position);
        // On open, with Sound at 1, the button shows SoundText[1]. SoundAndMusicButtonsToggle
        // shows index 0 after a reopen with Sound at 0.
        Assert.Same(menu.SoundText[1], menu.SoundBtn.GetComponent<RawImage>().texture);
        Assert.Equal(1, Logged("ConsoliAds: screen MainMenu"));
        Open();
        Assert.Equal(visits + 1, PlayerPrefs.GetInt("FeedbackCount"));
    }

    [Fact]
    public void BackFromGameGoesStraightToLevelSelection()
    {
        Open();
        int visits = PlayerPrefs.GetInt("FeedbackCount");
        // The static flag outlives the scene, so setting it here affects the next Open, which is
        // expected to clear it.
        MainMenu.backFromGame = true;
        Open();
        Assert.False(MainMenu.backFromGame);
        Assert.False(menu.logo.GetComponent<TweenPosition>().enabled);
        Assert.True(menu.buttons[4].GetComponent<TweenPosition>().enabled);
        // Coming back from a game must not count as a visit, so FeedbackCount stays at the value
        // read after the first open.
        Assert.Equal(visits, PlayerPrefs.GetInt("FeedbackCount"));
        Assert.Equal(1, Logged("ConsoliAds: screen Level Selection"));
        // Level selection starts sliding in between 0.9 and 1.1 seconds after opening, and the two
        // runs bracket that delay.
        Engine.Run(0.9f);
        Assert.False(menu.LevelSelection.GetComponent<TweenPosition>().enabled);
        Engine.Run(0.2f);
        Assert.True(menu.LevelSelection.GetComponent<TweenPosition>().enabled);
    }

    [Fact]
    public void PlayingMusicFadesInInsteadOfRestarting()
    {
        // Opening without a frame lets the test start the music itself. The menu then adds a
        // TweenVolume that has the volume near half at 0.5 s and is gone by 1.6 s.
        Open(false);
        BGsound.Play();
        Engine.Frame();
        Assert.NotNull(BGsound.GetComponent<TweenVolume>());
        Engine.Run(0.5f);
        Assert.InRange(BGsound.volume, 0.4f, 0.6f);
        Engine.Run(1.1f);
        Assert.Null(BGsound.GetComponent<TweenVolume>());
    }

    [Fact]
    public void LogoEndShowsAdsAndSoundThenLaterVisitsSkipIt()
    {
        Open();
        LogoAnim logo = Object.FindObjectOfType<LogoAnim>();
        // The end-of-animation message is sent directly instead of waiting for the logo animation
        // to play out.
        logo.SendMessage("OnAnimEnd");
        Assert.Equal(1, Logged("ConsoliAds: banner 9"));
        Assert.Equal(1, Logged("ConsoliAds: interstitial 0"));
        Assert.True(logo.SoundObj.activeSelf);
        Assert.False(logo.transform.parent.gameObject.activeSelf);
        // On the second open in the same run, the intro is already gone and the Sounds sibling is
        // already active before any frame. Ad 0 is logged a second time.
        Open(false);
        Assert.False(GameObject.Find("Intro"));
        Assert.True(Object.FindObjectOfType<MainMenu>().transform.parent.FindChild("Sounds").gameObject.activeSelf);
        Assert.Equal(2, Logged("ConsoliAds: interstitial 0"));
    }

    [Fact]
    public void PlayOpensLevelSelectionWithUnlockedLevels()
    {
        Open();
        // Set after Open but before PlayBtnPressed, so the level buttons are expected to read it
        // when level selection opens.
        PlayerPrefs.SetInt("UnLockedLevels", 3);
        menu.PlayBtnPressed();
        Assert.True(menu.Loading.activeSelf);
        Assert.False(menu.PrivacyBtn.activeSelf);
        Assert.Null(BGsound.transform.parent);
        Assert.Equal(1, Logged("ConsoliAds: interstitial 1"));
        Engine.Run(1.1f);
        // With 3 levels unlocked, indices 0 to 2 are clickable and show no lock overlay, and
        // indices 3 to 9 are the reverse. Ten buttons are checked.
        for (int i = 0; i < 10; i++)
        {
            Transform level = menu.LevelBtnParent.transform.GetChild(i);
            Assert.Equal(i < 3, level.GetComponent<Button>().interactable);
            Assert.Equal(i >= 3, level.FindChild("unlock").gameObject.activeSelf);
        }
        // The loading object is expected to be hidden within 6.1 seconds of the press.
        Engine.Run(5f);
        Assert.False(menu.Loading.activeSelf);
    }

    [Fact]
    public void ChoosingALevelLoadsItAfterTheTweenAndTwoSeconds()
    {
        Open();
        menu.PlayBtnPressed();
        // Waits for the level-selection slide-in to finish before choosing a level.
        Engine.Run(2.5f);
        menu.LevelSelected(4);
        Assert.Equal(4, PlayerPrefs.GetInt("LevelSelected"));
        Assert.False(menu.CrossPromoImage.activeSelf);
        // Ad 2 appears between 0.9 and 1.1 seconds after the choice, and build index 4 has loaded
        // by 3.1 seconds.
        Engine.Run(0.9f);
        Assert.Equal(0, Logged("ConsoliAds: interstitial 2"));
        Engine.Run(0.2f);
        Assert.Equal(1, Logged("ConsoliAds: interstitial 2"));
        Assert.True(menu.Loading.activeSelf);
        Engine.Run(2f);
        Assert.Equal(4, Application.loadedLevel);
    }

    [Fact]
    public void BackReturnsToMainOnlyFromLevelSelection()
    {
        Open();
        // A back press before level selection has opened is expected to log no main-menu screen.
        menu.BackBtnPressed(menu.buttons[4]);
        Assert.Equal(0, Logged("ConsoliAds: screen Main Menu"));
        menu.PlayBtnPressed();
        Engine.Run(2.5f);
        // Only this second press, made with level selection open, logs ad 0 and the main-menu
        // screen and restores the privacy button and the logo tween.
        menu.BackBtnPressed(menu.buttons[4]);
        Assert.Equal(1, Logged("ConsoliAds: interstitial 0"));
        Assert.Equal(1, Logged("ConsoliAds: screen Main Menu"));
        Assert.True(menu.PrivacyBtn.activeSelf);
        Assert.True(menu.logo.GetComponent<TweenPosition>().enabled);
    }

    [Fact]
    public void ModeSelectBouncesTheBackButtonAndOpensLevelSelection()
    {
        Open();
        TweenPosition back = menu.buttons[4].GetComponent<TweenPosition>();
        // A non-zero delay is planted so the test can see ModeSelect set it to 0 for the bounce
        // and then put the 0.5 back by 0.85 seconds.
        back.delay = 0.5f;
        menu.ModeSelect(menu.modeSelection.transform.GetChild(0).gameObject);
        Assert.Equal(0, back.delay);
        Assert.True(menu.modeSelection.transform.GetChild(1).GetComponent<TweenPosition>().enabled);
        Engine.Run(0.85f);
        Assert.Equal(0.5f, back.delay);
        Engine.Run(0.2f);
        Assert.True(menu.LevelSelection.GetComponent<TweenPosition>().enabled);
    }

    [Fact]
    public void SoundAndMusicButtonsToggle()
    {
        Open();
        RawImage sound = menu.SoundBtn.GetComponent<RawImage>();
        // Turning sound off clears the texture and makes the image fully transparent instead of
        // switching to SoundText[0]. SoundText[0] only appears after a reopen with Sound at 0.
        menu.SoundBtnPressed();
        Assert.Equal(0, PlayerPrefs.GetInt("Sound"));
        Assert.Null(sound.texture);
        Assert.Equal(0, sound.color.a);
        menu.SoundBtnPressed();
        Assert.Equal(1, PlayerPrefs.GetInt("Sound"));
        Assert.Same(menu.SoundText[1], sound.texture);
        // Leaves Sound at 0 before reopening, so the startup path picks the off texture.
        menu.SoundBtnPressed();
        Open();
        Assert.Same(menu.SoundText[0], menu.SoundBtn.GetComponent<RawImage>().texture);

        // Music has its own preference key and starts or stops BGsound directly.
        menu.MusicBtnPressed();
        Assert.Equal(0, PlayerPrefs.GetInt("Music"));
        Assert.False(BGsound.isPlaying);
        menu.MusicBtnPressed();
        Assert.Equal(1, PlayerPrefs.GetInt("Music"));
        Assert.True(BGsound.isPlaying);
    }

    [Fact]
    public void RateMoreGamesAndNotNow()
    {
        Open();
        menu.RateBtnPressed();
        menu.MoreGameBtnPressed();
        // Rate and More Games each open a store page URL, and only the URL prefixes are checked.
        Assert.Contains(Debug.history, l => l.StartsWith("OpenURL https://play.google.com/store/apps/details?id="));
        Assert.Contains(Debug.history, l => l.StartsWith("OpenURL https://play.google.com/store/apps/developer?id="));
        // Hidden by hand so the test can see NotNowPressed turn button 3 back on.
        menu.buttons[3].SetActive(false);
        menu.NotNowPressed();
        Assert.True(menu.buttons[3].activeSelf);
        // NotNowPressed resets FeedbackCount to 0 even though the open above has just counted a
        // visit.
        Assert.Equal(0, PlayerPrefs.GetInt("FeedbackCount"));
    }

    [Fact]
    public void SettingsPopupOpensAndCloses()
    {
        Open();
        menu.settingsBtnPressed();
        // Opening settings hides the logo, and the popup's x scale reaches 1 within 1.1 seconds. A
        // second press reverses both.
        Assert.False(menu.logo.activeSelf);
        Engine.Run(1.1f);
        Assert.Equal(1, menu.settingsPopup.transform.localScale.x);
        menu.settingsBtnPressed();
        Assert.True(menu.logo.activeSelf);
        Engine.Run(1.1f);
        Assert.Equal(0, menu.settingsPopup.transform.localScale.x);
    }

    [Fact]
    public void ShopLoadsSceneFifteen()
    {
        Open();
        // The shop shows the loading object at once and loads build index 15 on the next frame.
        menu.ShopBtnPressed();
        Assert.True(menu.Loading.activeSelf);
        Engine.Frame();
        Assert.Equal(15, Application.loadedLevel);
    }
}
