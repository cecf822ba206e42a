/*
 * Pairs a NodeAnimation with an animation part index; both constructors start the index at 0, and
 * the parameterless one leaves the animation null.
 */
using UnityEngine;

namespace LORMELIN.Lip.CommonPlatform
{
    public class NodeStack
    {
        public NodeAnimation m_NodeAnimation;
        public int m_AnimationPartIndex;

        public NodeStack()
        {
            m_NodeAnimation = null;
            m_AnimationPartIndex = 0;
        }

        public NodeStack(NodeAnimation nodeAnimation)
        {
            m_NodeAnimation = nodeAnimation;
            m_AnimationPartIndex = 0;
        }
    }
}
