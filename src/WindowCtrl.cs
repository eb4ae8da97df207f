/*
 * Lets the player drag a window shade. The first press hides the bobbing hint. The shade shuts
 * once the pointer rises more than 0.3 world units within a single drag frame: this plays Shut,
 * locks further input and dispatches OnAddWindow once.
 */
using UnityEngine;
using DragonBones;
using DG.Tweening;
/// <summary>
/// 拉开遮阳板
/// </summary>
public class WindowCtrl : MonoBehaviour
{
    private UnityArmatureComponent _windowDB;
    private float _progress;
    private GameObject _tips;
    private Vector2 _startPos=Vector2.zero;
    private bool _isStartMouse=true;
    void Start()
    {
        _windowDB = transform.GetComponentInChildren<UnityArmatureComponent>();
        // Uses the first SpriteRenderer found on this object or its children as the hint.
        _tips = transform.GetComponentInChildren<SpriteRenderer>().gameObject ;

        _tips.transform.DOLocalMoveY(1, 0.5f).SetLoops(-1, LoopType.Yoyo);
    }

    private void OnMouseDown()
    {
        if (!_isStartMouse)
        {
            return;
        }
        _tips.SetActive(false);
        _startPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
    }
    private void OnMouseDrag()
    {
        if (!_isStartMouse)
        {
            return;
        }
        Vector2 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        // _startPos is overwritten every drag frame, so disY is the movement since the previous
        // frame. For example, rising from y 0 to 0.4 in one frame fires, but a slow drag never
        // does.
        float disY = pos.y - _startPos.y;

        _progress += Time.deltaTime;

        if (disY>0.3f)
        {
            // One-shot: after this, every mouse handler returns early.
            _isStartMouse = false;
            AudioManager.Instance.PlayEffect("放背包");

             _windowDB.animation.Play("Shut", 1);

            MessageCenter.DispatchMessage("OnAddWindow", null);
        }
        _startPos = pos;

    }

}
