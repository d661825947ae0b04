using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 读取 Resources 根目录下的信件表（web_content1、web_content2 ……）。
/// 表是 JSON 文本（TextAsset，如 Resources/web_content1.json），格式与 UnityJsonConfig 相同：
/// {"ConfigInfo":[{"name":"署名","content":"正文","timer":"2019-05-01"}, ...]}
/// 每一项是一页，按顺序排列。
/// </summary>
public static class FileHandler
{
    /// <summary>
    /// 没有这张表时返回 null（读信界面据此判断已到最后一张表）
    /// </summary>
    public static List<ExcelConfig> OnReadResExcel(string name)
    {
        TextAsset textAsset = Resources.Load(name) as TextAsset;
        if (textAsset == null)
        {
            return null;
        }

        UnityJsonConfig<ExcelConfig> table = JsonUtility.FromJson<UnityJsonConfig<ExcelConfig>>(textAsset.text);
        if (table == null)
        {
            return new List<ExcelConfig>();
        }
        return table.ConfigInfo;
    }
}
