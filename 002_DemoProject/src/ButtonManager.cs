/*
 * Turns presses on four UI buttons into the static carryOut flags that other code can read. Button
 * index 0 is left, 1 is right, 2 is transform and 3 is speed-up. Pressing a button raises its flag
 * at once and marks it as held. While it stays held, Update counts down a 0.4 second timer and
 * raises the flag again each time the timer runs out. Releasing the button clears the flag and
 * restores the full timer.
 */
using UnityEngine;
using UnityEngine.UI;
using BRARILIO;
using DemoProject;

public class ButtonManager : MonoBehaviour
{
    public GameObject[] buttons;

    /// <summary>
    /// Static, so every ButtonManager and any other class share one set of four flags, indexed like
    /// buttons.
    /// </summary>
    public static bool[] carryOut = new bool[4];

    // 按下长按时长
    const float accordingTime = 0.4f;

    //防连续触发
    bool[] buttonBools = new bool[4];

    /// <summary>
    /// Seconds left before the held button's flag is raised again, counted down in Update.
    /// </summary>
    float[] accordingTimeLongs = new float[4];

    // Use this for initialization
    void Start()
    {
        // The press and release handlers compare against buttons[0] through buttons[3], so the
        // array needs at least four entries.
        for (int i = 0; i < buttons.Length; i++)
        {
            EventTriggerListener.Get(buttons[i]).onDown = OnButtonDown;
            EventTriggerListener.Get(buttons[i]).onUp = OnButtonUP;
        }

        for (int i = 0; i < buttonBools.Length; i++)
        {
            buttonBools[i] = false;
        }
        for (int i = 0; i < accordingTimeLongs.Length; i++)
        {
            accordingTimeLongs[i] = accordingTime;
        }
        for (int i = 0; i < carryOut.Length; i++)
        {
            carryOut[i] = false;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // The else-if chain advances only the lowest-index held button each frame. For example,
        // while left and right are both held, the right timer is frozen until left is released.
        if (buttonBools[0])
        {
            //左
            LeftButton();
        }
        else if (buttonBools[1])
        {
            //右
            RightButton();
        }
        else if (buttonBools[2])
        {
            //变换
            ConversionButton();
        }
        else if (buttonBools[3])
        {
            //加速
            DownButton();
        }
    }

    //根据时间段判断按钮时间长短
    private void AccordingTimeLong(int i)
    {
        // At 60 fps deltaTime is about 0.0167, so the timer reaches zero after about 24 frames.
        // The next frame raises the flag and restarts the timer without subtracting, giving
        // roughly one repeat per 25 frames.
        if (accordingTimeLongs[i] > 0)
        {
            accordingTimeLongs[i] -= Time.deltaTime;
        }
        else
        {
            carryOut[i] = true;
            accordingTimeLongs[i] = accordingTime;
        }
    }

    //左
    private void LeftButton()
    {
        AccordingTimeLong(0);
    }

    //右
    private void RightButton()
    {
        AccordingTimeLong(1);
    }

    //变换
    private void ConversionButton()
    {
        AccordingTimeLong(2);
    }

    //加速
    private void DownButton()
    {
        AccordingTimeLong(3);
    }

    //按钮被点击
    private void OnButtonDown(GameObject go)
    {
        // These are separate ifs, not an else chain. The move sound plays for left and right, the
        // transform sound for index 2, and no sound for speed-up.
        if (go == buttons[0])
        {
            buttonBools[0] = true;
            carryOut[0] = true;
            //播放点击音乐
            UnitySingleton<AudioManager>.Instance.PlayEffectAudio("俄罗斯方块-移动");
        }
        if (go == buttons[1])
        {
            buttonBools[1] = true;
            carryOut[1] = true;
            //播放点击音乐
            UnitySingleton<AudioManager>.Instance.PlayEffectAudio("俄罗斯方块-移动");
        }
        if (go == buttons[2])
        {
            buttonBools[2] = true;
            carryOut[2] = true;
            //播放点击音乐
            UnitySingleton<AudioManager>.Instance.PlayEffectAudio("俄罗斯方块-变形");
        }
        if (go == buttons[3])
        {
            buttonBools[3] = true;
            carryOut[3] = true;
        }
    }

    //按钮被抬起
    private void OnButtonUP(GameObject go)
    {
        // Restoring the full timer here means the next press waits the whole 0.4 seconds before
        // its first repeat.
        if (go == buttons[0])
        {
            buttonBools[0] = false;
            accordingTimeLongs[0] = accordingTime;
            carryOut[0] = false;
        }
        if (go == buttons[1])
        {
            buttonBools[1] = false;
            accordingTimeLongs[1] = accordingTime;
            carryOut[1] = false;
        }
        if (go == buttons[2])
        {
            buttonBools[2] = false;
            accordingTimeLongs[2] = accordingTime;
            carryOut[2] = false;
        }
        if (go == buttons[3])
        {
            buttonBools[3] = false;
            accordingTimeLongs[3] = accordingTime;
            carryOut[3] = false;
        }
    }
}
