using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// 存档：每个数据类以 JSON 存在 PlayerPrefs 里，键为类型名（如 "PlayerData"）。
/// GetData 对每个类型始终给出同一个对象，调用方可以长期持有它（AchievementHelper、FixedForm 等）；
/// 改完后 SaveData(typeof(X)) 写回这个对象。
/// 如果 PlayerPrefs 里的文本与这个对象上次读出或写入的不同（存档被删除，或重新从磁盘载入了别的存档），
/// GetData 会按存档重新填充这个对象的字段（没有存档就回到默认值），所以重新载入后读到的是存下的值。
/// 没保存过的内存改动在存档文本不变时保留。
/// </summary>
public static class GameData
{
    private static readonly Dictionary<Type, object> _datas = new Dictionary<Type, object>();

    /// <summary>
    /// 每个类型上次读出或写入的存档文本
    /// </summary>
    private static readonly Dictionary<Type, string> _texts = new Dictionary<Type, string>();

    /// <summary>
    /// 取得存档数据，从不为 null：有存档就读存档，没有就是新建的默认数据
    /// </summary>
    public static T GetData<T>() where T : class, new()
    {
        Type type = typeof(T);
        string text = PlayerPrefs.GetString(type.Name, string.Empty);

        object data;
        string lastText;
        if (_datas.TryGetValue(type, out data) && _texts.TryGetValue(type, out lastText) && lastText == text)
        {
            return (T)data;
        }

        T loaded = null;
        if (!string.IsNullOrEmpty(text))
        {
            loaded = JsonUtility.FromJson<T>(text);
        }
        if (loaded == null)
        {
            loaded = new T();
        }

        if (data == null)
        {
            _datas[type] = loaded;
        }
        else
        {
            // 保持同一个对象，只换字段的值
            foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                field.SetValue(data, field.GetValue(loaded));
            }
        }
        _texts[type] = text;

        return (T)_datas[type];
    }

    /// <summary>
    /// 把 GetData 给出的那个对象写进存档；这个类型还没取过时存档本来就是最新的，什么都不做
    /// </summary>
    public static void SaveData(Type type)
    {
        object data;
        if (!_datas.TryGetValue(type, out data))
        {
            return;
        }

        string text = JsonUtility.ToJson(data);
        PlayerPrefs.SetString(type.Name, text);
        PlayerPrefs.Save();
        _texts[type] = text;
    }
}
