/*
 * Wraps a luggage locker: it plays or freezes the locker's DragonBones animation and swings the
 * armature's parent by adding a rotation about the world X axis.
 */
using DG.Tweening;
using DragonBones;
using UnityEngine;

public class LockersCtrl : MonoBehaviour
{
    private UnityArmatureComponent _lockersDB;
    private Transform _lockers;
    private void Start()
    {
        _lockersDB = GetComponentInChildren<UnityArmatureComponent>();
        _lockers = _lockersDB.transform.parent;
    }
    public void PlayLockersDB(string DBName,int type)
    {
        _lockersDB.animation.Play(DBName, type);
    }
    public void StopLockersDB(string DBName)
    {
        // Freezes on the last frame (progress 1) of the named animation.
        _lockersDB.animation.GotoAndStopByProgress(DBName, 1);
    }
    public void OpenLockers(int rotX)
    {
        // The angle is added to the current rotation, so -140 followed by 140 returns the lid to
        // its start.
        _lockers.DORotate(new Vector3(rotX, 0, 0), .5f, RotateMode.WorldAxisAdd).SetEase(Ease.OutBack);
    }
}
