/*
 * Runs xUnit tests on the orbit camera, its scripted animations, the camera manager's switching
 * and back history, and a small script that moves a cube. Each test builds its objects around a
 * shared Pivot and calls Load to start the scene. It then feeds mouse, touch or screen changes,
 * advances time with Frame or Wait, and asserts on angles, distances and world positions. Expected
 * camera positions are built as the pivot's position plus the view rotation applied to (0, 0,
 * -distance). With the pivot at the origin and the default view of yaw 0, pitch 0 and distance 2,
 * that puts a camera at (0, 0, -2).
 */
using LORMELIN.Lip.CommonPlatform;
using UnityEngine;

public class CameraTests : SceneTest
{
    /// <summary>
    /// xUnit builds a fresh instance for each test, so every test gets its own Pivot. Every camera
    /// here is made with its transform as the third argument.
    /// </summary>
    readonly GameObject m_Pivot;

    public CameraTests()
    {
        m_Pivot = Make("Pivot");
    }

    /// <summary>
    /// Compares within 0.001 units, because rotated offsets carry float rounding that exact
    /// equality would fail on.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual)
    {
        Assert.True(Vector3.Distance(expected, actual) < 1e-3f, "expected " + expected + ", was " + actual);
    }

    [Fact]
    public void DragTurnsWheelZoomsAndLockStopsInput()
    {
        GameObject camera = MakeCamera("Camera", null, m_Pivot.transform);
        FollowOrAroundCamera orbit = camera.GetComponent<FollowOrAroundCamera>();
        // Damping is off, so one step brings the camera straight to its view and the position
        // check below can hold to 0.001.
        orbit.needDamping = false;
        Load();

        Input.SetMouseButton(0, true);
        Input.SetAxis("Mouse X", 3);
        Input.SetAxis("Mouse Y", 30);
        Frame(0.5f);
        Assert.Equal(6, orbit.xRotation, 3);
        Assert.Equal(-50, orbit.yRotation, 3);
        // The camera is expected at the view rotation applied to (0, 0, -2), which is the default
        // distance 2 behind a pivot at the origin.
        Near(Quaternion.Euler(-50, 6, 0) * new Vector3(0, 0, -2), camera.transform.position);

        Input.SetAxis("Mouse ScrollWheel", -20);
        Frame();
        Assert.Equal(10, orbit.distance);

        // With the lock set, the same drag and a wheel value of 5 must leave the yaw at 6 and the
        // distance at 10.
        orbit.mLockCamera = true;
        Input.SetAxis("Mouse X", 3);
        Input.SetAxis("Mouse ScrollWheel", 5);
        Frame();
        Assert.Equal(6, orbit.xRotation, 3);
        Assert.Equal(10, orbit.distance);
    }

    [Fact]
    public void DampingEasesTheCameraToItsView()
    {
        GameObject camera = MakeCamera("Camera", null, m_Pivot.transform);
        FollowOrAroundCamera orbit = camera.GetComponent<FollowOrAroundCamera>();
        Load();
        // The yaw is set directly with damping on, so one frame should carry the camera only part
        // of the way, leaving its yaw strictly between 0 and 90.
        orbit.xRotation = 90;
        Frame();
        float yaw = camera.transform.eulerAngles.y;
        Assert.InRange(yaw, 1, 89);
        Wait(5);
        // After 5 s the camera has settled, and a yaw of 90 turns (0, 0, -2) into (-2, 0, 0).
        Near(new Vector3(-2, 0, 0), camera.transform.position);
    }

    [Fact]
    public void TouchTurnsWithOneFingerAndPinchesWithTwo()
    {
        GameObject camera = MakeCamera("Camera", null, m_Pivot.transform);
        FollowOrAroundCamera orbit = camera.GetComponent<FollowOrAroundCamera>();
        Load();
        Application.platform = RuntimePlatform.IPhonePlayer;

        // One finger moving 50 pixels sideways over half a second is expected to add exactly 1
        // degree of yaw.
        Input.SetTouches(new Touch { phase = TouchPhase.Moved, deltaPosition = new Vector2(50, 0) });
        Frame(0.5f);
        Assert.Equal(1, orbit.xRotation, 3);

        // A Touch's deltaPosition is its move since the last frame, so the moving finger was at
        // 100. The gap between the fingers widens from 100 to 101, and the distance is expected to
        // stay at 2 to three places.
        Touch still = new Touch { phase = TouchPhase.Stationary, position = new Vector2(0, 0) };
        Input.SetTouches(still, new Touch { phase = TouchPhase.Moved, position = new Vector2(101, 0), deltaPosition = new Vector2(1, 0) });
        Frame(0.5f);
        Assert.Equal(2, orbit.distance, 3);

        // Here the moving finger was at 200 and is now at 100, so the gap halves and the pinch is
        // expected to push the distance out to 2.5.
        Input.SetTouches(still, new Touch { phase = TouchPhase.Moved, position = new Vector2(100, 0), deltaPosition = new Vector2(-100, 0) });
        Frame(0.5f);
        Assert.Equal(2.5f, orbit.distance, 3);
    }

