using System;

/// <summary>
/// 信件表的一行
/// </summary>
[Serializable]
public class ExcelConfig
{
    /// <summary>
    /// 署名
    /// </summary>
    public string name;

    /// <summary>
    /// 正文
    /// </summary>
    public string content;

    /// <summary>
    /// 日期，"年-月-日"，如 "2019-05-01"
    /// </summary>
    public string timer;
}
