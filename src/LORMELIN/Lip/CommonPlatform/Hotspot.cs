using UnityEngine;

namespace LORMELIN.Lip.CommonPlatform
{
    /// <summary>
    /// An empty tipName asks HotspotTips to hide the panel. A zero tipPos makes it use the mouse
    /// position.
    /// </summary>
    public class HotspotTipsParam
    {
        public string tipName;
        public Vector3 tipPos;

        public HotspotTipsParam(string s_name)
        {
            tipName = s_name;
            tipPos = Vector3.zero;
        }

        public HotspotTipsParam(string s_name, Vector3 v_pos)
        {
            tipName = s_name;
            tipPos = v_pos;
        }
    }

    public class Hotspot : MonoBehaviour
    {
        public string cameraManagerName;
        public HotspotType hotspotType;

        private CameraManager mCameraManager;
        private Vector3 initPosition;
        private Vector3 initialScale;
        void Start()
        {
            // If the camera manager is not found, mCameraManager stays null, LateUpdate leaves
            // the hotspot as it is, and OnHover and OnClick show no tip.
            if (cameraManagerName != null && GameObject.Find(cameraManagerName) != null)
            {
                mCameraManager = GameObject.Find(cameraManagerName).GetComponent<CameraManager>();
            }
            // Scale and height are captured once and used as the base every frame.
            initialScale = transform.localScale;
            initPosition = transform.position;
        }

        void LateUpdate()
        {
            if (mCameraManager == null)
            {
                return;
            }
            float distance = (transform.position - mCameraManager.mCurrentCamera.transform.position).magnitude;
            // Looking at a point at the hotspot's own start height turns it only about the
            // vertical axis.
            transform.LookAt(new Vector3(mCameraManager.mCurrentCamera.transform.position.x, initPosition.y, mCameraManager.mCurrentCamera.transform.position.z));
            // At distance 2 the size is unchanged. At 4.5, scale is 1 and the size doubles. At 0
            // it shrinks to 0.2 of the original. Z scale is always forced to 1.
            float scale = (distance - 2) / 2.5f;
            float newScaleX = initialScale.x * (1 + scale);
            float newScaleY = initialScale.y * (1 + scale);
            if (!isZero(newScaleX) && !isZero(newScaleY))
            {
                transform.localScale = new Vector3(newScaleX, newScaleY, 1);
            }
        }

        private bool isZero(float num)
        {
            //判断精度
            if (num >= -float.Epsilon && num <= float.Epsilon) 
            {
                return true;
            }
            return false;
        }

        void OnHover(bool isOver)
        {
            // The flag is set on enter and cleared on exit for every hotspot.
            UIManager.m_isOnUIOrHot = isOver;
            if (isOver)
            {
                if (mCameraManager != null)
                {
                    Vector3 vector3 = mCameraManager.mCurrentCamera.GetComponent<Camera>().WorldToViewportPoint(transform.position);
                    // Depth is dropped so the screen point has z 0.
                    vector3 = new Vector3(vector3.x, vector3.y, 0);
                    vector3 = mCameraManager.mCurrentCamera.GetComponent<Camera>().ViewportToScreenPoint(vector3);
                    HotspotTipsParam tipsParam = new HotspotTipsParam(this.gameObject.name, vector3);
                    MessageData messageData = new MessageData(this.gameObject, tipsParam);
                    MessageManager.Instance.ProcessMessage(MessageType.ShowHotTips, messageData);
                }
                else
                {
                    return;
                }
            }
            else
            {
                // An empty name makes HotspotTips shrink the panel away.
                HotspotTipsParam tipsParam = new HotspotTipsParam(string.Empty);
                MessageData messageData = new MessageData(this.gameObject, tipsParam);
                MessageManager.Instance.ProcessMessage(MessageType.ShowHotTips, messageData);
            }
        }

        void OnClick()
        {
            if (mCameraManager != null)
            {
                UIManager.m_isOnUIOrHot = true;
                Vector3 vector3 = mCameraManager.mCurrentCamera.GetComponent<Camera>().WorldToViewportPoint(transform.position);
                vector3 = new Vector3(vector3.x, vector3.y, 0);
                vector3 = mCameraManager.mCurrentCamera.GetComponent<Camera>().ViewportToScreenPoint(vector3);
                HotspotTipsParam tipsParam = new HotspotTipsParam(this.gameObject.name, vector3);
                MessageData messageData = new MessageData(this.gameObject, tipsParam);
                MessageManager.Instance.ProcessMessage(MessageType.ShowHotTips, messageData);
            }
            else
            {
                return;
            }
        }
    }
}
