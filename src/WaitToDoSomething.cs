using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// 延时执行：等待若干秒后调用回调，StopAllCoroutines 取消全部等待
/// </summary>
public class WaitToDoSomething : SingletonMono<WaitToDoSomething>
{
    public void WaitForTimeToDo(float time, Action action)
    {
        StartCoroutine(WaitToDo(time, action));
    }

    IEnumerator WaitToDo(float time, Action action)
    {
        yield return new WaitForSeconds(time);
        action();
    }
}