    [Fact]
    public void ClampAngleWrapsOnceAndHandlesARangeThroughTheBack()
    {
        // Values outside -180 to 180 are wrapped by one turn, so 350 becomes -10 and -190 becomes
        // 170.
        Assert.Equal(-10, FollowOrAroundCamera.ClampAngle(350, -180, 180));
        Assert.Equal(170, FollowOrAroundCamera.ClampAngle(-190, -180, 180));
        Assert.Equal(50, FollowOrAroundCamera.ClampAngle(70, -50, 50));
        // A min above the max, 170 to -160, is read as the arc through 180. The value 175 lies on
        // that arc and stays. The value 100 goes to its nearer bound, 170, which is 70 away
        // against 100. The value -100 goes to -160, which is 60 away against 90.
        Assert.Equal(175, FollowOrAroundCamera.ClampAngle(175, 170, -160));
        Assert.Equal(170, FollowOrAroundCamera.ClampAngle(100, 170, -160));
        Assert.Equal(-160, FollowOrAroundCamera.ClampAngle(-100, 170, -160));
    }

    [Fact]
    public void BackgroundKeepsTheCameraAspect()
    {
        GameObject camera = MakeCamera("Camera", null, m_Pivot.transform);
        Transform background = camera.transform.GetChild(0);
        // The depth scale is set to 9 before Load, and the expected widths fit width = depth ×
        // screen aspect: 9 × 16/9 = 16 at start, then 9 × 1 = 9 on a square screen.
        background.localScale = new Vector3(1, 1, 9);
        Load();
        Assert.Equal(16, background.localScale.x, 3);

        // Changing the resolution checks that the background is refitted on a later frame, not
        // only at load.
        Screen.SetResolution(1000, 1000, false);
        Frame();
        Near(new Vector3(9, 1, 9), background.localScale);
    }

    [Fact]
    public void AnimationsReachTheirViewAndCallBack()
    {
        GameObject camera = MakeCamera("Camera", null, m_Pivot.transform);
        Receiver receiver = Make("Receiver", null, typeof(Receiver)).GetComponent<Receiver>();
        FollowOrAroundCamera orbit = camera.GetComponent<FollowOrAroundCamera>();
        Load();
        CameraAnimation animation = camera.GetComponent<CameraAnimation>();

        // Eased per frame, the snap ends it well before its 3 s.
        animation.RotateCamera(30, receiver.gameObject, "Done");
        Wait(2);
        Assert.Equal(30, orbit.xRotation);
        // When no parameter is passed, the receiver's own object is expected as the entry for this
        // call.
        Assert.Equal(new object[] { receiver.gameObject }, receiver.Calls);

        animation.TranslateCamera(0, 20, 1, 1, receiver.gameObject, "Done");
        Wait(1.5f);
        Assert.Equal(new Vector3(0, 20, 3), new Vector3(orbit.xRotation, orbit.yRotation, orbit.distance));

        animation.ResetCamera(1, receiver.gameObject, "Done", "reset");
        Wait(1.2f);
        // Reset returns to the default view of yaw 0, pitch 0 and distance 2, and the callback
        // gets the fourth argument, as Calls[2] shows.
        Assert.Equal(new Vector3(0, 0, 2), new Vector3(orbit.xRotation, orbit.yRotation, orbit.distance));
        Assert.Equal("reset", receiver.Calls[2]);

        animation.SwitchCameraAnimation(new Vector3(40, 10, 4), new Vector3(1, 0, 0), 1, receiver.gameObject, "Done", "switched");
        Wait(0.5f);
        // Half way the target has moved half way, and the camera keeps orbiting it.
        Assert.Equal(0.5f, m_Pivot.transform.position.x, 2);
        // The distance goes from 2 to 4, so at half time it should be about 3 from the target that
        // is itself still moving.
        Assert.InRange(Vector3.Distance(camera.transform.position, m_Pivot.transform.position), 2.8f, 3.2f);
        Wait(0.7f);
        Assert.Equal(new Vector3(40, 10, 4), new Vector3(orbit.xRotation, orbit.yRotation, orbit.distance));
        Near(new Vector3(1, 0, 0), m_Pivot.transform.position);
        Assert.Equal("switched", receiver.Calls[3]);

        // Checked with no frame stepped: the default view behind the pivot, which is now at (1, 0,
        // 0), gives (1, 0, -2).
        animation.ResetCameraImmediately();
        Assert.Equal(new Vector3(0, 0, 2), new Vector3(orbit.xRotation, orbit.yRotation, orbit.distance));
        Near(new Vector3(1, 0, -2), camera.transform.position);
    }

