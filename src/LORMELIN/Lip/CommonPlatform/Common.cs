/*
 * Provides the shared enums for node actions, levels, buttons, hotspots, messages and callbacks,
 * plus two components that use them. UIManager is a singleton that drives the language-specific
 * UI, dialogs, module list, back button and the introduction, module-list, transparency and
 * hotspot toggles. It takes MessageData payloads whose data field it casts to EventListener,
 * BtnStateParam or bool, and sends ShowHotTips to MessageManager. Awake prepares the language
 * config file, Start shows the Chinese UI, and the first Update with m_ReadXMLInit set reads the
 * saved language; ChangeLanguage is ignored until that read is done. NodeAnimation holds a node's
 * action clips and reports clicks as ShowNode messages carrying itself.
 */
using AnimationOrTween;
using System;
using System.Collections;
using System.IO;
using System.Xml;
using UnityEngine;
using UnityEngine.Networking;


#region Common
namespace LORMELIN.Lip.CommonPlatform
{
    /// <summary>
    /// Kinds of step a NodeActionClip can describe; None is the value a new clip starts with.
    /// </summary>
    public enum ActionType
    {
        Move,
        Rotate,
        Scale,
        Fade,
        SwitchCamera,
        WaitForSeconds,
        Revelution,
        ResetCamera,
        SetCamera,
        None
    }

    /// <summary>
    /// Value kept per node in NodeAnimation.m_NodeLevel.
    /// </summary>
    public enum NodeLevel
    {
        Body,
        FirstLevel,
        SecondLevel,
        ThirdLevel,
        ForthLevel,
        FifthLevel,
        EndLevel
    }

    //模型渲染相关
    public class BtnStateParam
    {
        /// <summary>
        /// Which toggle SetBtnState changes; SetBtnState gets this object back by casting
        /// MessageData.data.
        /// </summary>
        public ButtonType m_ButtonType;
        /// <summary>
        /// The value written to that toggle, and whether the linked panel or hotspots are shown.
        /// </summary>
        public bool m_IsChecked;
        public BtnStateParam(ButtonType buttonType, bool isChecked)
        {
            m_ButtonType = buttonType;
            m_IsChecked = isChecked;
        }
    }
    /// <summary>
    /// SetButtonState and SetBtnState map Introduction to index 0, ModuleList to 1, Transparent to
    /// 2 and Hotspot to 3 of m_ChineseBtn and m_EnglishBtn; neither method has a branch for
    /// AutoPlay.
    /// </summary>
    public enum ButtonType
    {
        Introduction,
        ModuleList,
        Hotspot,
        AutoPlay,
        Transparent
    }

    /// <summary>
    /// Value kept per node in NodeAnimation.m_HotspotType.
    /// </summary>
    public enum HotspotType
    {
        RackBody,
        ComputingNode,
        ManageNode,
        NetworkNode,
        FanNode,
        PowerNode,
        Density,
        Reliable,
        CentrallyPower,
        CentrallyHeat,
        UnityManage,
        ComputingNodeA,
        ComputingNodeB,
        ComputingNodeC,
        ComputingNodeD,
        ComputingNodeE,
        StorageNode,
        StorageContrlNode,
        BIONode,
        EIONode,
        None
    }

    /// <summary>
    /// Keys passed to MessageManager.Instance.ProcessMessage; in this file ShowHotTips is sent from
    /// UIManager.Update and ShowNode from NodeAnimation.OnClick.
    /// </summary>
    public enum MessageType
    {
        ShowDialog,
        ShowModuleList,
        ShowModule,
        Transparent,
        ShowHotspot,
        AutoPlay,
        Reset,
        Home,
        Back,
        SwitchLanguage,
        ShowNode,
        ShowHotTips,
        ChangeNodeSetting,
        SetButtonState,
        ShowBackBtn
    }

