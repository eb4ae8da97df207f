/*
 * Flies the map plane through its animation clips and tells level buttons when it has arrived. On
 * the first map visit it plays the clips in order up to LevelIndex, then sets IsStart. Each
 * OnLevelPlane message plays the clip named by that level and unlocks the button when the clip
 * ends. SelfPos keeps the plane's last position across scene loads.
 */
using UnityEngine;

public class LevelPlaneCtrl : MonoBehaviour
{
    public static Vector3 SelfPos = new Vector3(-8, 3);
    public static bool IsStart = false;

    string[] _animNames = new string[] { "换装游戏", "1安排座位", "1扣安全带", "用餐时间", "紧急情况", "降落准备" };
    Animation _anim;
    int _index;
    LevelBtnCtrl _btn;
    // Use this for initialization

    private void Awake()
    {
        MessageCenter.AddMsgListener("OnLevelPlane", OnLevelPlane);
    }
    void Start()
    {
        _anim = transform.GetComponent<Animation>();
        transform.position = SelfPos;
        if (!IsStart)
        {
            StartPlayAnim();
        }
    }

    private void OnDestroy()
    {
        MessageCenter.RemoveMsgListener("OnLevelPlane", OnLevelPlane);
        WaitToDoSomething.Instance.StopAllCoroutines();
    }

    void OnLevelPlane(MessageEntity msgEntity)
    {
        _btn = (LevelBtnCtrl)msgEntity.Value[1];

        PlayPlaneAnim((string)msgEntity.Value[0]);
    }
    void StartPlayAnim()
    {
        SelfPos = transform.position;
        // With LevelIndex 1, clips 0 and 1 play back to back, then _index 2 ends the chain.
        if (_index > PlayerPrefs.GetInt("LevelIndex"))
        {
            IsStart = true;
            return;
        }
        _anim.Play(_animNames[_index]);
        float t = _anim.GetClip(_animNames[_index]).length;
        ++_index;
        WaitToDoSomething.Instance.WaitForTimeToDo(t, () =>
        {
            StartPlayAnim();
        });
    }

    void PlayPlaneAnim(string AnimName)
    {
        _anim.Play(AnimName);
        float t = _anim.GetClip(AnimName).length;
        WaitToDoSomething.Instance.WaitForTimeToDo(t, () =>
        {
            SelfPos = transform.position;
            _btn.PlayUnlockingDB();
        });
    }
}
