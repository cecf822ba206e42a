using System;
using LORMELIN.Lip.CommonPlatform;
using UnityEngine;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of the tests: each starts from an empty scene and builds only what it needs under an inactive root,
/// sets the fields a scene would set, then switches the root on, as a scene loads.
/// </summary>
public abstract class SceneTest
{
    protected readonly GameObject Root;

    protected SceneTest()
    {
        EngineLoop.ClearScene();
        EventListener.IsLock = false;
        UIManager.m_isOnUIOrHot = false;
        Root = new GameObject("Root");
        Root.SetActive(false);
    }

    protected GameObject Make(string name, GameObject parent = null, params Type[] components)
    {
        return ShowcaseScene.Make(name, parent ?? Root, components);
    }

    protected static void Set(object target, string field, object value)
    {
        ShowcaseScene.Set(target, field, value);
    }

    /// <summary>
    /// Switches the scene on and runs its first frame.
    /// </summary>
    protected void Load()
    {
        Root.SetActive(true);
        Frame();
    }

    protected GameObject MakeCamera(string name, GameObject parent, Transform target)
    {
        return ShowcaseScene.MakeCamera(name, parent ?? Root, target);
    }

    protected static void Frame(float deltaTime = 1 / 30f)
    {
        EngineLoop.RunFrame(deltaTime);
    }

    /// <summary>
    /// Frames of 1/30 s for the given seconds.
    /// </summary>
    protected static void Wait(float seconds)
    {
        for (int i = 0; i < Math.Ceiling(seconds * 30); i++)
        {
            Frame();
        }
    }
}

/// <summary>
/// Records the messages that animations send back when done.
/// </summary>
public class Receiver : MonoBehaviour
{
    public readonly System.Collections.Generic.List<object> Calls = new System.Collections.Generic.List<object>();

    void Done(object value)
    {
        Calls.Add(value);
    }
}