    /// <summary>
    /// Value kept per clip in NodeActionClip.m_CallBackEvent; None is what a new clip starts with.
    /// </summary>
    public enum CallbackEvent
    {
        HideSelf,  //隐藏自己在执行同级节点
        ShowSelf,  //显示自己在执行同级节点
        HideRest,  //隐藏其他同级节点在执行这个节点
        ShowRest,  //显示其他同级节点在执行这个节点
        Continue,  //执行这个节点结束之后继续执行下一个节点分支左右
        Interrupt,  //执行完该节点之后就中断流程
        EndAnimation,  //流程结束，设置按钮状态
        HideIntro,  //隐藏当前介绍
        ShowIntro,  //显示当前介绍
        None  //不触发事件
    }
    #endregion

    #region UIManager
    /// <summary>
    /// Exactly one active set of language buttons is kept, and the toggle states are copied across
    /// whenever the language switches.
    /// </summary>
    public class UIManager : MonoBehaviour
    {
        #region  Inspector
        /// <summary>
        /// When true, the next Update reads the language config once and clears this flag; setting
        /// it true again makes the config be read again.
        /// </summary>
        public bool m_ReadXMLInit = true;

        /// <summary>
        /// Dialogs are told apart by GameObject name; ShowDialog and ShowDialogByName turn on the
        /// ones with the matching name and turn every other one off.
        /// </summary>
        [SerializeField]
        GameObject[] m_PopDialog;
        [SerializeField]
        GameObject m_ModuleList;
        /// <summary>
        /// m_ChineseBtn and m_EnglishBtn run in parallel: ShowChineseUI indexes m_EnglishBtn with
        /// m_ChineseBtn's length, so m_EnglishBtn needs at least as many entries. The elements used
        /// here need a UIToggle, and indices 0 to 3 are read directly.
        /// </summary>
        [SerializeField]
        GameObject[] m_ChineseBtn;
        [SerializeField]
        GameObject[] m_EnglishBtn;
        /// <summary>
        /// Its UIToggle value true stands for Chinese; ReadLanguageXML sets it from the saved
        /// config.
        /// </summary>
        [SerializeField]
        GameObject m_LanguageBtn;
        /// <summary>
        /// Optional; ShowBackButton does nothing while it is unassigned.
        /// </summary>
        [SerializeField]
        GameObject m_BackBtn;
        #endregion

        #region fields
        /// <summary>
        /// Cached by the Instance getter.
        /// </summary>
        private static UIManager instance = null;
        /// <summary>
        /// Name of the dialog that ShowDialogByName shows; SetDialogIntroParam replaces it.
        /// </summary>
        private string m_IntroName = "Introduction";
        /// <summary>
        /// Starts as Chinese until ReadLanguageXML loads the saved choice.
        /// </summary>
        private bool isChineseLanguage = true;

        /// <summary>
        /// Set by OnGUI on a double mouse-down.
        /// </summary>
        private bool m_DoubleClick;
        /// <summary>
        /// Time of the last touch that began, used for the 0.3 second double-tap window.
        /// </summary>
        private float m_LastTime;
        #endregion

        #region propreties
        /// <summary>
        /// Returns the cached instance; if there is none, it finds one in the scene, and if that
        /// fails it creates a GameObject named UIManager with the component added.
        /// </summary>
        public static UIManager Instance
        {
            get
            {
                if (!instance)
                {
                    instance = FindObjectOfType(typeof(UIManager)) as UIManager;
                    if (!instance)
                    {
                        GameObject obj = new GameObject();
                        obj.name = "UIManager";
                        instance = obj.AddComponent(typeof(UIManager)) as UIManager;
                    }
                }
                return instance;
            }
        }

        public bool IsChineseLanguage
        {
            get
            {
                return isChineseLanguage;
            }
        }
        #endregion

        /// <summary>
        /// Filled by tag in Awake; FindGameObjectsWithTag returns only active objects, so tagged
        /// objects that are inactive at that time are never toggled.
        /// </summary>
        GameObject[] m_ChineseUI;
        GameObject[] m_EnglishUI;

        /// <summary>
        /// Assigned only on Android, where it points at the copy of the config in
        /// persistentDataPath.
        /// </summary>
        string m_xmlLanguagePath;
        /// <summary>
        /// Set true only around this class's own toggle writes and reset to false right after, so
        /// it reads true only during those writes.
        /// </summary>
        public bool showWithNothing = false;  //隐藏时不执行事件

        /// <summary>
        /// ChangeLanguage returns early until ReadLanguageXML sets this, so no language is written
        /// to the config before the saved one has been read.
        /// </summary>
        bool m_IsInitLanguage = false;

