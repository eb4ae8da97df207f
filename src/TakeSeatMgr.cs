/*
 * Coordinates the seating round. On "OnStart" it shows the UI and spawns the passenger prefab at
 * _index. "OnChooseSeat" pops up the ticket with that passenger's sprite and activates this
 * object's children. "OnPassenger" hides them again, advances _index and spawns the next prefab;
 * after the last one it plays the celebration and loads the luggage scene four seconds later.
 * "OnPlayStewardessDB" plays a happy or a random wrong reaction on the stewardess.
 */
using DG.Tweening;
using DragonBones;
using UnityEngine;

public class TakeSeatMgr : MonoBehaviour
{
    private int _index;

    [SerializeField]
    private GameObject[] _passengers;

    private GameObject _player;

    [SerializeField]
    private UnityArmatureComponent _stewardessDB;

    [SerializeField]
    private Transform _ticket;

    [SerializeField]
    private Sprite[] _ticketSprite; 

    [SerializeField]
    private GameObject _ui;

    private bool _isPlayDB;

    private void Start()
    {
        MessageCenter.AddMsgListener("OnChooseSeat", OnChooseSeat);
        MessageCenter.AddMsgListener("OnPassenger", OnPassenger);
        MessageCenter.AddMsgListener("OnPlayStewardessDB", OnPlayStewardessDB);
        MessageCenter.AddMsgListener("OnStart", OnStart);
    }
    private void OnDestroy()
    {
        MessageCenter.RemoveMsgListener("OnStart", OnStart);
        MessageCenter.RemoveMsgListener("OnPlayStewardessDB", OnPlayStewardessDB);
        MessageCenter.RemoveMsgListener("OnChooseSeat", OnChooseSeat);
        MessageCenter.RemoveMsgListener("OnPassenger", OnPassenger);
    }

    private void OnStart(MessageEntity msgEntity)
    {
        MessageCenter.RemoveMsgListener("OnStart", OnStart);
        _ui.SetActive(true);
        // _index starts at 0, so the first prefab spawns here; _player holds only the latest
        // instance.
        _player = Instantiate(_passengers[_index]);
    }
    private void OnPlayStewardessDB(MessageEntity msgEntity)
    {   
        // While a reaction plays, any further request, right or wrong, is dropped rather than
        // queued.
        if (_isPlayDB) return;

        _isPlayDB = true;

        if ((bool)msgEntity.Value[0])
        {
            // Picks Happy1 or Happy2, because the upper int bound is excluded.
            _stewardessDB.animation.Play("Happy" + Random.Range(1, 3), 1);
        }
        else
        {
            if (Random.Range(0, 2) == 0)
            {
                Debug.Log("不是这个座位哦");
                VoiceManager.Instance.PlayVoices("不是这个座位哦");

                _stewardessDB.animation.Play("ShakeHead", 1);
            }
            else
            {
                Debug.Log("不对哦");
                VoiceManager.Instance.PlayVoices("不对哦");

                _stewardessDB.animation.Play("Wrong", 1);
            }
        }

        var total = _stewardessDB.animation.lastAnimationState.totalTime;
        SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(total, () =>
        {
            // The flag clears only after the full reaction length has passed, when the idle loop
            // resumes.
            _isPlayDB = false;
            _stewardessDB.animation.Play("Idle2", -1);
        });
    }

    private void OnPassenger(MessageEntity msgEntity)
    {
        _ticket.parent.DOScale(0, .5f).SetEase(Ease.InOutBack);

        // The children stay hidden between passengers until OnChooseSeat enables them again.
        for (int i=0;i<transform.childCount;i++)
        {
            transform.GetChild(i).gameObject.SetActive(false);
        }

        _index++;

        Debug.Log(_index);
        // Example: with three prefabs, the third "OnPassenger" makes _index 3 and ends the round
        // instead of spawning.
        if (_index>= _passengers.Length)
        {
            Singleton<AudioManager>.Instance.PlayEffect("砰", false);

            Singleton<AudioManager>.Instance.PlayEffect("胜利" + Random.Range(4, 7), false);
            GameObject.Find("通关彩带特效").GetComponent<ParticleSystem>().Play();

            MessageCenter.RemoveMsgListener("OnChooseSeat", OnChooseSeat);
            MessageCenter.RemoveMsgListener("OnPassenger", OnPassenger);
            Debug.Log(_index);
            SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(4, () =>
            {
                SingletonNormal<SceneMgr>.Instance.LoadNextScene("2放置行李");
            });

            return;
        }

        _player = Instantiate(_passengers[_index]);
    }
    private void OnChooseSeat(MessageEntity msgEntity)
    {
        _ticket.parent.DOScale(1, .5f).SetEase(Ease.InOutBack);
        // _ticketSprite needs at least as many entries as _passengers, since it is indexed by the
        // current passenger.
        _ticket.GetComponent<SpriteRenderer>().sprite = _ticketSprite[_index];

        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(true);
        }
    }
    private void Update()
    {
        
    }
}
