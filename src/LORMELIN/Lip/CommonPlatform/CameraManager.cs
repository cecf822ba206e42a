/*
 * Keeps one CameraManager, lists the FollowOrAroundCamera objects under it and switches between
 * them. An animated switch copies the current camera and its target, then animates the copy
 * through its CameraAnimation toward the goal camera's distance, angles and target position. When
 * the SwitchCameraFinished message arrives, it moves the goal camera to the copy's position,
 * activates it and destroys both copies. Immediate switches only swap which object is active.
 * currentCamera and lastCamera track the active camera and the previous one, except that cameras
 * named Base Camera or Fix Camera are never stored as last.
 */
using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// 相机的管理类
/// 控制切换相机
/// </summary>
namespace LORMELIN.Lip.CommonPlatform
{
    public class CameraManager : MonoBehaviour
    {


        /// <summary>
        /// 单例
        /// </summary>
        static CameraManager instance;
        /// <summary>
        /// Lazy singleton: the first access looks for a CameraManager in the scene and creates a
        /// new GameObject for one only if none is found. A manager made that way has no child
        /// cameras, so its list stays empty.
        /// </summary>
        public static CameraManager Instance
        {
            get
            {
                if (!instance)
                {
                    instance = FindObjectOfType(typeof(CameraManager)) as CameraManager;
                    if (!instance)
                    {
                        GameObject singleton = new GameObject();
                        singleton.name = "CameraManager";
                        instance = singleton.AddComponent(typeof(CameraManager)) as CameraManager;
                    }
                }

                return instance;
            }
        }
        /// <summary>
        /// 初始相机
        /// </summary>
        public GameObject initCamera;
        /// <summary>
        /// 当前相机
        /// </summary>
        GameObject currentCamera;
        /// <summary>
        /// 上一个相机
        /// </summary>
        GameObject lastCamera;

        /// <summary>
        /// Goal of the latest animated switch. tempCamera and tempTarget are the copies made for
        /// that switch, and they are destroyed in SwitchCameraFinished.
        /// </summary>
        GameObject targetCamera;
        GameObject tempCamera;
        GameObject tempTarget;

        /// <summary>
        /// Receiver and method name for the message sent when an animated switch finishes; each
        /// switch overwrites them.
        /// </summary>
        GameObject eventRecevier;
        string eventFuncName;
        /// <summary>
        /// 相机列表
        /// </summary>
        List<GameObject> mCameraList = new List<GameObject>();

        public GameObject mCurrentCamera
        {
            get
            {
                return currentCamera;
            }
        }

        void Awake()
        {

        }

        // Use this for initialization
        void Start()
        {
            // Only children with FollowOrAroundCamera are listed, and every one except initCamera
            // is deactivated. With no initCamera, none are deactivated and currentCamera stays
            // null.
            FollowOrAroundCamera[] located = gameObject.GetComponentsInChildren<FollowOrAroundCamera>();
            for (int i = 0; i < located.Length; i++)
            {
                mCameraList.Add(located[i].gameObject);
                if (initCamera != null && initCamera != located[i].gameObject)
                {
                    located[i].gameObject.SetActive(false);
                }
            }

            if (initCamera != null)
            {
                currentCamera = initCamera;
                lastCamera = initCamera;
            }

        }

        // Update is called once per frame
        void Update()
        {

        }


