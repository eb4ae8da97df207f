/*
 * Handles a drag-and-drop piece with a single Target. On touching it, the piece becomes a child of
 * the target, slides to Offset in the target's space, pulses up and back in scale, sends
 * "FinishOne" and stays there. Missing the target sends it back to its start. While held it draws
 * 10 sorting orders higher. That order is lowered on release, or, if the piece landed, when the
 * pulse ends. Unless IsHideTips is set, a Finger_Tips hint points from the piece to half a unit
 * below the target.
 */
using DG.Tweening;
using UnityEngine;

public class MoveToTarget_Base : MonoBehaviour
{
    public GameObject Target;
    public string AudioEffect;
    public string FailAE;
    public bool IsHideTips;

    protected Vector3 _originPos;
    protected Vector3 _originScale;

    public Vector3 Offset;

    protected bool _isCanMove;

    protected SpriteRenderer _curSp;

    protected bool _isFail;

    // Start is called before the first frame update
    protected virtual void Start()
    {
        _originPos = transform.localPosition;
        _originScale = transform.localScale;
        _isCanMove = true;

        transform.DOShakeScale(0.5f, 0.8f, 10);
    }


    protected virtual void OnMouseDown()
    {
        if (!IsHideTips)
        {
            // The hint runs before the _isCanMove check, so it shows on every press, even after
            // the piece is locked on its target.
            Singleton<Finger_Tips>.Instance.ShowFinger(transform.position, Target.transform.position+new Vector3(0, -0.5f, 0), 1.5f);
        }
        
        if (!_isCanMove)
        {
            return;
        }
        _curSp = transform.GetComponent<SpriteRenderer>();
        if (_curSp!=null)
        {
            // Raises the piece so it draws above its neighbours, and exactly one of OnMouseUp or
            // OnDoScaleComplete takes the 10 off again.
            _curSp.sortingOrder += 10;
        }
    }

    protected virtual void OnMouseDrag()
    {
        if (_isCanMove)
        {
            Vector3 worldPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

            transform.position = new Vector3(worldPos.x, worldPos.y, 0);

            // The hint closes once the piece is dragged more than 2 units from _originPos.
            if (!IsHideTips && Vector3.Distance(transform.localPosition, _originPos) > 2f)
            {
                Singleton<Finger_Tips>.Instance.CloseFinger();
            }
        }                
    }

    protected virtual void OnMouseUp()
    {
        if(!_isCanMove)
        {
            return;
        }

        if (_isCanMove)
        {
            transform.DOLocalMove(_originPos, 0.3f).onComplete = OnMoveOriginPosComplete;

            transform.GetComponent<Collider2D>().enabled = false;
            if (!IsHideTips)
            {
                Singleton<Finger_Tips>.Instance.CloseFinger();
            }
        }
        


        if (_curSp != null)
        {
            _curSp.sortingOrder -= 10;
        }
    }

    protected virtual void OnMoveOriginPosComplete()
    {
        transform.GetComponent<Collider2D>().enabled = true;
        _isFail = false;
    }

    protected virtual void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject == Target)
        {            
            Debug.Log("MoveToTarget_Base派生类音效");
            Singleton<AudioManager>.Instance.PlayEffect(AudioEffect);            
            // Reparenting makes the following local move relative to the target, so Vector3.zero +
            // Offset lands at the target's position plus Offset.
            transform.SetParent(Target.transform);
            // Grows by 0.2 on each axis over 0.3 seconds, and then OnDoScaleComplete shrinks it
            // back over 0.2 seconds.
            transform.DOScale(_originScale + new Vector3(0.2f, 0.2f, 0.2f), 0.3f).onComplete = OnDoScaleComplete;
            transform.DOLocalMove(Vector3.zero + Offset, 0.3f);            
            // Locked here, so the OnMouseUp that follows returns early without restoring the
            // sorting order, and OnDoScaleComplete restores it instead.
            _isCanMove = false;

            if (Singleton<Finger_Tips>.Instance != null)
            {
                Singleton<Finger_Tips>.Instance.CloseFinger();
            }
            _isFail = false;
        }
        else
        {
            _isFail = true;           
        }
    }

    protected virtual void OnDoScaleComplete()
    {
        if (_curSp != null)
        {
            _curSp.sortingOrder -= 10;
        }
        transform.DOScale(_originScale, 0.2f);
        MessageCenter.DispatchMessage("FinishOne");
    }
}
