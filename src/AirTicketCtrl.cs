/*
 * Runs a two-click boarding-pass sequence, with _index tracking the step. The first click flies
 * the object to TargetPos over one second, unrotating it and scaling it to 2.5, then re-arms the
 * collider and shows a finger hint. The second click plays the "Split2" armature animation once,
 * waits for its length, then tweens the object back to its starting local position at scale 0.3
 * and dispatches "OnSitMove".
 */
using UnityEngine;
using DG.Tweening;

public class AirTicketCtrl : MonoBehaviour
{
    public Vector3 TargetPos;
    private DragonBones.UnityArmatureComponent _airTicketDB;
    private int _index;
    private Vector3 _selfPos;

    void Start()
    {
        _airTicketDB = GetComponentInChildren<DragonBones.UnityArmatureComponent>();
        // Captured before any tween so the second step can return the object to exactly this local
        // position.
        _selfPos = transform.localPosition;
        Singleton<Finger_Tips>.Instance.ShowFingerClick(transform.position + new Vector3(1.3f, -0.7f, 0));
    }

    private void OnMouseDown()
    {
        if (_index == 0)
        {
            Singleton<AudioManager>.Instance.PlayEffect("正确7");
            Singleton<Finger_Tips>.Instance.CloseFinger();
            // The collider stays off during the one-second flight, so clicks cannot restart the
            // tweens or advance _index early; the scale callback turns it back on.
            GetComponent<BoxCollider2D>().enabled = false;

            transform.DOMove(TargetPos, 1f);
            transform.DORotate(Vector3.zero, 1f);
            // All three tweens last 1 second, so the scale tween's completion marks the end of the
            // whole flight.
            transform.DOScale(Vector3.one * 2.5f, 1f).onComplete += () =>
            {
                Singleton<Finger_Tips>.Instance.ShowFingerClick(transform.position);
                GetComponent<BoxCollider2D>().enabled = true;
                // Advancing here rather than at the click means step two is reachable only after
                // the flight finishes.
                _index++;
                Debug.Log("点击登机牌撕下票根");
                VoiceManager.Instance.PlayVoices("点击登机牌撕下票根");
            };
        }
        else if (_index == 1)
        {
            Singleton<AudioManager>.Instance.PlayEffect("撕开");
            Singleton<Finger_Tips>.Instance.CloseFinger();
            // _index becomes 2 at once, so every later click matches neither branch and does
            // nothing.
            _index++;
            _airTicketDB.animation.Play("Split2", 1);

            // Read right after Play, so lastAnimationState is the Split2 state and its total time
            // is the delay before the return tween.
            float time = _airTicketDB.animation.lastAnimationState.totalTime;

            SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(time, delegate
            {
                transform.DOLocalMove(_selfPos, 1f);
                transform.DOLocalRotate(Vector3.zero, 1f);
                transform.DOScale(Vector3.one * 0.3f, 1f).onComplete += () =>
                {
                    MessageCenter.DispatchMessage("OnSitMove");
                };
            });
        }
    }
}
