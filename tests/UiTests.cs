/*
 * Checks the showcase's toolbar toggles, dialogs, hotspots, camera reset, quit key and language
 * store. It feeds clicks, hovers, touches, key presses and raw messages into the loaded scene. It
 * then asserts which objects become active, which toggles stay on and what is written to disk.
 * Most tests load the full showcase; the last one builds a minimal camera and hotspot scene by
 * hand. The file tests edit or delete the language config in Folder before loading, because the
 * scene reads it when it starts.
 */
using System.IO;
using LORMELIN.Lip.CommonPlatform;
using UnityEngine;

public class UiTests : SceneTest
{
    [Fact]
    public void TogglesAndButtonsRouteTheirMessagesAndHoverMarksTheUI()
    {
        LoadShowcase();
        Click("Modules CN");
        Assert.True(O("ModuleList").activeSelf);

        // Home, a button, with nothing open only eases the camera back.
        FollowOrAroundCamera orbit = O("Base Camera").GetComponent<FollowOrAroundCamera>();
        orbit.xRotation = 50;
        Click("Home");
        Wait(1.2f);
        Assert.Equal(0, orbit.xRotation, 3);

        // Hovering a UI element sets UIManager.m_isOnUIOrHot, and leaving it clears the flag.
        UICamera.Hover(O("Intro CN"), true);
        Assert.True(UIManager.m_isOnUIOrHot);
        UICamera.Hover(O("Intro CN"), false);
        Assert.False(UIManager.m_isOnUIOrHot);
    }

    [Fact]
    public void LockRoutesNothingAndSetsTheToggleBack()
    {
        LoadShowcase();
        // With EventListener.IsLock set, the Modules toggle is switched back off and its list
        // stays hidden, and Reset leaves xRotation at 50 instead of easing it to 0.
        EventListener.IsLock = true;
        Click("Modules CN");
        Assert.False(IsOn("Modules CN"));
        Assert.False(O("ModuleList").activeSelf);
        FollowOrAroundCamera orbit = O("Base Camera").GetComponent<FollowOrAroundCamera>();
        orbit.xRotation = 50;
        Click("Reset");
        Wait(1.2f);
        Assert.Equal(50, orbit.xRotation);
    }

    [Fact]
    public void IntroToggleShowsItsDialogAndADoubleClickFlipsIt()
    {
        LoadShowcase();
        // With no node open, the intro toggle opens the top-level Introduction and not a node's
        // intro.
        Click("Intro CN");
        Assert.True(O("Introduction").activeSelf);
        Assert.False(O("ComputingIntro").activeSelf);

        // A mouse-down with clickCount 2 flips the intro off; two frames give the event time to be
        // read and acted on.
        EngineLoop.QueueEvent(new Event { type = EventType.MouseDown, clickCount = 2 });
        Frame();
        Frame();
        Assert.False(IsOn("Intro CN"));
        Assert.False(O("Introduction").activeSelf);

        // Once the intro parameter is switched, the same toggle opens ComputingIntro instead.
        UIManager.Instance.SetDialogIntroParam("ComputingIntro");
        Click("Intro CN");
        Assert.True(O("ComputingIntro").activeSelf);
        Assert.False(O("Introduction").activeSelf);
    }

    [Fact]
    public void DoubleTapOnTheModelFlipsTheIntroOnTouchPlatforms()
    {
        LoadShowcase();
        Application.platform = RuntimePlatform.Android;
        Wait(1);
        Touch tap = new Touch { phase = TouchPhase.Began };
        Input.SetTouches(tap);
        Frame();
        // The second tap comes about 0.5 s after the first and does not flip the intro; the third
        // follows 0.2 s later and does, turning Intro CN on and showing Introduction.
        Wait(0.5f);
        Input.SetTouches(tap);
        Frame();
        Assert.False(IsOn("Intro CN"));
        Wait(0.2f);
        Input.SetTouches(tap);
        Frame();
        Assert.True(IsOn("Intro CN"));
        Assert.True(O("Introduction").activeSelf);
    }

