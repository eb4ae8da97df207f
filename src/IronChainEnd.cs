/*
 * Handles the draggable end of a chain that fixes the stairs. It stays idle until
 * "OnStartIronChain" arrives, then plays a voice and shows a drag hint. FixedUpdate polls the
 * mouse. A press on the collider named "铁链2 (4)" makes the body dynamic and weightless and starts
 * a drag. While the button is held, the end follows the pointer within reach of IronChainStart.
 * Update restores gravity 10 on any release. The first trigger contact ends the drag, tweens the
 * end into place, announces a heart UI, and sends "OnVictory" two seconds later. The methods are
 * virtual so subclasses can replace single steps.
 */
using UnityEngine;
using DG.Tweening;
public class IronChainEnd : MonoBehaviour
{
    public Transform IronChainStart;
    protected Vector2 _offset = new Vector2();//偏移量
    protected Vector2 _startPos;
    protected bool _isMouse = false, _isIronChain;
    private bool _isOnMouse = false;
	protected virtual void Start ()
    {
        MessageCenter.AddMsgListener("OnStartIronChain", OnStartIronChain);
    }
    protected virtual void OnDestroy()
    {
        MessageCenter.RemoveMsgListener("OnStartIronChain", OnStartIronChain);
    }
    protected virtual void OnStartIronChain(MessageEntity msgEntity)
    {
        MessageCenter.RemoveMsgListener("OnStartIronChain", OnStartIronChain);
        _isIronChain = true;
        PlayVoice();
        Singleton<Finger_Tips>.Instance.ShowFinger(transform.position, transform.position + new Vector3(4, 0, 0), 2);
    }
    protected virtual void PlayVoice()
    {
        VoiceManager.Instance.PlayVoices("拖动铁链固定楼梯");
    }
    protected virtual void OnMouseDown()
    {
    }
    protected virtual void Update()
    {
        if (Input.GetMouseButtonUp(0))
        {
            _isOnMouse = false;
            _isMouse = false;
            // This runs on every release, even before a drag has started.
            GetComponent<Rigidbody2D>().gravityScale = 10;
        }
    }
    protected virtual void FixedUpdate()
    {
        if (!_isIronChain)
            return;
        if (Input.GetMouseButton(0) && !_isOnMouse)//只做一个触摸点检测
        {
            // _isOnMouse is reset only by a release in Update, so one press is tested once.
            _isOnMouse= true;
            _startPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            Collider2D mouseOnObj = Physics2D.OverlapPoint(_startPos);
            if (mouseOnObj != null && mouseOnObj.name == "铁链2 (4)")
            {
                if (Singleton<Finger_Tips>.Instance != null)
                    Singleton<Finger_Tips>.Instance.CloseFinger();
                Singleton<AudioManager>.Instance.PlayEffect("正确6");
                GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;
                GetComponent<Rigidbody2D>().gravityScale = 0;
                _isMouse = true;
                // Starting with a zero offset makes the end jump to the pointer on the first held
                // frame.
                _offset = Vector2.zero;
            }
        }
        if (Input.GetMouseButton(0))
        {
            if (!_isMouse)
                return;
            Vector2 currentPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            float disLeft = Vector2.Distance(IronChainStart.position, currentPos);
            float dis = Vector2.Distance(_startPos, currentPos);
            // Beyond 3.36 units from IronChainStart, the offset equals pointer minus position, so
            // the next assignment leaves the position unchanged. The end therefore stops at the
            // edge of its reach. Within 3.36 units the offset is zero and the end sits under the
            // pointer.
            if (disLeft > 3.36f)
            {
                //上传差值
                _offset = currentPos - (Vector2)transform.position;
            }
            else
            {
                _offset = Vector2.zero;
            }
            _startPos = currentPos;
            transform.position = currentPos - _offset;
        }
    }
    protected virtual void OnTriggerEnter2D(Collider2D collision)
    {
        _isMouse = false;
        Singleton<AudioManager>.Instance.PlayEffect("正确7");
        // Disabling the collider and making the body static stops further trigger calls and keeps
        // physics from moving it during the tweens.
        GetComponent<BoxCollider2D>().enabled = false;
        GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Static;
        // These positions are local to the parent. The end first moves to (3, 0), then settles to
        // (3, -1.2) while rotating back to zero.
        transform.DOLocalMove(new Vector3(3, 0, 0), 0.5f).onComplete = delegate () {
            transform.DORotate(Vector3.zero, 1);
            transform.DOLocalMove(new Vector3(3, -1.2f, 0), 1).onComplete = delegate () {
                Debug.Log("胜利");
                Singleton<AudioManager>.Instance.PlayEffect("正确9");
                MessageCenter.DispatchMessage("OnAddKindheartUI", new MessageEntity(null, transform.position));
                SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(2, () =>
                {
                    MessageCenter.DispatchMessage("OnVictory", null);
                });
            };
        };
    }
}
