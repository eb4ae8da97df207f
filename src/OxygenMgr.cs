/*
 * Coordinates the oxygen-mask scene through messages. Start animates the mask in and then
 * dispatches "OnStartIronChain". OxygenCtrl's "OnPutOnOxygen" zooms the camera and shows the UI,
 * then dispatches "OnPlayPutOnOxygen" for PutOnOxygen. PutOnOxygen's "OnVictory" plays the
 * passenger's reaction, resets the camera and loads the next scene. Each handler unsubscribes
 * itself, so each stage runs once.
 */
using UnityEngine;
using DG.Tweening;

public class OxygenMgr : MonoBehaviour
{
    [SerializeField] private Transform _oxygen;
    [SerializeField] private SpriteRenderer _oxygenUI;
    [SerializeField] private DragonBones.UnityArmatureComponent _passengerDB;
    [SerializeField] private Transform _tips;
    [SerializeField] private SpriteRenderer _redLight;

    void Start()
    {
        MessageCenter.AddMsgListener("OnPutOnOxygen", OnPutOnOxygen);
        MessageCenter.AddMsgListener("OnVictory", OnVictory);
        VoiceManager.Instance.PlayVoices("帮忙戴上氧气罩吧");
        // A yoyo loop that never ends, so the red light pulses between full and 0.1 alpha every
        // 0.4 seconds until its parent is destroyed.
        _redLight.DOFade(0.1f, 0.4f).SetLoops(-1, LoopType.Yoyo);
        _oxygen.DOMoveY(2f, 1f).SetEase(Ease.InOutBack).onComplete = () =>
         {
             Singleton<AudioManager>.Instance.PlayEffect("警告", true);
             // The hint drags from the mask's final position, which is read only after the drop-in
             // tween has finished.
             Singleton<Finger_Tips>.Instance.ShowFinger(_oxygen.position, _passengerDB.transform.position,2f,true);
             MessageCenter.DispatchMessage("OnStartIronChain", null);
         };
    }
    private void OnDestroy()
    {
        MessageCenter.RemoveMsgListener("OnPutOnOxygen", OnPutOnOxygen);
        MessageCenter.RemoveMsgListener("OnVictory", OnVictory);
    }

    void OnVictory(MessageEntity msgEntity)
    {
        MessageCenter.RemoveMsgListener("OnVictory", OnVictory);
        _passengerDB.animation.Play("Happy", 1);
        // The length is read after Play so the UI fade and the next steps line up with one run of
        // the Happy animation.
        float time = _passengerDB.animation.lastAnimationState.totalTime;
        _oxygenUI.DOFade(0f, time);
        SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(time,()=>
         {
             Singleton<AudioManager>.Instance.StopEffect("警告");
             // The parent is destroyed, not only the light sprite.
             Destroy(_redLight.transform.parent.gameObject);
             _passengerDB.animation.Play("Celebrate",-1);
             Camera.main.transform.DOMove(new Vector3(0f, 0f, -10f), 2f);
             // The camera goes back to (0,0,-10) with size 5 over two seconds, undoing the
             // close-up from OnPutOnOxygen, before the win effects start.
             Camera.main.DOOrthoSize(5f, 2f).onComplete = () =>
              {
                  MessageCenter.DispatchMessage("OnAddKindheartUI", new MessageEntity(null, transform.position));
                  Singleton<AudioManager>.Instance.PlayEffect("砰", false);
                  // Integer range 4 to 6, so one of three victory clips plays.
                  Singleton<AudioManager>.Instance.PlayEffect("胜利" + Random.Range(4, 7), false);
                  GameObject.Find("通关彩带特效").GetComponent<ParticleSystem>().Play();
                  SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(4f, () =>
                   {
                       SingletonNormal<SceneMgr>.Instance.LoadNextScene("2飞机脱险");
                   });
              };
         });
    }
    void OnPutOnOxygen(MessageEntity msgEntity)
    {
        MessageCenter.RemoveMsgListener("OnPutOnOxygen", OnPutOnOxygen);
        // Zooms in on (-1, 0.85) at orthographic size 2 over one second, the view where the strap
        // swipes happen.
        Camera.main.transform.DOMove(new Vector3(-1f, 0.85f, -10f), 1f);
        Camera.main.DOOrthoSize(2f, 1f).onComplete = () =>
          {
            _oxygenUI.DOFade(1f, 0.5f).onComplete = () =>
            {
                // A zero-duration tween applies the 0.4 scale at once.
                _tips.DOScale(0.4f, 0f);
                MessageCenter.DispatchMessage("OnPlayPutOnOxygen", null);
            };
          };
    }

    void Update()
    {
        
    }
}
