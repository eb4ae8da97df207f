/*
 * Lets the player drag a luggage item onto the locker that is its parent. Dropping it on any other
 * collider plays a rejection voice, shakes that locker if it has one, and tweens the item back
 * home. Touching its own locker sets _isVictory, which blocks all further input. A timed sequence
 * then opens the lid, lifts and shrinks the item into the locker, closes the lid and dispatches
 * "OnAddLuggage".
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class LuggageCtrl : MonoBehaviour
{
    private Vector2 _offset;

    private Vector2 _selfPos;

    private LockersCtrl _lockers;

    private bool _isVictory;

    private bool _isMove;
    void Start()
    {
        // This saved start position is the target of the return tween after a release or a wrong
        // drop.
        _selfPos = transform.position;

        _lockers = transform.parent.GetComponent<LockersCtrl>();

        Singleton<Finger_Tips>.Instance.ShowFinger(transform.position, _lockers.transform.position, 2, true);

    }

    private void OnMouseDown()
    {
        if (_isVictory) return;

        _isMove = true;

        if (Singleton<Finger_Tips>.Instance != null)
        {
            Singleton<Finger_Tips>.Instance.CloseFinger();
        }

        _lockers.PlayLockersDB("Happy", 0);

        Vector2 mousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);

        // The offset keeps the grab point under the cursor: grabbing 0.3 right of centre keeps the
        // item's centre 0.3 left of the pointer while dragging.
        _offset = mousePosition - (Vector2)transform.position;
    }

    private void OnMouseDrag()
    {
        if (_isVictory) return;
        if (!_isMove) return;

        Vector2 mousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);

        transform.position = mousePosition - _offset;
    }

    private void OnMouseUp()
    {
        if (_isVictory) return;

        MouseUP();
    }
    private void MouseUP()
    {
        if (_isVictory) return;

        _isMove = false;

        // The collider stays off during the return tween, so the item can't be grabbed or trigger
        // again until it is home.
        GetComponent<CircleCollider2D>().enabled = false;
        _lockers.StopLockersDB("Happy");
        transform.DOMove(_selfPos, .5f).SetEase(Ease.InOutBack).onComplete = () =>
         {
             Singleton<AudioManager>.Instance.PlayEffect("放背包", false);
             GetComponent<CircleCollider2D>().enabled = true;
         };
    }
    private void Victory()
    {
        Singleton<AudioManager>.Instance.PlayEffect("打开盖子", false);
        _lockers.OpenLockers(-140);

        SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(.5f, () =>
        {
            transform.DOMove(_lockers.transform.position + new Vector3(0, 1, 0), .3f).SetEase(Ease.OutQuad).onComplete = () =>
            {
                Singleton<AudioManager>.Instance.PlayEffect("放背包2", false);
                // A sortingOrder of 9 draws the item in front of sprites with lower orders while
                // it drops in at 0.65 scale.
                GetComponent<SpriteRenderer>().sortingOrder = 9;
                transform.DOScale(.65f, .5f);
                transform.DOMove(_lockers.transform.position+new Vector3(0,-.1f,0), .4f).SetEase(Ease.InQuad).onComplete=()=>
                 {
                     _lockers.OpenLockers(140);
                     MessageCenter.DispatchMessage("OnAddLuggage", null);
                 };
            };
        });
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Disabling the collider on first contact means a drag hits at most one target; MouseUP
        // turns it back on once the item is home.
        GetComponent<CircleCollider2D>().enabled = false;
        if (collision.gameObject == _lockers.gameObject)
        {
            _isVictory = true;

            Victory();
        }
        else
        {
            Debug.Log("不对哦");
            VoiceManager.Instance.PlayVoices("不对哦");
            LockersCtrl lockers = collision.GetComponent<LockersCtrl>();
            if (lockers != null) lockers.PlayLockersDB("ShakeHead", 1);
            MouseUP();
        }
    }
}
