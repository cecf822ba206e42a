
/*
 * Orbits the camera around a target. Update turns mouse drag or a one-finger touch into yaw and
 * pitch angles, and turns the mouse wheel or a two-finger pinch into a distance. LateUpdate then
 * places the camera that distance behind the target along that rotation, easing toward it when
 * damping is on. The two methods share xRotation, yRotation and distance, and other code can also
 * set these through the m-prefixed properties. With lockCamera set, Update reads no input, but
 * LateUpdate still applies the stored angles and distance, so outside code can steer a locked
 * camera. ClampAngle keeps both angles within their limits after each input change.
 */
using UnityEngine;

namespace LORMELIN.Lip.CommonPlatform
{
    /// <summary>
    /// 摄像机控制脚本，在可绕物体旋转和围绕物体旋转之间自由切换，能够实现平移，控制摄像机上下左右旋转和前后伸缩
    /// 如果要实现围绕物体旋转，即摄像机中心点为物体，可以旋转，但移动过程中只能往中心物体靠近或远离
    /// 如果要实现绕物体旋转，即摄像机中心点为固定的某一点，可在物体位置或其周围找一个点作为轴心，可以旋转，也可在位置上移动
    /// </summary>
    [RequireComponent(typeof(UICamera))]
    [RequireComponent(typeof(CameraAnimation))]
    public class FollowOrAroundCamera : MonoBehaviour
    {
        /// <summary>
        /// Orbit centre; when it is null or destroyed, LateUpdate leaves the camera where it is.
        /// </summary>
        public Transform target;
        public float xSpeed = 4f; // 把鼠标位置的X值作为参数赋值给旋转动作
        public float ySpeed = 4f; // 把鼠标位置的Y值作为参数赋值给旋转动作

        /// <summary>
        /// Zoom multiplier shared by the mouse-wheel formula and the pinch formulas.
        /// </summary>
        public float mSpeed = 1f;
        public float yMinLimit = -50f;// 摄像机水平方向向左翻转最多能看多少
        public float yMaxLimit = 50f; // 摄像机水平方向向右翻转最多能看多少

        public float xMinLimit = -180f; // 摄像机垂直方向下翻最多能看多少
        public float xMaxLimit = 180f; // 摄像机垂直方向上翻最多能看多少
        public float distance = 2f; // 缩放的距离，在一定区域内，值越大缩放镜越远。一般摄像机的初始位置值就是distance的值
        public float minDistance = 0.5f; // 最小缩放距离
        public float maxDistance = 10f; // 最大缩放距离
        public float androidSpeed = 0.01f; // 触屏速度
        public float iosSpeed = 1f; // 触屏速度
        public bool needDamping = true; // 是否启用阻尼
        /// <summary>
        /// Used as Time.deltaTime * damping for the Lerp factor: at 50 frames per second this is
        /// 0.02 * 3 = 0.06, so each frame closes 6% of the remaining gap.
        /// </summary>
        private float damping = 3f; // 阻尼变量，数越大插值越快
        public bool lockCamera = false; // 锁死摄像机

        private Vector2 oldPosition1;
        private Vector2 oldPosition2;
        /// <summary>
        /// Set by isEnlarge to the size of the last spacing change that passed its threshold.
        /// </summary>
        private float positionDistance = 0.0f;
        /// <summary>
        /// Pinch measurements from the latest two-finger move: the finger spacing this frame, the
        /// spacing one frame earlier, and their absolute difference; they are public but hidden
        /// from the Inspector.
        /// </summary>
        [HideInInspector]
        public float m_lastTouchDistance = 0;
        [HideInInspector]
        public float m_currentTouchDistance = 0;
        [HideInInspector]
        public float m_touchDeltaDistance = 0;
        /// <summary>
        /// 摄像机锁死情况下，后续需要设置功能时临时赋值的旋转角度
        /// </summary>
        public float xRotation = 0.0f;
        /// <summary>
        /// xRotation is the yaw (Euler y, about the vertical axis) and yRotation the pitch (Euler
        /// x); LateUpdate passes them to Quaternion.Euler in the order (yRotation, xRotation, 0).
        /// </summary>
        public float yRotation = 0.0f;

