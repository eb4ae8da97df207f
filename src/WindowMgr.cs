/*
 * Counts OnAddWindow messages from the window shades. On the third it stops listening, plays the
 * win sounds and ribbon particles and dispatches OnAddKindheartUI. Four seconds later it loads
 * scene "3调整座椅靠背".
 */
using UnityEngine;
using DragonBones;
using DG.Tweening;

/// <summary>
/// 拉遮阳板管理
/// </summary>
public class WindowMgr : MonoBehaviour
{
    private int _windowCount;

    void Start()
    {
        Debug.Log("飞机起飞啦帮忙打开遮阳板");
        VoiceManager.Instance.PlayVoices("飞机起飞啦帮忙打开遮阳板");
        MessageCenter.AddMsgListener("OnAddWindow", OnAddWindow);
    }
    private void OnDestroy()
    {
        MessageCenter.RemoveMsgListener("OnAddWindow", OnAddWindow);
    }

    private void OnAddWindow(MessageEntity msgEntity)
    {
        _windowCount++;

        // Each WindowCtrl dispatches only once, so three shades must be shut to pass.
        if (_windowCount>=3)
        {
            MessageCenter.RemoveMsgListener("OnAddWindow", OnAddWindow);

            AudioManager.Instance.PlayEffect("砰");
            AudioManager.Instance.PlayEffect("胜利" + UnityEngine.Random.Range(4, 7));
            // Requires an active object named "通关彩带特效" with a ParticleSystem in the scene.
            GameObject.Find("通关彩带特效").GetComponent<ParticleSystem>().Play();

            MessageCenter.DispatchMessage("OnAddKindheartUI", new MessageEntity( null,transform.position));

            SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(4, () => 
            {
                SingletonNormal<SceneMgr>.Instance.LoadNextScene("3调整座椅靠背");
            });
        }


    }

}
