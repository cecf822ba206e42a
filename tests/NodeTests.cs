/*
 * Drives the showcase scene through clicks and timed waits, and checks how node animations play,
 * lock input, stack up and unwind. Each test loads the scene, sometimes first replacing a node's
 * clip list in the setup callback. It then clicks named objects, advances time with Wait, and
 * asserts positions, active states, the current camera and SceneManager's node stack. The 2.5
 * second waits after opening ComputingNode come from the first test: there the camera switch and
 * the end of the animation land 1.3 plus 1.2 seconds after the click.
 */
using LORMELIN.Lip.CommonPlatform;
using UnityEngine;

public class NodeTests : SceneTest
{
    /// <summary>
    /// Returns the NodeAnimation on the named object; the setup callbacks below replace its
    /// m_ActionClip.
    /// </summary>
    static NodeAnimation Node(string name)
    {
        return O(name).GetComponent<NodeAnimation>();
    }

    /// <summary>
    /// Returns the world z of the named object's position; opening ComputingNode takes it from 0 to
    /// -1 in these tests.
    /// </summary>
    static float Z(string name)
    {
        return O(name).transform.position.z;
    }

    /// <summary>
    /// The camera that CameraManager currently has active, used to tell the overview camera apart
    /// from a node's view camera.
    /// </summary>
    static GameObject CurrentCamera
    {
        get { return CameraManager.Instance.mCurrentCamera; }
    }

    [Fact]
    public void ClickPlaysTheClipsLocksTheRestAndInterruptStopsForTheUser()
    {
        LoadShowcase();
        Click("ComputingNode");
        // Right after the click the scene reports an animation, and a click on another node is
        // refused while it runs.
        Assert.True(SceneManager.Instance.IsAnimation);
        Assert.False(UICamera.Click(O("PowerNode")));
        // At 1.3 s the node has finished moving to z -1 and its intro is up; at 2.5 s the view
        // camera has taken over and input is free again.
        Wait(1.3f);
        Assert.Equal(-1, Z("ComputingNode"), 3);
        Assert.True(O("ComputingIntro").activeSelf);
        Wait(1.2f);
        Assert.Equal(O("View Camera"), CurrentCamera);
        Assert.False(SceneManager.Instance.IsAnimation);
        Assert.True(O("Back").activeSelf);
        Assert.True(IsOn("Hotspots CN"));
        // Only hotspots under the open node show: BladeSpot does, RackSpot1 does not.
        Assert.True(O("BladeSpot").activeSelf);
        Assert.False(O("RackSpot1").activeSelf);

        // Each Blade click plays to an Interrupt and stops, so clicks alternate it between 90 and
        // 0 degrees, and the stack still holds only ComputingNode.
        Click("Blade");
        Wait(1.3f);
        Assert.Equal(90, O("Blade").transform.eulerAngles.y, 2);
        Click("Blade");
        Wait(1.3f);
        Assert.Equal(0, O("Blade").transform.eulerAngles.y, 2);
        Assert.Single(SceneManager.Instance.m_NodeStack);
    }

    [Fact]
    public void NegativeDelaysJoinTheBatchAndCallbacksSwitchActorsAndTheRest()
    {
        LoadShowcase(root =>
        {
            GameObject node = O("ComputingNode");
            // The Rack clip with delay -1 runs alongside the first clip; then Rack's 0.5 s clip,
            // the node's 0.5 s return and a 0.1 s end run one after another.
            Node("ComputingNode").m_ActionClip = new[]
            {
                ShowcaseScene.Clip(node, ActionType.Move, new Vector3(0, 1, 0), 1, CallbackEvent.HideRest),
                ShowcaseScene.Clip(O("Rack"), ActionType.Move, new Vector3(0, 1, 0), 1, CallbackEvent.None, -1),
                ShowcaseScene.Clip(O("Rack"), ActionType.Move, Vector3.zero, 0.5f, CallbackEvent.HideSelf),
                ShowcaseScene.Clip(node, ActionType.Move, new Vector3(0, -1, 0), 0.5f, CallbackEvent.ShowRest),
                ShowcaseScene.Clip(node, ActionType.Move, Vector3.zero, 0.1f, CallbackEvent.EndAnimation),
            };
        });
        Click("ComputingNode");
        // At 0.7 s both objects are mid-climb, so the Rack clip did not wait for the first one to
        // finish.
        Wait(0.7f);
        Assert.InRange(O("ComputingNode").transform.position.y, 0.6f, 0.8f);
        Assert.InRange(O("Rack").transform.position.y, 0.4f, 0.6f);
        // At 1.3 s HideRest has hidden PowerNode, while Rack, an actor of this node, stays
        // visible.
        Wait(0.6f);
        Assert.False(O("PowerNode").activeSelf);
        Assert.True(O("Rack").activeSelf);
        // Rack's own clip ends near 1.5 s with HideSelf, so by 1.7 s it is gone.
        Wait(0.4f);
        Assert.False(O("Rack").activeSelf);
        // The return with ShowRest ends near 2.0 s and EndAnimation near 2.1 s, so at 2.4 s
        // PowerNode is back, clickable, and no animation runs.
        Wait(0.7f);
        Assert.True(O("PowerNode").activeSelf);
        Assert.False(SceneManager.Instance.IsAnimation);
        Assert.True(UICamera.Click(O("PowerNode")));
    }