        /// <summary>
        /// Filled in Awake from the target's local position, and only when a target is already
        /// assigned by then.
        /// </summary>
        private Vector3 initTargetPostion;

        public Transform mTarget
        {
            get { return target; }
            set
            {
                // Unity's bool test rejects null and destroyed objects, so assigning either one
                // keeps the previous target.
                if (value)
                {
                    target = value;
                }
            }
        }
        public float mDistance
        {
            get { return distance; }
            set { distance = value; }
        }
        public float mXRotation
        {
            get { return xRotation; }
            set { xRotation = value; }
        }
        public float mYRotation
        {
            get { return yRotation; }
            set { yRotation = value; }
        }
        public float mYMinLimit
        {
            get
            {
                return yMinLimit;
            }
            set
            {
                yMinLimit = value;
            }
        }
        public float mYMaxLimit
        {
            get
            {
                return yMaxLimit;
            }
            set
            {
                yMaxLimit = value;
            }
        }
        public bool mNeedDamping
        {
            get
            {
                return needDamping;
            }
            set
            {
                needDamping = value;
            }
        }
        public bool mLockCamera
        {
            get { return lockCamera; }
            set { lockCamera = value; }
        }
        private void Awake()
        {
            /* 加入UICamera */
            if (gameObject.GetComponent(typeof(UICamera)) == null)
            {
                gameObject.AddComponent(typeof(UICamera));
            }

            /* 加入CameraAnimation */
            if (gameObject.GetComponent(typeof(CameraAnimation)) == null)
            {
                gameObject.AddComponent(typeof(CameraAnimation));
            }

            // Sets NGUI's UICamera on this camera to the World_3D event type, for 3D scene objects
            // rather than 2D UI.
            GetComponent<UICamera>().eventType = UICamera.EventType.World_3D;
            var angles = transform.eulerAngles;
            // eulerAngles come in 0..360, so ClampAngle first brings them into the signed range: a
            // pitch of 350 becomes -10 and stays inside the default -50..50, while 300 becomes -60
            // and is clamped to -50.
            xRotation = FollowOrAroundCamera.ClampAngle(angles.y, xMinLimit, xMaxLimit);
            yRotation = FollowOrAroundCamera.ClampAngle(angles.x, yMinLimit, yMaxLimit);
            // 在开始的时候记录住当前的位置。这个位置应该是设计师在预知摄像机最佳初始化位置的时候就会存储起来
            if (target != null)
            {
                initTargetPostion = target.localPosition;
            }
        }

        private void Start()
        { }

