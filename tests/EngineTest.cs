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

    protected static T Add<T>(string name, GameObject parent = null) where T : Component, new()
    {
        var go = new GameObject(name);
        if (parent) go.transform.parent = parent.transform;
        return go.AddComponent<T>();
    }

    protected static GameObject Obj(string name, GameObject parent = null)
    {
        var go = new GameObject(name);
        if (parent) go.transform.parent = parent.transform;
        return go;
    }

    protected static int Logged(string line) { return Debug.history.Count(l => l == line); }
}
