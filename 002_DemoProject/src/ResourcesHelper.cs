/*
 * Thin wrappers around Unity's Resources loading, all returning the untyped object.
 */
using System;
using UnityEngine;

/// <summary>
/// Resources 加载的统一入口
/// </summary>
public static class ResourcesHelper
{
    public static UnityEngine.Object Load(string path)
    {
        return Resources.Load(path);
    }

    public static UnityEngine.Object Load(string path, Type type)
    {
        return Resources.Load(path, type);
    }

    /// <summary>
    /// 发起异步加载并立即取回资源（调用方当场就要用）
    /// </summary>
    public static UnityEngine.Object LoadAsync(string path)
    {
        // Reading asset immediately makes the call wait for the request to finish, so the caller
        // gets the loaded object or null.
        return Resources.LoadAsync(path).asset;
    }
}
