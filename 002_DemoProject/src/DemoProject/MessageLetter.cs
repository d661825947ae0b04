/*
 * Keeps a MsgBoard listener registered on the shared Network for as long as its object lives, and
 * opens the server connection when it wakes.
 */
using UnityEngine;
using RoomUnit;
using Server;
using BRARILIO;

namespace DemoProject
{
    /// <summary>
    /// Registers for MsgBoard replies and connects, but ignores every reply.
    /// </summary>
    public class MessageLetter : MonoBehaviour, IServerHandler
    {
        private MsgPkg _localMsgPkg;

        private void Awake()
        {       
            UnitySingleton<Network>.Instance.AddServiceListener(ProtocolFlag.MsgBoard, ReceiveMsg);
            UnitySingleton<Network>.Instance.ConnectServer(null);  
        }

        private void Start()
        {
            _localMsgPkg = new MsgPkg();    
        }

        private void OnDestroy()
        {
            // Removing the listener on destroy stops Network from calling ReceiveMsg on a
            // destroyed object.
            UnitySingleton<Network>.Instance.RemoveServiceListener(ProtocolFlag.MsgBoard, ReceiveMsg);
        }

        public void ReceiveMsg(CmdPackge package)
        {
           
        }

        public void SendMessage(CmdPackge packge)
        {
            
        }
    }
}