    [Fact]
    public void MoveClipGoesAlongThePartsOwnAxes()
    {
        // Blade is turned 90 degrees about y before it moves 0.5 along its local z.
        LoadShowcase(root => Node("Blade").m_ActionClip = new[]
        {
            ShowcaseScene.Clip(O("Blade"), ActionType.Rotate, new Vector3(0, 90, 0), 1, CallbackEvent.Continue),
            ShowcaseScene.Clip(O("Blade"), ActionType.Move, new Vector3(0, 0, 0.5f), 1, CallbackEvent.Interrupt),
        });
        Click("ComputingNode");
        Wait(2.5f);
        // Continue runs the rotation straight into the move, so the two 1 s clips are over by 2.6
        // s.
        Click("Blade");
        Wait(2.6f);
        // After the turn, local z points along world x, so from (0, 0, -1) the move ends at (0.5,
        // 0, -1); a move along world z would end at (0, 0, -0.5).
        Assert.True(Vector3.Distance(new Vector3(0.5f, 0, -1), O("Blade").transform.position) < 1e-3f);
    }

    [Fact]
    public void FadeClipFadesAndReachesTheNextClip()
    {
        LoadShowcase();
        Click("PowerNode");
        Wait(1.3f);
        // At 1.3 s the PowerNode material's alpha sits at 0.3; a second later the orbit's
        // xRotation lies between 60 and 180, showing the next clip is turning the camera.
        Assert.Equal(0.3f, O("PowerNode").GetComponent<Renderer>().materials[0].color.a, 3);
        Wait(1);
        Assert.InRange(CurrentCamera.GetComponent<FollowOrAroundCamera>().xRotation, 60, 180);
    }

    [Fact]
    public void BackPlaysTheRestToTheParentAndHomeWalksToTheTop()
    {
        LoadShowcase();
        Click("ComputingNode");
        Wait(2.5f);
        // Back plays the remaining clips up to the parent: the node returns to z 0, the base
        // camera is current, the stack is empty and the top intro shows.
        Click("Back");
        Wait(2.5f);
        Assert.Equal(0, Z("ComputingNode"), 3);
        Assert.Equal(O("Base Camera"), CurrentCamera);
        Assert.Empty(SceneManager.Instance.m_NodeStack);
        Assert.True(O("Introduction").activeSelf);

        Click("ComputingNode");
        Wait(2.5f);
        Click("Blade");
        Wait(1.3f);
        // Home from two levels down unwinds Blade and then ComputingNode, hence the longer wait,
        // and the node's own intro must end closed.
        Click("Home");
        Wait(5);
        Assert.Equal(0, O("Blade").transform.eulerAngles.y, 2);
        Assert.Equal(0, Z("ComputingNode"), 3);
        Assert.Equal(O("Base Camera"), CurrentCamera);
        Assert.Empty(SceneManager.Instance.m_NodeStack);
        Assert.True(O("Introduction").activeSelf);
        Assert.False(O("ComputingIntro").activeSelf);
    }

    [Fact]
    public void BackFromAnEndNodePopsItAndResumesTheParent()
    {
        LoadShowcase();
        Click("ComputingNode");
        Wait(2.5f);
        Click("Blade");
        Wait(1.3f);
        // Back from Blade, an end node, reverses only Blade: after 1.3 s it is at 0 degrees, and
        // ComputingNode is still on top of the stack with its intro up.
        Click("Back");
        Wait(1.3f);
        Assert.Equal(0, O("Blade").transform.eulerAngles.y, 2);
        Assert.True(O("ComputingIntro").activeSelf);
        Assert.Equal("ComputingNode", SceneManager.Instance.m_NodeStack.Peek().m_NodeAnimation.name);
        // The parent then resumes its remaining clips and closes, leaving z 0 and an empty stack.
        Wait(2.5f);
        Assert.Equal(0, Z("ComputingNode"), 3);
        Assert.Empty(SceneManager.Instance.m_NodeStack);
    }

    [Fact]
    public void BackSkipsARevolutionThatWouldComeNext()
    {
        // Making the first PowerNode clip an Interrupt halts there, so Back is offered at 1.3 s.
        LoadShowcase(root => Node("PowerNode").m_ActionClip[0].m_CallBackEvent = CallbackEvent.Interrupt);
        Click("PowerNode");
        Wait(1.3f);
        Assert.True(O("Back").activeSelf);
        Click("Back");
        Wait(1.2f);
        // Back must not play the revolution that would follow; the orbit's xRotation landing on 30
        // shows it was skipped.
        Assert.Equal(30, CurrentCamera.GetComponent<FollowOrAroundCamera>().xRotation, 3);
    }