    [Fact]
    public void RevolutionTurnsAFullCircleFromTheDefault()
    {
        GameObject camera = MakeCamera("Camera", null, m_Pivot.transform);
        Receiver receiver = Make("Receiver", null, typeof(Receiver)).GetComponent<Receiver>();
        FollowOrAroundCamera orbit = camera.GetComponent<FollowOrAroundCamera>();
        Load();

        camera.GetComponent<CameraAnimation>().Revolution(2, receiver.gameObject, "Done", "round");
        Wait(1);
        // Compared by absolute value, because half a turn may read as 180 or as -180.
        Assert.InRange(System.Math.Abs(orbit.xRotation), 175, 180);
        Wait(1.2f);
        // This turn is expected to end at 0, while the call with no arguments below is expected to
        // end at exactly 360.
        Assert.Equal(0, orbit.xRotation, 3);
        Assert.Equal(new object[] { "round" }, receiver.Calls);

        camera.GetComponent<CameraAnimation>().Revolution();
        Wait(2.5f);
        Assert.InRange(orbit.xRotation, 170, 190);
        Wait(3);
        Assert.Equal(360, orbit.xRotation);
    }

    [Fact]
    public void ValueAnimationTakesTheShortWayRound()
    {
        GameObject camera = MakeCamera("Camera", null, m_Pivot.transform);
        FollowOrAroundCamera orbit = camera.GetComponent<FollowOrAroundCamera>();
        Load();
        // From 170 to -170 the short way is 20 degrees through 180, so half way the yaw is near
        // ±180. The long way through 0 would put it near 0.
        orbit.xRotation = 170;

        camera.GetComponent<CameraAnimation>().SetCamera(-170, 0, 2, 1, null, null, null);
        Wait(0.5f);
        Assert.InRange(System.Math.Abs(orbit.xRotation), 175, 180);
        Wait(0.7f);
        Assert.Equal(-170, orbit.xRotation, 3);
    }

    /// <summary>
    /// Set by MakeManager. It is used to add cameras beside the two that MakeManager makes and to
    /// count the manager's children.
    /// </summary>
    GameObject m_Manager;

    /// <summary>
    /// Builds a manager with a base camera and a view camera, both made with m_Manager and the
    /// pivot. The view camera starts at pitch 20, the given yaw and distance 4, and the base camera
    /// becomes initCamera.
    /// </summary>
    CameraManager MakeManager(float viewYaw)
    {
        m_Manager = Make("CameraManager", null, typeof(CameraManager));
        GameObject baseCamera = MakeCamera("Base Camera", m_Manager, m_Pivot.transform);
        GameObject viewCamera = MakeCamera("View Camera", m_Manager, m_Pivot.transform);
        viewCamera.transform.rotation = Quaternion.Euler(20, viewYaw, 0);
        viewCamera.GetComponent<FollowOrAroundCamera>().distance = 4;
        CameraManager manager = m_Manager.GetComponent<CameraManager>();
        manager.initCamera = baseCamera;
        return manager;
    }

