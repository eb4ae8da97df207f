/*
 * Handles a roller that the player turns by dragging, and the turning slides the boarding ladder.
 * Start shows a rotate-finger hint and enables input. A single "OnAndSauce" message re-enables it
 * for a replay. During a drag, the roller eases toward the pointer's angle. The sign of the
 * difference from the previous angle moves the ladder right or left at 4 units per second. When
 * the ladder reaches x -3.6, input stops, the roller's parent drops away, and the chain step plus
 * a heart UI are announced.
 */
using DG.Tweening;
using UnityEngine;
/// <summary>
/// 链接滚轴
/// </summary>
public class ContactRoller : MonoBehaviour
{
    private bool _isStartMouse = false;
    private Vector2 _offset = new Vector2();//偏移量
    private Vector2 _startPos = Vector2.zero;
    [SerializeField]
    private Transform _guestLadder;
    private float _curMoveLength = 5;
    private float MoveLength = 50;
    private bool _isAudio = false;
    private void Start()
    {
        Singleton<Finger_Tips>.Instance.ShowRotateFinger(transform.position);
        MessageCenter.AddMsgListener("OnAndSauce", OnAndSauce);//重玩
        _isStartMouse = true;
    }
    private void OnDestroy()
    {
        MessageCenter.RemoveMsgListener("OnAndSauce", OnAndSauce);//重玩
    }
    private void OnAndSauce(MessageEntity msgEntity)
    {
        // The listener removes itself, so only the first replay message is handled.
        MessageCenter.RemoveMsgListener("OnAndSauce", OnAndSauce);//重玩
        Singleton<Finger_Tips>.Instance.ShowRotateFinger(transform.position);
        _isStartMouse = true;
    }
    private void OnMouseDown()
    {
        if (!_isStartMouse) return;
        if (Singleton<Finger_Tips>.Instance != null)
            Singleton<Finger_Tips>.Instance.CloseFinger();
        _startPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
    }
    private void OnMouseDrag()
    {

        if (!_isStartMouse) return;
        // eulerAngles.z reads from 0 to 360; DeltaAngle brings it into -180 to 180, the target
        // angle's range. Only differences smaller than 100 degrees in size move the ladder.
        int angle = (int)Mathf.DeltaAngle(0, transform.eulerAngles.z);
        Vector2 currentPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        Vector2 dirEndStart = currentPos - (Vector2)transform.position;
        // Acos of x over length gives 0 to π, only the upper half. The next step mirrors it by the
        // sign of y, so a pointer straight below becomes -90 degrees.
        float angleB = Mathf.Acos((dirEndStart.x) / (dirEndStart.magnitude));
        //获取角度值后再声明一个float类型的变量，把刚获取的角度值赋值给这个变量
        float curTargetAngle = angleB * 180 / Mathf.PI;
        //判断当前位置在屏幕的上方还是下放，上方旋转角度值不变，下放取反
        curTargetAngle = (dirEndStart.y < 0) ? (-curTargetAngle) : curTargetAngle;
        //计算角度的差值
        transform.localRotation = Quaternion.Lerp(transform.localRotation, Quaternion.Euler(new Vector3(0, 0, curTargetAngle)), 20 * Time.deltaTime);
        int differAngle = (int)curTargetAngle - angle;
        //往前旋转
        if (differAngle < 0 && Mathf.Abs(differAngle) < 100)
        {
            // A negative difference pushes the ladder right, but only while it is still left of
            // -3.6.
            if (_guestLadder.localPosition.x < -3.6f)
            {
                PlayAudio();
                _guestLadder.localPosition += new Vector3(4, 0, 0) * Time.deltaTime;
            }
        }
        //往后旋转
        if (differAngle > 0 && Mathf.Abs(differAngle) < 100)
        {
            // A positive difference pulls the ladder back left, but not past about -10.
            if (_guestLadder.localPosition.x >= -10)
            {
                PlayAudio();
                _guestLadder.localPosition -= new Vector3(4, 0, 0) * Time.deltaTime;
            }
        }
        // Checked every drag frame. Clearing _isStartMouse makes the completion fire once, until a
        // replay re-enables input.
        if (_guestLadder.localPosition.x >= -3.6f)
        {
            _isStartMouse = false;
            Singleton<AudioManager>.Instance.PlayEffect("正确9");
            transform.parent.DOMoveY(-20, 1).SetEase(Ease.InOutBack);
            MessageCenter.DispatchMessage("OnStartIronChain", null);
            MessageCenter.DispatchMessage("OnAddKindheartUI", new MessageEntity(null, transform.position));
        }
    }
    private void PlayAudio()
    {
        // The _isAudio flag throttles the sliding sound to at most once every 0.8 s while dragging
        // continues.
        if (_isAudio)
            return;
        _isAudio = true;
        Singleton<AudioManager>.Instance.PlayEffect("盖上");
        SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(0.8f, () =>
        {
            _isAudio = false;
        });
    }
}
