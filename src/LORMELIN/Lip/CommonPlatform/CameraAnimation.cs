/*
 * Animates a FollowOrAroundCamera on the same object by writing its distance, x and y rotation and
 * target position. There are two paths. Methods that build a RotateAnimationParameter and set the
 * start flag are stepped in Update by lerping toward the parameter's values, and LateUpdate ends
 * them once all three values match exactly, then clears the lock and sends the finish message.
 * Methods that call ChangeValueAnimation or ChangePositionAnimation hand the move to iTween, whose
 * update callbacks write the values each frame. Start must run first, because it caches the
 * default distance and rotations that reset and relative moves are measured from.
 */
using UnityEngine;
using System.Collections;
using System;

/// <summary>
/// 相机的动画处理类
/// 旋转，缩放，闭合式平移
/// </summary>
namespace LORMELIN.Lip.CommonPlatform
{
    public class CameraAnimation : MonoBehaviour
    {


        bool startAnimation = false;
        /// <summary>
        /// Seconds since the current Update-driven animation started; mStartAnimation resets it to
        /// 0.
        /// </summary>
        float t;
        /// <summary>
        /// Together with xRotation and yRotation, this holds the defaults copied from
        /// FollowOrAroundCamera in Start. Reset, revolution and the relative rotate and translate
        /// calls are measured from these values, not from the camera's current ones.
        /// </summary>
        float distance;
        float xRotation;
        float yRotation;
        /// <summary>
        /// Makes Update lerp x rotation from the stored default, and makes ChangeValueAnimation
        /// start from the defaults without short-way adjustment.
        /// </summary>
        bool isRevolution = false;

        GameObject background;

        /// <summary>
        /// Setting this to either value also restarts the elapsed time, whereas mIsPlaying only
        /// changes the flag.
        /// </summary>
        public bool mStartAnimation
        {
            set
            {
                startAnimation = value;
                t = 0;
            }
        }

        public bool mIsPlaying
        {
            get
            {
                return startAnimation;
            }
            set
            {
                startAnimation = value;
            }
        }

        RotateAnimationParameter rap;
        /// <summary>
        /// A new animation ends a revolution's flag; Revolution sets it again after this.
        /// </summary>
        public RotateAnimationParameter mAnimationParam
        {
            set
            {
                rap = value;
                isRevolution = false;
            }
        }

        public bool mIsRevolution
        {
            get
            {
                return isRevolution;
            }

            set
            {
                isRevolution = value;
            }
        }

        public float mXRotation
        {
            set
            {
                xRotation = value;
            }
        }

        public float mYRotation
        {
            set
            {
                yRotation = value;
            }
        }

        FollowOrAroundCamera followOrAroundCamera;

        public GameObject mBackground
        {
            get
            {
                return background;
            }
        }

        public float mDistance
        {
            set
            {
                distance = value;
            }
        }

        // Use this for initialization
        void Start()
        {
            // Other methods use followOrAroundCamera directly, so they need this component on the
            // same object; the defaults are copied only when it exists.
            followOrAroundCamera = (FollowOrAroundCamera)gameObject.GetComponent(typeof(FollowOrAroundCamera));
            if (gameObject.GetComponent<FollowOrAroundCamera>() != null)
            {
                distance = followOrAroundCamera.mDistance;
                xRotation = followOrAroundCamera.mXRotation;
                yRotation = followOrAroundCamera.mYRotation;
            }

            // background stays null when no CameraBackground is found on this object or its
            // children.
            if (gameObject.GetComponentInChildren<CameraBackground>() != null)
            {
                background = gameObject.GetComponentInChildren<CameraBackground>().gameObject;
            }
        }