        /// <summary>
        /// Nothing in this class sets it true; Update only reads it and clears it in the touch
        /// branch.
        /// </summary>
        public static bool m_isOnUIOrHot = false;  //检测是否点击在UI上或者热点上，点击在UI或者热点上就隐藏热点提示

        #region Method

        /// <summary>
        /// Switches to fullscreen at the current size and collects the tagged language UI. On
        /// Android it copies the packaged config to persistentDataPath, and on WebGL it creates a
        /// text config holding "1" if none exists.
        /// </summary>
        void Awake()
        {
            Screen.fullScreen = true;
            Screen.SetResolution(Screen.width, Screen.height, true);

            m_ChineseUI = GameObject.FindGameObjectsWithTag("UI_CN");
            m_EnglishUI = GameObject.FindGameObjectsWithTag("UI_EN");

            if (Application.platform == RuntimePlatform.Android)
            {
                m_xmlLanguagePath = Application.persistentDataPath + "/LanguageConfig.xml";
                // The copy is made only when none exists yet, so a language saved by
                // WriteLaguageToXML survives restarts.
                if (!File.Exists(m_xmlLanguagePath))
                {
                    string filePath = Application.streamingAssetsPath + "/LanguageConfig.xml";
                    // The packaged file sits inside the APK, which only UnityWebRequest reads.
                    UnityWebRequest request = UnityWebRequest.Get(filePath);
                    request.SendWebRequest();
                    // Spins until the request completes, so the copy is written before Update
                    // reads the file.
                    while (!request.isDone)
                    {
                    }
                    File.WriteAllBytes(m_xmlLanguagePath, request.downloadHandler.data);
                }
            }

            if (Application.platform == RuntimePlatform.WebGLPlayer)
            {
                if (!File.Exists(Application.persistentDataPath + "//" + "LanguageConfig.txt"))
                {
                    // "1" is what ReadLanguageXML treats as Chinese, so a first WebGL run starts
                    // in Chinese.
                    CreateFile(Application.persistentDataPath, "LanguageConfig.txt", "1");
                }
            }
        }

        /// <summary>
        /// Shows the Chinese UI before any config has been read; the first Update may switch it to
        /// English through ReadLanguageXML.
        /// </summary>
        void Start()
        {
            ShowChineseUI(true);
        }

        /// <summary>
        /// on UI or on HotSpot, when user double click, dialog or moudle list not show
        /// </summary>
        void Update()
        {
            if (m_ReadXMLInit)
            {
                // Cleared before the read, so an exception from ReadLanguageXML does not make it
                // retry every frame.
                m_ReadXMLInit = false;
                ReadLanguageXML();
            }

            if (Application.platform == RuntimePlatform.WebGLPlayer || Application.platform == RuntimePlatform.Android)
            {
                // Only single-finger touches count; with two or more fingers the branch is
                // skipped.
                if (Input.touchCount == 1)
                {
                    if (Input.GetTouch(0).phase == TouchPhase.Began && !m_isOnUIOrHot)  //点击在模型上
                    {
                        // Two touches on the model within 0.3 seconds flip the introduction
                        // toggle. For example, taps at 5.00 and 5.25 give 0.25, which is within
                        // the window; a third tap at 5.50 is 0.25 after the second and flips it
                        // again.
                        if ((Time.time - m_LastTime) <= 0.3f)
                        {
                            InitDialogButton();
                        }
                        m_LastTime = Time.time;
                    }
                    else if (Input.GetTouch(0).phase == TouchPhase.Began && m_isOnUIOrHot)  //点击在UI或者热点上
                    {
                        // An empty HotspotTipsParam goes out with ShowHotTips; on desktop the same
                        // message follows every left-button release.
                        HotspotTipsParam param = new HotspotTipsParam(string.Empty);
                        MessageData hotspotMessageData = new MessageData(this.gameObject, param);
                        MessageManager.Instance.ProcessMessage(MessageType.ShowHotTips, hotspotMessageData);
                        m_isOnUIOrHot = false;
                        // The time is updated here as well, so a tap on the model within 0.3
                        // seconds after a UI tap also counts as a double tap.
                        m_LastTime = Time.time;
                    }
                }
            }
            else
            {
                // Escape exits the application on every platform that does not take the touch
                // branch.
                if (Input.GetKeyDown(KeyCode.Escape))
                {
                    Application.Quit();
                }

                if (Input.GetMouseButtonUp(0))
                {
                    HotspotTipsParam param = new HotspotTipsParam(string.Empty);
                    MessageData hotspotMessageData = new MessageData(this.gameObject, param);
                    MessageManager.Instance.ProcessMessage(MessageType.ShowHotTips, hotspotMessageData);
                }

                // m_DoubleClick is set in OnGUI, which can run several times per frame; it is read
                // and cleared here in Update.
                if (m_DoubleClick && !m_isOnUIOrHot)
                {
                    InitDialogButton();
                }
                // Cleared every frame, so a double click counts only in the Update right after it
                // and is dropped if it landed on UI or a hotspot.
                m_DoubleClick = false;
            }
        }

