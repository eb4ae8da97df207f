/*
 * A level button on the map that uses its level name as a PlayerPrefs key, where 1 means unlocked.
 * A locked button asks the plane to fly to it. When the plane arrives, the key is set, the unlock
 * animation plays, and its OnIdle event switches it to a looping idle. Clicking an unlocked button
 * loads the scene named after the level.
 */
using UnityEngine;
using DragonBones;
using DG.Tweening;

public class LevelBtnCtrl : MonoBehaviour
{
    [SerializeField]
    string _levelName;

    UnityArmatureComponent _levelDB;

    // Use this for initialization
    private void Awake()
    {
    }
    void Start()
    {
        _levelDB = transform.GetComponentInChildren<UnityArmatureComponent>();
        if (PlayerPrefs.GetInt(_levelName) == 1)
            _levelDB.animation.Play("Idle", -1);
    }

    public void UnlockingBtn()
    {
        // Only a still-locked level dispatches; the message carries its name as the plane's clip
        // name and this button for the callback.
        if (PlayerPrefs.GetInt(_levelName) == 0)
        {
            MessageCenter.DispatchMessage("OnLevelPlane", new MessageEntity(null, _levelName, this));
        }
    }

    public void PlayUnlockingDB()
    {
        PlayerPrefs.SetInt(_levelName, 1);
        _levelDB.animation.Play("Unlock", 1);
        _levelDB.AddDBEventListener("OnIdle", OnIdle);
    }

    void OnIdle(string type, EventObject eventObject)
    {
        _levelDB.animation.Play("Idle", -1);
    }

    private void OnMouseDown()
    {
        if (PlayerPrefs.GetInt(_levelName) == 1)
        {
            if (CheckClickUIObj.CheckIsClickUIObj())
                return;
            AudioManager.Instance.PlayEffect("Start", false);
            GetComponent<Collider2D>().enabled = false;
            transform.DOPunchScale(new Vector3(0.2f, 0.2f), 0.5f, 10, 1).onComplete = () =>
            {
                SceneMgr.Instance.LoadNextScene(_levelName);
            };
        }
    }
}
