/*
 * Bundles the distance, two rotation angles, duration, target point and completion callback of one
 * camera animation into a plain data object. Each shorter constructor forwards to the full one,
 * filling in 3 for a missing duration and null for a missing receiver and method name.
 */
using UnityEngine;

namespace LORMELIN.Lip.CommonPlatform
{
    /// <summary>
    /// The target view of a per-frame camera animation, and whom to call when it is reached. A form without
    /// a duration takes 3 seconds, the transition time of CameraManager's SwitchCamera overloads.
    /// </summary>
    public class RotateAnimationParameter
    {
        public float distance;
        public float xRotation;
        public float yRotation;
        public float duration;
        public Vector3 targetPos;
        public GameObject eventReceiver;
        /// <summary>
        /// The name of the method to call on eventReceiver; it stays null together with the
        /// receiver in the forms that take neither.
        /// </summary>
        public string callWhenFinished;

        public RotateAnimationParameter(float f_distance, float f_xRotation, float f_yRotation, float f_duration, Vector3 v_targetPos, GameObject g_receiver, string s_funcName)
        {
            distance = f_distance;
            xRotation = f_xRotation;
            yRotation = f_yRotation;
            duration = f_duration;
            targetPos = v_targetPos;
            eventReceiver = g_receiver;
            callWhenFinished = s_funcName;
        }

        /// <summary>
        /// This form passes a duration of 3 and null for both the receiver and the method name.
        /// </summary>
        public RotateAnimationParameter(float f_distance, float f_xRotation, float f_yRotation, Vector3 v_targetPos)
            : this(f_distance, f_xRotation, f_yRotation, 3, v_targetPos, null, null)
        {
        }

        public RotateAnimationParameter(float f_distance, float f_xRotation, float f_yRotation, float f_duration, Vector3 v_targetPos)
            : this(f_distance, f_xRotation, f_yRotation, f_duration, v_targetPos, null, null)
        {
        }

        /// <summary>
        /// This form uses the same 3-second duration but keeps the receiver and method name it is
        /// given.
        /// </summary>
        public RotateAnimationParameter(float f_distance, float f_xRotation, float f_yRotation, Vector3 v_targetPos, GameObject g_receiver, string s_funcName)
            : this(f_distance, f_xRotation, f_yRotation, 3, v_targetPos, g_receiver, s_funcName)
        {
        }
    }
}
