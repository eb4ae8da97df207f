/*
 * Plays the start-screen music and shows an intro animation once per app session. A click plays
 * the button's hit animation, then loads the level-select scene.
 */
using DragonBones;
using UnityEngine;

public class StartBtn : MonoBehaviour
{
    /// <summary>
    /// Static, so it survives scene reloads: the intro object is activated only the first time any
    /// StartBtn starts.
    /// </summary>
    public static bool PlayAnim = false;
    public GameObject Anim;
    UnityArmatureComponent _startBtnDB;

    // Use this for initialization
    void Start()
    {
        if (!PlayAnim)
        {
            PlayAnim = true;
            Anim.SetActive(true);
        }
        AudioManager.Instance.PlayBGM("BGM1");
        _startBtnDB = transform.GetComponentInChildren<UnityArmatureComponent>();
    }

    private void OnMouseDown()
    {
        if (CheckClickUIObj.CheckIsClickUIObj())
            return;
        AudioManager.Instance.PlayEffect("Click", false);
        // Turning the collider off blocks repeat clicks while the hit animation runs.
        GetComponent<Collider2D>().enabled = false;
        _startBtnDB.animation.Play("Hit", 1);
        float time = _startBtnDB.animation.lastAnimationState.totalTime;
        WaitToDoSomething.Instance.WaitForTimeToDo(time, () =>
        {
            WaitToDoSomething.Instance.StopAllCoroutines();
            SceneMgr.Instance.LoadNextScene("关卡选择");
        });
    }
}
