using UnityEngine;

/// <summary>
/// 商店货架的提示动画：animBool 为 true 时播放本物体上的 Animator，
/// GameStore 在玩家第一次滑动货架后把它清掉，动画随即停下。
/// </summary>
public class Showcase : MonoBehaviour
{
    public static bool animBool = true;

    private Animator _animator;

    void Awake()
    {
        _animator = GetComponent<Animator>();
    }

    void Update()
    {
        if (_animator != null && _animator.enabled != animBool)
        {
            _animator.enabled = animBool;
        }
    }
}
