/*
 * Drives one passenger through boarding using three armature views found as children by name. On
 * start the passenger walks to x 0 and holds out a boarding pass. "OnSitMove" plays a reaching
 * animation and asks for a seat choice with "OnChooseSeat". When "OnChiiseSeat" carries this
 * passenger's index, the passenger celebrates, walks to 1.5 units left of the chosen seat,
 * destroys the seat object, sits down and dispatches "OnPassenger"; a wrong index only sends a
 * negative reaction to the stewardess.
 */
using DG.Tweening;
using DragonBones;
using UnityEngine;

public class PassengerCtrl : MonoBehaviour
{
    private UnityArmatureComponent _sitDB;
    private UnityArmatureComponent _positiveDB;
    private UnityArmatureComponent _sideDB;

    [SerializeField]
    private int _passengerIndex;

    private void Start()
    {
        _sitDB = transform.Find("坐着").GetComponent<UnityArmatureComponent>();
        _positiveDB = transform.Find("正面").GetComponent<UnityArmatureComponent>();
        _sideDB = transform.Find("侧面").GetComponent<UnityArmatureComponent>();

        // The callback runs only once x 0 is reached, so the ticket inspection always follows the
        // walk.
        OnMove(0, () =>
        {
            OnTicketInspection();
        });

        // OnSitMove unsubscribes after its first call, so it acts once for each instance.
        MessageCenter.AddMsgListener("OnSitMove", OnSitMove);
        MessageCenter.AddMsgListener("OnChiiseSeat", OnChiiseSeat);

        SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(2,()=>
        {
            Debug.Log("您好");
            VoiceManager.Instance.PlayVoices("你好");
        });
    }
    private void OnDestroy()
    {
        MessageCenter.RemoveMsgListener("OnSitMove", OnSitMove);
        MessageCenter.RemoveMsgListener("OnChiiseSeat", OnChiiseSeat);
    }
    private void OnChiiseSeat(MessageEntity msgEntity)
    {
        if ((int)msgEntity.Value[0] == _passengerIndex)
        {
            Debug.Log("太棒了");
            VoiceManager.Instance.PlayVoices("太棒了");

            Singleton<AudioManager>.Instance.PlayEffect("正确8", false);
            // Unsubscribing after the first correct pick stops later seat clicks from reaching
            // this passenger.
            MessageCenter.RemoveMsgListener("OnChiiseSeat", OnChiiseSeat);

            _positiveDB.animation.Play("HappyFinish" + Random.Range(1, 3), 1);

            MessageCenter.DispatchMessage("OnAddKindheartUI", new MessageEntity(null, new object[] { transform.position }));

            MessageCenter.DispatchMessage("OnPlayStewardessDB", new MessageEntity(null, new object[] { true }));

            // Every wait in this flow lasts as long as the animation just started, so the next
            // step begins when that animation ends.
            var total = _positiveDB.animation.lastAnimationState.totalTime;
            SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(total, () =>
            {
                _positiveDB.gameObject.SetActive(false);
                _sideDB.gameObject.SetActive(true);


                // Value[1] is the seat transform, in the order ChooseSeatCtrl packs the message.
                var choose = (Transform)msgEntity.Value[1];

                OnMove(choose.position.x - 1.5f, () =>
                 {
                     Destroy(choose.gameObject);
                     _sideDB.gameObject.SetActive(false);
                     _sitDB.gameObject.SetActive(true);
                     _sitDB.animation.Play("Happy", 1);

                     if (Random.Range(0, 2) == 0)
                     {
                         Debug.Log("谢谢");
                         VoiceManager.Instance.PlayVoices("谢谢");
                     }
                     else
                     {
                         Debug.Log("找到我的座位啦");
                         VoiceManager.Instance.PlayVoices("找到我的座位啦");
                     }

                     var time = _sitDB.animation.lastAnimationState.totalTime;

                     SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(time, () =>
                     {
                         _sitDB.animation.Play("Idle", -1);
                     });

                     MessageCenter.DispatchMessage("OnPassenger", null);
                 });

            });

        }
        else
        {
            Debug.Log("选择错误");

            MessageCenter.DispatchMessage("OnPlayStewardessDB", new MessageEntity(null, new object[] { false }));
        }
    }
    private void OnSitMove(MessageEntity msgEntity)
    {
        MessageCenter.RemoveMsgListener("OnSitMove", OnSitMove);

        _positiveDB.animation.Play("StretchOut2", 1);

        MessageCenter.DispatchMessage("OnChooseSeat", null);
    }

    private void OnMove(float x, System.Action endMove)
    {
        // Walking speed is fixed at 4 units per second: a walk from x 6 to x 0 lasts 1.5 seconds.
        var time = Mathf.Abs((transform.position.x - x) / 4);

        transform.DOMoveX(x, time).onComplete = () => endMove();

        _sideDB.animation.Play("Walk", -1);

        // The side view is mirrored horizontally (scale -1) when moving right and restored to
        // normal scale otherwise.
        if (x > transform.position.x)
        {
            _sideDB.transform.localScale = new Vector3(-1, 1, 1);
        }
        else
        {
            _sideDB.transform.localScale = new Vector3(1, 1, 1);
        }
    }

    private void OnTicketInspection()
    {
        _sideDB.gameObject.SetActive(false);
        _positiveDB.gameObject.SetActive(true);

        _positiveDB.animation.Play("StretchOut1", 1);

        // lastAnimationState is the state Play just started, so total is the length of the
        // reaching animation.
        var total = _positiveDB.animation.lastAnimationState.totalTime;
        SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(total, () =>
        {
            Debug.Log("你好这是我的登机牌");
            VoiceManager.Instance.PlayVoices("你好这是我的登机牌");

            _positiveDB.animation.Play("StretchOutIdle", -1);
        });
    }
}
