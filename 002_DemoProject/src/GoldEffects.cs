using UnityEngine;

/// <summary>
/// 获得金币的特效：GoldEffectBool 置 true 后，下一帧播放一次本物体（或子物体）上的粒子，并清除标记。
/// </summary>
public class GoldEffects : MonoBehaviour
{
    public static bool GoldEffectBool;

    private ParticleSystem _particle;

    void Awake()
    {
        _particle = GetComponentInChildren<ParticleSystem>(true);
    }

    void Update()
    {
        if (!GoldEffectBool)
        {
            return;
        }

        GoldEffectBool = false;
        if (_particle != null)
        {
            _particle.Play();
        }
    }
}
