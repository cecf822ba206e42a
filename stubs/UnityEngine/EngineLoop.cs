// Stand-in for the part of Unity's player loop that calls the scripts' messages, so that they run on .NET;
// it is not Unity. A host (example, tests) calls RunFrame once a frame and ClearScene between scenes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        internal sealed class PendingInvoke
        {
            public readonly MonoBehaviour behaviour;
            public readonly string methodName;
            public readonly float time;

            public PendingInvoke(MonoBehaviour behaviour, string methodName, float time)
            {
                this.behaviour = behaviour;
                this.methodName = methodName;
                this.time = time;
            }
        }

        internal static readonly List<Object> s_PendingDestroy = new List<Object>();
        internal static readonly List<PendingInvoke> s_Invokes = new List<PendingInvoke>();
        static Event s_Event;

        /// <summary>
        /// Host: the event that OnGUI sees in the next frame, before its repaint.
        /// </summary>
        public static void QueueEvent(Event e)
        {
            s_Event = e;
        }

        /// <summary>
        /// One frame: Start where due, Update, due Invokes, LateUpdate, OnGUI for the host's event and then for
        /// a repaint, then pending destroys; only for enabled behaviours on active objects.
        /// </summary>
        public static void RunFrame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            foreach (MonoBehaviour behaviour in Behaviours())
            {
                if (!behaviour.m_Started && IsLive(behaviour))
                {
                    behaviour.m_Started = true;
                    Call(behaviour, "Start", null, false);
                }
            }
            Each("Update");
            foreach (PendingInvoke invoke in s_Invokes.Where(i => i.time <= Time.time).OrderBy(i => i.time).ToList())
            {
                s_Invokes.Remove(invoke);
                if (!invoke.behaviour.m_Destroyed && !Call(invoke.behaviour, invoke.methodName, null, false))
                {
                    Debug.LogError("Trying to Invoke method: " + invoke.behaviour.GetType().Name + "." + invoke.methodName + " couldn't be called.");
                }
            }
            Each("LateUpdate");
            if (s_Event != null)
            {
                Event.current = s_Event;
                s_Event = null;
                Each("OnGUI");
            }
            Event.current = new Event();
            Each("OnGUI");
            Event.current = null;
            foreach (Object obj in s_PendingDestroy.ToArray())
            {
                DestroyNow(obj);
            }
            s_PendingDestroy.Clear();
            Input.EndFrame();
        }

        /// <summary>
        /// Destroys every object at once and resets the time, the input, the screen and the platform.
        /// </summary>
        public static void ClearScene()
        {
            foreach (GameObject go in GameObject.s_All.ToArray())
            {
                MarkDestroyed(go);
            }
            GameObject.s_All.Clear();
            s_PendingDestroy.Clear();
            s_Invokes.Clear();
            s_Event = null;
            Time.time = 0;
            Time.deltaTime = 0;
            Input.Clear();
            Screen.SetResolution(1920, 1080, false);
            Application.platform = RuntimePlatform.WindowsPlayer;
            Application.isQuitRequested = false;
        }

        static List<MonoBehaviour> Behaviours()
        {
            return GameObject.s_All.SelectMany(go => go.m_Components.OfType<MonoBehaviour>()).ToList();
        }

        static bool IsLive(MonoBehaviour behaviour)
        {
            return !behaviour.m_Destroyed && behaviour.enabled && behaviour.gameObject.activeInHierarchy;
        }

        static void Each(string message)
        {
            foreach (MonoBehaviour behaviour in Behaviours())
            {
                if (behaviour.m_Started && IsLive(behaviour))
                {
                    Call(behaviour, message, null, false);
                }
            }
        }

        /// <summary>
        /// Calls the behaviour's method of that name, public or not: with the value when it takes one
        /// parameter (withValue), bare when it takes none. An exception is logged. False when there is none.
        /// </summary>
        internal static bool Call(MonoBehaviour behaviour, string methodName, object value, bool withValue)
        {
            MethodInfo bare = null;
            MethodInfo single = null;
            for (Type t = behaviour.GetType(); t != typeof(MonoBehaviour) && bare == null && single == null; t = t.BaseType)
            {
                foreach (MethodInfo method in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (method.Name != methodName)
                    {
                        continue;
                    }
                    ParameterInfo[] parameters = method.GetParameters();
                    if (parameters.Length == 0)
                    {
                        bare = method;
                    }
                    else if (parameters.Length == 1 && withValue && (value == null ? !parameters[0].ParameterType.IsValueType : parameters[0].ParameterType.IsInstanceOfType(value)))
                    {
                        single = method;
                    }
                }
            }
            if (bare == null && single == null)
            {
                return false;
            }
            try
            {
                if (single != null)
                {
                    single.Invoke(behaviour, new object[] { value });
                }
                else
                {
                    bare.Invoke(behaviour, null);
                }
            }
            catch (TargetInvocationException e)
            {
                Exception inner = e.InnerException;
                Debug.LogError(inner.GetType().Name + ": " + inner.Message + " (" + behaviour.GetType().Name + "." + methodName + ")");
            }
            return true;
        }

        internal static void ActivationChanged(GameObject go, bool was)
        {
            bool now = go.activeInHierarchy;
            if (was != now)
            {
                Walk(go, now);
            }
        }

        /// <summary>
        /// Awake (once) and OnEnable on activation, OnDisable on deactivation, down the tree.
        /// </summary>
        static void Walk(GameObject go, bool activate)
        {
            foreach (Component component in go.m_Components.ToArray())
            {
                if (component is MonoBehaviour behaviour && !behaviour.m_Destroyed)
                {
                    if (activate && go.activeInHierarchy)
                    {
                        Wake(behaviour);
                    }
                    else if (!activate && behaviour.m_Awoken && behaviour.enabled)
                    {
                        Call(behaviour, "OnDisable", null, false);
                    }
                }
            }
            foreach (Transform child in go.transform.m_Children.ToArray())
            {
                if (child.gameObject.m_ActiveSelf)
                {
                    Walk(child.gameObject, activate);
                }
            }
        }

        internal static void Wake(MonoBehaviour behaviour)
        {
            if (!behaviour.m_Awoken)
            {
                behaviour.m_Awoken = true;
                Call(behaviour, "Awake", null, false);
            }
            if (behaviour.enabled && behaviour.gameObject.activeInHierarchy)
            {
                Call(behaviour, "OnEnable", null, false);
            }
        }

        static void DestroyNow(Object obj)
        {
            if (obj is GameObject go && !go.m_Destroyed)
            {
                go.SetActive(false);
                go.transform.m_Parent?.m_Children.Remove(go.transform);
                MarkDestroyed(go);
            }
            else if (obj is Component component)
            {
                component.gameObject.m_Components.Remove(component);
                component.m_Destroyed = true;
            }
        }

        static void MarkDestroyed(GameObject go)
        {
            go.m_Destroyed = true;
            GameObject.s_All.Remove(go);
            foreach (Component component in go.m_Components)
            {
                component.m_Destroyed = true;
            }
            foreach (Transform child in go.transform.m_Children)
            {
                MarkDestroyed(child.gameObject);
            }
        }
    }
}