    [Fact]
    public void TransparentSwapsMaterialsAndTheBackgroundAndBack()
    {
        LoadShowcase();
        // Transparent swaps Rack to the Glass material, turns the background black and hides the
        // camera's first child; a second click restores Metal, white and the child.
        Click("Transparent CN");
        Assert.Equal("Glass", O("Rack").GetComponent<Renderer>().materials[0].name);
        Assert.Equal(Color.black, O("Base Camera").GetComponent<Camera>().backgroundColor);
        Assert.False(O("Base Camera").transform.GetChild(0).gameObject.activeSelf);

        Click("Transparent CN");
        Assert.Equal("Metal", O("Rack").GetComponent<Renderer>().materials[0].name);
        Assert.Equal(Color.white, O("Base Camera").GetComponent<Camera>().backgroundColor);
        Assert.True(O("Base Camera").transform.GetChild(0).gameObject.activeSelf);
    }

    [Fact]
    public void PanelsAreRefusedWhileAnimatingAndTransparentInsideANode()
    {
        LoadShowcase();
        // Toggles clicked while ComputingNode is still animating are all set back off and open
        // nothing.
        Click("ComputingNode");
        Click("Intro CN");
        Click("Modules CN");
        Click("Transparent CN");
        Assert.False(IsOn("Intro CN") || IsOn("Modules CN") || IsOn("Transparent CN"));
        Assert.False(O("Introduction").activeSelf || O("ModuleList").activeSelf);

        // With the node open, Transparent is still refused and Rack keeps its Metal material.
        Wait(3);
        Click("Transparent CN");
        Assert.False(IsOn("Transparent CN"));
        Assert.Equal("Metal", O("Rack").GetComponent<Renderer>().materials[0].name);
    }

    [Fact]
    public void HotspotsShowUnderTheParentFaceTheCameraAndShowTheirTips()
    {
        LoadShowcase();
        // At the top level only the rack spots show, not BladeSpot, and RackSpot1 is turned to 180
        // degrees about y.
        Click("Hotspots CN");
        Assert.True(O("RackSpot1").activeSelf && O("RackSpot2").activeSelf);
        Assert.False(O("BladeSpot").activeSelf);
        Assert.Equal(180, O("RackSpot1").transform.eulerAngles.y, 2);

        FollowOrAroundCamera orbit = O("Base Camera").GetComponent<FollowOrAroundCamera>();
        // Damping is switched off so the new distance takes effect at once; after two frames,
        // RackSpot1's scale reads 2 at distance 4.5.
        orbit.needDamping = false;
        orbit.distance = 4.5f;
        Frame();
        Frame();
        Assert.Equal(2, O("RackSpot1").transform.localScale.x, 3);

        Transform tips = O("HotspotTips").transform;
        // RackSpot1 is moved to a known point before the hover, so the tip panel's screen position
        // can be compared with it.
        O("RackSpot1").transform.position = new Vector3(0.4f, -0.3f, 0);
        UICamera.Hover(O("RackSpot1"), true);
        Wait(0.4f);
        // After 0.4 s the tips are at full size, with the first tip shown and the second hidden.
        Assert.Equal(Vector3.one, tips.localScale);
        Assert.True(tips.GetChild(0).gameObject.activeSelf);
        Assert.False(tips.GetChild(1).gameObject.activeSelf);
        // On the screen, the panel's centre stands half its height, 137 pixels, above the hotspot.
        Camera camera = O("Base Camera").GetComponent<Camera>();
        Camera uiCamera = O("UI Camera").GetComponent<Camera>();
        Vector3 spot = camera.ViewportToScreenPoint(camera.WorldToViewportPoint(O("RackSpot1").transform.position));
        Vector3 panel = uiCamera.ViewportToScreenPoint(uiCamera.WorldToViewportPoint(tips.position));
        Assert.Equal(spot.x, panel.x, 1);
        Assert.Equal(spot.y + 137, panel.y, 1);

        // Leaving the hotspot shrinks the tips back to zero within 0.2 s.
        UICamera.Hover(O("RackSpot1"), false);
        Wait(0.2f);
        Assert.Equal(Vector3.zero, tips.localScale);

        // Clicking RackSpot2 shows the second tip, and a later mouse press closes the panel.
        Click("RackSpot2");
        Wait(0.4f);
        Assert.True(tips.GetChild(1).gameObject.activeSelf);
        Input.SetMouseButton(0, true);
        Frame();
        Input.SetMouseButton(0, false);
        Wait(0.2f);
        Assert.Equal(Vector3.zero, tips.localScale);
    }