    [Fact]
    public void ParentStaysOpenAfterAnEndNodeEndsOnAWait()
    {
        LoadShowcase(root =>
        {
            GameObject blade = O("Blade");
            // Blade now ends with a 0.5 s wait carrying EndAnimation, after a rotation that stops
            // on Interrupt.
            Node("Blade").m_ActionClip = new[]
            {
                ShowcaseScene.Clip(blade, ActionType.Rotate, new Vector3(0, 90, 0), 0.5f, CallbackEvent.Interrupt),
                ShowcaseScene.Clip(blade, ActionType.WaitForSeconds, Vector3.zero, 0.5f, CallbackEvent.EndAnimation),
            };
        });
        Click("ComputingNode");
        Wait(2.5f);
        Click("Blade");
        Wait(1);
        Click("Blade");
        Wait(1);
        // Ending on that wait closes only Blade: ComputingNode is still the single stack entry,
        // and a later Home still walks back to the overview.
        Assert.Single(SceneManager.Instance.m_NodeStack);

        Click("Home");
        Wait(3);
        Assert.Equal(0, Z("ComputingNode"), 3);
        Assert.Equal(O("Base Camera"), CurrentCamera);
    }

    [Fact]
    public void AutoPlayRunsTheTourInOrderAndLoops()
    {
        LoadShowcase();
        Click("AutoPlay CN");
        // Autoplay counts as an animation with Back hidden; by 5 s the tour has opened and closed
        // ComputingNode, back at z 0, and is still running.
        Wait(2.5f);
        Assert.True(SceneManager.Instance.IsAnimation);
        Assert.False(O("Back").activeSelf);
        Wait(2.5f);
        Assert.Equal(0, Z("ComputingNode"), 3);
        Assert.True(SceneManager.Instance.IsAnimation);
        // By 6 s PowerNode is fading, and by 11 s the tour has looped round to ComputingNode,
        // which is moving out past z -0.1.
        Wait(1);
        Assert.True(O("PowerNode").GetComponent<Renderer>().materials[0].color.a < 1);
        Wait(5);
        Assert.True(Z("ComputingNode") < -0.1f);
    }

    [Fact]
    public void AutoPlayOffDuringARevolutionPausesItAndOnResumes()
    {
        LoadShowcase();
        Click("PowerNode");
        Wait(2.5f);
        // Switching autoplay on and straight off during PowerNode's revolution freezes the orbit:
        // xRotation holds for a second, Back is offered and no animation is reported.
        Click("AutoPlay CN");
        Click("AutoPlay CN");
        FollowOrAroundCamera orbit = CurrentCamera.GetComponent<FollowOrAroundCamera>();
        float paused = orbit.xRotation;
        Wait(1);
        Assert.Equal(paused, orbit.xRotation);
        Assert.True(O("Back").activeSelf);
        Assert.False(SceneManager.Instance.IsAnimation);

        // Switching it on again hides Back, and the orbit moves within 0.5 s.
        Click("AutoPlay CN");
        Assert.False(O("Back").activeSelf);
        Wait(0.5f);
        Assert.NotEqual(paused, orbit.xRotation);
    }

    [Fact]
    public void AutoPlayAfterAHandOpenedRevolutionPlaysOn()
    {
        LoadShowcase();
        Click("PowerNode");
        Wait(5);
        Assert.True(O("Back").activeSelf);
        // PowerNode was opened by hand and left with Back showing; autoplay starts at once, and
        // within 5 s ComputingNode is moving out.
        Click("AutoPlay CN");
        Assert.True(SceneManager.Instance.IsAnimation);
        Wait(5);
        Assert.True(Z("ComputingNode") < -0.1f);
    }

    [Fact]
    public void ModuleOfTheOpenGroupIsNotOpenedByALaterHome()
    {
        LoadShowcase();
        Click("ComputingNode");
        Wait(2.5f);
        // The ComputingNode module is chosen while that node is already open, and the node is then
        // closed with Back.
        Click("Modules CN");
        Click("Module ComputingNode");
        Click("Back");
        Wait(2.5f);
        Click("PowerNode");
        Wait(5);
        // A later Home from PowerNode must not reopen it: ComputingNode stays at z 0, and the
        // intro toggle points at the top-level Introduction again.
        Click("Home");
        Wait(5);
        Assert.Equal(0, Z("ComputingNode"), 3);
        Assert.Equal("Introduction", O("Intro CN").GetComponent<EventListener>().paramName);
    }

    [Fact]
    public void ModuleButtonPlaysItsNodeOrWalksHomeFirst()
    {
        LoadShowcase();
        Click("Modules CN");
        Assert.True(O("ModuleList").activeSelf);
        // From the overview, a module button closes the list and plays its node directly.
        Click("Module ComputingNode");
        Assert.False(O("ModuleList").activeSelf);
        Wait(2.5f);
        Assert.Equal(O("View Camera"), CurrentCamera);

        Click("Modules CN");
        // From inside ComputingNode, the PowerNode button first walks home, returning
        // ComputingNode to z 0, and then plays PowerNode, whose fade is underway.
        Click("Module PowerNode");
        Wait(4);
        Assert.Equal(0, Z("ComputingNode"), 3);
        Assert.True(O("PowerNode").GetComponent<Renderer>().materials[0].color.a < 1);
    }
}
