/*
 * Runs a two-passenger seat-belt round in which only the belt at _index is enabled. "OnStart"
 * shows the UI and, one second later, zooms the camera in and dispatches "OnPlayPutOnOxygen". Each
 * "OnVictory" makes the current passenger play a happy animation, zooms out, pans the camera and
 * advances _index to the next belt. After the second victory it stops listening, sends a kindness
 * UI message with this object's position, plays celebration audio and particles, and loads the
 * next scene four seconds later.
 */
using DG.Tweening;
using DragonBones;
using UnityEngine;

public class BuckleSeatBeltMgr : MonoBehaviour
{
    [SerializeField]
    private SeatBeltCtrl[] _seatBelts;

    [SerializeField]
    private UnityArmatureComponent[] _passengers;

    private int _index;

    [SerializeField]
    private GameObject _ui;
    void Start()
    {
        // Only the first belt starts enabled; each later belt is enabled when the previous
        // passenger finishes.
        _seatBelts[_index].enabled = true;
        MessageCenter.AddMsgListener("OnVictory", OnVictory);
        MessageCenter.AddMsgListener("OnStart", OnStart);
    }
    private void OnDestroy()
    {
        MessageCenter.RemoveMsgListener("OnStart", OnStart);
        MessageCenter.RemoveMsgListener("OnVictory", OnVictory);
    }
    private void OnStart(MessageEntity msgEntity)
    {
        // Removing the listener here makes the start sequence run once, even if "OnStart" is
        // dispatched again.
        MessageCenter.RemoveMsgListener("OnStart", OnStart);

        Debug.Log("帮旅客扣上安全带吧");
        VoiceManager.Instance.PlayVoices("帮旅客扣上安全带吧");
        _ui.SetActive(true);
        SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(1, () =>
        {
            Camera.main.DOOrthoSize(4, 1);

            MessageCenter.DispatchMessage("OnPlayPutOnOxygen", null);
        });
    }
    private void OnVictory(MessageEntity msgEntity)
    {
        _passengers[_index].animation.Play("Happy", 1);

        // The wait lasts as long as the happy animation, so the idle loop starts when that
        // animation ends.
        var total = _passengers[_index].animation.lastAnimationState.totalTime;

        SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(total, () =>
         {
             _passengers[_index].animation.Play("Idle",-1);

             Camera.main.DOOrthoSize(5, 1);

             Camera.main.transform.DOMoveX(11.5f, 1).onComplete = () =>
              {
                  _index++;
                  // Example: the first victory moves _index from 0 to 1 and enables belt 1; the
                  // second moves it to 2 and ends the round. Both arrays therefore need at least
                  // two entries.
                  if (_index>=2)
                  {
                      MessageCenter.RemoveMsgListener("OnVictory", OnVictory);

                      MessageCenter.DispatchMessage("OnAddKindheartUI", new MessageEntity(null, new object[] { transform.position }));

                      Singleton<AudioManager>.Instance.PlayEffect("砰", false);
                      Singleton<AudioManager>.Instance.PlayEffect("胜利" + Random.Range(4, 7), false);
                      GameObject.Find("通关彩带特效").GetComponent<ParticleSystem>().Play();

                      SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(4, () =>
                      {
                          SingletonNormal<SceneMgr>.Instance.LoadNextScene("2打开遮阳板");
                      });

                      return;
                  }

                  _seatBelts[_index].enabled = true;

                  Camera.main.DOOrthoSize(4, 1).onComplete = () =>
                   {
                       MessageCenter.DispatchMessage("OnPlayPutOnOxygen", null);
                   };
              };
         });

    }
    private void Update()
    {
        
    }
}