        private void Update()
        {
            // Only input is frozen; LateUpdate still runs and places the camera from the stored
            // angles and distance.
            if (lockCamera)
            {
                return;
            }

            // Android、iOS
            if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
            {
                // Android uses androidSpeed (0.01 by default) and iOS uses iosSpeed (1); the
                // chosen value scales both rotation and pinch.
                float tempSpeed = androidSpeed;
                if (Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    tempSpeed = iosSpeed;
                }

                /*---------------触摸屏旋转镜头-start-------------------*/
                // 触摸屏一个手指，控制镜头的旋转action
                if (Input.touchCount == 1)
                {
                    if (Input.GetTouch(0).phase == TouchPhase.Moved)
                    {
                        // Drag in pixels becomes degrees: a rightward drag raises yaw and an
                        // upward drag lowers pitch, with an extra / 100 that the mouse formula
                        // below does not have.
                        xRotation += Input.touches[0].deltaPosition.x * xSpeed / 100 * tempSpeed * Time.deltaTime;
                        yRotation -= Input.touches[0].deltaPosition.y * ySpeed / 100 * tempSpeed * Time.deltaTime;
                        // With the default yaw limits of -180..180, ClampAngle wraps instead of
                        // stopping: 185 becomes -175, so the yaw can turn freely.
                        xRotation = FollowOrAroundCamera.ClampAngle(xRotation, xMinLimit, xMaxLimit);
                        yRotation = FollowOrAroundCamera.ClampAngle(yRotation, yMinLimit, yMaxLimit);
                    }
                }
                /*---------------触摸屏旋转镜头-end-------------------*/

                /*--------------------缩放镜头-start------------------*/
                if (Input.touchCount == 2)
                {
                    Touch newTouch1 = Input.GetTouch(0);
                    Touch newTouch2 = Input.GetTouch(1);
                    // 缩放描述--放大
                    if ((Input.GetTouch(0).phase == TouchPhase.Moved || Input.GetTouch(1).phase == TouchPhase.Moved))
                    {
                        m_currentTouchDistance = Vector2.Distance(newTouch1.position, newTouch2.position);
                        // Subtracting each finger's deltaPosition gives where it was last frame,
                        // so no spacing has to be stored between frames.
                        m_lastTouchDistance = Vector2.Distance(newTouch1.position - newTouch1.deltaPosition, newTouch2.position - newTouch2.deltaPosition);
                        m_touchDeltaDistance = Mathf.Abs(m_currentTouchDistance - m_lastTouchDistance);

                        // Spacing changes under 2 pixels count as jitter; this return also skips
                        // the distance clamp at the end of Update for this frame.
                        if (m_touchDeltaDistance < 2)
                            return;
                        // Fingers moving apart make the last spacing smaller than the current one,
                        // so distance shrinks and the camera comes closer; on iOS, a 20-pixel
                        // spread at deltaTime 0.02 with defaults gives -20 / 100 * 1 * 1 * 0.02 =
                        // -0.004, while other touch platforms divide by 8 instead of 100.
                        if (Application.platform == RuntimePlatform.IPhonePlayer)
                        {
                            distance += (m_lastTouchDistance - m_currentTouchDistance) / 100 * mSpeed * tempSpeed * Time.deltaTime;
                        }
                        else
                        {
                            distance += (m_lastTouchDistance - m_currentTouchDistance) / 8 * mSpeed * tempSpeed * Time.deltaTime;
                        }
                    }
                }
                /*--------------------缩放镜头-end------------------*/
            }
            // Windows
            else
            {
                /*---------------鼠标旋转镜头-start-------------------*/
                if (Input.GetMouseButton(0))
                {
                    // The camera turns only while the left mouse button is held, scaled by speed
                    // and frame time.
                    xRotation += Input.GetAxis("Mouse X") * xSpeed * Time.deltaTime;
                    yRotation -= Input.GetAxis("Mouse Y") * ySpeed * Time.deltaTime;
                    xRotation = FollowOrAroundCamera.ClampAngle(xRotation, xMinLimit, xMaxLimit);
                    yRotation = FollowOrAroundCamera.ClampAngle(yRotation, yMinLimit, yMaxLimit);
                }
                /*---------------鼠标旋转镜头-end-------------------*/

                /*--------------------滚动鼠标滚轮,控制镜头缩放-start--------------------*/
                distance -= Input.GetAxis("Mouse ScrollWheel") * mSpeed;
                /*--------------------滚动鼠标滚轮,控制镜头缩放--end---------------------*/
            }

            // A forward wheel gives a positive axis value and so reduces distance; this clamp
            // keeps the touch and wheel results within minDistance..maxDistance (0.5..10 by
            // default).
            distance = Mathf.Clamp(distance, minDistance, maxDistance);
        }

