/*
 * Static message bus keyed by message-type string. Each type maps to one multicast delegate;
 * adding a listener combines into it and removing subtracts from it, and a key disappears once its
 * last handler is removed. Sending calls the handlers synchronously in the order they were added.
 */
using System.Collections.Generic;

/// <summary>
/// 消息中心：按消息类型分发 KeyValuesUpdate，同一类型的处理器合成一个多播委托
/// </summary>
public static class MessageCenter
{
    public delegate void DelMessageDelivery(KeyValuesUpdate kv);

    /// <summary>
    /// Static, so listeners stay registered until removed, whatever happens to the objects that
    /// added them.
    /// </summary>
    private static Dictionary<string, DelMessageDelivery> _dicMessages = new Dictionary<string, DelMessageDelivery>();

    // 添加消息监听
    public static void AddMsgListener(string messageType, DelMessageDelivery handler)
    {
        if (!_dicMessages.ContainsKey(messageType))
        {
            // The slot starts null, and += on null yields just the new handler.
            _dicMessages.Add(messageType, null);
        }
        _dicMessages[messageType] += handler;
    }

    // 移除消息监听
    public static void RemoveMsgListener(string messageType, DelMessageDelivery handler)
    {
        if (!_dicMessages.ContainsKey(messageType))
            return;
        // Subtracting removes the last matching occurrence; a handler that was never added leaves
        // the delegate unchanged.
        _dicMessages[messageType] -= handler;
        // Dropping an empty key keeps ContainsKey equal to "has listeners".
        if (_dicMessages[messageType] == null)
        {
            _dicMessages.Remove(messageType);
        }
    }

    // 发送消息：没有监听者时什么也不做
    public static void SendMessage(string messageType, KeyValuesUpdate kv)
    {
        DelMessageDelivery del;
        if (_dicMessages.TryGetValue(messageType, out del) && del != null)
        {
            // An exception in one handler propagates out of SendMessage, and the handlers after it
            // do not run.
            del(kv);
        }
    }
}

/// <summary>
/// 消息内容：值（构造时传入的键即消息名，不保存）
/// </summary>
public class KeyValuesUpdate
{
    public object Values { get; private set; }

    public KeyValuesUpdate(string key, object values)
    {
        Values = values;
    }
}
