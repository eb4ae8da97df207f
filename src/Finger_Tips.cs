using DG.Tweening;
using UnityEngine;

/// <summary>
/// 提示手指：点击、拖动、旋转三种提示，CloseFinger 隐藏
/// </summary>
public class Finger_Tips : Singleton<Finger_Tips>
{
    SpriteRenderer _finger;

    protected override void Awake()
    {
        base.Awake();
        _finger = GetComponent<SpriteRenderer>();
        _finger.enabled = false;
    }

    /// <summary>
    /// 在 pos 处反复点按
    /// </summary>
    public void ShowFingerClick(Vector3 pos)
    {
        Show(pos);
        transform.DOScale(0.8f, 0.4f).SetLoops(-1, LoopType.Yoyo);
    }

    /// <summary>
    /// 用 time 秒从 startPos 拖到 endPos，loop 为真时反复拖动
    /// </summary>
    public void ShowFinger(Vector3 startPos, Vector3 endPos, float time, bool loop = false)
    {
        Show(startPos);
        transform.DOMove(endPos, time).SetLoops(loop ? -1 : 1);
    }

    /// <summary>
    /// 在 pos 处转圈，提示旋转
    /// </summary>
    public void ShowRotateFinger(Vector3 pos)
    {
        Show(pos);
        transform.DORotate(new Vector3(0, 0, -360), 1.5f, RotateMode.FastBeyond360).SetLoops(-1);
    }

    public void CloseFinger()
    {
        transform.DOKill();
        _finger.enabled = false;
    }

    void Show(Vector3 pos)
    {
        transform.DOKill();
        transform.position = pos;
        transform.localScale = Vector3.one;
        transform.rotation = Quaternion.identity;
        _finger.enabled = true;
    }
}
