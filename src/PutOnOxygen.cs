/*
 * A two-step swipe that fastens the oxygen mask strap. "OnPlayPutOnOxygen" turns input on and
 * enables the collider for step 0. A left swipe plays the left animation and, once it ends, moves
 * to step 1. A right swipe at step 1 plays the right animation and dispatches "OnVictory" when it
 * ends. _index picks both the collider and the expected swipe direction, and the collider array
 * must be in child order.
 */
using UnityEngine;
using DG.Tweening;
using DragonBones;

public class PutOnOxygen : MonoBehaviour
{
    protected BoxCollider2D[] _boxColls;
    protected Vector2 _startPos;
    protected UnityArmatureComponent _oxygenDB;
    protected bool _isMouse;
    protected int _index;
    protected virtual void Start()
    {
        _boxColls = transform.GetComponentsInChildren<BoxCollider2D>();
        _oxygenDB = transform.GetComponentInChildren<UnityArmatureComponent>();
        MessageCenter.AddMsgListener("OnPlayPutOnOxygen", OnPutOnOxygen);
    }
    protected virtual void OnDestroy()
    {
        MessageCenter.RemoveMsgListener("OnPlayPutOnOxygen", OnPutOnOxygen);
    }
    protected virtual void OnPutOnOxygen(MessageEntity msgEntity)
    {
        MessageCenter.RemoveMsgListener("OnPlayPutOnOxygen", OnPutOnOxygen);
        _isMouse = true;
        _boxColls[_index].enabled = true;
        Singleton<Finger_Tips>.Instance.ShowFinger(new Vector2(-1f, 0.5f), new Vector2(-3f, 0.5f),2f,true);
    }
    protected virtual void OnMouseDown()
    {
        if (!_isMouse)
            return;
        if (Singleton<Finger_Tips>.Instance != null)
        {
            Singleton<Finger_Tips>.Instance.CloseFinger();
        }
        // Only the press point is stored. Each drag frame compares the current pointer with it.
        _startPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
    }
    protected virtual void OnMouseDrag()
    {
        if (!_isMouse)
            return;
        Vector2 endPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        // Step 0 wants the pointer more than 0.3 world units left of the press, step 1 more than
        // 0.3 right.
        if (_index == 0 && _startPos.x - endPos.x > 0.3f)
        {
            PlayDB();
        }
        if (_index == 1 && _startPos.x - endPos.x < -0.3f)
        {
            PlayDB();
        }
    }
    protected virtual void PlayDB()
    {
        // Clearing _isMouse first stops later drag frames from replaying the animation while the
        // swipe is still held.
        _isMouse = false;
        _boxColls[_index].enabled = false;
        Singleton<AudioManager>.Instance.PlayEffect("拉扯", false);
        if (_index == 0)
        {
            _oxygenDB.animation.Play("Moose_Left", 1);
        }
        else
        {
            _oxygenDB.animation.Play("Moose_Right", 1);
            SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(_oxygenDB.animation.lastAnimationState.totalTime, () =>
            {
                MessageCenter.DispatchMessage("OnVictory", null);
            });
            // The return skips the step advance below, so _index never goes past 1.
            return;
        }
        float time = _oxygenDB.animation.lastAnimationState.totalTime;
        SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(time, () =>
        {
            Singleton<Finger_Tips>.Instance.ShowFinger(new Vector2(0f, 0.5f), new Vector2(2f, 0.5f),2f,true);
            _isMouse = true;
            // Advancing only after the left animation finishes keeps the second swipe from
            // starting early.
            _index++;
            _boxColls[_index].enabled = true;
        });
    }
}
