using System;
using System.Collections.Generic;

/// <summary>
/// JSON 配表：{"ConfigInfo":[{...},{...}]}
/// </summary>
[Serializable]
public class UnityJsonConfig<T>
{
    public List<T> ConfigInfo = new List<T>();
}
