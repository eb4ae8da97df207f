/*
 * Counts luggage placed through "OnAddLuggage" and praises each one with a voice line picked at
 * random. At start the tip armature slides to y 2.5, plays its mission animation once, and slides
 * away to y 10 when that ends. On the fourth placement it stops listening and plays celebration
 * effects. Four seconds later it raises the saved "LevelIndex" to at least 2 and loads the
 * level-select scene.
 */
using DG.Tweening;
using DragonBones;
using UnityEngine;

public class LuggageMgr : MonoBehaviour
{
    [SerializeField]
    private UnityArmatureComponent _TipsDB;

    private int _luggageCount;
    void Start()
    {
        MessageCenter.AddMsgListener("OnAddLuggage", OnAddLuggage);

         _TipsDB.transform.DOMoveY(2.5f, 1).SetEase(Ease.InOutBack).onComplete = () =>
          {
              _TipsDB.animation.Play("MissionLugage", 1);

              var total = _TipsDB.animation.lastAnimationState.totalTime;
              SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(total, () =>
              {
                  _TipsDB.transform.DOMoveY(10, 1).SetEase(Ease.InOutBack);
              });


          };

        Debug.Log("帮忙把行李放到行李架上");
        VoiceManager.Instance.PlayVoices("帮忙把行李放到行李架上");
    }
    private void OnDestroy()
    {
        MessageCenter.RemoveMsgListener("OnAddLuggage", OnAddLuggage);
    }
    private void OnAddLuggage(MessageEntity msgEntity)
    {
        _luggageCount++;

        // With int bounds Random.Range excludes the maximum, so this picks 0 or 1 with equal odds.
        if (Random.Range(0,2)==0)
        {
            Debug.Log("谢谢");
            VoiceManager.Instance.PlayVoices("谢谢");
        }
        else
        {
            Debug.Log("太棒了");
            VoiceManager.Instance.PlayVoices("太棒了");
        }

        if (_luggageCount>=4)
        {
            MessageCenter.RemoveMsgListener("OnAddLuggage", OnAddLuggage);

            Singleton<AudioManager>.Instance.PlayEffect("砰", false);
            Singleton<AudioManager>.Instance.PlayEffect("胜利" + Random.Range(4, 7), false);
            GameObject.Find("通关彩带特效").GetComponent<ParticleSystem>().Play();

            SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(4, () =>
            {
                // Progress is only ever raised, so a player who already reached a later level
                // keeps it.
                if (PlayerPrefs.GetInt("LevelIndex") < 2)
                {
                    PlayerPrefs.SetInt("LevelIndex", 2);
                }

                SingletonNormal<SceneMgr>.Instance.LoadNextScene("关卡选择");
            });

        }
    }
    private void Update()
    {
        
    }
}