    [Fact]
    public void SwitchAnimatesACopyThenHandsOverToTheTarget()
    {
        CameraManager manager = MakeManager(90);
        Receiver receiver = Make("Receiver", null, typeof(Receiver)).GetComponent<Receiver>();
        Load();
        GameObject baseCamera = manager.GetCameraFromName("Base Camera");
        GameObject viewCamera = manager.GetCameraFromName("View Camera");

        manager.SwitchCamera("View Camera", 1, receiver.gameObject, "Done");
        Frame();
        // One frame in, a copy of the base camera is the current camera and the base camera is
        // switched off while the copy animates.
        Assert.Equal("Base Camera(Clone)", manager.mCurrentCamera.name);
        Assert.False(baseCamera.activeSelf);
        Wait(1.5f);
        Assert.Equal(viewCamera, manager.mCurrentCamera);
        Assert.True(viewCamera.activeSelf);
        Assert.Equal(new object[] { receiver.gameObject }, receiver.Calls);
        // When the switch ends the copy is gone. So is any copy of the Pivot, which Instantiate's
        // "(Clone)" suffix would name "Pivot(Clone)".
        Assert.Null(GameObject.Find("Base Camera(Clone)"));
        Assert.Null(GameObject.Find("Pivot(Clone)"));
        // The view camera keeps its own yaw 90, pitch 20 and distance 4.
        Near(Quaternion.Euler(20, 90, 0) * new Vector3(0, 0, -4), viewCamera.transform.position);

        manager.SwitchToLastCameraImmediately();
        Assert.Equal(baseCamera, manager.mCurrentCamera);
        Assert.False(viewCamera.activeSelf);
        manager.SwitchCameraImmediately("View Camera");
        // After this call the view sits at yaw 30, pitch 0 and distance 3, and the first argument,
        // -10, is expected in minDistance.
        manager.ResetViewCamera(-10, 30, 0, 3, m_Pivot.transform);
        Near(Quaternion.Euler(0, 30, 0) * new Vector3(0, 0, -3), viewCamera.transform.position);
        Assert.Equal(-10, viewCamera.GetComponent<FollowOrAroundCamera>().minDistance);

        // The rotation adds to the current yaw: 30 + 10 = 40.
        manager.RotateCamera(10, 0, receiver.gameObject, "Done");
        Wait(3);
        Assert.Equal(40, viewCamera.GetComponent<FollowOrAroundCamera>().xRotation);
        Assert.Equal(2, receiver.Calls.Count);
    }

    [Fact]
    public void SwitchTakesTheShortWayAndNeverReturnsToTheBaseCamera()
    {
        CameraManager manager = MakeManager(-170);
        GameObject other = MakeCamera("Other Camera", m_Manager, m_Pivot.transform);
        Load();
        GameObject baseCamera = manager.GetCameraFromName("Base Camera");
        // Base at yaw 170 and View at -170 make the short way pass through 180.
        baseCamera.GetComponent<FollowOrAroundCamera>().xRotation = 170;
        Frame();

        manager.SwitchCamera("View Camera", 1, null, null);
        Wait(0.5f);
        Assert.InRange(System.Math.Abs(manager.mCurrentCamera.GetComponent<FollowOrAroundCamera>().xRotation), 170, 190);
        Wait(1);

        // Base sits between Other and View in this order, yet going back from View is expected to
        // land on Other. So Base is never a target of the back step.
        manager.SwitchCameraImmediately("Other Camera");
        manager.SwitchCameraImmediately("Base Camera");
        manager.SwitchCameraImmediately("View Camera");
        manager.SwitchToLastCameraImmediately();
        Assert.Equal(other, manager.mCurrentCamera);
    }

    [Fact]
    public void BackBeforeAnySwitchKeepsACameraAndASwitchDuringASwitchLeavesNoCopy()
    {
        CameraManager manager = MakeManager(90);
        GameObject other = MakeCamera("Other Camera", m_Manager, m_Pivot.transform);
        Load();
        GameObject baseCamera = manager.GetCameraFromName("Base Camera");
        // Going back with no history must keep the base camera on rather than leave no camera
        // active.
        manager.SwitchToLastCameraImmediately();
        Assert.True(baseCamera.activeSelf);

        manager.SwitchCamera("View Camera", 1, null, null);
        Wait(0.5f);
        // A second switch starts half way through the first. Afterwards the manager must hold only
        // its three cameras, with no copy among its children and no Pivot copy anywhere.
        manager.SwitchCamera("Other Camera", 1, null, null);
        Wait(1.5f);
        Assert.Equal(other, manager.mCurrentCamera);
        Assert.Equal(3, m_Manager.transform.childCount);
        Assert.Null(GameObject.Find("Pivot(Clone)"));
        // Back from Other is expected to reach Base, not View, whose switch was cut short.
        manager.SwitchToLastCameraImmediately();
        Assert.Equal(baseCamera, manager.mCurrentCamera);
    }

    [Fact]
    public void TestScriptMovesToTwoAndBackForever()
    {
        // The cube is expected to move between x 0 and x 2 in legs of about 3 s, with no end. At
        // 7.5 s it is half way through the third leg, so at x 1, checked to one decimal.
        GameObject cube = Make("Cube", null, typeof(Test));
        Load();
        Wait(3);
        Assert.Equal(2, cube.transform.position.x, 1);
        Wait(3);
        Assert.Equal(0, cube.transform.position.x, 1);
        Wait(1.5f);
        Assert.Equal(1, cube.transform.position.x, 1);
    }
}
