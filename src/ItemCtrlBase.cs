/*
 * Handles a drag-and-drop tool. If it touches any object in Targets, it snaps there, tilts, and
 * plays its child particle system and sound. After DelayTime it returns to its start and sends
 * "OnAddItem". Dropping it anywhere else tweens it back home. _isCanMove locks dragging while it
 * sits on a target, and the collider is off while it travels home so it hits nothing on the way.
 */
using DG.Tweening;
using UnityEngine;

public class ItemCtrlBase : MonoBehaviour
{
    public GameObject[] Targets;
    public float DelayTime;
    public float PsDelayTime; //延迟播放粒子系统
    public float RotateAngle;
    public string AudioEffect;
    public string AudioEffect2;
    public string FailAE;

    public Vector3 Offset;

    protected Vector3 _originPos;
    //瓶塞是否可移动
    protected bool _isCanMove;

    protected Animation _anim;

    //粒子系统
    protected ParticleSystem _ps;

    protected bool IsFail;

    // Start is called before the first frame update

    protected virtual void Start()
    {
        _originPos = transform.localPosition;
        _isCanMove = true;
        _anim = GetComponent<Animation>();
        // A child ParticleSystem is required, because OnTriggerEnter2D and FinishOne use _ps
        // without a null check.
        _ps = GetComponentInChildren<ParticleSystem>();
    }

    protected virtual void OnMouseDrag()
    {
        if (!_isCanMove)
        {
            return;
        }
        Vector3 worldPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

        // Z is forced to 0 so the item stays on the 2D plane, whatever depth ScreenToWorldPoint
        // returns.
        transform.position = new Vector3(worldPos.x, worldPos.y, 0);
    }

    protected virtual void OnMouseUp()
    {
        if (!_isCanMove)
        {
            return;
        }
        transform.DOLocalMove(_originPos, 0.3f).onComplete = OnMoveOriginPosComplete;

        // The collider is off for the 0.3 second return, and OnMoveOriginPosComplete turns it back
        // on.
        transform.GetComponent<Collider2D>().enabled = false;
    }

    private void OnMoveOriginPosComplete()
    {
        transform.GetComponent<Collider2D>().enabled = true;
        IsFail = false;
    }

    protected virtual void OnTriggerEnter2D(Collider2D collision)
    {
        for (int i = 0; i < Targets.Length; i++)
        {
            // Each iteration overwrites IsFail, so after the loop it reflects only the comparison
            // with the last entry in Targets.
            if (collision.gameObject == Targets[i])
            {
                GetComponent<Collider2D>().enabled = false;
                transform.DORotate(new Vector3(0, 0, RotateAngle), 0.5f);

                SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(PsDelayTime, () =>
                {
                    _ps.Play();
                    Singleton<AudioManager>.Instance.PlayEffect(AudioEffect2);
                });                               
                
                // Locking while the item is still held makes the following OnMouseUp return early,
                // which leaves the item on the target instead of sending it home.
                _isCanMove = false;
                transform.position = collision.transform.position + Offset;

                SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(DelayTime, ()=> 
                {
                    FinishOne();
                });

                if (Singleton<Finger_Tips>.Instance != null)
                {
                    Singleton<Finger_Tips>.Instance.CloseFinger();
                }
                IsFail = false;
            }
            else
            {
                IsFail = true;
            }
        }
    }

    protected virtual void FinishOne()
    {
        // Both waits start at the same touch, so the particles run only from PsDelayTime to
        // DelayTime. For example, 0.5 and 2 give 1.5 seconds of particles.
        _ps.Stop();
        transform.DOLocalMove(_originPos, 0.5f).onComplete = OnMoveOriginPosComplete;
        // Dragging is allowed again at once, while the return tween is still running.
        _isCanMove = true;
        transform.DORotate(new Vector3(0, 0, 0), 0.5f);
        MessageCenter.DispatchMessage("OnAddItem");
    }
}
