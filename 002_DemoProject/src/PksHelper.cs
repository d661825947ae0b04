/*
 * Frames an outgoing packet as a four-byte length, a four-byte flag, then the serialized body.
 */
using Server;
using System;
using System.Linq;

public class PksHelper
{
    public static byte[] ProcessSendPkg(ProtocolFlag flag, ProtocolPkg pkg)
    {
        var flag_bytes = BitConverter.GetBytes((int)flag);
        var body_bytes = Serialize.SerializeToBinary(pkg); // 协议体数据
        // The length counts flag and body but not itself: a 10-byte body gives length 14 and an
        // 18-byte frame.
        var body_length = body_bytes.Length + flag_bytes.Length; // 协议体加协议头长度
        var length_bytes = BitConverter.GetBytes(body_length); // 数据包长度

        var buff = length_bytes.Concat(flag_bytes).Concat(body_bytes); //加入数据包长度 - 加入协议头长度 - 加入协议体长度
        return buff.ToArray();
    }
}
