/*
 * Runs the turbulence intro scene, driven by a one-time "OnStart" message. The message starts a
 * spoken line after one second and a four-second background fade. When the fade ends, rain sound
 * plays, the plane starts bobbing and fades out, and the weather particles swap. Twenty seconds
 * after the message, the next scene loads, independent of the fade.
 */
using UnityEngine;
using DG.Tweening;

public class EmergencyMgr : MonoBehaviour
{

    [SerializeField] private SpriteRenderer _plane;
    [SerializeField] private SpriteRenderer _bj;
    [SerializeField] private GameObject[] _ps;//0=晴朗，1=阴雨
    void Start()
    {
        MessageCenter.AddMsgListener("OnStart", OnStart);
        Singleton<AudioManager>.Instance.PlayEffect("飞机",false);
        Singleton<AudioManager>.Instance.PlayEffect("风", false);
    }

    private void OnDestroy()
    {
        MessageCenter.RemoveMsgListener("OnStart", OnStart);
    }

    void OnStart(MessageEntity msgEntity)
    {
        // Unsubscribing here makes the handler fire at most once, while OnDestroy covers the case
        // where the message never arrives.
        MessageCenter.RemoveMsgListener("OnStart", OnStart);
        SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(1f, () =>
        {
            VoiceManager.Instance.PlayVoices("飞机遇上气流了");
        });
        _bj.DOFade(1f, 4f).onComplete = () =>
        {
            Singleton<AudioManager>.Instance.PlayEffect("打雷下雨声", false);
            // The bobbing is on the plane's parent: it loops forever between its current Y and -3.
            _plane.transform.parent.DOMoveY(-3f, 2f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
            _plane.DOFade(0f, 2f);
            _ps[0].SetActive(false);
            _ps[1].SetActive(true);
        };
        SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(20f, () =>
         {
             // Measured from the message, not from the fade, so the scene changes after 20 seconds
             // in either case.
             SingletonNormal<SceneMgr>.Instance.LoadNextScene("1佩戴氧气面罩");
         });
    }

}
