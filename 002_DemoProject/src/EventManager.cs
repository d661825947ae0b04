/*
 * Keeps a string-keyed map of multicast handlers so components can signal each other by name, as
 * TVPanel and ADManager do with "openTV" and "coquetrySound". It also has two bool properties that
 * raise an event only when their value changes.
 */
using System.Collections.Generic;
using UnityEngine;

public class EventManager : Singleton<EventManager>
{
    public delegate void OnEventHandler(string name, object obj);

    private Dictionary<string, OnEventHandler> eventListener = new Dictionary<string, OnEventHandler>();

    public delegate void OnBoolChangeDelegate(bool mouse);

    /// <summary>
    /// 鼠标在屏幕下方状态
    /// </summary>
    //由底部拉起 为回调true
    //拉起底部隐藏时 为回调false
    public event OnBoolChangeDelegate OnMouseBottomChange;
    private bool mouseBottom;
    public bool MouseBottom
    {
        get { return mouseBottom; }
        set
        {
            if (mouseBottom == value) return;
            if (OnMouseBottomChange != null)
            {
                // Because the values differ, !mouseBottom equals the new value; handlers run
                // before the field is updated, so reading MouseBottom inside them still gives the
                // old value.
                OnMouseBottomChange(!mouseBottom);
            }       
            mouseBottom = value;
        }
    }

    public event OnBoolChangeDelegate OnMouseUpChange;
    private bool mouseUp;
    public bool MouseUp
    {
        get { return mouseUp; }
        set
        {
            if (mouseUp == value) return;
            if (OnMouseUpChange != null)
            {
                OnMouseUpChange(!mouseUp);
            }
            mouseUp = value;
        }
    }

    // 添加对该事件的监听器
    public void AddEventListener(string name, OnEventHandler handler)
    {
        if (eventListener.ContainsKey(name))
        {
            eventListener[name] += handler;
        }
        else
        {
            eventListener.Add(name, handler);
        }
    }

    // 移除对该事件的监听
    public void RemoveEventListener(string name, OnEventHandler handler)
    {
        if (!eventListener.ContainsKey(name))
            return;
        // Subtracting a handler that was never added leaves the delegate unchanged.
        eventListener[name] -= handler;
        //如果该事件没有监听，则把该事件KEY从字典中移除
        if (eventListener[name] == null)
        {
            eventListener.Remove(name);
        }
    }
    
    // 移除对该事件的监听
    public void RemoveEventListener(string name)
    {
        if (!eventListener.ContainsKey(name))
            return;
        eventListener.Remove(name);
    }

    // 对该事件进行广播
    public void DispatchEvent(string name, object obj = null)
    {
        // Names with no listener are ignored; otherwise every handler added under the name runs in
        // the order it was added, receiving the name and the payload.
        if (!eventListener.ContainsKey(name))
            return;
        if(eventListener[name]==null)return;
        eventListener[name](name, obj);
    }
}
