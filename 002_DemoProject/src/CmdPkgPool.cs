/*
 * Keeps every send package ever created in one static list and hands back the first one whose flag
 * is NullPkg; a new package is made only when none is free. The free mark is set elsewhere after
 * sending, so a package stays taken from GetCmdPkg until then.
 */
using System.Collections.Generic;
using Server;

/// <summary>
/// 发送包的对象池。Network.SendPkg 发完后把包标成 ProtocolFlag.NullPkg，这样的包会被再次取出使用。
/// </summary>
public static class CmdPkgPool
{
    private static readonly List<CmdPackge> _pool = new List<CmdPackge>();

    /// <summary>
    /// Same as the three-argument form with a null cmd.
    /// </summary>
    public static CmdPackge GetCmdPkg(ProtocolFlag flag, BasePkg pkg)
    {
        return GetCmdPkg(flag, null, pkg);
    }

    public static CmdPackge GetCmdPkg(ProtocolFlag flag, string cmd, BasePkg pkg)
    {
        CmdPackge package = null;
        // Linear scan for the first free package. For example, with flags [Login, NullPkg,
        // NullPkg], index 1 is reused.
        foreach (var item in _pool)
        {
            if (item.flag == ProtocolFlag.NullPkg)
            {
                package = item;
                break;
            }
        }

        // The list only grows until Clear, so its size is the largest number of packages in flight
        // at once.
        if (package == null)
        {
            package = new CmdPackge();
            _pool.Add(package);
        }

        package.flag = flag;
        // A reused package keeps its inner ProtocolPkg; only its number, cmd and body are
        // overwritten.
        if (package.pkg == null)
        {
            package.pkg = new ProtocolPkg();
        }
        package.pkg.number = 0;
        package.pkg.cmd = cmd;
        package.pkg.pkg = pkg;

        return package;
    }

    /// <summary>
    /// 断开连接时清空
    /// </summary>
    public static void Clear()
    {
        _pool.Clear();
    }
}