    [Fact]
    public void HotspotWithoutItsCameraManagerOrItsTipLogsNoError()
    {
        // Console output is captured so the test can check that nothing logged contains Error; the
        // finally block puts the previous writer back even if loading throws.
        StringWriter log = new StringWriter();
        TextWriter console = System.Console.Out;
        System.Console.SetOut(log);
        try
        {
            // RackSpot2 names a camera manager that doesn't exist, and RackSpot1 is renamed NoTip
            // before its hover; neither case may log an error.
            LoadShowcase(root => O("RackSpot2").GetComponent<Hotspot>().cameraManagerName = "Nowhere");
            Click("Hotspots CN");
            O("RackSpot1").name = "NoTip";
            UICamera.Hover(O("RackSpot1"), true);
            Wait(0.4f);
        }
        finally
        {
            System.Console.SetOut(console);
        }
        Assert.DoesNotContain("Error", log.ToString());
    }

    [Fact]
    public void ResetEasesTheCameraBackToItsDefaultView()
    {
        LoadShowcase();
        FollowOrAroundCamera orbit = O("Base Camera").GetComponent<FollowOrAroundCamera>();
        // One frame of left-drag with Mouse X at 300 turns the orbit to xRotation 40; Reset then
        // eases it back to 0 within 1.2 s.
        Input.SetMouseButton(0, true);
        Input.SetAxis("Mouse X", 300);
        Frame();
        Input.SetMouseButton(0, false);
        Assert.Equal(40, orbit.xRotation, 3);

        Click("Reset");
        Wait(1.2f);
        Assert.Equal(0, orbit.xRotation, 3);
    }

    /// <summary>
    /// Reads a stored language flag: 1 or 0 from the XML Chinese tag, otherwise the trimmed file
    /// text, so a bare value also reads back.
    /// </summary>
    static string Stored(string path)
    {
        string text = File.ReadAllText(path);
        return text.Contains("<Chinese>1</Chinese>") ? "1" : text.Contains("<Chinese>0</Chinese>") ? "0" : text.Trim();
    }

    [Fact]
    public void StoredLanguageIsShownCarriedOverAndWrittenBack()
    {
        string config = Path.Combine(Folder, "LanguageConfig.xml");
        // The stored flag is set to 0 before loading, so the scene starts in English with the
        // Language toggle off.
        File.WriteAllText(config, File.ReadAllText(config).Replace("<Chinese>1</Chinese>", "<Chinese>0</Chinese>"));
        LoadShowcase();
        Assert.False(O("Intro CN").activeSelf || O("Label CN").activeSelf);
        Assert.True(O("Intro EN").activeSelf && O("Label EN").activeSelf);
        Assert.False(IsOn("Language"));

        // Opening the English intro and then switching language carries the open dialog over to
        // Intro CN and writes 1 back to the config.
        Click("Intro EN");
        Click("Language");
        Assert.True(O("Intro CN").activeSelf && O("Label CN").activeSelf);
        Assert.False(O("Intro EN").activeSelf);
        Assert.True(IsOn("Intro CN"));
        Assert.Equal("1", Stored(config));
    }

