/*
 * Toggles the menu animation and tracks a global "UITouchOff" flag. Awake subscribes a stored
 * delegate so that OnDestroy can remove the same one. OnMenuStart and OnMenuEnd swap the
 * background sprite and flip menuBool. Unless touch is off, OnMenuAnim sets "anim" to 1 when
 * menuBool is true and to 0 otherwise.
 */
using UnityEngine;
using UnityEngine.UI;
using RoomUnit;
public class MenuAnim : MonoBehaviour
{
    public Image menuBackGround;
    public Sprite[] sprites;
    public Animator anim;
    private bool _uiTouchOff;
    private bool menuBool=true;

    private EventManager.OnEventHandler _onUITouchOff;

    private void Awake()
    {
        _onUITouchOff = delegate (string name, object obj)
        {
            // The payload must be a UnitEventClass<bool>; any other type throws
            // InvalidCastException.
            UnitEventClass<bool> _unitEvent = (UnitEventClass<bool>)obj;
            _uiTouchOff = _unitEvent.Value;
        };
        Singleton<EventManager>.Instance.AddEventListener("UITouchOff", _onUITouchOff);
    }

    private void OnDestroy()
    {
        Singleton<EventManager>.Instance.RemoveEventListener("UITouchOff", _onUITouchOff);
    }

    public void OnMenuStart()
    {
        menuBackGround.sprite = sprites[0];
        menuBool = false;
      
    }

    public void OnMenuEnd()
    {
        menuBackGround.sprite = sprites[1];
        menuBool = true;
    }

    public void OnMenuAnim()
    {
        UnitySingleton<AudioManager>.Instance.PlayEffectAudio("主页所有UI点击声");
        if (_uiTouchOff)
        {
            return;
        }
        if (menuBool)
        {
            anim.SetInteger("anim", 1);
        }
        else
        {
            anim.SetInteger("anim", 0);
        }
    }
}
