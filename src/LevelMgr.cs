/*
 * Half a second after start, asks every button up to the saved LevelIndex to unlock. For example,
 * LevelIndex 2 calls buttons 0, 1 and 2, and the ones already unlocked ignore the call.
 */
using UnityEngine;

public class LevelMgr : MonoBehaviour
{
    [SerializeField]
    LevelBtnCtrl[] _levelBtns;

    // Use this for initialization
    void Start()
    {
        WaitToDoSomething.Instance.WaitForTimeToDo(0.5f, () =>
        {
            for (int i = 0; i <= PlayerPrefs.GetInt("LevelIndex"); i++)
                _levelBtns[i].UnlockingBtn();
        });
        AudioManager.Instance.PlayBGM("BGM2");
    }

    // Update is called once per frame
    void Update()
    {

    }
}
