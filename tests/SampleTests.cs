/*
 * Tests small sample scripts, each placed in a scene built inside an Engine.Open callback: a
 * switch that cycles through objects and labels them, a hint that hides on scaled time, a scene
 * and URL loader, an event system checker, a click reset and a menu loader. Objects are wired
 * inside the callback, so the scripts' startup code sees them already set. The assertions then
 * read text, active flags, time scale, the loaded scene and logged entries.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SampleTests : EngineTest
{
    [Fact]
    public void CameraSwitchLabelsAndWrapsToOneActiveObject()
    {
        // Captured by the lambda so the test can reach what was built inside the scene.
        CameraSwitch s = null;
        GameObject[] objects = null;
        Engine.Open(() =>
        {
            s = Add<CameraSwitch>("Switch");
            s.objects = objects = new[] { Obj("A"), Obj("B"), Obj("C") };
            s.text = s.gameObject.AddComponent<Text>();
        });
        // The label shows the first name at start. Three NextCamera calls wrap from C back to A,
        // leaving only A active.
        Assert.Equal("A", s.text.text);
        s.NextCamera();
        Assert.Equal("B", s.text.text);
        Assert.False(objects[0].activeSelf);
        s.NextCamera();
        s.NextCamera();
        Assert.Equal("A", s.text.text);
        Assert.Equal(new[] { true, false, false }, System.Array.ConvertAll(objects, o => o.activeSelf));
    }

    [Fact]
    public void HintHidesAfterWaitTimeOfScaledTime()
    {
        HintDisable hint = null;
        Engine.Open(() => hint = Add<HintDisable>("Hint"));
        // The hint hides between 2.9 and 3.1 seconds of scaled time, and the second spent at time
        // scale 0 adds nothing.
        Engine.Run(2.9f);
        Assert.True(hint.gameObject.activeSelf);
        Time.timeScale = 0;
        Engine.Run(1f);
        Assert.True(hint.gameObject.activeSelf);
        Time.timeScale = 1;
        Engine.Run(0.2f);
        Assert.False(hint.gameObject.activeSelf);
    }

    [Fact]
    public void SceneLoaderTurnsThePauseMenuOffAndLoadsByName()
    {
        SceneAndURLLoader loader = null;
        Engine.Register(3, "Level3", () => { });
        // The PauseMenu sits on a child of the object that holds the loader, so
        // GetComponentInChildren finds it.
        Engine.Open(() => loader = Add<PauseMenu>("Pause", Obj("Loader")).transform.parent.gameObject.AddComponent<SceneAndURLLoader>());
        Time.timeScale = 0;
        // SceneLoad disables the pause menu and restores time scale 1 at once, and the named scene
        // has loaded by the next frame.
        loader.SceneLoad("Level3");
        Assert.False(loader.GetComponentInChildren<PauseMenu>().enabled);
        Assert.Equal(1, Time.timeScale);
        loader.LoadURL("https://example.com");
        Engine.Frame();
        Assert.Equal("Level3", Application.loadedLevelName);
        Assert.Equal(1, Logged("OpenURL https://example.com"));
    }

    [Fact]
    public void EventSystemIsSpawnedOnlyWhenNoneExists()
    {
        GameObject prefab = Engine.Prefab(Obj("EventSystem"));
        prefab.AddComponent<UnityEngine.EventSystems.EventSystem>();
        // Pass 0 has no event system and expects a clone of the prefab after one frame, while pass
        // 1 adds its own and expects none. Neither pass has a clone before that frame.
        for (int existing = 0; existing < 2; existing++)
        {
            Engine.Open(() =>
            {
                Add<EventSystemChecker>("Checker").eventSystem = prefab;
                if (existing == 1) Add<UnityEngine.EventSystems.EventSystem>("Own");
            });
            Assert.Null(GameObject.Find("EventSystem(Clone)"));
            Engine.Frame();
            Assert.Equal(existing == 0, (bool)GameObject.Find("EventSystem(Clone)"));
        }
    }

    [Fact]
    public void ClickReloadsTheCurrentScene()
    {
        LevelReset reset = null;
        // The scene opens as index 2 named Sample, so the click's reload logs a second load of it.
        Engine.Open(() => reset = Add<LevelReset>("Reset"), "Sample", 2);
        reset.OnPointerClick(new UnityEngine.EventSystems.PointerEventData());
        Engine.Frame();
        Assert.Equal(2, Logged("Scene loaded: 2 Sample"));
    }

    [Fact]
    public void EachMenuLoaderMakesItsOwnMenu()
    {
        GameObject menu = Engine.Prefab(Obj("Menu"));
        Obj("Panel", menu);
        Engine.Open(() =>
        {
            Add<MenuSceneLoader>("A").menuUI = menu;
            Add<MenuSceneLoader>("B").menuUI = menu;
        });
        // Two loaders sharing one prefab give two clones, and the clone checked holds just its one
        // Panel.
        Assert.Equal(2, System.Array.FindAll(GameObject.FindGameObjectsWithTag("Untagged"), g => g.name == "Menu(Clone)").Length);
        Assert.Equal(1, GameObject.Find("Menu(Clone)").transform.childCount);
    }
}
