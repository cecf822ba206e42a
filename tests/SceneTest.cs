using System;
using System.IO;
using LORMELIN.Lip.CommonPlatform;
using UnityEngine;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of the tests: each starts from an empty scene and builds only what it needs under an inactive root
/// (or the start's scene), sets the fields a scene would set, then switches the root on, as a scene loads.
/// </summary>
public abstract class SceneTest : IDisposable
{
    protected readonly GameObject Root;
    protected readonly string Folder;

    protected SceneTest()
    {
        EngineLoop.ClearScene();
        EventListener.IsLock = false;
        UIManager.m_isOnUIOrHot = false;
        // The language files live in a folder of the test's own, starting from the shipped config.
        Folder = Directory.CreateTempSubdirectory().FullName;
        File.Copy(Path.Combine(AppContext.BaseDirectory, "StreamingAssets", "LanguageConfig.xml"), Path.Combine(Folder, "LanguageConfig.xml"));
        Application.streamingAssetsPath = Folder;
        Application.persistentDataPath = Folder;
        Root = new GameObject("Root");
        Root.SetActive(false);
    }

    public void Dispose()
    {
        Directory.Delete(Folder, true);
    }

    protected GameObject Make(string name, GameObject parent = null, params Type[] components)
    {
        return ShowcaseScene.Make(name, parent ?? Root, components);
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

    /// <summary>
    /// Builds the start's scene, lets the caller change it, switches it on and runs its first frame.
    /// </summary>
    protected static void LoadShowcase(Action<GameObject> change = null)
    {
        GameObject root = ShowcaseScene.Build();
        change?.Invoke(root);
        root.SetActive(true);
        Frame();
    }

    protected static GameObject O(string name)
    {
        return ShowcaseScene.Objects[name];
    }

    protected static void Click(string name)
    {
        UICamera.Click(O(name));
        Frame();
    }

    protected static bool IsOn(string toggle)
    {
        return O(toggle).GetComponent<UIToggle>().value;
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
