/*
 * Shows a combo counter. Init caches the Animator and the child sprite renderers and plays
 * "Combo", ReStart swaps the two digit sprites and replays it, and the animation's completion
 * callback clears isPlay.
 */
using UnityEngine;

namespace RoomUnit
{
public class Combo : MonoBehaviour
{

    Animator animator;
    public bool isPlay;

    SpriteRenderer[] spriteRenderers;

    public void Init()
    {
        animator = GetComponent<Animator>();
        // ReStart writes to indexes 0 and 1, so GetComponentsInChildren must find at least two
        // SpriteRenderers here, and they are used in the order it returns them.
        spriteRenderers = GetComponentsInChildren<SpriteRenderer>();
        AnimatorPlay(true);
    }

    void AnimatorPlay(bool isPlayAnimator)
    {
        // Restarts "Combo" from the start of layer 0; the completion callback passes false and
        // leaves the finished animation stopped.
        if (isPlayAnimator)
        {
            animator.Play("Combo", 0, 0f);
        }
        isPlay = isPlayAnimator;
    }

    /// <summary>
    /// 动画播放完成事件
    /// </summary>
    public void AniamtionCallback()
    {
        AnimatorPlay(false);
        isPlay = false;
    }

    /// <summary>
    /// 启动新的连击
    /// </summary>
    public void ReStart(Sprite number_1, Sprite number_2 = null)
    {
        if (number_1 == null && number_2 == null)//玩家看猫彩蛋结束，进入了可以点击的状态，同时隐藏当前的精灵组件
        {
            spriteRenderers[0].sprite = null;
            spriteRenderers[1].sprite = null;
            return;
        }
        // A null argument keeps that slot's previous sprite: calling ReStart(x) after showing a
        // and b displays x and b.
        if (number_1 != null)
        {
            spriteRenderers[0].sprite = number_1;
        }
        if (number_2 != null)
        {
            spriteRenderers[1].sprite = number_2;
        }
        AnimatorPlay(true);
    }
}
}
