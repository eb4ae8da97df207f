/*
 * Runs the scene steps around the ladder. "OnGuestLadder" plays the roller instruction and shows
 * the ladder and tips UI. "OnVictory" hides the ladder, shows the elevator, and pans the camera
 * down 0.5. When the pan finishes, it turns on the downstairs object. Each listener removes itself
 * on first use, so each step runs once.
 */
using DG.Tweening;
using UnityEngine;
public class LandingMgr : MonoBehaviour
{
    [SerializeField]
    private GameObject _guestLadder;
    [SerializeField]
    private GameObject _tipsUI;
    [SerializeField]
    private GameObject _elevator, _downstairs;
    private void Start()
    {
        MessageCenter.AddMsgListener("OnGuestLadder", OnGuestLadder);
        MessageCenter.AddMsgListener("OnVictory", OnVictory);
    }
    private void OnDestroy()
    {
        MessageCenter.RemoveMsgListener("OnVictory", OnVictory);
        MessageCenter.RemoveMsgListener("OnGuestLadder", OnGuestLadder);
    }
    private void OnGuestLadder(MessageEntity msgEntity)
    {
        MessageCenter.RemoveMsgListener("OnGuestLadder", OnGuestLadder);
        VoiceManager.Instance.PlayVoices("旋转滚轮移动楼梯");
        Singleton<AudioManager>.Instance.PlayEffect("正确4");
        _guestLadder.SetActive(true);
        _tipsUI.SetActive(true);
    }
    private void OnVictory(MessageEntity msgEntity)
    {
        MessageCenter.RemoveMsgListener("OnVictory", OnVictory);
        Debug.Log("乘客下楼梯");
        _guestLadder.SetActive(false);
        _elevator.SetActive(true);//打开梯子
        Camera.main.transform.DOLocalMoveY(-0.5f, 1).onComplete = delegate () {
            _downstairs.SetActive(true);//打开下楼梯
        };
    }
}
