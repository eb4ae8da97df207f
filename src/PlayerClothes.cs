/*
 * Dresses a character by writing display indices into named slots of its child DragonBones
 * armature. Each of the three data arrays pairs slot names with one display index per occupation.
 * SetClothes, SetHat and SetHandpieces use the same switch (0 Cook, 1 Worker, 2 Teacher), and each
 * first plays the particle effect. Start caches the armature, which every Set method needs. It
 * then applies an occupation for each inspector flag, and can restore the "Clothes", "Hat" and
 * "Handpieces" choices that WorkClothes saves to PlayerPrefs.
 */
using System;
using UnityEngine;
using DG.Tweening;

[Serializable]
public class ClothesData
{
    public string ClothesName;
    public int Cook;
    public int Worker;
    public int Teacher;
}

[Serializable]
public class HatData
{
    public string HatName;
    public int Cook;
    public int Worker;
    public int Teacher;
}

[Serializable]
public class HandpiecesData
{
    public string HandpiecesName;
    public int Cook;
    public int Worker;
    public int Teacher;
}

public class PlayerClothes : MonoBehaviour
{
    /// <summary>
    /// Filled in the inspector; an empty array means that category changes no slots.
    /// </summary>
    [SerializeField] private ClothesData[] _clothesDatas;
    [SerializeField] private HatData[] _hatData;
    [SerializeField] private HandpiecesData[] _handpiecesData;
    /// <summary>
    /// The flags are checked in the order teacher, cook, worker, and each call overwrites the same
    /// slots. If several flags are set, the worker look is the one left showing.
    /// </summary>
    [SerializeField] private bool _isTeacher;
    [SerializeField] private bool _isCook;
    [SerializeField] private bool _isWorker;
    [SerializeField] private bool _isReadClothes;
    private DragonBones.UnityArmatureComponent _playerDB;
    private bool _isBell = true; //鹿工作的时候铃铛不要生效

    void Start()
    {
        // Cached first because every Set method reads _playerDB.
        _playerDB = transform.GetComponentInChildren<DragonBones.UnityArmatureComponent>();

        if (_isTeacher)
        {
            SetOccupation(2);
        }

        if (_isCook)
        {
            SetOccupation(0);
        }

        if (_isWorker)
        {
            SetOccupation(1);
        }

        if (_isReadClothes)
        {
            // The two sounds play once here, and false is passed so the three calls below do not
            // repeat them. PlayerPrefs.GetInt returns 0 for a missing key, so with nothing saved
            // the cook look (0) is applied.
            Singleton<AudioManager>.Instance.PlayEffect("砰");
            Singleton<AudioManager>.Instance.PlayEffect("闪亮5");
            SetClothes(PlayerPrefs.GetInt("Clothes"), false);
            SetHat(PlayerPrefs.GetInt("Hat"), false);
            SetHandpieces(PlayerPrefs.GetInt("Handpieces"), false);
        }
    }

    /// <summary>
    /// 设置职业装
    /// </summary>
    /// <param name="index"></param>
    private void SetOccupation(int index)
    {
        // Each of the three calls below plays sound by default, so one occupation change plays "砰"
        // and "闪亮5" three times each after "出场".
        Singleton<AudioManager>.Instance.PlayEffect("出场");
        SetClothes(index);
        SetHat(index);
        SetHandpieces(index);
    }

    /// <summary>
    /// 环绕特效
    /// </summary>
    private void PlayTeXiao(bool IsAudio = true)
    {
        // The particle system plays on every call; IsAudio only suppresses the two sounds.
        transform.GetComponentInChildren<ParticleSystem>().Play();

        if (IsAudio)
        {
            Singleton<AudioManager>.Instance.PlayEffect("砰");
            Singleton<AudioManager>.Instance.PlayEffect("闪亮5");
        }
    }

    /// <summary>
    /// 设置衣服
    /// </summary>
    /// <param name="type">0：厨师 1：空乘 2：教师</param>
    public void SetClothes(int type, bool IsAudio = true)
    {
        PlayTeXiao(IsAudio);

        // A type outside 0 to 2 matches no case: the slots keep their current displays, but the
        // effect has already played.
        switch (type)
        {
            case 0:
                for (int i = 0; i < _clothesDatas.Length; i++)
                {
                    // For example, an entry {ClothesName "x", Cook 2, Worker 0, Teacher 1} gives
                    // slot x display 2 here, display 0 under case 1 and display 1 under case 2.
                    _playerDB.armature.GetSlot(_clothesDatas[i].ClothesName).displayIndex = _clothesDatas[i].Cook;
                }
                break;
            case 1:
                for (int i = 0; i < _clothesDatas.Length; i++)
                {
                    _playerDB.armature.GetSlot(_clothesDatas[i].ClothesName).displayIndex = _clothesDatas[i].Worker;
                }
                break;
            case 2:
                for (int i = 0; i < _clothesDatas.Length; i++)
                {
                    _playerDB.armature.GetSlot(_clothesDatas[i].ClothesName).displayIndex = _clothesDatas[i].Teacher;
                }
                break;
        }
    }

    /// <summary>
    /// 设置帽子
    /// </summary>
    /// <param name="type">0：厨师 1：空乘 2：教师</param>
    public void SetHat(int type, bool IsAudio = true)
    {
        PlayTeXiao(IsAudio);

        switch (type)
        {
            case 0:
                for (int i = 0; i < _hatData.Length; i++)
                {
                    _playerDB.armature.GetSlot(_hatData[i].HatName).displayIndex = _hatData[i].Cook;
                }
                break;
            case 1:
                for (int i = 0; i < _hatData.Length; i++)
                {
                    _playerDB.armature.GetSlot(_hatData[i].HatName).displayIndex = _hatData[i].Worker;
                }
                break;
            case 2:
                for (int i = 0; i < _hatData.Length; i++)
                {
                    _playerDB.armature.GetSlot(_hatData[i].HatName).displayIndex = _hatData[i].Teacher;
                }
                break;
        }
    }

    /// <summary>
    /// 设置饰品
    /// </summary>
    /// <param name="type">0：厨师 1：空乘 2：教师</param>
    public void SetHandpieces(int type, bool IsAudio = true)
    {
        PlayTeXiao(IsAudio);

        switch (type)
        {
            case 0:
                for (int i = 0; i < _handpiecesData.Length; i++)
                {
                    _playerDB.armature.GetSlot(_handpiecesData[i].HandpiecesName).displayIndex = _handpiecesData[i].Cook;
                }
                break;
            case 1:
                for (int i = 0; i < _handpiecesData.Length; i++)
                {
                    _playerDB.armature.GetSlot(_handpiecesData[i].HandpiecesName).displayIndex = _handpiecesData[i].Worker;
                }
                break;
            case 2:
                for (int i = 0; i < _handpiecesData.Length; i++)
                {
                    _playerDB.armature.GetSlot(_handpiecesData[i].HandpiecesName).displayIndex = _handpiecesData[i].Teacher;
                }
                break;
        }
    }

    /// <summary>
    /// 鹿工作的时候铃铛不要生效-设置铃铛显示
    /// </summary>
    private void DesBell()
    {
        // _isBell starts true and is cleared on the first call, so the body runs at most once per
        // instance.
        if (!_isBell)
            return;

        _isBell = false;

        // Only an instance with exactly this clone name changes; both slots are set to display
        // index 3.
        if (gameObject.name == "鹿(Clone)")
        {
            _playerDB.armature.GetSlot("铃铛纹路").displayIndex = 3;
            _playerDB.armature.GetSlot("项圈").displayIndex = 3;
        }
    }
}