        /// <summary>
        /// 切换镜头至指定镜头
        /// 带过渡效果
        /// </summary>
        /// <param name="target">要切换的目标镜头</param>
        public void SwitchCamera(GameObject target, float duration, GameObject recevier, string funcName)
        {
            // Ignored when target is null or has no FollowOrAroundCamera, which includes a null
            // returned for a name not in the list.
            if (target == null || target.GetComponent(typeof(FollowOrAroundCamera)) == null)
            {
                return;
            }

            targetCamera = target;
            // A switch still under way has its copy current; the new copy starts from it.
            bool switching = currentCamera == tempCamera;
            // The copy starts at the current camera's pose and is parented under the manager.
            tempCamera = Instantiate(currentCamera, currentCamera.transform.position, currentCamera.transform.rotation) as GameObject;
            tempCamera.transform.parent = this.gameObject.transform;

            //复制当前相机的目标作为临时目标，过渡时移动临时目标而不影响原目标
            GameObject currentTarget = currentCamera.GetComponent<FollowOrAroundCamera>().mTarget.gameObject;
            tempTarget = Instantiate(currentTarget, currentTarget.transform.position, currentTarget.transform.rotation) as GameObject;
            // The copied target keeps the original's parent, so it stays in the same hierarchy.
            if (currentTarget.transform.parent != null)
            {
                tempTarget.transform.parent = currentTarget.transform.parent;
            }


            // The copy follows the copied target, so moving that target during the animation
            // leaves the real target where it is.
            tempCamera.GetComponent<FollowOrAroundCamera>().mTarget = tempTarget.transform;

            Vector3 targetPos = targetCamera.GetComponent<FollowOrAroundCamera>().mTarget.position;

            float xr = targetCamera.GetComponent<FollowOrAroundCamera>().mXRotation;
            // When the x angles are more than 180 apart, the goal is shifted by a full turn so the
            // copy turns the short way. For example, the copy at 170 and the goal at -170 give xr
            // = 190. A goal of exactly 0 is left unchanged.
            if (Mathf.Abs(tempCamera.GetComponent<FollowOrAroundCamera>().mXRotation - targetCamera.GetComponent<FollowOrAroundCamera>().mXRotation) > 180)
            {
                if (targetCamera.GetComponent<FollowOrAroundCamera>().mXRotation > 0)
                {
                    xr = targetCamera.GetComponent<FollowOrAroundCamera>().mXRotation - 360;
                }
                else if (targetCamera.GetComponent<FollowOrAroundCamera>().mXRotation < 0)
                {
                    xr = targetCamera.GetComponent<FollowOrAroundCamera>().mXRotation + 360;
                }
            }

            // The same full-turn shift is applied to the y angle.
            float yr = targetCamera.GetComponent<FollowOrAroundCamera>().mYRotation;
            if (Mathf.Abs(tempCamera.GetComponent<FollowOrAroundCamera>().mYRotation - targetCamera.GetComponent<FollowOrAroundCamera>().mYRotation) > 180)
            {
                if (targetCamera.GetComponent<FollowOrAroundCamera>().mYRotation > 0)
                {
                    yr = targetCamera.GetComponent<FollowOrAroundCamera>().mYRotation - 360;
                }
                else if (targetCamera.GetComponent<FollowOrAroundCamera>().mYRotation < 0)
                {
                    yr = targetCamera.GetComponent<FollowOrAroundCamera>().mYRotation + 360;
                }
            }

            // The goal is the target camera's distance, the adjusted angles and its target
            // position. When the copy's CameraAnimation finishes, it sends SwitchCameraFinished to
            // this object.
            RotateAnimationParameter rap = new RotateAnimationParameter(targetCamera.GetComponent<FollowOrAroundCamera>().mDistance,
                xr, yr, duration, targetPos, this.gameObject, "SwitchCameraFinished");

            tempCamera.SetActive(true);
            currentCamera.SetActive(false);
            // The copy of a switch still under way goes with its target and is never the last
            // camera. These two camera names are never saved as the last camera either, so a
            // switch back skips them.
            if (switching)
            {
                Destroy(currentCamera);
                Destroy(currentTarget);
            }
            else if (currentCamera.name != "Base Camera" && currentCamera.name != "Fix Camera")
            {
                lastCamera = currentCamera;
            }
            currentCamera = tempCamera;
            // The copy's CameraAnimation plays the move from its Update; this parameter replaces
            // any it inherited from the original.
            tempCamera.GetComponent<CameraAnimation>().mAnimationParam = rap;
            tempCamera.GetComponent<CameraAnimation>().mStartAnimation = true;

            // Stored for SwitchCameraFinished. A switch started before the previous one ends
            // overwrites them, so only the newest caller is told.
            eventRecevier = recevier;
            eventFuncName = funcName;
        }

        public void SwitchCamera(GameObject target)
        {
            // Uses a duration of 3 with no finish callback.
            SwitchCamera(target, 3, null, null);
        }

        /// <summary>
        /// 切换过渡镜头结束后，回调激活目标相机
        /// 清空临时相机
        /// </summary>
        void SwitchCameraFinished()
        {
            // Does nothing unless both the goal camera and the copy still exist.
            if (targetCamera != null && tempCamera != null)
            {
                // Only the copy's final position is carried over to the goal camera; its rotation
                // is not.
                if (targetCamera.transform.position != tempCamera.transform.position)
                {
                    targetCamera.transform.position = tempCamera.transform.position;
                }
                targetCamera.SetActive(true);
                // Disables the copy's Camera right away, since Destroy removes objects only at the
                // end of the frame.
                tempCamera.GetComponent<Camera>().enabled = false;
                currentCamera = targetCamera;

                // Both temporaries are destroyed only here, when targetCamera and tempCamera are
                // both set, and before the callback, which may start the next switch.
                Destroy(tempCamera);
                Destroy(tempTarget);

                if (eventRecevier != null && eventFuncName != null)
                {
                    // Passes the receiver itself as the message argument.
                    eventRecevier.SendMessage(eventFuncName, eventRecevier, SendMessageOptions.DontRequireReceiver);
                }
            }
        }

