/*
 * Carries a message's sender and an optional payload; the one-argument constructor leaves data
 * null, and each receiver casts data to the type its message expects.
 */
using UnityEngine;


namespace LORMELIN.Lip.CommonPlatform
{
    public class MessageData
    {
        public GameObject sender;   //消息发送者
        public object data;            //消息发送者赋予的数据

        public MessageData(GameObject aSender)
        {
            sender = aSender;
            data = null;
        }

        public MessageData(GameObject aSender, object aData)
        {
            sender = aSender;
            data = aData;
        }
    }
}