        // Update is called once per frame
        void Update()
        {
            // rap stays set after an animation ends, so setting mIsPlaying to true again replays
            // the last parameter from the current values.
            if (startAnimation && rap != null)
            {
                // Sets the follow camera's lock flag and clears its damping flag while the
                // animation runs; LateUpdate restores both.
                followOrAroundCamera.lockCamera = true;
                t += Time.deltaTime;

                followOrAroundCamera.mNeedDamping = false;
                // Lerps from the current value with fraction t/duration. Because the start point
                // moves each frame, the approach eases out, and once t reaches duration the
                // fraction clamps to 1 and the value lands on the goal. For example, duration 2
                // after 0.5 s gives a fraction of 0.25.
                followOrAroundCamera.mDistance = Mathf.Lerp(followOrAroundCamera.mDistance, rap.distance, t / rap.duration);
                // A revolution lerps from the fixed default xRotation instead of the current
                // value, so the angle grows linearly to the default plus 360.
                if (isRevolution)
                {
                    followOrAroundCamera.mXRotation = Mathf.Lerp(xRotation, rap.xRotation, t / rap.duration);
                }
                else
                {
                    followOrAroundCamera.mXRotation = Mathf.Lerp(followOrAroundCamera.mXRotation, rap.xRotation, t / rap.duration);
                }
                followOrAroundCamera.mYRotation = Mathf.Lerp(followOrAroundCamera.mYRotation, rap.yRotation, t / rap.duration);
                // The target position is lerped the same way, but it is neither snapped nor
                // checked when deciding that the animation is over.
                followOrAroundCamera.mTarget.position = Vector3.Lerp(followOrAroundCamera.mTarget.position, rap.targetPos, t / rap.duration);
         
                // Snaps to the goal once it is within deltaTime/duration, so the exact equality
                // tested in LateUpdate can be reached. For example, at 60 fps with duration 2 the
                // threshold is about 0.0083.
                if (Mathf.Abs(followOrAroundCamera.mDistance - rap.distance) < Time.deltaTime / rap.duration)
                {
                    followOrAroundCamera.mDistance = rap.distance;
                }
                
                if (Mathf.Abs(followOrAroundCamera.mXRotation - rap.xRotation) < Time.deltaTime / rap.duration)
                {
                    followOrAroundCamera.mXRotation = rap.xRotation;
                }
                if (Mathf.Abs(followOrAroundCamera.mYRotation - rap.yRotation) < Time.deltaTime / rap.duration)
                {
                    followOrAroundCamera.mYRotation = rap.yRotation;
                }
            }

        }

        void LateUpdate()
        {
            // Ends only when the distance and both rotations equal the goal exactly; the target
            // position plays no part.
            if (startAnimation && rap != null && followOrAroundCamera.mDistance == rap.distance && followOrAroundCamera.mXRotation == rap.xRotation && followOrAroundCamera.mYRotation == rap.yRotation)
            {
                startAnimation = false;
                followOrAroundCamera.mNeedDamping = true;
                if (isRevolution)
                {
                    isRevolution = false;
                }
                followOrAroundCamera.lockCamera = false;
                // The finish message is sent only when there is both a receiver and a non-empty
                // method name; the receiver's own GameObject is passed as the argument.
                if (rap.eventReceiver != null && !String.IsNullOrEmpty(rap.callWhenFinished))
                {
                    rap.eventReceiver.SendMessage(rap.callWhenFinished, rap.eventReceiver.gameObject, SendMessageOptions.DontRequireReceiver);
                }
            }
        }


        /// <summary>
        /// 镜头复位
        /// 回到镜头默认的距离和角度
        /// </summary>
        public void ResetCamera()
        {
            // Aims at the defaults cached in Start and keeps the target where it is now.
            RotateAnimationParameter rap = new RotateAnimationParameter(distance, xRotation, yRotation, followOrAroundCamera.mTarget.position);
            mAnimationParam = rap;
            mStartAnimation = true;
        }

        /// <summary>
        /// iTween version of the reset. The Vector3 is packed as (x rotation, y rotation,
        /// distance), the order that ChangeValueAnimation and ChangeValueUpdate expect.
        /// </summary>
        public void ResetCamera(float duration, GameObject receiver, string funcname, object param)
        {
            ChangeValueAnimation(new Vector3(xRotation, yRotation, distance), duration, receiver, funcname, param);
        }

