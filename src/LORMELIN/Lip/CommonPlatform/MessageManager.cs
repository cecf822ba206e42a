
/*
 * Routes UI messages to the managers that act on them: ProcessMessage switches on the MessageType
 * and passes the MessageData to UIManager, SceneManager, CameraManager or HotspotTips. Most
 * scene-changing messages are refused while SceneManager reports an animation in progress. For the
 * toggle-driven ones, the sender's UIToggle is then put back unless UIManager's showWithNothing is
 * set. Instance finds the scene's MessageManager or creates a GameObject carrying one, so callers
 * need no reference set up beforehand.
 */
using UnityEngine;

namespace LORMELIN.Lip.CommonPlatform
{
    /// <summary>
    /// 消息管理器
    /// </summary>
    public class MessageManager : MonoBehaviour
    {
        private static MessageManager instance;

        // Return the instance of this singleton.
        public static MessageManager Instance
        {
            get
            {
                // Unity's bool test also treats a destroyed component as missing, so a new one is
                // looked up or created after that.
                if (!instance)
                {
                    instance = FindObjectOfType(typeof(MessageManager)) as MessageManager;

                    if (!instance)
                    {
                        // 没有挂载Mb才会运行
                        GameObject obj = new GameObject();
                        obj.name = "MessageManager";
                        instance = obj.AddComponent(typeof(MessageManager)) as MessageManager;
                    }
                }
                return instance;
            }
        }

        // Use this for initialization
        void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {
        }

