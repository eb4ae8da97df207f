/*
 * Shows a mission banner that drops in, plays its animation and moves back up. Each
 * OnAddKindheartUI message plays a sound and launches a copy of the heart particle from the
 * message's position toward a slot in the heart progress UI. _index is the slot to fill next, and
 * it is held at the last slot.
 */
using UnityEngine;
using DG.Tweening;
using DragonBones;

public class KindheartUI : MonoBehaviour
{
    public bool IsAddAll = false;
    public string _missionDBName;

    [SerializeField]
    ParMove _kindheartPS;
    [SerializeField]
    RectTransform[] _kindheartUIs;
    int _index;

    [SerializeField]
    UnityArmatureComponent _missionDB;

    // Use this for initialization
    void Start()
    {
        MessageCenter.AddMsgListener("OnAddKindheartUI", OnAddKindheartUI);
        PlayMissionDB();
    }

    private void OnDestroy()
    {
        MessageCenter.RemoveMsgListener("OnAddKindheartUI", OnAddKindheartUI);
    }

    void PlayMissionDB()
    {
        _missionDB.transform.DOLocalMoveY(300, 1).SetEase(Ease.InOutBack).onComplete = () =>
         {
             _missionDB.animation.Play(_missionDBName, 1);
             float time = _missionDB.animation.lastAnimationState.totalTime;
             WaitToDoSomething.Instance.WaitForTimeToDo(time, () =>
             {
                 _missionDB.transform.DOLocalMoveY(800, 0.5f).SetEase(Ease.InOutBack);
             });
         };

    }

    void OnAddKindheartUI(MessageEntity msgEntity)
    {
        AudioManager.Instance.PlayEffect("正确1", false);
        // Once the next heart starts, the collider of the slot targeted before it is turned off;
        // slot 0 has nothing before it.
        if (_index != 0)
        {
            _kindheartUIs[_index - 1].gameObject.GetComponent<Collider2D>().enabled = false;
        }
        CreatePs((Vector3)msgEntity.Value[0]);
        _index = Mathf.Min(_index + 1, _kindheartUIs.Length - 1);
        if (IsAddAll)
        {
            for (int i = 0; i < 2; i++)
            {
                CreatePs((Vector3)msgEntity.Value[0]);
                _index = Mathf.Min(_index + 1, _kindheartUIs.Length - 1);
            }
        }
    }

    void CreatePs(Vector3 pos)
    {
        // The particle's parent is cloned, so the whole holder comes along with its ParMove child.
        Transform obj = Instantiate(_kindheartPS.transform.parent);
        obj.SetParent(transform);
        obj.localScale = new Vector3(250, 350, 100);
        obj.position = pos;
        obj.GetComponentInChildren<ParMove>().Play(_kindheartUIs[_index]);
    }
}
