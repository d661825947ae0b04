/*
 * Plays a DragonBones armature's "写信" animation and reacts to its frame events. An "s" event plays
 * the ink-dipping sound. Each "x" event appends the next character of _content to a UI Text, but
 * the writing sound plays only on the first "x" after Init. Awake registers the listener and sets
 * the base text, so it must run before Init.
 */
using UnityEngine;

using DragonBones;
using UnityEngine.UI;

/// <summary>
/// Dragonbone动画添加帧事件来播放音效,
/// 添加帧事件来逐字写出文字
/// 
/// Ps：文字是每个写字帧事件添加的一个字，这样就形成了一种可以说话的效果
/// </summary>
public class WriteLetterDB : MonoBehaviour
{
    private UnityArmatureComponent _armature;
    public Text text;
    private int _cursor;
    private string _content;
    private string _str;

    private bool isFirstWrite;

    private void Awake()
    {
        // Base text that Init and Clear restore; written characters follow its two line breaks.
        _str = "\r\n\r\n";
        text.text = _str;
        _content = "亲爱的楼主:";
        _armature = GetComponent<UnityArmatureComponent>();
        _armature.AddDBEventListener(EventObject.FRAME_EVENT, DBEvent);

        // Holds the animation on frame 1 so nothing is written until Init plays it.
        _armature.animation.GotoAndStopByFrame("写信", 1);
    }

    public void Init()
    {
        text.text = _str;
        // Resetting the flag and cursor lets another Init write the greeting again from its first
        // character, with the sound once more.
        isFirstWrite = false;
        _cursor = 0;
        gameObject.SetActive(true);
        _armature.animation.Play("写信", 1);
    }

    public void Clear()
    {
        text.text = _str;
    }

    private void DBEvent(string type,EventObject eventObject)
    {
        switch (eventObject.name)
        {
            case "end":
                break;
            case "s":   //蘸墨水音效
                UnitySingleton<AudioManager>.Instance.PlayEffectAudio("蘸墨水");
                break;
            case "x": //写字
                if(!isFirstWrite)
                {
                    isFirstWrite = true;
                    UnitySingleton<AudioManager>.Instance.PlayEffectAudio("写字声");
                }
                // Each "x" event adds one character: for example, the third event appends
                // _content[2].
                text.text += _content[_cursor];
                _cursor++;


                break;

            default:

                break;
        }
    }
}
