/*
 * Loads a TextAsset from Resources and parses it with JsonUtility; callers always get a usable
 * object.
 */
using UnityEngine;

/// <summary>
/// 读取 Resources 下的 JSON 配表（TextAsset）
/// </summary>
public static class UnityJsonHelper
{
    /// <summary>
    /// 配表不存在时给出空的新对象并报警告
    /// </summary>
    public static T LoadConfig<T>(string resourcePath) where T : new()
    {
        TextAsset textAsset = Resources.Load(resourcePath) as TextAsset;
        if (textAsset == null)
        {
            Debug.LogWarning("UnityJsonHelper: no config at Resources/" + resourcePath);
            return new T();
        }

        // JsonUtility leaves fields that are absent from the JSON at their defaults.
        T config = JsonUtility.FromJson<T>(textAsset.text);
        // A null parse result is also turned into a fresh T.
        return config == null ? new T() : config;
    }
}
