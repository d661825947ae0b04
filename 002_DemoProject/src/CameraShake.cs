using System;
using UnityEngine;

/// <summary>
/// 舞台镜头的轻微晃动：CameraShakeBool 为 true 时围绕初始位置晃动，为 false 时回到初始位置
/// （查看角色信息时关掉，关闭后恢复）。
/// </summary>
public class CameraShake : MonoBehaviour
{
    public static bool CameraShakeBool;

    /// <summary>
    /// 晃动幅度
    /// </summary>
    public float amplitude = 0.05f;

    /// <summary>
    /// 晃动频率（每秒弧度）
    /// </summary>
    public float speed = 2f;

    private Vector3 _origin;
    private float _time;

    void Start()
    {
        _origin = transform.localPosition;
    }

    void Update()
    {
        if (CameraShakeBool)
        {
            _time += Time.deltaTime;
            float x = (float)Math.Sin(_time * speed);
            float y = (float)Math.Sin(_time * speed * 2f) * 0.5f;
            transform.localPosition = _origin + new Vector3(x, y, 0) * amplitude;
        }
        else if (_time != 0)
        {
            _time = 0;
            transform.localPosition = _origin;
        }
    }
}
