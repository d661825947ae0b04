/*
 * Runs a cat-teaser minigame round with two DragonBones armatures. Frame events "attack1",
 * "attack2" and "end" from the gold-effect armature are scored against the teaser armature's
 * current animation. Static flags on CatTeaserPanel are polled each frame to react to player
 * input. Results are written back as changes to CatTeaserPanel.concentration and feedDegree. Every
 * assignment to _animationState comes from a Play or GotoAndPlayByTime on the gold-effect
 * armature, so Update can read the current animation's currentTime.
 */
using UnityEngine;
using UnityEngine.UI;
using DragonBones;


public class CatCollider : MonoBehaviour
{
    public UnityArmatureComponent GoldEffectArm;
    private DragonBones.AnimationState _animationState;
    private bool slowMotion = false;
    private bool slowMotionBool = false;
    public UnityArmatureComponent CatTeaserArm;
    private float slowMotionTime = 0.1f;
    void Start()
    {
        GoldEffectArm.AddDBEventListener(EventObject.FRAME_EVENT, DBAnimationEvent);
        // The round opens with a single play of "假", and its "end" frame event then picks the next
        // animation.
        _animationState = GoldEffectArm.animation.Play("假", 1);
        GoldEffectArm.animation.timeScale = 1f;
        CatTeaserArm.animation.Play("idle",-1);
    }
    void Update()
    {
        // These flags are one-shot requests set outside this class, and each is cleared right
        // after handling so it takes effect on one frame only.
        if (DemoProject.CatTeaserPanel.withdrawBool)
        {
            CatTeaserArm.animation.Play("up", 1);
            DemoProject.CatTeaserPanel.withdrawBool = false;
        }

        if (DemoProject.CatTeaserPanel.seeThroughBool)
        {
            Debug.Log(GoldEffectArm.animation.lastAnimationName);
            CatTeaserArm.animation.Play("hit", 1);
            // Only one of the two branches can run: once the first switches to "识破失败",
            // lastAnimationName no longer reads "假".
            if (GoldEffectArm.animation.lastAnimationName == "真")
            {
                // The current time is carried over so the result animation continues from the same
                // point instead of restarting.
                float t = _animationState.currentTime;
                _animationState = GoldEffectArm.animation.GotoAndPlayByTime("识破失败", t, 1);
                Debug.Log("识破 真 失败");
                DemoProject.CatTeaserPanel.concentration--;
            }

            if (GoldEffectArm.animation.lastAnimationName == "假")
            {
                float t = _animationState.currentTime;
                _animationState = GoldEffectArm.animation.GotoAndPlayByTime("假成功", t, 1);
                Debug.Log("识破 假 成功");
                DemoProject.CatTeaserPanel.feedDegree++;
            }
            DemoProject.CatTeaserPanel.seeThroughBool = false;
        }

    }
    /// <summary>
    /// 判断逗猫棒是否在打击范围之内
    /// </summary>
    /// <returns></returns>
    private bool WithinStrikingRange()
    {
        // "down" and "idle" count as lowered and inside the striking range, and any other last
        // animation, such as "up" or "hit", counts as raised.
        if (CatTeaserArm.animation.lastAnimationName == "down")
        {
            return true;
        }
        if (CatTeaserArm.animation.lastAnimationName == "idle")
        {
            return true;
        }
        return false;
    }
    private void OnTriggerEnter2D(Collider2D collider)
    {
        Debug.Log(collider);
    }
    private void OnTriggerExit2D(Collider2D collider)
    {
       
    }

    private void OnTriggerStay2D(Collider2D collider)
    {

    }
    
    /// <summary>
    /// For each attack, the teaser must be lowered at "attack1" and raised at "attack2". Raising it
    /// before "attack1" costs concentration, and still being lowered at "attack2" counts as a hit.
    /// </summary>
    private void DBAnimationEvent(string type, EventObject eventObject)
    {
        if (eventObject.name == "attack1")
        {
            if (!WithinStrikingRange())
            {
                Debug.Log("过早提起逗猫棒");
                DemoProject.CatTeaserPanel.concentration--;
            }
            else
            {
                // slowMotion marks the window between "attack1" and "attack2", and the "attack2"
                // branch clears it again.
                slowMotion = true;
               
            }
            Debug.Log(eventObject.name);
        }
        else if (eventObject.name == "attack2")
        {
            if (!WithinStrikingRange())
            {
                Debug.Log("成功躲过拍击");
                DemoProject.CatTeaserPanel.feedDegree++;
            }
            else
            {
                Debug.Log("被击中");
                DemoProject.CatTeaserPanel.concentration--;
            }
            slowMotion = false;
        }
        else if (eventObject.name == "end")
        {
            // A raised teaser is put back to "idle" at the end of each cycle.
            if (!WithinStrikingRange())
            {
                CatTeaserArm.animation.Play("idle",-1);
            }
            // Integer Random.Range excludes the upper bound, so each roll is 1 to 10. The outer
            // test passes for 8 of 10 rolls and the inner for 5 of 10, which gives "待机" 40%, "假"
            // 40% and "真" 20%.
            if (Random.Range(1, 11) <= 8)
            {

                if (Random.Range(1, 11) < 6)
                {
                    _animationState = GoldEffectArm.animation.Play("待机",1);
                    Debug.Log("正在播放：待机");
                }
                else
                {
                    _animationState = GoldEffectArm.animation.Play("假", 1);
                    Debug.Log("正在播放：假");
                }
            }
            else
            {
                _animationState = GoldEffectArm.animation.Play("真", 1);
                Debug.Log("正在播放：真");
            }
        }
    }
}
