/*
 * Exercises level flow on loaded scenes: objective typing, the timer, pause and end screens, scene
 * loading, unlocked-level progress in PlayerPrefs, end point actions, a conversation, the gate
 * unlock and the scripted cut scenes. Each test opens a level through the base class, usually
 * adding and wiring its own objects in the build callback so they exist before the first frame. It
 * then calls public methods or sends Unity messages and advances time with Engine.Run to check
 * what has happened by each moment. Logged counts exact debug lines, which is how each
 * interstitial request is checked.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Level flow, end points, talks and cut scenes on the example's level scene, with the objects each test adds.
public class LevelTests : EngineTest
{
    [Fact]
    public void LevelStartCountsEnemiesAndTypesTheObjective()
    {
        // Level 5 starts with 12 enemies counted; at 0.3 s the objective is a strict prefix of its
        // full text with the typing sound on, and by 0.5 s the text is complete, the OK button
        // shows and the sound stops.
        Level(5);
        Assert.Equal(12, HealthScript.EnemyCount);
        AudioSource typing = game.Objective.GetComponent<AudioSource>();
        Engine.Run(0.3f);
        Assert.StartsWith(game.Objective.text, game.ObjectiveTexts);
        Assert.NotEqual(game.ObjectiveTexts, game.Objective.text);
        Assert.False(game.OkBtn.activeSelf);
        Assert.True(typing.isPlaying);
        Engine.Run(0.2f);
        Assert.Equal(game.ObjectiveTexts, game.Objective.text);
        Assert.True(game.OkBtn.activeSelf);
        Assert.False(typing.isPlaying);
    }

    [Fact]
    public void CutSceneOnStartEnablesObjectsThenTypesWhilePaused()
    {
        GameObject cutScene = null, later = null;
        // The cut scene runs from the start: after waitTime 2 the listed objects switch on, the
        // cut scene parent hides, the object named cctv is gone and time stands at 0.
        Level(8, () =>
        {
            game.isCutSceneOnStart = true;
            game.waitTime = 2;
            game.CutSceneParent = cutScene = Obj("CutScene");
            later = Obj("Guards");
            later.SetActive(false);
            game.ObjectsToEnable = new[] { later };
            Obj("cctv");
        });
        Engine.Run(2.1f);
        Assert.True(later.activeSelf);
        Assert.False(cutScene.activeSelf);
        Assert.False(GameObject.Find("cctv"));
        Assert.Equal(0, Time.timeScale);
        // The objective finishes typing within 0.95 s even though timeScale is 0.
        Engine.Run(0.95f);
        Assert.Equal(game.ObjectiveTexts, game.Objective.text);
        Assert.True(game.OkBtn.activeSelf);
    }

    [Fact]
    public void TimerShowsMinutesAndSecondsAndFailsBelowOneSecond()
    {
        Level(3);
        game.allowTimer = true;
        // 125.72 s shows as 02:05: two whole minutes and five seconds, with the fraction dropped.
        game.Level_clockTime = 125.72f;
        Engine.Frame();
        Assert.Equal("02:05", game.timerText.text);
        // With 0.02 s frames, as Attacks assumes, 1.03 becomes 1.01 and still runs; the next frame
        // takes it below one second, so the timer stops at 00:00 and the level fails with one
        // interstitial logged.
        game.Level_clockTime = 1.03f;
        Engine.Frame();
        Assert.True(game.allowTimer);
        Engine.Frame();
        Assert.False(game.allowTimer);
        Assert.Equal("00:00", game.timerText.text);
        Engine.Run(2f);
        Assert.True(ui.LevelFailPanel.activeSelf);
        Assert.Equal(1, Logged("ConsoliAds: interstitial 5"));
    }

    [Fact]
    public void UIStartSetsTimeScaleAndHidesMinimapAndBanner()
    {
        // The RequiredTimeScale set during the build is applied when the UI starts, which also
        // hides the banner once; the minimap starts visible and is hidden by 0.14 s.
        Level(1, () => ui.RequiredTimeScale = 0.5f);
        Assert.Equal(0.5f, Time.timeScale);
        Assert.Equal(1, Logged("ConsoliAds: hide banner"));
        Assert.True(ui.MiniMap.activeSelf);
        Engine.Run(0.14f);
        Assert.False(ui.MiniMap.activeSelf);
    }

    [Fact]
    public void ObjectiveOkStartsTheGameplayUI()
    {
        Level(1);
        Engine.Run(1f);
        Time.timeScale = 0;
        GameObject panel = game.OkBtn.transform.parent.gameObject;
        // With typing done and time frozen, OK restores timeScale 1, starts the panel's color
        // tween, hides the button and the objective and shows the minimap; the gameplay UI returns
        // between 0.9 s and 1.1 s, when the panel is gone.
        ui.ObjectiveOkBtnPressed(game.OkBtn);
        Assert.Equal(1, Time.timeScale);
        Assert.True(panel.GetComponent<TweenColor>().enabled);
        Assert.False(game.OkBtn.activeSelf);
        Assert.False(game.Objective.gameObject.activeSelf);
        Assert.True(ui.MiniMap.activeSelf);
        Engine.Run(0.9f);
        Assert.False(ui.GameplayUI.activeSelf);
        Engine.Run(0.2f);
        Assert.True(ui.GameplayUI.activeSelf);
        Assert.False(panel.activeSelf);
    }

    [Fact]
    public void PauseFreezesAPendingSuccessScreenUntilResume()
    {
        Level(1);
        ui.GameplayUI.SetActive(true);
        ui.StartCoroutine(ui.ShowLevelSuccess());
        // Pausing during a pending success screen sets timeScale 0, so 5 s pass without the panel;
        // once resumed, the remaining wait ends within 2.1 s.
        ui.PauseBtnPressed();
        Assert.Equal(0, Time.timeScale);
        Assert.True(ui.PausePanel.activeSelf);
        Assert.False(ui.MiniMap.activeSelf);
        Assert.Equal(1, Logged("ConsoliAds: interstitial 3"));
        Engine.Run(5f);
        Assert.False(ui.LevelSuccessPanel.activeSelf);
        ui.ResumeBtnPressed();
        Assert.Equal(1, Time.timeScale);
        Assert.False(ui.PausePanel.activeSelf);
        Assert.True(ui.GameplayUI.activeSelf);
        Assert.True(ui.MiniMap.activeSelf);
        Engine.Run(2.1f);
        Assert.True(ui.LevelSuccessPanel.activeSelf);
    }

    [Fact]
    public void RestartNextAndHomeLoadTheirScenes()
    {
        Level(2);
        // Restart shows the loading overlay, and the next frame reloads Level2 with a new
        // UIManager whose overlay is hidden; Home loads index 0 without setting backFromGame,
        // while Next sets it and logs an interstitial first.
        ui.RestartBtnPressed();
        Assert.True(ui.loading.activeSelf);
        Engine.Frame();
        Assert.Equal("Level2", Application.loadedLevelName);
        Assert.False(Object.FindObjectOfType<UIManager>().loading.activeSelf);
        Object.FindObjectOfType<UIManager>().HomeBtnPressed();
        Engine.Frame();
        Assert.Equal(0, Application.loadedLevel);
        Assert.False(MainMenu.backFromGame);
        Level(2);
        ui.NextBtnPressed();
        Assert.True(MainMenu.backFromGame);
        Assert.Equal(1, Logged("ConsoliAds: interstitial 1"));
        Engine.Frame();
        Assert.Equal(0, Application.loadedLevel);
    }

    [Fact]
    public void SuccessRaisesUnlockedLevelsAndShowsOneAd()
    {
        Level(3);
        // With level 3 selected and 2 unlocked, success raises UnLockedLevels to 4, the selected
        // level plus one; a later success on level 1 leaves it at 4, so the value is not lowered.
        PlayerPrefs.SetInt("LevelSelected", 3);
        PlayerPrefs.SetInt("UnLockedLevels", 2);
        game.allowTimer = true;
        ui.GameplayUI.SetActive(true);
        ui.StartCoroutine(ui.ShowLevelSuccess());
        Assert.False(game.allowTimer);
        Assert.False(ui.GameplayUI.activeSelf);
        Assert.False(ui.MiniMap.activeSelf);
        // The success panel shows between 1.9 s and 2.1 s, after the timer, gameplay UI and
        // minimap were turned off at once.
        Engine.Run(1.9f);
        Assert.False(ui.LevelSuccessPanel.activeSelf);
        Engine.Run(0.2f);
        Assert.True(ui.LevelSuccessPanel.activeSelf);
        Assert.Equal(4, PlayerPrefs.GetInt("UnLockedLevels"));
        PlayerPrefs.SetInt("LevelSelected", 1);
        ui.StartCoroutine(ui.ShowLevelSuccess());
        ui.StartCoroutine(ui.ShowLevelFail());
        Engine.Run(2.1f);
        Assert.Equal(4, PlayerPrefs.GetInt("UnLockedLevels"));
        Assert.True(ui.LevelFailPanel.activeSelf);
        // Across two successes and a fail, one success interstitial line is logged and no fail
        // one.
        Assert.Equal(1, Logged("ConsoliAds: interstitial 4"));
        Assert.Equal(0, Logged("ConsoliAds: interstitial 5"));
    }

    [Fact]
    public void FailShowsTheFailPanelAfterTheWait()
    {
        Level(4);
        // Starting the fail screen stops the timer at once; the panel and its interstitial follow
        // within 2.1 s.
        ui.StartCoroutine(ui.ShowLevelFail());
        Assert.False(game.allowTimer);
        Engine.Run(2.1f);
        Assert.True(ui.LevelFailPanel.activeSelf);
        Assert.Equal(1, Logged("ConsoliAds: interstitial 5"));
    }

    /// <summary>
    /// Set by EndLevel's build callback, so it refers to the end point of the level opened most
    /// recently.
    /// </summary>
    EndPointScript end;

    void EndLevel(int n)
    {
        Level(n, () => end = EndPoint());
    }

    /// <summary>
    /// Builds an end point with a renderer, collider, minimap marker and Key child, plus a hidden
    /// gate whose position tween is disabled and a hidden gate button; it reads ui, so it must run
    /// inside the build callback, after Level has found ui.
    /// </summary>
    EndPointScript EndPoint()
    {
        EndPointScript end = Add<EndPointScript>("EndPoint");
        end.gameObject.AddComponent<MeshRenderer>();
        end.gameObject.AddComponent<Collider>();
        end.gameObject.AddComponent<bl_MiniMapItem>();
        Obj("Key").transform.parent = end.transform;
        end.Gate = Obj("Gate");
        end.Gate.AddComponent<TweenPosition>().enabled = false;
        end.Gate.SetActive(false);
        end.OpenGateBtn = Obj("OpenGateBtn");
        end.OpenGateBtn.SetActive(false);
        end.GameUI = ui.GameplayUI;
        return end;
    }

    [Fact]
    public void EndPointOffersTheGateInLevelSixAndShowsItElsewhere()
    {
        // In level 6, entering offers the gate button instead of the gate, and leaving hides the
        // button; in level 7, entering shows the gate and disables the end point.
        EndLevel(6);
        end.SendMessage("OnTriggerEnter", PlayerCollider);
        Assert.True(end.OpenGateBtn.activeSelf);
        Assert.False(end.Gate.activeSelf);
        end.SendMessage("OnTriggerExit", PlayerCollider);
        Assert.False(end.OpenGateBtn.activeSelf);

        EndLevel(7);
        end.SendMessage("OnTriggerEnter", PlayerCollider);
        Assert.True(end.Gate.activeSelf);
        Assert.False(end.gameObject.activeSelf);
    }

    [Fact]
    public void EndPointActionsLeadToSuccessAfterTwoSeconds()
    {
        EndLevel(6);
        // GetKey hides the mesh and the Key child; success follows within 4.1 s.
        end.GetKey();
        Assert.False(end.GetComponent<MeshRenderer>().enabled);
        Assert.False(end.transform.GetChild(0).gameObject.activeSelf);
        Engine.Run(4.1f);
        Assert.True(ui.LevelSuccessPanel.activeSelf);

        EndLevel(6);
        // With canComplete false, the gate's tween starts but no success panel appears.
        end.canComplete = false;
        end.GateBtnClicked();
        Assert.True(end.Gate.GetComponent<TweenPosition>().enabled);
        Engine.Run(5f);
        Assert.False(ui.LevelSuccessPanel.activeSelf);

        EndLevel(6);
        GameObject timer = Obj("Timer");
        timer.SetActive(false);
        // The parachute action shows the given timer object, restarts the level timer and disables
        // the end point.
        end.GetParachuteBtnClicked(timer);
        Assert.True(timer.activeSelf);
        Assert.True(game.allowTimer);
        Assert.False(end.gameObject.activeSelf);

        EndLevel(6);
        // GetBag followed by OpenControlPanel shows the gate, and the minimap marker is removed by
        // the next frame.
        end.GetBag();
        end.OpenControlPanel();
        Assert.True(end.Gate.activeSelf);
        Engine.Frame();
        Assert.Null(end.GetComponent<bl_MiniMapItem>());

        EndLevel(6);
        ui.GameplayUI.SetActive(true);
        // Complete hides the gameplay UI at once, and success shows within 4.1 s.
        end.Complete();
        Assert.False(ui.GameplayUI.activeSelf);
        Engine.Run(4.1f);
        Assert.True(ui.LevelSuccessPanel.activeSelf);
    }

    [Fact]
    public void ConversationTypesEachLineThenHandsBackTheGame()
    {
        EndPointTrigger trigger = null;
        MyTextPanel panel = null;
        GameObject police = null, after = null, fade = null;
        // The panel, fade and after objects start inactive; when the trigger fires, the policeman
        // at z = 5 turns to yaw 180, toward the player.
        Level(3, () =>
        {
            police = Obj("policeWala");
            trigger = police.AddComponent<EndPointTrigger>();
            police.AddComponent<bl_MiniMapItem>();
            police.transform.position = new Vector3(0, 0, 5);
            trigger.GameUI = ui.GameplayUI;
            trigger.panelTexts = new[] { "Hello.", "Go." };
            panel = Add<MyTextPanel>("TextsPanel");
            panel.ConversationTextField = panel.gameObject.AddComponent<Text>();
            Add<Button>("Next").transform.parent = panel.transform;
            panel.GameUI = ui.GameplayUI;
            panel.FadeObj = fade = Obj("Fade");
            panel.EnableAfterConv = new[] { after = Obj("After") };
            foreach (GameObject go in new[] { panel.gameObject, fade, after }) go.SetActive(false);
            trigger.TextsPanel = panel.gameObject;
        });
        ui.GameplayUI.SetActive(true);
        trigger.SendMessage("OnTriggerEnter", PlayerCollider);
        Button next = panel.GetComponentInChildren<Button>();
        Assert.True(panel.gameObject.activeSelf);
        Assert.False(ui.GameplayUI.activeSelf);
        Assert.Equal(180, police.transform.eulerAngles.y, 1);
        // After 0.2 s only "Hell" of "Hello." is typed, and Next stays disabled until the line is
        // complete at 0.4 s, by which time the minimap marker is gone.
        Engine.Run(0.2f);
        Assert.Equal("Hell", panel.ConversationTextField.text);
        Assert.False(next.interactable);
        Engine.Run(0.2f);
        Assert.True(next.interactable);
        Assert.Null(police.GetComponent<bl_MiniMapItem>());
        panel.NextBtnEvent();
        Assert.False(next.interactable);
        Engine.Run(0.2f);
        Assert.Equal("Go.", panel.ConversationTextField.text);
        // Next on the last line ends the conversation: fade shows, the policeman hides, the
        // gameplay UI and listed objects return and the panel closes; a second entry does not
        // reopen it.
        panel.NextBtnEvent();
        Assert.True(fade.activeSelf);
        Assert.False(police.activeSelf);
        Assert.True(ui.GameplayUI.activeSelf);
        Assert.True(after.activeSelf);
        Assert.False(panel.gameObject.activeSelf);
        trigger.SendMessage("OnTriggerEnter", PlayerCollider);
        Assert.False(panel.gameObject.activeSelf);
    }

    [Fact]
    public void GateUnlockSnapsThePlayerOpensTheGateAndAlertsThePolice()
    {
        OpenGate gate = null;
        EnemyAiScript police = null;
        // The gate trigger sits at (4,0,2), where the unlock snaps the player, and the police are
        // set to roam between two waypoints.
        Level(2, () =>
        {
            gate = Add<OpenGate>("GateTrigger");
            gate.transform.position = new Vector3(4, 0, 2);
            gate.Player = player;
            gate.Gate = Obj("Gate");
            gate.Gate.AddComponent<TweenRotation>().enabled = false;
            gate.OpenGateBtn = Obj("Btn");
            gate.HintImage = Obj("Hint");
            gate.HintImage.SetActive(false);
            police = Object.FindObjectOfType<EnemyAiScript>();
            police.canRoam = true;
            police.Waypoints = new[] { Obj("W0").transform, Obj("W1").transform };
            gate.PoliceMan = police.gameObject;
        });
        gate.SendMessage("OnTriggerExit", PlayerCollider);
        Assert.False(gate.OpenGateBtn.activeSelf);
        gate.SendMessage("OnTriggerEnter", PlayerCollider);
        Assert.True(gate.OpenGateBtn.activeSelf);
        // The click stops the police following and sets Unlock; between 3.4 s and 3.6 s the gate's
        // rotation tween starts, the hint shows, the trigger hides and the police switch from
        // roaming to following.
        gate.GateBtnClicked();
        Assert.False(police.canFollow);
        Assert.Equal(gate.transform.position, player.transform.position);
        Assert.True(player.GetComponent<Animator>().GetBool("Unlock"));
        police.followTarget = police.Waypoints[1];
        Engine.Run(3.4f);
        Assert.False(gate.Gate.GetComponent<TweenRotation>().enabled);
        Engine.Run(0.2f);
        Assert.True(gate.Gate.GetComponent<TweenRotation>().enabled);
        Assert.True(gate.HintImage.activeSelf);
        Assert.False(gate.gameObject.activeSelf);
        Assert.True(police.canFollow);
        Assert.False(police.canRoam);
    }

    [Fact]
    public void CutScenesRunOnTheirTimelines()
    {
        Level1CutScene one = null;
        Level(1, () =>
        {
            one = Add<Level1CutScene>("CutScene");
            one.FadeObj = Obj("Fade");
            one.GameCam = GameObject.Find("Main Camera");
            one.GameUI = ui.GameplayUI;
            one.PoliceToEnable = new[] { Obj("Police") };
            foreach (GameObject go in new[] { one.FadeObj, one.PoliceToEnable[0] }) go.SetActive(false);
        });
        // Level 1 timeline: camera off and fade hidden at 4.9 s, fade shown by 5.1 s, police on by
        // 6.1 s, and by 8.1 s the camera and gameplay UI are back with the cut scene disabled.
        Engine.Run(4.9f);
        Assert.False(one.GameCam.activeSelf);
        Assert.False(one.FadeObj.activeSelf);
        Engine.Run(0.2f);
        Assert.True(one.FadeObj.activeSelf);
        Engine.Run(1f);
        Assert.True(one.PoliceToEnable[0].activeSelf);
        Engine.Run(2f);
        Assert.True(one.GameCam.activeSelf);
        Assert.True(one.GameUI.activeSelf);
        Assert.False(one.gameObject.activeSelf);

        Level2CutScene two = null;
        Level(2, () =>
        {
            two = Add<Level2CutScene>("CutScene");
            two.Bag = Obj("Bag");
            two.Bag.SetActive(false);
            two.Player = player;
            two.GameCam = GameObject.Find("Main Camera");
            two.SittingCivilian = Obj("Civilian");
        });
        // Level 2's cut scene hides the player and the civilian from the start; the bag shows by
        // 10.1 s and hides by 14.1 s, and success follows after 2.4 s plus the UI's
        // waitForLevelEnd.
        Assert.False(player.activeSelf);
        Assert.False(two.SittingCivilian.activeSelf);
        Engine.Run(10.1f);
        Assert.True(two.Bag.activeSelf);
        Engine.Run(4f);
        Assert.False(two.Bag.activeSelf);
        Engine.Run(2.4f + ui.waitForLevelEnd);
        Assert.True(ui.LevelSuccessPanel.activeSelf);

        Level4CutScene four = null;
        Camera third = null;
        Level(4, () =>
        {
            four = Add<Level4CutScene>("CutScene");
            four.FadeObj = Obj("Fade");
            four.MissionText = Obj("Mission");
            foreach (GameObject go in new[] { four.FadeObj, four.MissionText }) go.SetActive(false);
            third = Add<Camera>("3rdPersonCamera");
            third.enabled = false;
        });
        // Level 4 timeline: fade by 4.1 s, mission text by 5.6 s, and the camera named
        // 3rdPersonCamera enabled only by 9.6 s.
        Engine.Run(4.1f);
        Assert.True(four.FadeObj.activeSelf);
        Assert.False(four.MissionText.activeSelf);
        Engine.Run(1.5f);
        Assert.True(four.MissionText.activeSelf);
        Assert.False(third.enabled);
        Engine.Run(4f);
        Assert.True(third.enabled);
    }
}