        /// <summary>
        /// Runs only for non-touch input handling in practice, since Update reads m_DoubleClick
        /// only outside WebGL and Android.
        /// </summary>
        void OnGUI()
        {
            //检査鼠标双击
            Event e = Event.current;
            // Only a double mouse-down sets the flag; the layout and repaint events that follow in
            // the same frame leave it for the next Update.
            if (e.isMouse && e.type == EventType.MouseDown && e.clickCount == 2)
            {
                m_DoubleClick = true;
            }

        }

        /// <summary>
        /// Flips index 0, the introduction toggle, of whichever language set is active.
        /// </summary>
        public void InitDialogButton()
        {
            if (IsChineseLanguage)
            {
                m_ChineseBtn[0].GetComponent<UIToggle>().value = !m_ChineseBtn[0].GetComponent<UIToggle>().value;
            }
            else
            {
                m_EnglishBtn[0].GetComponent<UIToggle>().value = !m_EnglishBtn[0].GetComponent<UIToggle>().value;
            }
        }

        /// <summary>
        /// show dialog
        /// </summary>
        /// <param name="messageData"></param>
        public void ShowDialog(MessageData messageData)
        {
            // The payload is an EventListener: paramName picks the dialog by name and
            // IsCheckedValue decides whether it is shown. For example, "Introduction" with true
            // shows that dialog and turns every other one off.
            if (messageData.data == null) return;

            EventListener data = (EventListener)messageData.data;

            if (m_PopDialog.Length == 0) return;
            for (int i = 0; i < m_PopDialog.Length; i++)
            {
                if (m_PopDialog[i].name == data.paramName)
                {
                    m_PopDialog[i].SetActive(data.IsCheckedValue);
                }
                else
                {
                    m_PopDialog[i].SetActive(false);
                }
            }
        }

        /// <summary>
        /// Like ShowDialog, but the dialog is chosen by m_IntroName.
        /// </summary>
        private void ShowDialogByName(bool isShow)
        {
            for (int i = 0; i < m_PopDialog.Length; i++)
            {
                if (m_PopDialog[i].name == m_IntroName)
                {
                    m_PopDialog[i].SetActive(isShow);
                }
                else
                {
                    m_PopDialog[i].SetActive(false);
                }
            }
        }

        private void HideAllDialog()
        {
            for(int tDialogIndex = 0; tDialogIndex < m_PopDialog.Length; ++tDialogIndex)
            {
                m_PopDialog[tDialogIndex].SetActive(false);
            }
        }

        /// <summary>
        /// show module list
        /// </summary>
        /// <param name="messageData"></param>
        public void ShowModuleList(MessageData messageData)
        {
            // The payload is an EventListener; its IsCheckedValue becomes the module list's active
            // state.
            if (messageData.data == null) return;
            EventListener data = (EventListener)messageData.data;
            if (m_ModuleList == null) return;
            m_ModuleList.SetActive(data.IsCheckedValue);
        }

        public void ShowModuleListWithBool(bool isShow)
        {
            if (m_ModuleList == null) return;
            m_ModuleList.SetActive(isShow);
        }

