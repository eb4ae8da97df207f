/*
 * Drives a passenger built from DragonBones armature children: a front view and a side view. Start
 * looks these up by child name, so it must run before any public call. Each call hides every
 * child, shows one armature, plays an animation on it, and for the moves also tweens the
 * transform.
 */
using DG.Tweening;
using DragonBones;
using UnityEngine;
public class AnimalCtrl : MonoBehaviour
{
    private UnityArmatureComponent _sitDB, _positiveDB, _sideDB;
    private void Start()
    {
        _positiveDB = transform.Find("正面").GetComponent<UnityArmatureComponent>();
        _sideDB = transform.Find("侧面").GetComponent<UnityArmatureComponent>();
    }
    public float PlayAnimalDB(string DBName, int playTimes)
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(false);
        }
        _positiveDB.gameObject.SetActive(true);
        _positiveDB.animation.Play(DBName, playTimes);
        // Returns the total time of the animation just started, so callers can wait for it to
        // finish.
        return _positiveDB.animation.lastAnimationState.totalTime;
    }
    public void YAxisMove(float Y, float time,Ease ease)
    {
        Debug.Log("向下走" + Y);
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(false);
        }
        _positiveDB.gameObject.SetActive(true);
        _positiveDB.animation.Play("Walk");
        transform.DOLocalMoveY(Y, time).SetEase(ease);
    }
    public float XAxisMove(float X,Ease ease)
    {
        Debug.Log("向X轴走" + X);
        // Duration is the distance along x divided by 4. From x 2 to X 10 that is |(2 - 10) / 4| = 2
        // seconds.
        float time = Mathf.Abs((transform.position.x - X)/4);
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(false);
        }
        float scaleX = Mathf.Abs(_sideDB.transform.localScale.x);
        // The side armature's x scale is negated when walking right and kept positive when walking
        // left, so it faces the walking direction.
        if (X > transform.position.x)
        {
            _sideDB.transform.localScale = new Vector3(-scaleX, scaleX, scaleX);
        }
        else
        {
            _sideDB.transform.localScale = new Vector3(scaleX, scaleX, scaleX);
        }
        _sideDB.gameObject.SetActive(true);
        _sideDB.animation.Play("Walk");
        transform.DOMoveX(X, time).SetEase(ease);
        return time;
    }
}
