/*
 * Drags the oxygen mask onto a passenger. It reuses the inherited drag fields but empties
 * PlayVoice, Update and FixedUpdate so none of that behaviour runs. A drag is allowed only while
 * the inherited _isIronChain flag and _isMouse are both true. The first trigger contact locks the
 * mask onto whatever it touched, swaps its sprites and dispatches "OnPutOnOxygen" after a
 * one-second slide.
 */
using UnityEngine;
using DG.Tweening;

public class OxygenCtrl : IronChainEnd
{
    private GameObject _oxygen;
    private GameObject _putOnOxygen;

    protected override void Start()
    {
        base.Start();
        _isMouse = true;
        _oxygen = transform.Find("氧气面罩").gameObject;
        _putOnOxygen = transform.Find("戴上氧气").gameObject;
    }
    protected override void PlayVoice()
    {
        
    }

    protected override void Update()
    {
        
    }

    protected override void FixedUpdate()
    {
       
    }

    protected override void OnMouseDown()
    {
        if (!_isIronChain)
            return;
        if (!_isMouse)
            return;
        if(Singleton<Finger_Tips>.Instance != null)
        {
            Singleton<Finger_Tips>.Instance.CloseFinger();
        }
        Singleton<AudioManager>.Instance.PlayEffect("正确4", false);
        Vector2 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        // Storing the pointer-to-object offset keeps the mask from jumping so its pivot sits under
        // the finger when the drag starts.
        _offset = mousePos - (Vector2)transform.position;
    }
    private void OnMouseDrag()
    {
        if (!_isIronChain)
            return;
        if (!_isMouse)
            return;
        Vector2 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        transform.position = mousePos - _offset;
    }

    protected override void OnTriggerEnter2D(Collider2D collision)
    {
        // Any trigger contact attaches the mask; nothing checks what was hit. Dragging, both
        // colliders and physics are switched off so the mask cannot attach twice.
        _isMouse = false;
        GetComponent<BoxCollider2D>().enabled = false;
        GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Static;
        collision.enabled = false;
        transform.SetParent(collision.transform);
        _oxygen.SetActive(false);
        _putOnOxygen.SetActive(true);
        Singleton<AudioManager>.Instance.PlayEffect("盖上", false);
        // Local zero after SetParent puts the mask at the pivot of the object it hit.
        transform.DOLocalMove(Vector3.zero, 1f).onComplete = () =>
        {
            MessageCenter.DispatchMessage("OnPutOnOxygen", null);
        };
    }
}