        /// <summary>
        /// 镜头立刻复位
        /// 没有过渡的立刻回到镜头默认的距离和角度
        /// </summary>
        public void ResetCameraImmediately()
        {
            // When the follow values already equal the defaults exactly, the transform is left
            // untouched.
            if (followOrAroundCamera.mDistance == distance && followOrAroundCamera.mXRotation == xRotation && followOrAroundCamera.mYRotation == yRotation)
            {
                return;
            }

            followOrAroundCamera.mDistance = distance;
            followOrAroundCamera.mXRotation = xRotation;
            followOrAroundCamera.mYRotation = yRotation;
            // Euler takes pitch first: yRotation turns about the x axis and xRotation about the y
            // axis.
            transform.localRotation = Quaternion.Euler(yRotation, xRotation, 0);

            // The camera sits distance units behind the target along its rotated back axis; for
            // example, distance 10 with zero rotations puts it at target + (0, 0, -10).
            Vector3 vector = new Vector3(0, 0, -distance);
            Vector3 position = transform.localRotation * vector + followOrAroundCamera.mTarget.position;
            transform.position = position;
        }

        /// <summary>
        /// 镜头绕目标旋转效果 
        /// </summary>
        public void Revolution()
        {
            Debug.Log(followOrAroundCamera.mTarget.localPosition);
            // Passes a fixed duration of 5; the x goal is one full turn past the default.
            RotateAnimationParameter rap = new RotateAnimationParameter(distance, xRotation + 360, yRotation, 5, followOrAroundCamera.mTarget.position);
            mAnimationParam = rap;
            // Must come after mAnimationParam, because that setter clears the revolution flag.
            mIsRevolution = true;
            mStartAnimation = true;
        }

        public void Revolution(float duration, GameObject receiver, string funcname, object param)
        {
            // Set before ChangeValueAnimation, which then starts from the stored defaults, skips
            // the short-way adjustment and clears the flag again.
            mIsRevolution = true;
            ChangeValueAnimation(new Vector3(xRotation + 360, yRotation, distance), duration, receiver, funcname, param);
        }

        /// <summary>
        /// 镜头旋转效果
        /// 左右旋转
        /// </summary>
        /// <param name="angle">旋转的角度</param>
        public void RotateCamera(float angle, GameObject receiver, string funcname)
        {
            // The angle is added to the stored default, not to the current rotation, so two calls
            // with 30 both aim at default + 30.
            float temp = xRotation + angle;
            RotateAnimationParameter rap = new RotateAnimationParameter(distance, temp, yRotation, followOrAroundCamera.mTarget.position, receiver, funcname);
            mAnimationParam = rap;
            mStartAnimation = true;
        }

        public void RotateCamera(float xAngle, float yAngle, GameObject receiver, string funcname){
            float tempX = xRotation + xAngle;
            float tempY = yRotation + yAngle;
            RotateAnimationParameter rap = new RotateAnimationParameter(distance, tempX, tempY, followOrAroundCamera.mTarget.position, receiver, funcname);
            mAnimationParam = rap;
            mStartAnimation = true;
        }

        /// <summary>
        /// 镜头平移效果
        /// 上下左右旋转
        /// </summary>
        /// <param name="xAngle"></param>
        /// <param name="yAngle"></param>
        /// <param name="distanceAdded"></param>
        public void TranslateCamera(float xAngle, float yAngle, float distanceAdded, float duration, GameObject recevier, string funcName)
        {
            // Distance and both angles are likewise offsets from the defaults cached in Start.
            float tempDistance = distance + distanceAdded;
            float tempX = xRotation + xAngle;
            float tempY = yRotation + yAngle;

            RotateAnimationParameter rap = new RotateAnimationParameter(tempDistance, tempX, tempY, duration, followOrAroundCamera.mTarget.position, recevier, funcName);
            mAnimationParam = rap;
            mStartAnimation = true;
        }

        /// <summary>
        /// Whatever the parameter names say, these values are absolute x rotation, y rotation and
        /// distance, passed straight to the iTween path, where the short-way adjustment of x still
        /// applies.
        /// </summary>
        public void SetCamera(float xAngle, float yAngle, float distanceAdded, float duration, GameObject recevier, string funcName, object callParams)
        {
            ChangeValueAnimation(new Vector3(xAngle, yAngle, distanceAdded), duration, recevier, funcName, callParams);
        }

