/*
 * Moves the stewardess toward a target over seven seconds. After a random delay she snaps back to
 * her starting spot and repeats with no end, and an OnStewardess message starts the cycle once
 * more.
 */
using DG.Tweening;
using UnityEngine;

public class StewardessCtrl : MonoBehaviour
{
    [SerializeField]
    Transform _targetPos;
    Vector3 _selfPos;

    private void Start()
    {
        MessageCenter.AddMsgListener("OnStewardess", OnStewardess);
        Move();
        _selfPos = transform.position;
    }

    //销毁 移除消息监听
    private void OnDestroy()
    {
        MessageCenter.RemoveMsgListener("OnStewardess", OnStewardess);
    }

    void OnStewardess(MessageEntity msgEntity)
    {
        MessageCenter.RemoveMsgListener("OnStewardess", OnStewardess);
        Move();
    }

    void Move()
    {
        transform.DOMove(_targetPos.position, 7);
        // This is the integer Random.Range, so t is 7 or 8, never shorter than the seven-second
        // tween.
        float t = Random.Range(7, 9);
        WaitToDoSomething.Instance.WaitForTimeToDo(t, () =>
        {
            transform.position = _selfPos;
            Move();
            Debug.Log("空姐");
        });
    }
}
