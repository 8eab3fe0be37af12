using System;
using UnityEngine;
using Xunit;

// The stand-in's scene is global, so the tests run one at a time, each on an empty scene.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class SceneTest : IDisposable
{
    public SceneTest()
    {
        Engine.clear();
        UnityEngine.Random.InitState(7);
    }

    public void Dispose() { Engine.clear(); }

    protected static void frames(int count, params KeyCode[] keys)
    {
        for (int i = 0; i < count; i++) Engine.runFrame(keys);
    }

    protected static GameObject tagged(string name, string tag)
    {
        GameObject obj = new GameObject(name);
        obj.tag = tag;
        return obj;
    }
}