        //消息处理
        public void ProcessMessage(MessageType messageType, MessageData messageData)
        {
            // Most branches read messageData.sender.name for logging, so sender must not be null;
            // the type expected in data depends on the case.
            switch (messageType)
            {
                //信息模块
                case MessageType.ShowDialog:
                    // During an animation the click is refused: with showWithNothing set, the
                    // toggle is left as it is; otherwise its value is inverted to undo the change,
                    // so the sender must carry a UIToggle.
                    if (SceneManager.Instance.IsAnimation)
                    {
                        if (UIManager.Instance.showWithNothing)
                        {
                            return;
                        }
                        else
                        {
                            messageData.sender.GetComponent<UIToggle>().value = !messageData.sender.GetComponent<UIToggle>().value;
                            return;
                        }
                    }
                    else
                    {
                        Debug.Log(messageData.sender.name + " MessageManager::Process Message ShowDialog!!!");
                        UIManager.Instance.ShowDialog(messageData);
                    }
                    break;
                //模块列表
                case MessageType.ShowModuleList:
                    // Unlike ShowDialog, a refused ShowModuleList forces the toggle off rather
                    // than inverting it.
                    if (SceneManager.Instance.IsAnimation)
                    {
                        if (UIManager.Instance.showWithNothing)
                        {
                            return;
                        }
                        else
                        {
                            messageData.sender.GetComponent<UIToggle>().value = false;
                            return;
                        }
                    }
                    else
                    {
                        Debug.Log(messageData.sender.name + " MessageManager::Process Message ShowModuleList!!!");
                        UIManager.Instance.ShowModuleList(messageData);
                    }
                    break;
                // Forwarded even during an animation; data must be an EventListener, and its
                // paramName is passed on.
                case MessageType.ShowModule:
                    Debug.Log(messageData.sender.name + " MessageManager::Process Message ShowModule!!!");
                    SceneManager.Instance.ShowModuleAnimation(((EventListener)messageData.data).paramName);
                    break;
                //透视
                case MessageType.Transparent:
                    // Refused both during an animation and while SceneManager's m_NodeStack holds
                    // any entry; in the second case the toggle is forced off whatever
                    // showWithNothing is.
                    if (SceneManager.Instance.IsAnimation)
                    {
                        if (UIManager.Instance.showWithNothing)
                        {
                            return;
                        }
                        else
                        {
                            messageData.sender.GetComponent<UIToggle>().value = false;
                            return;
                        }
                    }
                    else if (SceneManager.Instance.m_NodeStack.Count != 0)
                    {
                        messageData.sender.GetComponent<UIToggle>().value = false;
                    }
                    else
                    {
                        Debug.Log(messageData.sender.name + " MessageManager::Process Message Transparent!!!");
                        SceneManager.Instance.TransparentCase(messageData);
                    }
                    break;
                //热点字符提示，可以用来做关联，部分热点控制相关联的模块部件
                case MessageType.ShowHotspot:
                    // Refused in the same way as ShowDialog: the toggle is inverted back unless
                    // showWithNothing is set.
                    if (SceneManager.Instance.IsAnimation)
                    {
                        if (UIManager.Instance.showWithNothing)
                        {
                            return;
                        }
                        else
                        {
                            messageData.sender.GetComponent<UIToggle>().value = !messageData.sender.GetComponent<UIToggle>().value;
                            return;
                        }
                    }
                    else
                    {
                        Debug.Log(messageData.sender.name + " MessageManager::Process Message ShowHotspot!!!");
                        SceneManager.Instance.ShowHotspot(messageData);
                    }
                    break;
                // AutoPlay, ShowHotTips, SwitchLanguage, ChangeNodeSetting, SetButtonState and
                // ShowBackBtn are forwarded without the animation check.
                case MessageType.AutoPlay:
                    Debug.Log(messageData.sender.name + " MessageManager::Process Message AutoPlay!!!");
                    SceneManager.Instance.AutoPlayAnimation(messageData);
                    break;
                // Reset, Home, Back and ShowNode are dropped silently during an animation, with no
                // toggle change.
                case MessageType.Reset:
                    if (SceneManager.Instance.IsAnimation)
                    {
                        return;
                    }
                    else
                    {
                        // ResetCamera receives this game object and the name of DoNothing, the
                        // empty method below, along with its other arguments.
                        Debug.Log(messageData.sender.name + " MessageManager::Process Message Reset!!!");
                        //regain initial postion
                        CameraManager.Instance.ResetCamera(1f, this.gameObject, "DoNothing", "test");
                    }
                    break;
                case MessageType.Home:
                    if (SceneManager.Instance.IsAnimation)
                    {
                        return;
                    }
                    else
                    {
                        Debug.Log(messageData.sender.name + " MessageManager::Process Message Home!!!");
                        //back to the top
                        SceneManager.Instance.Home();
                    }
                    break;
                case MessageType.Back:
                    if (SceneManager.Instance.IsAnimation)
                    {
                        return;
                    }
                    else
                    {
                        Debug.Log(messageData.sender.name + " MessageManager::Process Message Back!!!");
                        //back to the parent part
                        SceneManager.Instance.BackAnimation();
                    }
                    break;
                case MessageType.ShowNode:
                    if (SceneManager.Instance.IsAnimation)
                    {
                        return;
                    }
                    else
                    {
                        Debug.Log(messageData.sender.name + " MessageManager::Process Message ShowNode!!!");
                        SceneManager.Instance.ShowNodeAnimation(messageData);
                    }
                    break;
                case MessageType.ShowHotTips:
                    Debug.Log(messageData.sender.name + " MessageManager::Process Message ShowHotTips!!!");
                    HotspotTips.Instance.OnShowPromptWithPos(messageData);
                    break;
                case MessageType.SwitchLanguage:
                    Debug.Log(messageData.sender.name + " MessageManager::Process Message SwitchLanguage!!!");
                    UIManager.Instance.ChangeLanguage(messageData);
                    break;
                // data must be a NodeAnimation; it goes first to UIManager.SetDialogParam and then
                // to SceneManager.SetHotspot.
                case MessageType.ChangeNodeSetting:
                    Debug.Log(messageData.sender.name + " MessageManager::Process Message ChangeIntroParam!!!");
                    UIManager.Instance.SetDialogParam((NodeAnimation)(messageData.data));
                    SceneManager.Instance.SetHotspot((NodeAnimation)(messageData.data));
                    break;
                case MessageType.SetButtonState:
                    Debug.Log(messageData.sender.name + " MessageManager::Process Message SetButtonState!!!");
                    UIManager.Instance.SetBtnState(messageData);
                    break;
                case MessageType.ShowBackBtn:
                    Debug.Log(messageData.sender.name + " MessageManager::Process Message ShowBackBtn!!!");
                    UIManager.Instance.ShowBackBtn(messageData);
                    break;
                // Unhandled types are only logged.
                default:
                    Debug.Log(messageData.sender.name + " MessageManager::There is no such message type!!!");
                    break;
            }
        }

        /// <summary>
        /// Takes one string and does nothing; its name is passed as a string in the Reset case.
        /// </summary>
        private void DoNothing(string s)
        {
        }
    }
}
