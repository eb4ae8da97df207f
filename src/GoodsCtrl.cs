/*
 * Base for a draggable item handed to a passenger. It stays inert until SetStart enables its
 * collider and dragging, then follows the pointer at the grab offset and snaps back to where it
 * started when released. Dropped onto a passenger's trigger, it shrinks and moves beside that
 * passenger, plays a drinking sound twice, calls SetDrinkDB with DBName and destroys itself.
 * Subclasses override PlayVoice, the mouse handlers and the trigger reaction.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// 小食品管理
/// </summary>
public class GoodsCtrl : MonoBehaviour
{
    /// <summary>
    /// Slot name passed to HDPassengerCtrl.SetDrinkDB, which shows that slot while the drink
    /// animation plays.
    /// </summary>
    public string DBName;

    protected Vector2 _offset;
    /// <summary>
    /// Gates every mouse handler: false until SetStart, and false again after a drop.
    /// </summary>
    protected bool _isMouse;
    /// <summary>
    /// Local position captured in Start; OnMouseUp tweens the item back here.
    /// </summary>
    protected Vector2 _selfPos;
    protected virtual void Start()
    {
        _selfPos = transform.localPosition;
    }

    /// <summary>
    /// 获取食物图片
    /// </summary>
    public virtual Sprite GetGoodsSprite()
    {
        return GetComponent<SpriteRenderer>().sprite;
    }

    /// <summary>
    /// 设置食品被开启
    /// </summary>
    public virtual void SetStart(Vector2 pos)
    {
        Finger_Tips.Instance.ShowFinger(transform.position, pos, 2f, true);
        _isMouse = true;
        GetComponent<BoxCollider2D>().enabled = true;
        PlayVoice();
    }

    /// <summary>
    /// 播放语音
    /// </summary>
    protected virtual void PlayVoice()
    {
        // Random.Range with int bounds excludes the upper bound, so this gives 0 or 1: a 50%
        // chance of the voice line.
        if (Random.Range(0,2)==0)
        {
            Debug.Log("我要喝这个");
            VoiceManager.Instance.PlayVoices("我要喝这个");
        }
    }

    protected virtual void OnMouseDown()
    {
        if (!_isMouse)
        {
            return;
        }
        if (Finger_Tips.Instance!=null)
        {
            Finger_Tips.Instance.CloseFinger();
        }
        AudioManager.Instance.PlayEffect("正确4");
        Vector2 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        // Keeping the grab offset stops the item's centre from jumping to the pointer during the
        // drag.
        _offset = pos-(Vector2)transform.position;

    }

    protected virtual void OnMouseUp()
    {
        if (!_isMouse)
        {
            return;
        }
   
        // The collider is off during the 0.5 s return, so the item cannot trigger on a passenger
        // on its way back.
        GetComponent<Collider2D>().enabled = false;

        transform.DOLocalMove(_selfPos, 0.5f).onComplete = () =>
        {
            GetComponent<Collider2D>().enabled = true;
        };
    }

    protected virtual void OnMouseDrag()
    {
        if (!_isMouse)
        {
            return;
        }
        Vector2 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        transform.position = pos - _offset;


    }

    /// <summary>
    /// Expects the trigger to carry HDPassengerCtrl. Disabling that collider stops a second item
    /// landing on the same passenger until it asks again.
    /// </summary>
    protected virtual void OnTriggerEnter2D(Collider2D collision)
    {
        _isMouse = false;
        collision.enabled = false;
        transform.DOScale(0.3f, 0.3f);

       transform.DOMove(collision.transform.position + new Vector3(-0.5f, 0.2f), 0.3f).onComplete = () =>
        {
            AudioManager.Instance.PlayEffect("喝水");
            // Restarts the drinking sound after 0.65 s so it is heard twice.
            SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(0.65f, () => 
            {
                AudioManager.Instance.StopEffect("喝水");
                AudioManager.Instance.PlayEffect("喝水");

            });

            collision.GetComponent<HDPassengerCtrl>().SetDrinkDB(DBName);

        

            // The delayed sound is scheduled on the WaitToDoSomething singleton, so it still runs
            // after this object is destroyed.
            Destroy(this.gameObject);
        };

    }
}
