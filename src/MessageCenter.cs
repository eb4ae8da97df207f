using System;
using System.Collections.Generic;

/// <summary>
/// 消息中心：按消息名注册、移除、派发
/// </summary>
public static class MessageCenter
{
    static Dictionary<string, Action<MessageEntity>> _listeners = new Dictionary<string, Action<MessageEntity>>();

    public static void AddMsgListener(string msgName, Action<MessageEntity> handler)
    {
        Action<MessageEntity> handlers;
        _listeners.TryGetValue(msgName, out handlers);
        _listeners[msgName] = handlers + handler;
    }

    public static void RemoveMsgListener(string msgName, Action<MessageEntity> handler)
    {
        Action<MessageEntity> handlers;
        if (_listeners.TryGetValue(msgName, out handlers))
        {
            _listeners[msgName] = handlers - handler;
        }
    }

    /// <summary>
    /// 派发时按当时的监听者列表调用，监听者可在回调中移除自己或添加其他监听
    /// </summary>
    public static void DispatchMessage(string msgName, MessageEntity msgEntity = null)
    {
        Action<MessageEntity> handlers;
        if (_listeners.TryGetValue(msgName, out handlers) && handlers != null)
        {
            handlers(msgEntity);
        }
    }
}
