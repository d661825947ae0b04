/*
 * Collects received bytes in an 8 KB buffer and splits them into length-prefixed frames. Each
 * decoded CmdPackge goes to the callback, and any partial frame is kept at the buffer's start.
 */
using Server;
using System;

public class ReceivePkg
{
    public byte[] Buffer { get; private set; } = new byte[1024 * 8];

    public int Offset { get; private set; } = 0; //偏移地址

    public int Size => Buffer.Length - Offset; //可写区域大小

    public void ParseMsg(int recevieLen, Action<CmdPackge> parse)
    {
        Offset += recevieLen;

        while (true)
        {
            if (Offset <= 4) break;

            int body_length = BitConverter.ToInt32(Buffer, 0); // 协议体长度

            // Below 4 cannot hold the flag and above 8188 could never fit the buffer, so either is
            // treated as corrupt.
            if (body_length < 4 || body_length > Buffer.Length - 4)
            {
                throw new FormatException("Invalid package length: " + body_length);
            }

            if(body_length > Offset - 4)
            {
                break;
            }

            ProtocolFlag flag = (ProtocolFlag)BitConverter.ToInt32(Buffer, 4); // 协议头

            byte[] pkg_bytes = new byte[body_length - 4];
            Array.Copy(Buffer, 8, pkg_bytes, 0, pkg_bytes.Length);
            ProtocolPkg pkg = Serialize.BinaryToSerialize(pkg_bytes) as ProtocolPkg;
            // Shifts leftovers to the front: with Offset 30 and length 14, the 18-byte frame is
            // consumed and 12 bytes move down.
            Array.Copy(Buffer, body_length + 4, Buffer, 0, Offset - (body_length + 4));
            Offset -= (body_length + 4);
            parse(new CmdPackge { flag = flag, pkg = pkg });
        }
    }
}
