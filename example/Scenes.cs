// The engine's part: the scenes the scripts load, built in code with the objects and references the
// scripts use. Art is left out; textures and clips are blank placeholders. The shop scene's content
// is not in this project, so it stays empty.
using Invector;
using Invector.CharacterController;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds each scene in code when the engine loads it: RegisterAll maps index 0 to the menu, 1 to
/// 10 to Level1 to Level10 and 15 to the shop. Each builder makes the objects and fills the fields
/// that the menu, UI, gameplay, player and guard scripts read. Obj and Add set the parent and
/// active state before handing the object back, so a panel made inactive starts hidden until a
/// script shows it.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Guards per level, read as enemiesPerLevel[level - 1]: level 5 gets 12 and level 4 gets 3.
    /// Only levels 1 to 10 have entries.
    /// </summary>
    static readonly int[] enemiesPerLevel = { 6, 5, 5, 3, 12, 4, 6, 4, 4, 3 };

    public static void RegisterAll()
    {
        Engine.Register(0, "MainMenu", Menu);
        for (int n = 1; n <= 10; n++)
        {
            // A fresh copy for each pass; otherwise every lambda would share n and see 11, its
            // value after the loop.
            int level = n;
            Engine.Register(n, "Level" + n, () => Level(level));
        }
        Engine.Register(15, "Shop", () => { });
    }

    static GameObject Obj(string name, GameObject parent = null, bool active = true)
    {
        var go = new GameObject(name);
        // The bool check on parent means a null parent leaves the object at the scene root.
        if (parent) go.transform.parent = parent.transform;
        go.SetActive(active);
        return go;
    }

    static T Add<T>(string name, GameObject parent = null, bool active = true) where T : Component, new()
    {
        return Obj(name, parent, active).AddComponent<T>();
    }

    // A panel that slides between two places; only the intro ones play when the scene starts.
    static T Slide<T>(string name, GameObject parent, bool playsOnStart) where T : UITweener, new()
    {
        T tween = Add<T>(name, parent);
        // A disabled tween waits until PlayForward or PlayReverse enables it; an enabled one
        // starts on its first Update.
        tween.enabled = playsOnStart;
        return tween;
    }

    public static void Menu()
    {
        Camera camera = Add<Camera>("Main Camera");
        camera.tag = "MainCamera";
        camera.gameObject.AddComponent<TweenFOV>().enabled = false;
        Add<AudioSource>("BtnTap");
        GameObject root = Obj("UI Root");
        GameObject intro = Obj("Intro", root);
        Add<LogoAnim>("LogoAnimation", intro).SoundObj = Obj("Sounds", root, false);

        MainMenu menu = Add<MainMenu>("MainMenu", root);
        menu.BGSound = Add<AudioSource>("BGsound", root).gameObject;
        menu.logo = Slide<TweenPosition>("Logo", root, true).gameObject;
        menu.logo.AddComponent<TweenRotation>();
        menu.SoundBtn = Add<RawImage>("SoundBtn", root).gameObject;
        menu.MusicBtn = Add<RawImage>("MusicBtn", root).gameObject;
        TweenScale settings = Slide<TweenScale>("SettingsPopup", root, false);
        // The popup starts at zero scale in both its transform and the tween's from. It stays
        // invisible until the tween scales it up to the default to of 1.
        settings.from = settings.transform.localScale = Vector3.zero;
        menu.settingsPopup = settings.gameObject;
        menu.SoundText = new[] { new Texture(), new Texture() };
        menu.Indicators = Obj("Indicators", root);
        menu.feedbackPopup = Slide<TweenScale>("FeedbackPopup", root, false).gameObject;
        menu.buttons = new GameObject[6];
        // Every button tween except Button4's plays on start.
        for (int i = 0; i < 6; i++)
            menu.buttons[i] = Slide<TweenPosition>("Button" + i, root, i != 4).gameObject;
        menu.Loading = Obj("Loading", root, false);
        menu.LevelSelection = Slide<TweenPosition>("LevelSelection", root, false).gameObject;
        menu.LevelBtnParent = Obj("Levels", menu.LevelSelection);
        // Level buttons are added in order, so level n is child n - 1 of Levels, and each has an
        // unlock child.
        for (int n = 1; n <= 10; n++)
            Obj("unlock", Add<Button>("Level" + n, menu.LevelBtnParent).gameObject);
        menu.modeSelection = Obj("Modes", root);
        Slide<TweenPosition>("Story", menu.modeSelection, false);
        Slide<TweenPosition>("Survival", menu.modeSelection, false);
        menu.CrossPromoImage = Obj("CrossPromo", root);
        menu.PrivacyBtn = Obj("PrivacyBtn", root);
        menu.BlackImage = Add<Image>("Black", root);
    }

    // A level: the UI, the objective, the player with an unarmed attack and the level's guards, who
    // wait until alerted.
    public static void Level(int level)
    {
        Camera camera = Add<Camera>("Main Camera");
        camera.tag = "MainCamera";
        // The camera sits at height 10. ScreenPointToRay casts straight down from that height,
        // mapping screen x/y to world x/z.
        camera.transform.position = new Vector3(0, 10, 0);
        camera.gameObject.AddComponent<vThirdPersonCamera>();
        Add<vHUDController>("HUD");
        Add<AudioSource>("BtnTap");
        Obj("StartPoint");

        UIManager ui = Add<UIManager>("UIManager");
        // The gameplay UI and the pause, success, fail and loading panels start inactive; only the
        // minimap starts shown.
        ui.GameplayUI = Obj("GameplayUI", null, false);
        ui.PausePanel = Obj("PausePanel", null, false);
        ui.LevelSuccessPanel = Obj("LevelSuccessPanel", null, false);
        ui.LevelFailPanel = Obj("LevelFailPanel", null, false);
        ui.MiniMap = Obj("MiniMap");
        ui.loading = Obj("Loading", null, false);

        // Its colour tween stays off until played. The objective text and the hidden OK button sit
        // under it.
        GameObject panel = Slide<TweenColor>("ObjectivePanel", null, false).gameObject;
        GamePlayManager game = Add<GamePlayManager>("GamePlayManager");
        game.Objective = Add<Text>("Objective", panel);
        game.Objective.gameObject.AddComponent<AudioSource>().Play();
        game.OkBtn = Obj("OkBtn", panel, false);
        game.ObjectiveTexts = "Take down every guard.";
        game.timerText = Add<Text>("Timer", ui.GameplayUI);

        GameObject blood = Engine.Prefab(new GameObject("Blood"));
        GameObject player = Obj("Player");
        player.tag = "Player";
        Obj("Body", player);
        player.AddComponent<Animator>();
        player.AddComponent<AudioSource>();
        player.AddComponent<Collider>();
        GameObject hand = Obj("Hand", player);
        hand.tag = "PlayerHand";
        hand.AddComponent<Collider>();
        // The hand's vMeleeWeapon is the unarmed weapon, which CurrentMeleeAttack returns while no
        // right-hand weapon is set.
        player.AddComponent<vMeleeManager>().unarmed = hand.AddComponent<vMeleeWeapon>();
        HealthScript health = player.AddComponent<HealthScript>();
        health.isPlayer = true;
        health.HealthSlider = Add<Slider>("PlayerHealth", ui.GameplayUI);
        // Every guard reuses this same array and the same blood object.
        health.hitSounds = new[] { new AudioClip() };
        health.bloodObj = blood;
        player.AddComponent<vTopDownController>();

        for (int i = 0; i < enemiesPerLevel[level - 1]; i++)
        {
            GameObject enemy = Obj("Enemy" + i);
            enemy.tag = "Enemy";
            enemy.AddComponent<Animator>();
            enemy.AddComponent<AudioSource>();
            enemy.AddComponent<Collider>();
            enemy.AddComponent<bl_MiniMapItem>();
            EnemyAiScript ai = enemy.AddComponent<EnemyAiScript>();
            // The guard's agent stops within 2 units of its destination.
            ai.GetComponent<UnityEngine.AI.NavMeshAgent>().stoppingDistance = 2;
            ai.Target = player.transform;
            ai.Waypoints = new Transform[0];
            ai.OtherAttackColliders = new Collider[0];
            HealthScript enemyHealth = enemy.AddComponent<HealthScript>();
            // Each guard's health slider sits under its own inactive Canvas, so the bar starts
            // hidden.
            enemyHealth.HealthSlider = Add<Slider>("Health", Obj("Canvas", enemy, false));
            enemyHealth.hitSounds = health.hitSounds;
            enemyHealth.bloodObj = blood;
            // Guards stand in a row 3 units apart at z = 40: guard 2 is at (6, 0, 40), and level
            // 5's last guard, i = 11, is at (33, 0, 40).
            enemy.transform.position = new Vector3(i * 3, 0, 40);
        }
    }
}