    [Fact]
    public void LanguageFilesOnEachPlatformAndNoSwitchBeforeTheFirstRead()
    {
        // On Android the streaming assets are entries of the package.
        string streamed = Path.Combine(Folder, "package", "assets");
        Directory.CreateDirectory(streamed);
        File.WriteAllText(Path.Combine(streamed, "LanguageConfig.xml"), "<Language><Chinese>0</Chinese></Language>");
        // The local config is deleted so the first read must come from the zipped package, reached
        // through a jar:file URL with a !/assets entry path.
        File.Delete(Path.Combine(Folder, "LanguageConfig.xml"));
        System.IO.Compression.ZipFile.CreateFromDirectory(Path.Combine(Folder, "package"), Path.Combine(Folder, "showcase.apk"));
        Application.streamingAssetsPath = "jar:file://" + Path.Combine(Folder, "showcase.apk") + "!/assets";

        Application.platform = RuntimePlatform.Android;
        // The scene is activated without the usual load, and a Language click before the first
        // frame must not switch: the toggle stays off and English shows.
        ShowcaseScene.Build().SetActive(true);
        UICamera.Click(O("Language"));
        Frame();
        Assert.False(IsOn("Language"));
        Assert.True(O("Intro EN").activeSelf);
        // After the read, switching writes 1 to the local config while the packaged copy keeps 0.
        Click("Language");
        Assert.Equal("1", Stored(Path.Combine(Folder, "LanguageConfig.xml")));
        Assert.Equal("0", Stored(Path.Combine(streamed, "LanguageConfig.xml")));

        EngineLoop.ClearScene();
        // On WebGL the flag is kept in LanguageConfig.txt; it holds 1 after loading, so Chinese
        // shows, and switching writes 0.
        Application.platform = RuntimePlatform.WebGLPlayer;
        LoadShowcase();
        Assert.Equal("1", Stored(Path.Combine(Folder, "LanguageConfig.txt")));
        Assert.True(O("Intro CN").activeSelf);
        Click("Language");
        Assert.Equal("0", Stored(Path.Combine(Folder, "LanguageConfig.txt")));
        Assert.True(O("Intro EN").activeSelf);
    }

    [Fact]
    public void EscapeQuitsOnTheDesktop()
    {
        LoadShowcase();
        // On the default desktop platform, Escape requests that the application quit.
        Input.PressKey(KeyCode.Escape);
        Frame();
        Assert.True(Application.isQuitRequested);
    }

    [Fact]
    public void ButtonStateAndBackMessagesSetTheirViews()
    {
        LoadShowcase();
        GameObject sender = O("SceneManager");
        // Messages sent straight to MessageManager, with no click, turn the Modules toggle on
        // along with its list, and show or hide Back.
        MessageManager.Instance.ProcessMessage(MessageType.SetButtonState, new MessageData(sender, new BtnStateParam(ButtonType.ModuleList, true)));
        Assert.True(IsOn("Modules CN"));
        Assert.True(O("ModuleList").activeSelf);

        MessageManager.Instance.ProcessMessage(MessageType.ShowBackBtn, new MessageData(sender, true));
        Assert.True(O("Back").activeSelf);
        MessageManager.Instance.ProcessMessage(MessageType.ShowBackBtn, new MessageData(sender, false));
        Assert.False(O("Back").activeSelf);
    }

    [Fact]
    public void HotspotManagerShowsItsTypeDirectlyUnderItsParent()
    {
        // Builds a bare scene: a CameraManager with its base camera, and a HotspotManager whose
        // rackBody holds one hotspot directly, one under an extra Part level and one of type
        // FanNode.
        GameObject manager = Make("CameraManager", null, typeof(CameraManager));
        manager.GetComponent<CameraManager>().initCamera = MakeCamera("Base Camera", manager, Make("Pivot").transform);
        HotspotManager hotspots = Make("Hotspots", null, typeof(HotspotManager)).GetComponent<HotspotManager>();
        GameObject body = Make("Body", hotspots.gameObject);
        hotspots.rackBody = body;
        GameObject[] spots = { Make("Direct", body, typeof(Hotspot)), Make("Deeper", Make("Part", body), typeof(Hotspot)), Make("Other", body, typeof(Hotspot)) };
        spots[2].GetComponent<Hotspot>().hotspotType = HotspotType.FanNode;
        foreach (GameObject spot in spots)
        {
            spot.GetComponent<Hotspot>().cameraManagerName = "CameraManager";
        }
        Load();

        // ShowHotspot shows only the spot that sits directly under rackBody with the default type,
        // and HideAllHotspot hides it again.
        hotspots.ShowHotspot(true);
        Assert.True(spots[0].activeSelf);
        Assert.False(spots[1].activeSelf || spots[2].activeSelf);
        hotspots.HideAllHotspot();
        Assert.False(spots[0].activeSelf);
    }
}