        /// <summary>
        /// 切换相机默认视角
        /// </summary>
        /// <param name="cameraValue">横向角度、纵向角度和距离</param>
        /// <param name="targetPos">要切换的目标位置</param>
        /// <param name="duration">动画持续时间</param>
        public void SwitchCameraAnimation(Vector3 cameraValue, Vector3 targetPos, float duration, GameObject recevier, string funcName, object callParams)
        {
            // Starts two iTween value tweens on this object. One moves the target position and
            // reports to CameraManager's SwitchCameraFinished; the other moves the angles and
            // distance and reports to the caller.
            Vector3 initPos = followOrAroundCamera.mTarget.position;
            ChangePositionAnimation(initPos, targetPos, duration, CameraManager.Instance.gameObject, "SwitchCameraFinished");
            ChangeValueAnimation(cameraValue, duration, recevier, funcName, callParams);
        }

        private void ChangeValueAnimation(Vector3 cameraValue, float duration, GameObject recevier, string funcName, object callParams)
        {
            // A null completion argument becomes a one-space string, so some value is always
            // passed to oncompleteparams.
            if (callParams == null)
            {
                callParams = " ";
            }

            // The start is the follow camera's current values, packed as (x rotation, y rotation,
            // distance).
            Vector3 initValue = new Vector3(followOrAroundCamera.mXRotation, followOrAroundCamera.mYRotation, followOrAroundCamera.mDistance);
            if (isRevolution)
            {
                initValue = new Vector3(xRotation, yRotation, distance);
                isRevolution = false;
            }
            else
            {
                // When the x goal is more than 180 degrees from the start, it is shifted so the
                // tween goes the other way round. For example, start 170 and goal -170 give 170 +
                // 360 - 340 = 190.
                if (Mathf.Abs(cameraValue.x - initValue.x) > 180)
                {
                    if (initValue.x > 0)
                    {
                        cameraValue.x = initValue.x + 360.0f - Mathf.Abs(cameraValue.x - initValue.x);
                    }
                    else
                    {
                        cameraValue.x = initValue.x - 360.0f + Mathf.Abs(cameraValue.x - initValue.x);
                    }
                }
            }
            Hashtable ht = new Hashtable();
            ht.Add("from", initValue);
            ht.Add("to", cameraValue);
            ht.Add("time", duration);
            ht.Add("onupdate", "ChangeValueUpdate");// 字符串类型，表示接收当前值的函数名称，会把当前值作为参数
            ht.Add("oncomplete", funcName);
            ht.Add("oncompleteparams", callParams);
            ht.Add("oncompletetarget", recevier);
            // iTween calls ChangeValueUpdate on this object with each interpolated Vector3 and, at
            // the end, calls funcName on the receiver with callParams.
            iTween.ValueTo(gameObject, ht);
        }

        void ChangeValueUpdate(Vector3 nowValue)
        {
            // Only the x rotation goes through FollowOrAroundCamera.ClampAngle with limits -180
            // and 180; y and distance are written as given.
            followOrAroundCamera.mXRotation = FollowOrAroundCamera.ClampAngle(nowValue.x, -180, 180);
            followOrAroundCamera.mYRotation = nowValue.y;
            followOrAroundCamera.mDistance = nowValue.z;
        }

        private void ChangePositionAnimation(Vector3 initPos, Vector3 targetPos, float duration, GameObject recevier, string funcName)
        {
            Hashtable ht = new Hashtable();
            ht.Add("from", initPos);
            ht.Add("to", targetPos);
            ht.Add("time", duration);
            ht.Add("onupdate", "ChangePostionUpdate");
            ht.Add("loopType", "none");
            ht.Add("oncomplete", funcName);
            ht.Add("oncompletetarget", recevier);
            iTween.ValueTo(gameObject, ht);
        }

        void ChangePostionUpdate(Vector3 nowPos)
        {
            // Moves the target transform itself, so anything else following that target moves with
            // it.
            followOrAroundCamera.mTarget.position = nowPos;
        }
    }
}