        /// <summary>
        /// set trigger param
        /// </summary>
        /// <param name="nodeAnimation"></param>
        public void SetDialogParam(NodeAnimation nodeAnimation)
        {
            // Routes the node's introduction name to both language buttons through
            // SetDialogIntroParam.
            SetDialogIntroParam(nodeAnimation.m_IntroductionName);
        }

        /// <summary>
        /// set Introduction dialog param
        /// </summary>
        /// <param name="introName"></param>
        public void SetDialogIntroParam(string introName)
        {
            // A button is updated only if it has both an EventListener and a UIToggle and its
            // event type is ShowDialog; m_IntroName changes only if at least one button qualifies.
            if (m_ChineseBtn[0].GetComponent<EventListener>() != null && m_ChineseBtn[0].GetComponent<UIToggle>() != null && m_ChineseBtn[0].GetComponent<EventListener>().EventType == MessageType.ShowDialog)
            {
                m_ChineseBtn[0].GetComponent<EventListener>().paramName = introName;
                m_IntroName = introName;
            }

            if (m_EnglishBtn[0].GetComponent<EventListener>() != null && m_EnglishBtn[0].GetComponent<UIToggle>() != null && m_EnglishBtn[0].GetComponent<EventListener>().EventType == MessageType.ShowDialog)
            {
                m_EnglishBtn[0].GetComponent<EventListener>().paramName = introName;
                m_IntroName = introName;
            }
        }

        /// <summary>
        /// 设置按钮状态
        /// </summary>
        /// <param name="button"></param>
        /// <param name="val"></param>
        public void SetButtonState(ButtonType button, bool val)
        {
            // Each branch raises showWithNothing around its toggle write, applies the matching
            // scene or panel change, and then resets the flag.
            if (button == ButtonType.Introduction)
            {
                if (isChineseLanguage)
                {
                    showWithNothing = true;
                    m_ChineseBtn[0].GetComponent<UIToggle>().value = val;
                    ShowDialogByName(val);
                }
                else
                {
                    showWithNothing = true;
                    m_EnglishBtn[0].GetComponent<UIToggle>().value = val;
                    ShowDialogByName(val);
                }
                showWithNothing = false;
            }
            else if (button == ButtonType.Hotspot)
            {
                if (isChineseLanguage)
                {
                    showWithNothing = true;
                    m_ChineseBtn[3].GetComponent<UIToggle>().value = val;
                    SceneManager.Instance.ShowHotspotGameObject(val);
                }
                else
                {
                    showWithNothing = true;
                    m_EnglishBtn[3].GetComponent<UIToggle>().value = val;
                    SceneManager.Instance.ShowHotspotGameObject(val);
                }
                showWithNothing = false;
            }
            else if (button == ButtonType.ModuleList)
            {
                if (isChineseLanguage)
                {
                    showWithNothing = true;
                    m_ChineseBtn[1].GetComponent<UIToggle>().value = val;
                    ShowModuleListWithBool(val);
                }
                else
                {
                    showWithNothing = true;
                    m_EnglishBtn[1].GetComponent<UIToggle>().value = val;
                    ShowModuleListWithBool(val);
                }
                showWithNothing = false;
            }
            else if (button == ButtonType.Transparent)
            {
                showWithNothing = true;
                if (isChineseLanguage)
                {
                    showWithNothing = true;
                    m_ChineseBtn[2].GetComponent<UIToggle>().value = val;
                    SceneManager.Instance.TransparentCaseWithBool(val);
                }
                else
                {
                    showWithNothing = true;
                    m_EnglishBtn[2].GetComponent<UIToggle>().value = val;
                    SceneManager.Instance.TransparentCaseWithBool(val);
                }
                showWithNothing = false;
            }
        }