        public void SwitchCamera(string target, float duration, GameObject recevier, string funcName)
        {
            // An empty name returns here. An unknown name gives null, which the overload taking a
            // GameObject ignores.
            if (string.IsNullOrEmpty(target))
            {
                return;
            }
            SwitchCamera(GetCameraFromName(target), duration, recevier, funcName);
        }

        /// <summary>
        /// 切换镜头至指定镜头
        /// 带3秒过渡效果
        /// </summary>
        /// <param name="target"></param>
        public void SwitchCamera(string target)
        {
            // A name not in the list yields null, which the GameObject overload ignores.
            SwitchCamera(GetCameraFromName(target), 3, null, null);
        }

        public void SwitchCameraImmediately(string target)
        {
            // Compares by name, so switching to the current camera does nothing.
            if (target == currentCamera.name)
            {
                return;
            }
            GameObject cameraObject = GetCameraFromName(target);
            cameraObject.SetActive(true);
            currentCamera.SetActive(false);
            if (currentCamera.name != "Base Camera" && currentCamera.name != "Fix Camera")
            {
                lastCamera = currentCamera;
            }
            currentCamera = cameraObject;
        }

        /// <summary>
        /// Swaps current and last: with current B and last A, the result is current A and last B.
        /// If current is Base Camera or Fix Camera, last is kept, so both end up pointing at the
        /// same object.
        /// </summary>
        public void SwitchToLastCameraImmediately()
        {
            currentCamera.SetActive(false);
            lastCamera.SetActive(true);
            GameObject tempCamera = lastCamera;
            if (currentCamera.name != "Base Camera" && currentCamera.name != "Fix Camera")
            {
                lastCamera = currentCamera;
            }
            currentCamera = tempCamera;
        }

        /// <summary>
        /// Linear search of the list built in Start; returns the first camera with that name, or
        /// null.
        /// </summary>
        public GameObject GetCameraFromName(string name)
        {
            for (int i = 0; i < mCameraList.Count; i++)
            {
                if (mCameraList[i].name == name)
                {
                    return mCameraList[i];
                }
            }
            return null;
        }



        /// <summary>
        /// Places the camera named View Camera at once. With damping off, it sets the target and x
        /// rotation, then computes the pose from the follow camera's current y rotation and its
        /// distance field, and finally turns damping back on.
        /// </summary>
        public void ResetViewCamera(float xRotation, Transform target)
        {
            GameObject viewCamera = GetCameraFromName("View Camera");
            viewCamera.GetComponent<FollowOrAroundCamera>().mNeedDamping = false;
            viewCamera.GetComponent<FollowOrAroundCamera>().mTarget = target;
            viewCamera.GetComponent<FollowOrAroundCamera>().mXRotation = xRotation;
            // Also changes CameraAnimation's stored default, so later resets and relative
            // rotations start from this angle.
            viewCamera.GetComponent<CameraAnimation>().mXRotation = xRotation;

            viewCamera.transform.localRotation = Quaternion.Euler(viewCamera.GetComponent<FollowOrAroundCamera>().mYRotation, xRotation, 0);
            Quaternion rotation = Quaternion.Euler(viewCamera.GetComponent<FollowOrAroundCamera>().mYRotation, xRotation, 0);
            Debug.Log(viewCamera.GetComponent<FollowOrAroundCamera>().distance);
            Vector3 vector = new Vector3(0, 0, -1 * viewCamera.GetComponent<FollowOrAroundCamera>().distance);
            // Same orbit placement as CameraAnimation.ResetCameraImmediately: distance units
            // behind the target along the rotated back axis.
            Vector3 position = rotation * vector + target.position;
            Debug.Log(position);

            viewCamera.transform.localRotation = rotation;
            viewCamera.transform.position = position;
            viewCamera.GetComponent<FollowOrAroundCamera>().mNeedDamping = true;
        }
        /// <summary>
        /// Like the overload above, but it also stores distance as both the follow distance and
        /// CameraAnimation's default.
        /// </summary>
        public void ResetViewCamera(float xRotation, float distance, Transform target)
        {
            GameObject viewCamera = GetCameraFromName("View Camera");
            viewCamera.GetComponent<FollowOrAroundCamera>().mNeedDamping = false;
            viewCamera.GetComponent<FollowOrAroundCamera>().mTarget = target;
            viewCamera.GetComponent<FollowOrAroundCamera>().mXRotation = xRotation;
            viewCamera.GetComponent<FollowOrAroundCamera>().mDistance = distance;
            viewCamera.GetComponent<CameraAnimation>().mXRotation = xRotation;
            viewCamera.GetComponent<CameraAnimation>().mDistance = distance;

            viewCamera.transform.localRotation = Quaternion.Euler(viewCamera.GetComponent<FollowOrAroundCamera>().mYRotation, xRotation, 0);
            Quaternion rotation = Quaternion.Euler(viewCamera.GetComponent<FollowOrAroundCamera>().mYRotation, xRotation, 0);
            Debug.Log(viewCamera.GetComponent<FollowOrAroundCamera>().distance);
            Vector3 vector = new Vector3(0, 0, -1 * viewCamera.GetComponent<FollowOrAroundCamera>().distance);
            Vector3 position = rotation * vector + target.position;
            Debug.Log(position);

            viewCamera.transform.localRotation = rotation;
            viewCamera.transform.position = position;
            viewCamera.GetComponent<FollowOrAroundCamera>().mNeedDamping = true;
        }

