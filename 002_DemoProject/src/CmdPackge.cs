/*
 * Pairs a protocol flag with its payload package for sending or dispatch.
 */
using Server;

public class CmdPackge
{
    public ProtocolFlag flag;
    public ProtocolPkg pkg;
}