        public void SetBtnState(MessageData messageData)
        {
            // Works like SetButtonState without raising showWithNothing; for Transparent it only
            // sets the toggle and calls no SceneManager method.
            if (messageData.data == null) return;

            // The cast throws if the payload is not a BtnStateParam.
            BtnStateParam param = (BtnStateParam)messageData.data;
            if (param.m_ButtonType == ButtonType.Introduction)
            {
                if (isChineseLanguage)
                {
                    m_ChineseBtn[0].GetComponent<UIToggle>().value = param.m_IsChecked;
                    ShowDialogByName(param.m_IsChecked);
                }
                else
                {
                    m_EnglishBtn[0].GetComponent<UIToggle>().value = param.m_IsChecked;
                    ShowDialogByName(param.m_IsChecked);
                }
            }
            else if (param.m_ButtonType == ButtonType.Hotspot)
            {
                if (isChineseLanguage)
                {
                    m_ChineseBtn[3].GetComponent<UIToggle>().value = param.m_IsChecked;
                    SceneManager.Instance.ShowHotspotGameObject(param.m_IsChecked);
                }
                else
                {
                    m_EnglishBtn[3].GetComponent<UIToggle>().value = param.m_IsChecked;
                    SceneManager.Instance.ShowHotspotGameObject(param.m_IsChecked);
                }
            }
            else if (param.m_ButtonType == ButtonType.ModuleList)
            {
                if (isChineseLanguage)
                {
                    m_ChineseBtn[1].GetComponent<UIToggle>().value = param.m_IsChecked;
                    ShowModuleListWithBool(param.m_IsChecked);
                }
                else
                {
                    m_EnglishBtn[1].GetComponent<UIToggle>().value = param.m_IsChecked;
                    ShowModuleListWithBool(param.m_IsChecked);
                }
            }
            else if(param.m_ButtonType == ButtonType.Transparent)
            {
                if (isChineseLanguage)
                {
                    m_ChineseBtn[2].GetComponent<UIToggle>().value = param.m_IsChecked;
                }
                else
                {
                    m_EnglishBtn[2].GetComponent<UIToggle>().value = param.m_IsChecked;
                }
            }

        }

        /// <summary>
        /// Change language
        /// </summary>
        /// <param name="messageData"></param>
        public void ChangeLanguage(MessageData messageData)
        {
            if (messageData.data == null) return;
            // Requests that arrive before ReadLanguageXML has finished are ignored.
            if (!m_IsInitLanguage) return;

            EventListener data = (EventListener)messageData.data;
            // A checked language toggle means Chinese.
            isChineseLanguage = data.IsCheckedValue;

            ShowChineseUI(isChineseLanguage);

            // The new choice is saved at once through the platform-specific writer.
            WriteLaguageToXML();
        }

        /// <summary>
        /// show chinese UI
        /// </summary>
        /// <param name="value"></param>
        void ShowChineseUI(bool value)
        {
            // Tagged Chinese UI takes the value, and tagged English UI takes its opposite.
            for (int current = 0; current < m_ChineseUI.Length; current++)
            {
                m_ChineseUI[current].SetActive(value);
            }

            for (int current = 0; current < m_EnglishUI.Length; current++)
            {
                m_EnglishUI[current].SetActive(!value);
            }

            if (value)
            {
                for (int current = 0; current < m_ChineseBtn.Length; current++)
                {
                    showWithNothing = true;
                    // Copies each toggle state from the set being hidden to the set being shown,
                    // so both languages show the same state; showWithNothing is raised only around
                    // the copy.
                    m_ChineseBtn[current].GetComponent<UIToggle>().value = m_EnglishBtn[current].GetComponent<UIToggle>().value;
                    showWithNothing = false;

                    m_ChineseBtn[current].SetActive(true);
                    m_EnglishBtn[current].SetActive(false);
                }
            }
            else
            {
                for (int current = 0; current < m_ChineseBtn.Length; current++)
                {
                    showWithNothing = true;
                    m_EnglishBtn[current].GetComponent<UIToggle>().value = m_ChineseBtn[current].GetComponent<UIToggle>().value;
                    showWithNothing = false;

                    m_ChineseBtn[current].SetActive(false);
                    m_EnglishBtn[current].SetActive(true);
                }

            }
        }

        /// <summary>
        /// 设置返回按钮隐藏显示
        /// </summary>
        /// <param name="messageData"></param>
        public void ShowBackBtn(MessageData messageData)
        {
            if (messageData.data == null) return;

            // The payload must be a boxed bool, or the cast throws.
            bool isShow = (bool)messageData.data;
            ShowBackButton(isShow);
        }

        public void ShowBackButton(bool isShow)
        {
            if (m_BackBtn != null)
            {
                m_BackBtn.SetActive(isShow);
            }
        }

