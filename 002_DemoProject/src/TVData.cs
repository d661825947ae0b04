using System;

/// <summary>
/// 电视与 FC 游戏机的购买存档
/// </summary>
[Serializable]
public class TVData
{
    public bool isBuyTv;
    public bool isBuyFC;
}