        /// <summary>
        /// Writes every value given, including the follow camera's minDistance, with the camera
        /// locked and damping off while the pose is set. This overload positions the camera using
        /// the distance argument directly.
        /// </summary>
        public void ResetViewCamera(float minLimit, float xRotation, float yRotation , float distance, Transform target)
        {
            Debug.Log(target.localPosition);
            GameObject viewCamera = GetCameraFromName("View Camera");
            viewCamera.GetComponent<FollowOrAroundCamera>().mNeedDamping = false;
            viewCamera.GetComponent<FollowOrAroundCamera>().mLockCamera = true;
            viewCamera.GetComponent<FollowOrAroundCamera>().minDistance = minLimit;
            viewCamera.GetComponent<FollowOrAroundCamera>().mTarget = target;
            viewCamera.GetComponent<FollowOrAroundCamera>().mXRotation = xRotation;
            viewCamera.GetComponent<FollowOrAroundCamera>().mYRotation = yRotation;
            viewCamera.GetComponent<FollowOrAroundCamera>().mDistance = distance;
            viewCamera.GetComponent<CameraAnimation>().mXRotation = xRotation;
            viewCamera.GetComponent<CameraAnimation>().mYRotation = yRotation;
            viewCamera.GetComponent<CameraAnimation>().mDistance = distance;


            viewCamera.transform.localRotation = Quaternion.Euler(yRotation, xRotation, 0);
            Quaternion rotation = Quaternion.Euler(yRotation, xRotation, 0);
            Debug.Log(viewCamera.GetComponent<FollowOrAroundCamera>().distance);
            Vector3 vector = new Vector3(0, 0, -1 * distance);
            Vector3 position = rotation * vector + target.position;
            Debug.Log(position);

            viewCamera.transform.localRotation = rotation;
            viewCamera.transform.position = position;
            viewCamera.GetComponent<FollowOrAroundCamera>().mNeedDamping = true;
            viewCamera.GetComponent<FollowOrAroundCamera>().mLockCamera = false;
        }

        void OnGUI()
        {

        }

        /// <summary>
        /// Returns when there is no current camera; the forwarders below have no such check and
        /// need one.
        /// </summary>
        public void ResetCamera(float duraion, GameObject receiver, string funcname, object param)
        {
            if (currentCamera == null)
            {
                return;
            }

            currentCamera.GetComponent<CameraAnimation>().ResetCamera(duraion, receiver, funcname, param);
        }

        /// <summary>
        /// The angles are offsets from the current camera's stored defaults.
        /// </summary>
        public void RotateCamera(float xAngle, float yAngle, GameObject recevier, string funcName)
        {
            currentCamera.GetComponent<CameraAnimation>().RotateCamera(xAngle, yAngle, recevier, funcName);
        }

        /// <summary>
        /// The values are absolute and are animated by iTween on the current camera.
        /// </summary>
        public void SetCamera(float xAngle, float yAngle, float distance, float duration, GameObject recevier, string funcName, object param)
        {
            currentCamera.GetComponent<CameraAnimation>().SetCamera(xAngle, yAngle, distance, duration, recevier, funcName, param);
        }

        /// <summary>
        /// Resets the named camera, which need not be the current one; unknown names are ignored.
        /// </summary>
        public void ResetCameraImmediately(string target)
        {
            GameObject camera = GetCameraFromName(target);
            if (camera == null)
            {
                return;
            }

            camera.GetComponent<CameraAnimation>().ResetCameraImmediately();
        }
    }
}