        /// <summary>
        /// create text file
        /// </summary>
        /// <param name="path">path</param>
        /// <param name="name">file :name</param>
        /// <param name="info">content</param>
        void CreateFile(string path, string name, string info)
        {
            StreamWriter sw;
            FileInfo t = new FileInfo(path + "//" + name);
            // If the file exists, the text is appended rather than replacing it, so
            // WriteLaguageToXML deletes the file first to keep a single line.
            if (!t.Exists)
            {
                sw = t.CreateText();
            }
            else
            {
                sw = t.AppendText();
            }
            sw.WriteLine(info);
            sw.Close();
            sw.Dispose();
        }

        /// <summary>
        /// load file
        /// </summary>
        /// <param name="path">path</param>
        /// <param name="name">file name</param>
        /// <returns></returns>
        ArrayList LoadFile(string path, string name)
        {
            StreamReader sr = null;
            try
            {
                // Any failure to open the file yields null instead of a list.
                sr = File.OpenText(path + "//" + name);
            }
            catch (System.Exception)
            {
                return null;
            }
            string line;
            ArrayList arrlist = new ArrayList();
            // Each line becomes one string element, in file order.
            while ((line = sr.ReadLine()) != null)
            {
                arrlist.Add(line);
            }
            sr.Close();
            sr.Dispose();
            return arrlist;
        }

        /// <summary>
        /// read language xml
        /// </summary>
        public void ReadLanguageXML()
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                // Expects a Language root element with a Chinese child; the inner text "1" means
                // Chinese and any other text means English. With XmlResolver set to null, no
                // external resources are resolved while loading.
                xmlDoc.Load(m_xmlLanguagePath);
                XmlNode rootNode = xmlDoc.SelectSingleNode("Language");
                XmlNode chineseNode = rootNode.SelectSingleNode("Chinese");

                if (chineseNode.InnerText == "1")
                {
                    isChineseLanguage = true;
                }
                else
                {
                    isChineseLanguage = false;
                }

            }
            else if (Application.platform == RuntimePlatform.WebGLPlayer)
            {
                ArrayList arrayList = LoadFile(Application.persistentDataPath, "LanguageConfig.txt");
                // Only the first line of the text file is read; "1" means Chinese.
                string language = (string)arrayList[0];
                if (language == "1")
                {
                    isChineseLanguage = true;
                }
                else
                {
                    isChineseLanguage = false;
                }
            }
            else
            {
                // Other platforms read the config straight from streamingAssetsPath.
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(Application.streamingAssetsPath + "/" + "LanguageConfig.xml");
                XmlNode rootNode = xmlDoc.SelectSingleNode("Language");
                XmlNode chineseNode = rootNode.SelectSingleNode("Chinese");

                if (chineseNode.InnerText == "1")
                {
                    isChineseLanguage = true;
                }
                else
                {
                    isChineseLanguage = false;
                }
            }

