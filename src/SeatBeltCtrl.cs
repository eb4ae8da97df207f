/*
 * Turns the oxygen interaction into a two-step strap pull. On OnPlayPutOnOxygen it enables the
 * first collider and shows a finger hint. A drag more than 0.8 units right of _startPos plays
 * Left, and a drag more than 0.8 units left plays Right. PlayDB locks input during each animation.
 * After Left it advances _index and enables the next collider; after Right it plays a sound and
 * dispatches OnVictory.
 */
using UnityEngine;
using DragonBones;
using DG.Tweening;

/// <summary>
/// 调整氧气面罩带子
/// </summary>
public class SeatBeltCtrl : PutOnOxygen
{
   
    protected override void OnPutOnOxygen(MessageEntity msgEntity)
    {
        // Removes itself first so the prompt is shown only once.
        MessageCenter.RemoveMsgListener("OnPlayPutOnOxygen", OnPutOnOxygen);

        _isMouse = true;
        _boxColls[_index].enabled = true;
        Finger_Tips.Instance.ShowFinger(transform.position + new Vector3(-3, 0), transform.position, 1f, true);
    }

    protected override void OnMouseDrag()
    {
        if (!_isMouse)
        {
            return;
        }
        Vector2 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        // Example: with _startPos.x at 0 and the pointer at 1.0, 0 - 1.0 = -1.0 < -0.8, so the
        // first pull fires.
        if (_index==0 && _startPos.x-pos.x < -0.8f)
        {
            PlayDB();
        }

        if (_index == 1 && _startPos.x - pos.x > 0.8f)
        {
            PlayDB();
        }
    }

    protected override void PlayDB()
    {
        // Clearing _isMouse at once stops later drag frames from calling PlayDB again while the
        // animation plays.
        _isMouse = false;
        _boxColls[_index].enabled = false;
        AudioManager.Instance.PlayEffect("拉扯");
        if (_index==0)
        {
            _oxygenDB.animation.Play("Left", 1);
        }
        else
        {
            _oxygenDB.animation.Play("Right", 1);

            SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(_oxygenDB.animation.lastAnimationState.totalTime, () =>
            {
                AudioManager.Instance.PlayEffect("寄上");

                MessageCenter.DispatchMessage("OnVictory", null);
            });
            return;
        }

        // Waits for the Left animation's length before reopening input for the second pull.
        float time = _oxygenDB.animation.lastAnimationState.totalTime;

        SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(time, () =>
        {
            Finger_Tips.Instance.ShowFinger(transform.position + new Vector3(3, 0), transform.position, 1f, true);
            _isMouse = true;
            _index++;
            // _boxColls needs at least two entries for this step.
            _boxColls[_index].enabled = true;
        });
    }

   
}
