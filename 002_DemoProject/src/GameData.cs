using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 存档：每个数据类以 JSON 存在 PlayerPrefs 里，键为类型名（如 "PlayerData"）。
/// GetData 对每个类型始终给出同一个对象，调用方可以长期持有它（AchievementHelper、FixedForm 等）；
/// 改完后 SaveData(typeof(X)) 写回这个对象。
/// </summary>
public static class GameData
{
    private static readonly Dictionary<Type, object> _datas = new Dictionary<Type, object>();

    /// <summary>
    /// 取得存档数据，从不为 null：有存档就读存档，没有就是新建的默认数据
    /// </summary>
    public static T GetData<T>() where T : class, new()
    {
        object data;
        if (!_datas.TryGetValue(typeof(T), out data))
        {
            string text = PlayerPrefs.GetString(typeof(T).Name, string.Empty);
            data = (string.IsNullOrEmpty(text) ? null : JsonUtility.FromJson<T>(text)) ?? new T();
            _datas[typeof(T)] = data;
        }
        return (T)data;
    }

    /// <summary>
    /// 把 GetData 给出的那个对象写进存档；这个类型还没取过时存档本来就是最新的，什么都不做
    /// </summary>
    public static void SaveData(Type type)
    {
        object data;
        if (_datas.TryGetValue(type, out data))
        {
            PlayerPrefs.SetString(type.Name, JsonUtility.ToJson(data));
            PlayerPrefs.Save();
        }
    }
}
