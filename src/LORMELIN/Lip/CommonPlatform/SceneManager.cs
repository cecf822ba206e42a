/*
 * Drives a node-based presentation in a scene. A node click arrives as a message, and that node's
 * NodeActionClip list plays in batches through iTween tweens, camera moves and timed Invoke calls.
 * Each clip's completion callback then decides whether to start the next batch, pause, or finish
 * the node. Tween completions come back through AnimationClipEnd and a delegate table, while
 * camera and wait completions call methods by name, which is why most callbacks exist in a
 * clip-taking form and a NoParam form. m_CurrentNodeStack tracks the playing node and its clip
 * index, and m_NodeStack keeps nodes paused at an Interrupt so that back, home, auto play and
 * module jumps can resume them later. It also toggles transparent materials together with the
 * camera background, and shows hotspots filtered by type and parent node.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace LORMELIN.Lip.CommonPlatform
{
	public class SceneManager : MonoBehaviour 
	{
        /// <summary>
        /// Tolerance used in place of zero: tests written as value &gt; PRECISION accept zero and
        /// positive values, and value &lt;= PRECISION catches only values clearly below zero.
        /// </summary>
        public const float PRECISION = -0.000001f;
        private static SceneManager instance;
		/// <summary>
		/// Nodes that auto play clicks in order, indexed by m_NodeListIndex; after the last entry,
		/// play wraps back to index 0.
		/// </summary>
		public NodeAnimation[] m_NodeAnimationList;
        /// <summary>
        /// Every TransparentBody found under this object in Awake; TransparentCase switches all
        /// their materials together.
        /// </summary>
        private TransparentBody[] m_Body;
        private bool m_IsTransparent = false;
        /// <summary>
        /// Every NodeAnimation found under this object in Awake; used to set lock flags by level,
        /// for HideRest and ShowRest, and for lookup by GameObject name.
        /// </summary>
        private NodeAnimation[] m_Node;
        /// <summary>
        /// Nodes paused at an Interrupt callback, newest on top. Interrupt pushes the current node,
        /// and EndAnimation pops it and resumes or re-pushes the one beneath, so the stack unwinds
        /// one level per finished node.
        /// </summary>
        public System.Collections.Generic.Stack<NodeStack> m_NodeStack = new System.Collections.Generic.Stack<NodeStack>();
        /// <summary>
        /// The node now playing plus the index of its next clip; replaced by ShowNodeAnimation or
        /// by an entry popped in EndAnimation.
        /// </summary>
        private NodeStack m_CurrentNodeStack = null;
        /// <summary>
        /// When set, Interrupt points are passed straight through and a finished node leads on to
        /// the next stacked or listed node.
        /// </summary>
        private bool m_IsAutoPlay = false;
        /// <summary>
        /// Position in m_NodeAnimationList for auto play. -1 means no entry picked yet, and
        /// BackAnimation sets it back to -1 so auto play later starts from the first entry.
        /// </summary>
        private int m_NodeListIndex = -1;
        /// <summary>
        /// True from a node's first batch until an Interrupt outside auto play or EndAnimation;
        /// AutoPlayAnimation reads it to decide whether a paused node must be continued.
        /// </summary>
        private bool m_IsAnimation = false;
        private bool m_IsRevelution = false;
        /// <summary>
        /// Set by BackAnimation. When an end-level node finishes, EndAnimation reads it to return
        /// to the node below it on the stack.
        /// </summary>
        private bool m_IsBack = false;
        private Hotspot[] m_Hotspot;
        /// <summary>
        /// m_HotspotType and m_HotspotParent form the filter ShowHotspotGameObject applies.
        /// ResetHotspot restores the rack-body defaults and SetHotspot takes them from a node.
        /// </summary>
        private HotspotType m_HotspotType;
        [SerializeField]
        private GameObject m_HotspotBody;
        private GameObject m_HotspotParent;
        /// <summary>
        /// m_IsShowModule and m_NodeAnimationNext hold a pending jump from ShowModuleAnimation,
        /// which EndAnimation carries out once Home has unwound the stack.
        /// </summary>
        private bool m_IsShowModule = false;
        private NodeAnimation m_NodeAnimationNext = null;
        /// <summary>
        /// Set by Home while the stack is unwound; EndAnimation keeps resuming stacked nodes until
        /// none remain, then clears it.
        /// </summary>
        private bool m_IsHome = false;

        /// <summary>
        /// Lazy singleton: the first access looks for a SceneManager already in the scene and only
        /// otherwise adds one to a new GameObject. A created instance has no children, so the
        /// arrays Awake fills stay empty.
        /// </summary>
        public static SceneManager Instance
        {
			get
			{
				if(!instance)
				{
					instance = FindObjectOfType(typeof(SceneManager)) as SceneManager;
					if(!instance)
					{
						instance = new GameObject("SceneManager").AddComponent(typeof(SceneManager)) as SceneManager;
					}
				}
				return instance;
			}
		}

		void Awake()
		{
            // GetComponentsInChildren without the includeInactive argument skips inactive
            // children, so only bodies, nodes and hotspots active at Awake are ever handled here.
            m_Body = this.gameObject.GetComponentsInChildren<TransparentBody>();
            m_Node = this.gameObject.GetComponentsInChildren<NodeAnimation>(); 	
            m_Hotspot = this.gameObject.GetComponentsInChildren<Hotspot>();
            // The hotspot filter starts at its defaults before any node sets it.
            ResetHotspot();
        }

        void Start()
        {
            // All hotspots start hidden; ShowHotspot later shows only the filtered ones.
            HideHotspot();
        }

        /// <summary>
        /// Handles the transparency toggle message. A checked value gives a black camera background
        /// with the background object hidden and transparent materials on every body; unchecked
        /// restores white and the background. The flag is recorded so ShowNodeAnimation can switch
        /// the transparency button off.
        /// </summary>
        public void TransparentCase(MessageData messageData)
        {
            if (messageData.data == null)
            {
                return;
            }

            EventListener obj = (EventListener)messageData.data;
            
            if (obj.IsCheckedValue)
            {
                CameraManager.Instance.mCurrentCamera.GetComponent<Camera>().backgroundColor = Color.black;
                CameraManager.Instance.mCurrentCamera.GetComponent<CameraAnimation>().mBackground.SetActive(false);
            }
            else
            {
                CameraManager.Instance.mCurrentCamera.GetComponent<Camera>().backgroundColor = Color.white;
                CameraManager.Instance.mCurrentCamera.GetComponent<CameraAnimation>().mBackground.SetActive(true);
            }
			for(int i = 0;i < m_Body.Length; ++i)
			{
				m_Body[i].TransparentCaseByMaterial(obj.IsCheckedValue);
			}

            m_IsTransparent = obj.IsCheckedValue;
        }
		
        /// <summary>
        /// Same effect as TransparentCase, for callers that already hold the bool rather than a
        /// message.
        /// </summary>
        public void TransparentCaseWithBool(bool val)
        {
            if (val)
            {
                CameraManager.Instance.mCurrentCamera.GetComponent<Camera>().backgroundColor = Color.black;
                CameraManager.Instance.mCurrentCamera.GetComponent<CameraAnimation>().mBackground.SetActive(false);
            }
            else
            {
                CameraManager.Instance.mCurrentCamera.GetComponent<Camera>().backgroundColor = Color.white;
                CameraManager.Instance.mCurrentCamera.GetComponent<CameraAnimation>().mBackground.SetActive(true);
            }
            for (int i = 0; i < m_Body.Length; ++i)
            {
                m_Body[i].TransparentCaseByMaterial(val);
            }

            m_IsTransparent = val;
        }

        public bool IsAnimation
        {
            get { return m_IsAnimation; }
        }

		/// <summary>
		/// Starts a clicked node. Clicking the end-level node that is already current resumes it
		/// from its stored clip index instead of restarting it. Otherwise a node with clips gets a
		/// fresh NodeStack, all nodes are locked and the first batch plays. The buttons are
		/// switched off before the empty-clip check, so a node without clips still leaves them off.
		/// </summary>
		public void ShowNodeAnimation(MessageData messageData)
		{
            if (messageData.data == null)
            {
                return;
            }
            Debug.Log("SceneManager ShowNodeAnimation: " + messageData.sender.name);

            NodeAnimation currentNode = (NodeAnimation)messageData.data;
            if(m_IsTransparent)
            {
                UIManager.Instance.SetButtonState(ButtonType.Transparent, false);
            }
            UIManager.Instance.SetButtonState(ButtonType.Hotspot, false);
            UIManager.Instance.SetButtonState(ButtonType.Introduction, false);
            UIManager.Instance.SetButtonState(ButtonType.ModuleList, false);

            // A repeat click on the current end-level node, for example after an Interrupt paused
            // it, continues where it stopped and clears any pending back.
            if (m_CurrentNodeStack != null)
            {
                if (m_CurrentNodeStack.m_NodeAnimation == currentNode)
                {
                    if (currentNode.m_NodeLevel == NodeLevel.EndLevel)
                    {
                        m_IsBack = false;
                        m_IsAnimation = true;
                        LockEndNodeEvent();
                        ContinueAnimationPart();
                        return;
                    }
                }
            }

            if (currentNode.m_ActionClip.Length == 0)
            {
                return;
            }
            
            // The new entry is not pushed yet; only an Interrupt puts it on m_NodeStack.
            m_CurrentNodeStack = new NodeStack(currentNode);
            
            // Both levels are locked while the node plays. The end level is unlocked again at an
            // Interrupt outside auto play, and the other levels in EndAnimation.
            LockNodeEvent();
            LockEndNodeEvent();
            m_IsAnimation = true;
            // Plays one batch: the clip at the index plus every following clip with a negative
            // m_DelayTime, so they all start together. With delays 0, -1 and 0.5, the first call
            // plays clips 0 and 1 and leaves the index at 2; clip 2 waits for a callback to call
            // ContinueAnimationPart.
            do
            {
                PlayAnimationPart(m_CurrentNodeStack.m_NodeAnimation.m_ActionClip[m_CurrentNodeStack.m_AnimationPartIndex]);
                m_CurrentNodeStack.m_AnimationPartIndex++;
            } while (m_CurrentNodeStack.m_AnimationPartIndex < m_CurrentNodeStack.m_NodeAnimation.m_ActionClip.Length
                     && m_CurrentNodeStack.m_NodeAnimation.m_ActionClip[m_CurrentNodeStack.m_AnimationPartIndex].m_DelayTime < 0);
		}

        /// <summary>
        /// Starts one clip by its type. Move, rotate and fade report back through iTween to
        /// AnimationClipEnd, and camera switch and wait call a NoParam method by name. Revolution,
        /// camera reset and camera set pass the clip and a plain method name to the camera code.
        /// Unknown types start nothing, so no callback follows.
        /// </summary>
        private void PlayAnimationPart(NodeActionClip actionClip)
        {
            switch (actionClip.m_ActionType)
            {
                case ActionType.Move:
                    MoveAction(actionClip);
                    break;
                case ActionType.Rotate:
                    RotateAction(actionClip);
                    break;
                case ActionType.Fade:
                    FadeAction(actionClip);
                    break;
				case ActionType.SwitchCamera:
					SwitchCamera(actionClip);
					break;
				case ActionType.WaitForSeconds:
					// A negative duration starts no timer, so the node does not advance from this
					// clip.
					if(actionClip.m_Duration > PRECISION)
					{
						// Invoke resolves the name on this component; for example, the Continue
						// event becomes a call to ContinueNoParam.
						Invoke(actionClip.m_CallBackEvent.ToString() + "NoParam", actionClip.m_Duration);
					}
                    break;
                case ActionType.Revelution:
                    Revelution(actionClip);
                    break;
                case ActionType.ResetCamera:
                    ResetCamera(actionClip);
                    break;
                case ActionType.SetCamera:
                    SetCamera(actionClip);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Computes a start delay for the clip at the index when its m_DelayTime is negative: the
        /// previous clip's duration plus that negative offset. A previous duration of 2 and a delay
        /// of -0.5 give 1.5 seconds before ContinueAnimationPart runs, and a result at or below
        /// zero continues at once. It reads the clip before the index, so the index must be at
        /// least 1.
        /// </summary>
        private void AnimationClipStart()
        {
            if (m_CurrentNodeStack.m_AnimationPartIndex >= m_CurrentNodeStack.m_NodeAnimation.m_ActionClip.Length)
            {
                return;
            }
            if (m_CurrentNodeStack.m_NodeAnimation.m_ActionClip[m_CurrentNodeStack.m_AnimationPartIndex].m_DelayTime < PRECISION)
            {
                float delayTime = m_CurrentNodeStack.m_NodeAnimation.m_ActionClip[m_CurrentNodeStack.m_AnimationPartIndex - 1].m_Duration
                    + m_CurrentNodeStack.m_NodeAnimation.m_ActionClip[m_CurrentNodeStack.m_AnimationPartIndex].m_DelayTime;
                if (delayTime > PRECISION)
                {
                    Invoke("ContinueAnimationPart", delayTime);
                }
                else
                {
                    ContinueAnimationPart();
                }
            }
            
        }

        /// <summary>
        /// iTween's oncomplete target: maps the clip's callback enum to a handler and runs it with
        /// the clip. Each tween in a batch calls back on its own, so a batch advances once for
        /// every handler that calls ContinueAnimationPart.
        /// </summary>
        private void AnimationClipEnd(NodeActionClip actionClip)
        {
            GetCallBackEvent(actionClip.m_CallBackEvent)(actionClip);
        }

        /// <summary>
        /// Plays the next batch of the current node the same way ShowNodeAnimation does, and does
        /// nothing once the index has passed the last clip. The hotspot button stays off while
        /// clips play.
        /// </summary>
        private void ContinueAnimationPart()
        {
            
            if (m_CurrentNodeStack.m_AnimationPartIndex >= m_CurrentNodeStack.m_NodeAnimation.m_ActionClip.Length)
            {
                return;
            }

            m_IsRevelution = false;
            UIManager.Instance.SetButtonState(ButtonType.Hotspot, false);
            do
            {
                PlayAnimationPart(m_CurrentNodeStack.m_NodeAnimation.m_ActionClip[m_CurrentNodeStack.m_AnimationPartIndex]);
                m_CurrentNodeStack.m_AnimationPartIndex++;						
            } while (m_CurrentNodeStack.m_AnimationPartIndex < m_CurrentNodeStack.m_NodeAnimation.m_ActionClip.Length
                     && m_CurrentNodeStack.m_NodeAnimation.m_ActionClip[m_CurrentNodeStack.m_AnimationPartIndex].m_DelayTime < 0);
           
                    
        }

        /// <summary>
        /// MoveAdd shifts the actor by m_Change relative to where it is, over m_Duration. A delay
        /// clearly below zero, which marks a clip batched with the one before, becomes a 0.2 second
        /// tween delay; zero or positive delays are used as given.
        /// </summary>
        private void MoveAction(NodeActionClip actionClip)
        {
            float delayTime = actionClip.m_DelayTime;
            if (delayTime <= PRECISION)
            {
                delayTime = 0.2f;
            }
            // An inactive actor is activated first so the tween has a visible object to move.
            if (!actionClip.m_Actor.activeSelf)
            {
                actionClip.m_Actor.SetActive(true);
            }

            Hashtable hash = new Hashtable();
            hash.Add("amount", actionClip.m_Change);
            hash.Add("easeType", iTween.EaseType.linear);
            hash.Add("time", actionClip.m_Duration);
            hash.Add("delay", delayTime);
            hash.Add("loopType", "none");
            hash.Add("oncomplete", "AnimationClipEnd");
            hash.Add("oncompleteparams", actionClip);
            hash.Add("oncompletetarget", this.gameObject);
            
            iTween.MoveAdd(actionClip.m_Actor, hash);
        }
        /// <summary>
        /// Same pattern as MoveAction, but m_Change is added as a rotation in the actor's local
        /// space.
        /// </summary>
        private void RotateAction(NodeActionClip actionClip)
        {
            float delayTime = actionClip.m_DelayTime;
            if (delayTime <= PRECISION)
            {
                delayTime = 0.2f;
            }
            if (!actionClip.m_Actor.activeSelf)
            {
                actionClip.m_Actor.SetActive(true);
            }

            Hashtable hash = new Hashtable();
            hash.Add("amount", actionClip.m_Change);
            hash.Add("time", actionClip.m_Duration);
            hash.Add("islocal", true);
            hash.Add("easetype", iTween.EaseType.linear);
            hash.Add("delay", delayTime);
            hash.Add("loopType", "none");
            hash.Add("oncomplete", "AnimationClipEnd");
            hash.Add("oncompleteparams", actionClip);
            hash.Add("oncompletetarget", this.gameObject);
            
            iTween.RotateAdd(actionClip.m_Actor, hash);
        }
        /// <summary>
        /// Same pattern as MoveAction, tweening the actor's alpha instead of its position.
        /// </summary>
        private void FadeAction(NodeActionClip actionClip)
        {
            float delayTime = actionClip.m_DelayTime;
            if (delayTime <= PRECISION)
            {
                delayTime = 0.2f;
            }
            if (!actionClip.m_Actor.activeSelf)
            {
                actionClip.m_Actor.SetActive(true);
            }

            // The target alpha is the x of m_Change.
            Hashtable hash = new Hashtable();
            hash.Add("alpha", actionClip.m_Change.x);
            hash.Add("time", actionClip.m_Duration);
            hash.Add("easetype", iTween.EaseType.linear);
            hash.Add("delay", delayTime);
            hash.Add("loopType", "none");
            hash.Add("oncomplete", "AnimationClipEnd");
            hash.Add("oncompleteparams", actionClip);
            hash.Add("oncompletetarget", this.gameObject);

            iTween.FadeTo(actionClip.m_Actor, hash);
        }
		/// <summary>
		/// Targeting the camera that is already current resets it instead of switching to it. Both
		/// paths call back by method name with no argument, hence the NoParam suffix.
		/// </summary>
		private void SwitchCamera(NodeActionClip actionClip)
		{
            if(CameraManager.Instance.mCurrentCamera == actionClip.m_Actor)
            {
                CameraManager.Instance.ResetCamera(actionClip.m_Duration, this.gameObject, 
                                                   actionClip.m_CallBackEvent.ToString() + "NoParam",
                                                   null);
            }
            else
            {
                CameraManager.Instance.SwitchCamera(actionClip.m_Actor, actionClip.m_Duration,
                                                    this.gameObject, actionClip.m_CallBackEvent.ToString() +"NoParam");
            }
            
		}
        /// <summary>
        /// Unlike a camera switch, the revolution passes the clip along, so its callback is the
        /// clip-taking handler named by the enum.
        /// </summary>
        private void Revelution(NodeActionClip actionClip)
        {
            CameraManager.Instance.mCurrentCamera.GetComponent<CameraAnimation>().Revolution(actionClip.m_Duration, this.gameObject, 
                                                   actionClip.m_CallBackEvent.ToString(), actionClip);
            // Set after starting the revolution so AutoPlayAnimation can pause or resume it
            // through iTween. ContinueAnimationPart clears it when the next batch starts, and
            // Interrupt and EndAnimation when the revolution's clip hands over.
            m_IsRevelution = true;
        }
        /// <summary>
        /// Camera reset as a clip: the camera code is given this clip and the name of the
        /// clip-taking handler for its callback enum.
        /// </summary>
        private void ResetCamera(NodeActionClip actionClip)
        {
            CameraManager.Instance.ResetCamera(actionClip.m_Duration, this.gameObject,
                                               actionClip.m_CallBackEvent.ToString(), actionClip);
        }
        /// <summary>
        /// m_Change.x, y and z are passed straight on as the three camera settings.
        /// </summary>
        private void SetCamera(NodeActionClip actionClip)
        {
            CameraManager.Instance.SetCamera(actionClip.m_Change.x, actionClip.m_Change.y, actionClip.m_Change.z, actionClip.m_Duration, this.gameObject,
                                               actionClip.m_CallBackEvent.ToString(), actionClip);
        }

        /// <summary>
        /// Enum-to-handler table used by AnimationClipEnd. Any value not listed maps to DoNothing,
        /// which continues nothing and leaves the node waiting.
        /// </summary>
        private dgtCallBack GetCallBackEvent(CallbackEvent callbackEvent)
        {
            switch (callbackEvent)
            {
                case CallbackEvent.HideSelf:
                    return HideSelf;
                case CallbackEvent.ShowSelf:
                    return ShowSelf;
                case CallbackEvent.HideRest:
                    return HideRest;
                case CallbackEvent.ShowRest:
                    return ShowRest;
                case CallbackEvent.Continue:
                    return Continue;
                case CallbackEvent.Interrupt:
                    return Interrupt;
                case CallbackEvent.EndAnimation:
                    return EndAnimation;
                case CallbackEvent.HideIntro:
                    return HideIntro;
                case CallbackEvent.ShowIntro:
                    return ShowIntro;
                default:
                    return DoNothing;
            }
        }

        /// <summary>
        /// HideSelf and ShowSelf set the actor's active state, then play the next batch.
        /// </summary>
        private void HideSelf(NodeActionClip actionClip)
        {
            if (actionClip.m_Actor.activeSelf)
            {
                actionClip.m_Actor.SetActive(false);
            }
            ContinueAnimationPart();
        }

        private void ShowSelf(NodeActionClip actionClip)
        {
            if (!actionClip.m_Actor.activeSelf)
            {
                actionClip.m_Actor.SetActive(true);
            }
            
            ContinueAnimationPart();
        }

        /// <summary>
        /// Toggles every other node on the same level as the current node, leaving the current one
        /// and other levels untouched, then continues.
        /// </summary>
        private void HideRest(NodeActionClip actionClip)
        {
            for (int i = 0; i < m_Node.Length; ++i)
            {
                if (m_Node[i] != m_CurrentNodeStack.m_NodeAnimation && m_Node[i].m_NodeLevel == m_CurrentNodeStack.m_NodeAnimation.m_NodeLevel)
                {
                    m_Node[i].gameObject.SetActive(false);
                }
            }
			
            ContinueAnimationPart();
        }
		/// <summary>
		/// Name-invoked twin of HideRest, used by camera and wait callbacks.
		/// </summary>
		private void HideRestNoParam()
		{
			for (int i = 0; i < m_Node.Length; ++i)
			{
				if (m_Node[i] != m_CurrentNodeStack.m_NodeAnimation && m_Node[i].m_NodeLevel == m_CurrentNodeStack.m_NodeAnimation.m_NodeLevel)
				{
					m_Node[i].gameObject.SetActive(false);
				}
			}

			ContinueAnimationPart();
		}
        private void ShowRest(NodeActionClip actionClip)
        {
            for (int i = 0; i < m_Node.Length; ++i)
            {
                if (m_Node[i] != m_CurrentNodeStack.m_NodeAnimation && m_Node[i].m_NodeLevel == m_CurrentNodeStack.m_NodeAnimation.m_NodeLevel)
                {
                    m_Node[i].gameObject.SetActive(true);
                }
            }
            
            ContinueAnimationPart();
        }
		/// <summary>
		/// Name-invoked twin of ShowRest, used by camera and wait callbacks.
		/// </summary>
		private void ShowRestNoParam()
		{
			for (int i = 0; i < m_Node.Length; ++i)
			{
				if (m_Node[i] != m_CurrentNodeStack.m_NodeAnimation && m_Node[i].m_NodeLevel == m_CurrentNodeStack.m_NodeAnimation.m_NodeLevel)
				{
					m_Node[i].gameObject.SetActive(true);
				}
			}

			ContinueAnimationPart();
		}
        /// <summary>
        /// Continue and ContinueNoParam only play the next batch.
        /// </summary>
        private void Continue(NodeActionClip actionClip)
        {
            ContinueAnimationPart();
        }
		private void ContinueNoParam()
		{
			ContinueAnimationPart();
		}
        /// <summary>
        /// Pause point. The current node is pushed so it can be resumed later. In auto play the
        /// node goes straight on; otherwise playback stops, end-level nodes lose their lock flag,
        /// and the hotspot and back buttons appear, leaving the next step to the user.
        /// </summary>
        private void Interrupt(NodeActionClip actionClip)
        {
            m_IsRevelution = false;
            if (m_IsAutoPlay)
            {
                if (m_CurrentNodeStack != null)
                {
                    m_NodeStack.Push(m_CurrentNodeStack);
                }

                ContinueAnimationPart();
            }
            else
            {
                if (m_CurrentNodeStack != null)
                {
                    m_NodeStack.Push(m_CurrentNodeStack);
                }
                m_IsAnimation = false;
                UnLockEndNodeEvent();
                UIManager.Instance.SetButtonState(ButtonType.Hotspot, true);
                UIManager.Instance.ShowBackButton(true);
            }
        }
		/// <summary>
		/// Name-invoked twin of Interrupt; unlike Interrupt, it leaves m_IsRevelution as it is.
		/// </summary>
		private void InterruptNoParam()
		{
            Debug.Log("InterruptNoParam!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
			if(m_IsAutoPlay)
			{
                Debug.Log("InterruptNoParam");
                if (m_CurrentNodeStack != null)
                {
                    m_NodeStack.Push(m_CurrentNodeStack);
                }

				ContinueAnimationPart();
			}
			else
			{
                if (m_CurrentNodeStack != null)
                {
                    m_NodeStack.Push(m_CurrentNodeStack);
                }
				m_IsAnimation = false;
                UnLockEndNodeEvent();
                UIManager.Instance.SetButtonState(ButtonType.Hotspot, true);
				UIManager.Instance.ShowBackButton(true);
			}
		}
        /// <summary>
        /// Finishes the current node and picks what plays next from the stack and the mode flags.
        /// Back from an end-level node returns to the node beneath it. Home keeps resuming stacked
        /// nodes, then runs a pending module jump or resets to the introduction. Auto play resumes
        /// a stacked node or clicks the next list entry, and manual play re-selects a stacked node
        /// and waits. With an empty stack it resets to the introduction and, in auto play, clicks a
        /// list entry.
        /// </summary>
        private void EndAnimation(NodeActionClip actionClip)
        {
            m_IsRevelution = false;
            // End-level nodes leave the other levels' lock flags set, since their parent is still
            // stacked and will resume.
            if (m_CurrentNodeStack.m_NodeAnimation.m_NodeLevel != NodeLevel.EndLevel)
            {
                UnLockEvent();
            }
            m_IsAnimation = false;
            if (m_NodeStack != null && m_NodeStack.Count != 0)
            {
                // Back from an end-level node: the top entry is dropped and the one below becomes
                // current again. It is pushed back because it stays paused on the stack while it
                // resumes, and ChangeNodeSetting announces it.
                if (m_CurrentNodeStack.m_NodeAnimation.m_NodeLevel == NodeLevel.EndLevel && m_IsBack)
                {
                    m_IsBack = false;
                    m_CurrentNodeStack = m_NodeStack.Pop();
                    m_CurrentNodeStack = m_NodeStack.Pop();
                    MessageData messageData = new MessageData(this.gameObject, m_CurrentNodeStack.m_NodeAnimation);
                    MessageManager.Instance.ProcessMessage(MessageType.ChangeNodeSetting, messageData);

                    UIManager.Instance.SetButtonState(ButtonType.Introduction, true);

                    m_NodeStack.Push(m_CurrentNodeStack);
                    // A Revelution clip at the resume index is stepped over rather than played;
                    // the index must still point at a clip here.
                    if (m_CurrentNodeStack.m_NodeAnimation.m_ActionClip[m_CurrentNodeStack.m_AnimationPartIndex].m_ActionType == ActionType.Revelution)
                    {
                        m_CurrentNodeStack.m_AnimationPartIndex += 1;
                    }
                    ContinueAnimationPart();
                    return;
                }

                // Removes the finished node's own entry.
                m_CurrentNodeStack = m_NodeStack.Pop();

                // Home: each stacked node in turn is resumed until it ends, which re-enters this
                // method and pops the next. Once the stack is empty, the pending module jump, if
                // any, is clicked.
                if (m_IsHome)
                {
                    if (m_NodeStack.Count != 0)
                    {
                        m_CurrentNodeStack = m_NodeStack.Pop(); 
                        MessageData messageData = new MessageData(this.gameObject, m_CurrentNodeStack.m_NodeAnimation);
                        MessageManager.Instance.ProcessMessage(MessageType.ChangeNodeSetting, messageData);
                        UIManager.Instance.SetButtonState(ButtonType.Introduction, true);

                        m_NodeStack.Push(m_CurrentNodeStack);
                        if (m_CurrentNodeStack.m_NodeAnimation.m_ActionClip[m_CurrentNodeStack.m_AnimationPartIndex].m_ActionType == ActionType.Revelution)
                        {
                            m_CurrentNodeStack.m_AnimationPartIndex += 1;
                        }
                        ContinueAnimationPart();
                        return;
                    }

                    if (m_IsShowModule)
                    {
                        m_IsHome = false;
                        m_IsBack = false;
                        m_IsShowModule = false;
                        m_NodeAnimationNext.OnClick();
                        return;
                    }
                    else
                    {
                        m_IsHome = false;
                        m_IsBack = false;
                        UIManager.Instance.SetDialogIntroParam("Introduction");
                        ResetHotspot();
                        UIManager.Instance.SetButtonState(ButtonType.Introduction, true);
                        return;
                    }
                }

                if (!m_IsAutoPlay)
                {
                    UnLockEndNodeEvent();
                }
                // Auto play moves to the next list entry. With 3 entries, an index of 2 becomes 3
                // and wraps to 0 below, restarting the list.
                m_NodeListIndex++;

                if (m_IsAutoPlay)
                {
                    if (m_NodeStack.Count != 0)
                    {
                        m_CurrentNodeStack = m_NodeStack.Pop();

                        MessageData messageData = new MessageData(this.gameObject, m_CurrentNodeStack.m_NodeAnimation);
                        MessageManager.Instance.ProcessMessage(MessageType.ChangeNodeSetting, messageData);
                        UIManager.Instance.SetButtonState(ButtonType.Introduction, true);

                        m_NodeStack.Push(m_CurrentNodeStack);
                        if (m_CurrentNodeStack.m_NodeAnimation.m_ActionClip[m_CurrentNodeStack.m_AnimationPartIndex].m_ActionType == ActionType.Revelution)
                        {
                            m_CurrentNodeStack.m_AnimationPartIndex += 1;
                        }
                        ContinueAnimationPart();
                        return;
                    }

                    UIManager.Instance.SetDialogIntroParam("Introduction");
                    ResetHotspot();

                    if (m_NodeListIndex >= m_NodeAnimationList.Length)
                    {
                        m_NodeListIndex = 0;
                        m_NodeAnimationList[m_NodeListIndex].OnClick();
                    }
                    else
                    {
                        m_NodeAnimationList[m_NodeListIndex].OnClick();
                    }
                }
                else
                {
                    // Manual play: the paused node below becomes current and is re-pushed but not
                    // continued, so the user resumes it with a click or by turning on auto play.
                    if (m_NodeStack.Count != 0)
                    {
                        m_CurrentNodeStack = m_NodeStack.Pop();

                        MessageData messageData = new MessageData(this.gameObject, m_CurrentNodeStack.m_NodeAnimation);
                        MessageManager.Instance.ProcessMessage(MessageType.ChangeNodeSetting, messageData);
                        UIManager.Instance.SetButtonState(ButtonType.Introduction, true);

                        m_NodeStack.Push(m_CurrentNodeStack);
                        return;
                    }

                    UIManager.Instance.SetDialogIntroParam("Introduction");
                    ResetHotspot();
                    UIManager.Instance.SetButtonState(ButtonType.Introduction, true);
                }
            }
            else
            {
                // Stack empty: the introduction state returns. The < 0 check covers the -1 that
                // BackAnimation leaves, since this branch does not increment the index.
                UIManager.Instance.SetDialogIntroParam("Introduction");
                ResetHotspot();
                UIManager.Instance.SetButtonState(ButtonType.Introduction, true);
                if (m_IsAutoPlay)
                {
                    if (m_NodeListIndex >= m_NodeAnimationList.Length || m_NodeListIndex < 0)
                    {
                        m_NodeListIndex = 0;
                        m_NodeAnimationList[m_NodeListIndex].OnClick();
                    }
                    else
                    {
                        m_NodeAnimationList[m_NodeListIndex].OnClick();
                    }
                }
                else
                {
                    if (m_IsShowModule)
                    {
                        m_IsHome = false;
                        m_IsBack = false;
                        m_IsShowModule = false;
                        m_NodeAnimationNext.OnClick();
                        return;
                    }
                }
            }
        }
		/// <summary>
		/// Name-invoked twin of EndAnimation with the same branches; it does not clear
		/// m_IsRevelution.
		/// </summary>
		private void EndAnimationNoParam()
		{
			if (m_CurrentNodeStack.m_NodeAnimation.m_NodeLevel != NodeLevel.EndLevel)
			{
				UnLockEvent();
			}
            m_IsAnimation = false;
			if(m_NodeStack != null && m_NodeStack.Count != 0)
			{
				if (m_CurrentNodeStack.m_NodeAnimation.m_NodeLevel == NodeLevel.EndLevel && m_IsBack)
				{
					m_IsBack = false;
					m_CurrentNodeStack = m_NodeStack.Pop();
					m_CurrentNodeStack = m_NodeStack.Pop();
					MessageData messageData = new MessageData(this.gameObject, m_CurrentNodeStack.m_NodeAnimation);
					MessageManager.Instance.ProcessMessage(MessageType.ChangeNodeSetting, messageData);

					UIManager.Instance.SetButtonState(ButtonType.Introduction, true);

					m_NodeStack.Push(m_CurrentNodeStack);
					if (m_CurrentNodeStack.m_NodeAnimation.m_ActionClip[m_CurrentNodeStack.m_AnimationPartIndex].m_ActionType == ActionType.Revelution)
					{
						m_CurrentNodeStack.m_AnimationPartIndex += 1;
					}
					ContinueAnimationPart();
					return;
				}

				m_CurrentNodeStack = m_NodeStack.Pop();

				if (m_IsHome)
				{
					if (m_NodeStack.Count != 0)
					{
						m_CurrentNodeStack = m_NodeStack.Pop(); 
						MessageData messageData = new MessageData(this.gameObject, m_CurrentNodeStack.m_NodeAnimation);
						MessageManager.Instance.ProcessMessage(MessageType.ChangeNodeSetting, messageData);
						UIManager.Instance.SetButtonState(ButtonType.Introduction, true);

						m_NodeStack.Push(m_CurrentNodeStack);
						if (m_CurrentNodeStack.m_NodeAnimation.m_ActionClip[m_CurrentNodeStack.m_AnimationPartIndex].m_ActionType == ActionType.Revelution)
						{
							m_CurrentNodeStack.m_AnimationPartIndex += 1;
						}
						ContinueAnimationPart();
						return;
					}

					if (m_IsShowModule)
					{
						m_IsHome = false;
						m_IsBack = false;
						m_IsShowModule = false;
						m_NodeAnimationNext.OnClick();
						return;
					}
					else
					{
						m_IsHome = false;
						m_IsBack = false;
						UIManager.Instance.SetDialogIntroParam("Introduction");
						ResetHotspot();
						UIManager.Instance.SetButtonState(ButtonType.Introduction, true);
						return;
					}
				}

				if (!m_IsAutoPlay)
				{
					UnLockEndNodeEvent();
				}
				m_NodeListIndex++;

				if (m_IsAutoPlay)
				{
					if (m_NodeStack.Count != 0)
					{
						m_CurrentNodeStack = m_NodeStack.Pop();

						MessageData messageData = new MessageData(this.gameObject, m_CurrentNodeStack.m_NodeAnimation);
						MessageManager.Instance.ProcessMessage(MessageType.ChangeNodeSetting, messageData);
						UIManager.Instance.SetButtonState(ButtonType.Introduction, true);

						m_NodeStack.Push(m_CurrentNodeStack);
						if (m_CurrentNodeStack.m_NodeAnimation.m_ActionClip[m_CurrentNodeStack.m_AnimationPartIndex].m_ActionType == ActionType.Revelution)
						{
							m_CurrentNodeStack.m_AnimationPartIndex += 1;
						}
						ContinueAnimationPart();
						return;
					}

					UIManager.Instance.SetDialogIntroParam("Introduction");
					ResetHotspot();

					if (m_NodeListIndex >= m_NodeAnimationList.Length)
					{
						m_NodeListIndex = 0;
						m_NodeAnimationList[m_NodeListIndex].OnClick();
					}
					else
					{
						m_NodeAnimationList[m_NodeListIndex].OnClick();
					}
				}
				else
				{
					if (m_NodeStack.Count != 0)
					{
						m_CurrentNodeStack = m_NodeStack.Pop();

						MessageData messageData = new MessageData(this.gameObject, m_CurrentNodeStack.m_NodeAnimation);
						MessageManager.Instance.ProcessMessage(MessageType.ChangeNodeSetting, messageData);
						UIManager.Instance.SetButtonState(ButtonType.Introduction, true);
						m_NodeStack.Push(m_CurrentNodeStack);
						return;
					}

					UIManager.Instance.SetDialogIntroParam("Introduction");
					ResetHotspot();
					UIManager.Instance.SetButtonState(ButtonType.Introduction, true);
				}
			}
			else
			{
				UIManager.Instance.SetDialogIntroParam("Introduction");
				ResetHotspot();
				UIManager.Instance.SetButtonState(ButtonType.Introduction, true);
				if (m_IsAutoPlay)
				{
					if (m_NodeListIndex >= m_NodeAnimationList.Length || m_NodeListIndex < 0)
					{
						m_NodeListIndex = 0;
						m_NodeAnimationList[m_NodeListIndex].OnClick();
					}
					else
					{
						m_NodeAnimationList[m_NodeListIndex].OnClick();
					}
				}
				else
				{
					if (m_IsShowModule)
					{
						m_IsHome = false;
						m_IsBack = false;
						m_IsShowModule = false;
						m_NodeAnimationNext.OnClick();
						return;
					}
				}
			}
		}
        /// <summary>
        /// Switches the introduction and module list buttons off, then continues.
        /// </summary>
        private void HideIntro(NodeActionClip actionClip)
        {
            
            UIManager.Instance.SetButtonState(ButtonType.Introduction, false);
            UIManager.Instance.SetButtonState(ButtonType.ModuleList, false);
            ContinueAnimationPart();
        }
		private void HideIntroNoParam()
		{
			UIManager.Instance.SetButtonState(ButtonType.Introduction, false);
			UIManager.Instance.SetButtonState(ButtonType.ModuleList, false);
			ContinueAnimationPart();
		}
        /// <summary>
        /// Announces the current node through ChangeNodeSetting, shows the introduction button,
        /// then continues.
        /// </summary>
        private void ShowIntro(NodeActionClip actionClip)
        {
            MessageData messageData = new MessageData(this.gameObject, m_CurrentNodeStack.m_NodeAnimation);
            MessageManager.Instance.ProcessMessage(MessageType.ChangeNodeSetting, messageData);

            UIManager.Instance.SetButtonState(ButtonType.Introduction, true);
            ContinueAnimationPart();
        }
		private void ShowIntroNoParam()
		{
			MessageData messageData = new MessageData(this.gameObject, m_CurrentNodeStack.m_NodeAnimation);
			MessageManager.Instance.ProcessMessage(MessageType.ChangeNodeSetting, messageData);

			UIManager.Instance.SetButtonState(ButtonType.Introduction, true);
			ContinueAnimationPart();
		}
        /// <summary>
        /// Terminal handler: continues nothing, so the node stops at this clip until something else
        /// calls ContinueAnimationPart. Home passes the name DoNothing to the camera reset.
        /// </summary>
        private void DoNothing(NodeActionClip actionClip)
        {
        }
		private void DoNothingNoParam()
		{
		}
        /// <summary>
        /// Sets the lock flag on every node that is not end-level; UnLockEvent clears the same set.
        /// </summary>
        private void LockNodeEvent()
        {
            for (int i = 0; i < m_Node.Length; ++i)
            {
                if (m_Node[i].m_NodeLevel != NodeLevel.EndLevel)
                {
                    m_Node[i].IsLockNodeEvent = true;
                }
            }
        }

        /// <summary>
        /// Sets the lock flag on every end-level node; UnLockEndNodeEvent clears the same set.
        /// </summary>
        private void LockEndNodeEvent()
        {
            for (int i = 0; i < m_Node.Length; ++i)
            {
                if (m_Node[i].m_NodeLevel == NodeLevel.EndLevel)
                {
                    m_Node[i].IsLockNodeEvent = true;
                }
            }
        }

        private void UnLockEndNodeEvent()
        {
            for (int i = 0; i < m_Node.Length; ++i)
            {
                if (m_Node[i].m_NodeLevel == NodeLevel.EndLevel)
                {
                    m_Node[i].IsLockNodeEvent = false;
                }
            }
        }

        private void UnLockEvent()
        {
            for (int i = 0; i < m_Node.Length; ++i)
            {
                if (m_Node[i].m_NodeLevel != NodeLevel.EndLevel)
                {
                    m_Node[i].IsLockNodeEvent = false;
                }
            }
        }

		/// <summary>
		/// Toggles auto play. Turning it on locks end-level nodes and hides the hotspot and back
		/// buttons; turning it off unlocks them. A running revolution is paused or resumed through
		/// iTween, and a node paused at an Interrupt is continued when auto play comes on. With
		/// nothing stacked, auto play clicks the list entry at m_NodeListIndex, wrapping -1 or an
		/// out-of-range value to 0.
		/// </summary>
		public void AutoPlayAnimation(MessageData messageData)
		{
			if (messageData.data == null)
			{
				return;
			}

			EventListener obj = (EventListener)messageData.data;

			m_IsAutoPlay = obj.IsCheckedValue;
			if (m_IsAutoPlay)
			{
				LockEndNodeEvent();
                UIManager.Instance.SetButtonState(ButtonType.Hotspot, false);
                UIManager.Instance.ShowBackButton(false);
			}
			else
			{
				UnLockEndNodeEvent();
			}

			if (m_IsRevelution)
			{
				if (!m_IsAutoPlay)
				{
					m_IsAnimation = false;
					// iTween.Pause with no arguments pauses every tween, not only the revolution.
					iTween.Pause();
                    UIManager.Instance.SetButtonState(ButtonType.Hotspot, true);
                    UIManager.Instance.ShowBackButton(true);
				}
				else
				{
					UIManager.Instance.SetButtonState(ButtonType.Hotspot, false);
                    UIManager.Instance.ShowBackButton(false);
					iTween.Resume();
					m_IsAnimation = true;
				}
				return;
			}

			// A node is stacked: turning auto play off lets the running batch finish and stop at
			// its next Interrupt, while turning it on when stopped continues the current node.
			if (m_NodeStack.Count != 0)
			{
				if (m_IsAutoPlay && !m_IsAnimation)
				{
					UIManager.Instance.SetButtonState(ButtonType.Hotspot, false);
					UIManager.Instance.ShowBackButton(false);
					ContinueAnimationPart();
					m_IsAnimation = true;
				}
				return;
			}

			if (m_IsAutoPlay)
			{
				if (m_NodeListIndex >= m_NodeAnimationList.Length || m_NodeListIndex < 0)
				{
					m_NodeListIndex = 0;
					m_NodeAnimationList[m_NodeListIndex].OnClick();
				}
				else
				{
					m_NodeAnimationList[m_NodeListIndex].OnClick();
				}
			}
		}

        /// <summary>
        /// Plays the rest of the current node after setting m_IsBack, so EndAnimation returns to
        /// the node beneath. Resetting the list index makes auto play restart from the first entry,
        /// and a Revelution clip at the index is stepped over first.
        /// </summary>
        public void BackAnimation()
        {
            m_NodeListIndex = -1;
            UIManager.Instance.ShowBackButton(false);
            m_IsBack = true;
            Debug.Log(m_CurrentNodeStack.m_NodeAnimation.gameObject);

            if (m_CurrentNodeStack.m_NodeAnimation.m_ActionClip[m_CurrentNodeStack.m_AnimationPartIndex].m_ActionType == ActionType.Revelution)
            {
                m_CurrentNodeStack.m_AnimationPartIndex++;
            }
            ContinueAnimationPart();
        }

        public void ShowHotspot(MessageData messageData)
        {
            if (messageData.data == null)
            {
                return;
            }
            Debug.Log("SceneManager ShowHotspot: " + messageData.sender.name);

            EventListener obj = (EventListener)messageData.data;
            ShowHotspotGameObject(obj.IsCheckedValue);
        }

        /// <summary>
        /// Shows only hotspots whose type and parent match the filter, and hides all others
        /// whatever isShow is.
        /// </summary>
        public void ShowHotspotGameObject(bool isShow)
        {
            for (int i = 0; i < m_Hotspot.Length; ++i)
            {
                if (m_Hotspot[i].hotspotType == m_HotspotType && m_Hotspot[i].gameObject.transform.parent == m_HotspotParent.transform)
                {
                    m_Hotspot[i].gameObject.SetActive(isShow);
                }
                else
                {
                    m_Hotspot[i].gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Default filter: rack-body hotspots under the serialized m_HotspotBody; applied in Awake
        /// and whenever the presentation returns to the introduction.
        /// </summary>
        private void ResetHotspot()
        {
            m_HotspotType = HotspotType.RackBody;
            m_HotspotParent = m_HotspotBody;
        }

        /// <summary>
        /// Narrows the hotspot filter to hotspots of the node's type placed directly under that
        /// node.
        /// </summary>
        public void SetHotspot(NodeAnimation nodeAnimation)
        {
            m_HotspotType = nodeAnimation.m_HotspotType;
            m_HotspotParent = nodeAnimation.gameObject;
        }

        /// <summary>
        /// Hides every hotspot, ignoring the filter.
        /// </summary>
        public void HideHotspot()
        {
            for (int i = 0; i < m_Hotspot.Length; ++i)
            {
                m_Hotspot[i].gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Jumps to a node by GameObject name. With nothing stacked, the node is clicked at once.
        /// Otherwise a non-end-level target with the same hotspot type as the current node is
        /// ignored, and any other target is stored while Home unwinds the stack; EndAnimation then
        /// clicks it.
        /// </summary>
        public void ShowModuleAnimation(string nodeName)
        {
            BtnStateParam param = new BtnStateParam(ButtonType.ModuleList, false);
            MessageData messageData = new MessageData(this.gameObject, param);
            MessageManager.Instance.ProcessMessage(MessageType.SetButtonState, messageData);


            NodeAnimation nodeAnimation = GetNodeByName(nodeName);
            if (m_NodeStack.Count == 0)
            {
                nodeAnimation.OnClick();
            }
            else
            {
                Debug.Log(m_CurrentNodeStack.m_NodeAnimation.gameObject + " " + m_CurrentNodeStack.m_AnimationPartIndex);
                if (m_CurrentNodeStack != null)
                {
                    if (m_CurrentNodeStack.m_NodeAnimation.m_HotspotType == nodeAnimation.m_HotspotType
                        && nodeAnimation.m_NodeLevel != NodeLevel.EndLevel)
                    {
                        return;
                    }
                }
                m_NodeAnimationNext = nodeAnimation;
                m_IsShowModule = true;
                Home();
            }
        }

        /// <summary>
        /// Linear search by GameObject name among the nodes found in Awake; the first match wins,
        /// and it returns null when none matches.
        /// </summary>
        private NodeAnimation GetNodeByName(string nodeName)
        {
            for (int i = 0; i < m_Node.Length; ++i)
            {
                if (m_Node[i].gameObject.name == nodeName)
                {
                    return m_Node[i];
                }
            }
            return null;
        }

        /// <summary>
        /// With nothing stacked, only the camera is reset, over 1 second, calling DoNothing by name
        /// with an empty clip. Otherwise m_IsHome is set and the current node is played back so
        /// EndAnimation can unwind every stacked node.
        /// </summary>
        public void Home()
        {
            if (m_NodeStack.Count == 0)
            {
                if (m_IsTransparent)
                {
                    UIManager.Instance.SetButtonState(ButtonType.Transparent, false);
                }
                CameraManager.Instance.ResetCamera(1, this.gameObject, "DoNothing", new NodeActionClip());
            }
            else
            {
                m_IsHome = true;
                BackAnimation();
            }
        }
    }
}
