using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from a fresh engine stand-in; the scripts' static flags are reset too.
public abstract class EngineTest
{
    protected EngineTest()
    {
        Engine.Reset();
        MainMenu.backFromGame = false;
        LogoAnim.OnAnimDone = false;
        HealthScript.EnemyCount = 0;
    }

    protected UIManager ui;
    protected GamePlayManager game;
    protected GameObject player;
    protected GameObject[] enemies;

    // Opens the example's level n and runs its first frame; extra adds the test's own objects while
    // the scene is built.
    protected void Level(int n, System.Action extra = null)
    {
        Scenes.RegisterAll();
        Engine.Open(() =>
        {
            Scenes.Level(n);
            ui = Object.FindObjectOfType<UIManager>();
            game = Object.FindObjectOfType<GamePlayManager>();
            player = GameObject.FindGameObjectWithTag("Player");
            enemies = GameObject.FindGameObjectsWithTag("Enemy");
            if (extra != null) extra();
        }, "Level" + n, n);
        Engine.Frame();
    }

    protected Collider PlayerCollider { get { return player.GetComponent<Collider>(); } }

    protected static T Add<T>(string name, GameObject parent = null) where T : Component, new()
    {
        return Obj(name, parent).AddComponent<T>();
    }

    protected static GameObject Obj(string name, GameObject parent = null)
    {
        var go = new GameObject(name);
        if (parent) go.transform.parent = parent.transform;
        return go;
    }

    protected static int Logged(string line) { return Debug.history.Count(l => l == line); }
}