            // The toggle and UI follow the loaded value only when m_LanguageBtn is assigned;
            // either way m_IsInitLanguage is set, which opens ChangeLanguage.
            if (m_LanguageBtn != null)
            {
                m_LanguageBtn.GetComponent<UIToggle>().value = isChineseLanguage;
                ShowChineseUI(isChineseLanguage);
            }
            m_IsInitLanguage = true;
        }

        /// <summary>
        /// Write language to XML file
        /// </summary>
        private void WriteLaguageToXML()
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                // Each branch writes the current language as "1" or "0" to the same store that
                // ReadLanguageXML reads on that platform.
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                string path = Application.streamingAssetsPath + "/LanguageConfig.xml";
                path = m_xmlLanguagePath;

                // On Android the writable copy made in Awake is updated.
                xmlDoc.Load(path);
                XmlNode rootNode = xmlDoc.SelectSingleNode("Language");
                XmlNode chineseNode = rootNode.SelectSingleNode("Chinese");

                if (isChineseLanguage)
                {
                    chineseNode.InnerText = "1";
                }
                else
                {
                    chineseNode.InnerText = "0";
                }
                xmlDoc.Save(path);

            }
            else if (Application.platform == RuntimePlatform.WebGLPlayer)
            {
                // The old file is deleted first because CreateFile appends to an existing file.
                DeleteFile(Application.persistentDataPath, "LanguageConfig.txt");
                if (isChineseLanguage)
                {
                    CreateFile(Application.persistentDataPath, "LanguageConfig.txt", "1");
                }
                else
                {
                    CreateFile(Application.persistentDataPath, "LanguageConfig.txt", "0");
                }
            }
            else
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                // Outside Android and WebGL the file in streamingAssetsPath is overwritten in
                // place.
                string path = Application.streamingAssetsPath + "/" + "LanguageConfig.xml";
                xmlDoc.Load(path);
                XmlNode rootNode = xmlDoc.SelectSingleNode("Language");
                XmlNode chineseNode = rootNode.SelectSingleNode("Chinese");

                if (isChineseLanguage)
                {
                    chineseNode.InnerText = "1";
                }
                else
                {
                    chineseNode.InnerText = "0";
                }
                xmlDoc.Save(path);
            }
        }

        /// <summary>
        /// delete file
        /// </summary>
        /// <param name="path">path</param>
        /// <param name="name">file name</param>
        private void DeleteFile(string path, string name)
        {
            File.Delete(path + "//" + name);
        }
        #endregion
    }
    #endregion

    #region NodeAnimation
    internal delegate void dgtCallBack(NodeActionClip ActionClip);

    /// <summary>
    /// Serializable so clips can be edited on a NodeAnimation in the inspector.
    /// </summary>
    [System.Serializable]
    public class NodeActionClip
    {
        public GameObject m_Actor;
        public ActionType m_ActionType;
        public Vector3 m_Change;
        public float m_Duration;
        public CallbackEvent m_CallBackEvent;

        /// <summary>
        /// Stored with the clip and defaulting to 0 like the duration.
        /// </summary>
        public float m_DelayTime;

        /// <summary>
        /// A new clip has no actor, action type None, no change, zero duration and delay, and
        /// callback None.
        /// </summary>
        public NodeActionClip()
        {
            m_Actor = null;
            m_ActionType = ActionType.None;
            m_Change = Vector3.zero;
            m_Duration = 0;
            m_CallBackEvent = CallbackEvent.None;

            m_DelayTime = 0;
        }
    }

    /// <summary>
    /// ExecuteInEditMode lets OnEnable run in the editor, so m_ActionClip is filled in while
    /// editing.
    /// </summary>
    [ExecuteInEditMode]
    public class NodeAnimation : MonoBehaviour
    {
        /// <summary>
        /// module level
        /// </summary>
        public NodeLevel m_NodeLevel;
        /// <summary>
        /// node action clip
        /// </summary>
        public NodeActionClip[] m_ActionClip;

        public HotspotType m_HotspotType;

        /// <summary>
        /// introduction name
        /// </summary>
        public string m_IntroductionName;

        /// <summary>
        /// Write-only: true disables the node's BoxCollider and false enables it; nodes without one
        /// are left alone.
        /// </summary>
        public bool IsLockNodeEvent
        {
            set
            {
                if (gameObject.GetComponent<BoxCollider>() != null)
                {
                    gameObject.GetComponent<BoxCollider>().enabled = !value;
                }
            }
        }

        /// <summary>
        /// Ensures m_ActionClip holds at least one clip by replacing a null or empty array with one
        /// default clip.
        /// </summary>
        public void UpdateNodeAnimation()
        {
            if (m_ActionClip == null || m_ActionClip.Length == 0)
            {
                m_ActionClip = new NodeActionClip[1] { new NodeActionClip() };
            }
        }

        void OnEnable()
        {
            UpdateNodeAnimation();
        }


        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }

        /// <summary>
        /// On click method
        /// </summary>
        public void OnClick()
        {
            // Sends ShowNode with this component as the payload.
            MessageData messageData = new MessageData(this.gameObject, this);
            MessageManager.Instance.ProcessMessage(MessageType.ShowNode, messageData);
        }

        /// <summary>
        /// Called when the component is added or reset in the editor, so a fresh node starts with
        /// one default clip.
        /// </summary>
        void Reset()
        {
            UpdateNodeAnimation();
        }
    }
    #endregion
}