        /// <summary>
        /// Compares the finger spacing before (oP1, oP2) and after (nP1, nP2), and returns true
        /// when it changed by more than 10 in either direction, storing the size of the change in
        /// positionDistance: spacings of 100 then 115 return true and store 15, while 100 then 105
        /// return false and leave positionDistance as it was.
        /// </summary>
        private bool isEnlarge(Vector2 oP1, Vector2 oP2, Vector2 nP1, Vector2 nP2)
        {
            // 函数传入上一次触摸屏top、bottom和这一次触摸屏的top、bottom四个参数
            //勾股定理 求出斜边长度即两点距离并进行两次判断
            // 如果斜边的长度大于上一次触摸屏两点的距离、同时两者相减大于10，也就是m为正数
            float leng1 = Mathf.Sqrt((oP1.x - oP2.x) * (oP1.x - oP2.x) + (oP1.y - oP2.y) * (oP1.y - oP2.y));
            float leng2 = Mathf.Sqrt((nP1.x - nP2.x) * (nP1.x - nP2.x) + (nP1.y - nP2.y) * (nP1.y - nP2.y));
            if (leng1 < leng2 && leng2 - leng1 > 10)
            {
                positionDistance = leng2 - leng1;
                return true;
            }
            else if (leng1 > leng2 && leng1 - leng2 > 10)
            {
                positionDistance = leng1 - leng2;
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Runs after every Update, so the camera uses this frame's angles and distance and the
        /// target's position after it has moved this frame.
        /// </summary>
        private void LateUpdate()
        {
            if (target)
            {
                // 计算出旋转角
                var rotation = Quaternion.Euler(yRotation, xRotation, 0);

                // 由于是以原有坐标缩放，目标坐标得到缩放前的位置点
                var position = new Vector3(0, 0, -distance);

                // Rotating (0, 0, -distance) puts the camera distance units behind the target
                // along the rotated backward axis, so its forward direction points at the target.
                var newPosition = rotation * position + target.position;
                // While the angle gap exceeds 0.05 degrees, the rotation eases and the position is
                // rebuilt from the eased rotation, so the camera stays on the orbit sphere; after
                // that the rotation snaps and only the position eases, which smooths zoom and
                // target movement.
                if (needDamping)
                {
                    //差距大于0.05
                    if (Quaternion.Angle(transform.rotation, rotation) > 0.05f)
                    {
                        //插值旋转
                        transform.rotation = Quaternion.Lerp(transform.rotation, rotation, Time.deltaTime * damping);
                        newPosition = transform.rotation * position + target.position;
                        transform.position = newPosition;
                    }
                    else
                    {
                        transform.rotation = rotation;
                        //位置
                        if (transform.position != newPosition)
                        {
                            transform.position = Vector3.Lerp(transform.position, newPosition, Time.deltaTime * damping);
                        }
                        else
                        {
                            transform.position = newPosition;
                        }
                    }

                }
                else
                {
                    // 更新摄像机当前状态
                    transform.rotation = rotation;
                    // 更新坐标，保持摄像机与目标点的间距。
                    transform.position = newPosition;
                }
            }
        }

        /// <summary>
        /// 角度返回值永远是大于-180度，小于180度
        /// </summary>
        /// <param name="angle"></param>
        /// <param name="min"></param>
        /// <param name="max"></param>
        /// <returns></returns>
        public static float ClampAngle(float angle, float min, float max)
        {
            // Only one shift of 360 is applied, so the wrap holds for inputs between -540 and 540,
            // which covers eulerAngles and the clamped angles plus one frame's step.
            if (angle <= -180) angle += 360;
            if (angle >= 180) angle -= 360;
            // min > max describes a range that passes through ±180: with min 170 and max -160, 175
            // and -170 are kept, 100 returns 170 and -100 returns -160.
            if (min > max)
            {
                //例如：min = 170 max = -160
                if (angle > min || angle < max)
                {
                    return angle;
                }
                else
                {
                    return (angle <= min && angle > 0) ? min : max;
                }
            }
            else
                return Mathf.Clamp(angle, min, max);
        }
    }
}
