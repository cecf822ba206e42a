/*
 * Pops up one tip panel from a set of child objects. Start records the active children as tips and
 * hides them. ShowPromptWithPos hides them all, activates the one with the given name, moves this
 * container to a screen position and scales it up with an NGUI tween; an empty name shrinks the
 * container to zero instead. Instance returns the scene's HotspotTips, creating a new GameObject
 * with the component when none exists, and MessageManager reaches the panel that way through
 * OnShowPromptWithPos.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LORMELIN.Lip.CommonPlatform
{
    public class HotspotTips : MonoBehaviour
    {
        public Camera uiCamera;
        private GameObject currentTip;
        private List<GameObject> tipsList = new List<GameObject>();

        private Vector3 mPos;  //弹出窗口位置
        private Vector2 mSize;  //弹出窗口长宽(图片长宽)

        private static HotspotTips instance;

        public static HotspotTips Instance
        {
            get
            {
                if (!instance)
                {
                    instance = FindObjectOfType(typeof(HotspotTips)) as HotspotTips;

                    if (!instance)
                    {
                        GameObject obj = new GameObject();
                        obj.name = "UIManager";
                        instance = obj.AddComponent(typeof(HotspotTips)) as HotspotTips;
                    }
                }
                return instance;
            }
        }

        private void Start()
        {
            // Children that are inactive at this point are not added to tipsList and can never be
            // shown.
            for (int i = 0; i < transform.childCount; i++)
            {
                GameObject go = this.gameObject.transform.GetChild(i).gameObject;
                if (go.activeSelf)
                {
                    tipsList.Add(go);
                    go.SetActive(false);
                }
            }
            if (uiCamera == null)
            {
                uiCamera = NGUITools.FindCameraForLayer(this.gameObject.layer);
            }
            mPos = this.transform.localPosition;
            // Fixed panel size used for the half-size offsets below; the mPos set above is
            // replaced on every show.
            mSize = new Vector2(488, 274);
        }

        #region 显示弹出窗口
        public void OnShowPromptWithPos(MessageData messageData)
        {
            if (messageData.data == null)
            {
                return;
            }
            // data must be a HotspotTipsParam; any other type throws InvalidCastException at this
            // cast.
            HotspotTipsParam param = (HotspotTipsParam)messageData.data;
            ShowPromptWithPos(param.tipName, param.tipPos);
        }
        /// <summary>
        ///  指定弹出窗位置
        /// </summary>
        /// <param name="name">弹出窗名称</param>
        /// <param name="pos">弹出位置</param>
        public void ShowPromptWithPos(string name, Vector3 pos)
        {
            // An empty name hides the panel by scale only; tip objects that were active stay
            // active.
            if (name == string.Empty)
            {
                TweenScale.Begin(this.gameObject, 0.1f, Vector3.zero);
            }
            else
            {
                // If no child has this name, currentTip keeps whatever it held before; with none
                // shown yet, nothing is shown.
                GetCurrentTipByName(name);
                if (currentTip == null)
                {
                    return;
                }
                currentTip.SetActive(true);
                // A zero pos stands for the current mouse position.
                if (pos == Vector3.zero)
                {
                    mPos = Input.mousePosition;
                }
                else
                {
                    mPos = pos;
                }
                if (uiCamera != null)
                {
                    transform.position = uiCamera.ScreenToWorldPoint(mPos);
                    // The screen point becomes this object's world position, and the resulting
                    // local position is then raised by half the panel height (137) before it is
                    // written back below.
                    mPos = transform.localPosition + new Vector3(0, mSize.y * 0.5f, 0f);
                }
                else
                {
                    //保证提示框的位置在主摄像头范围内
                    if (mPos.x + mSize.x * 0.5f > Screen.width)
                    {
                        mPos.x = Screen.width - mSize.x * 0.5f;
                    }
                    if (mPos.y - mSize.y * 0.5f < 0f)
                    {
                        mPos.y = mSize.y * 0.5f;
                    }
                    //窗口位置偏移半个屏宽高，置中
                    mPos.x -= Screen.width * 0.5f;
                    mPos.y -= Screen.height * 0.5f;
                }
                transform.localPosition = mPos;
                TweenScale.Begin(this.gameObject, 0.3f, Vector3.one);
            }

        }
        #endregion

        //根据按钮名获得提示框
        private void GetCurrentTipByName(string tipName)
        {
            // Every listed tip is hidden, not only the previous one, and with duplicate names the
            // last match wins.
            for (int i = 0; i < tipsList.Count; i++)
            {
                if (tipsList[i].name == tipName)
                {
                    currentTip = tipsList[i];
                }
                if (tipsList[i].activeSelf)
                {
                    tipsList[i].SetActive(false);
                }
            }
        }

        //当前提示框隐藏
        private void InActiveCurrentTip()
        {
            // Clearing currentTip as well as hiding it means a later show with an unknown name
            // shows nothing.
            if (currentTip == null)
            {
                return;
            }
            currentTip.SetActive(false);
            currentTip = null;
        }
    }
}
