/*
 * Declares an internal interface to send and receive CmdPackge packets.
 */
namespace RoomUnit
{
	internal interface IServerHandler
	{
		void SendMessage(CmdPackge packge);

		void ReceiveMsg(CmdPackge packge);
	}
}
