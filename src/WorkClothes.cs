/*
 * Controls an outfit-picking screen. Each button handler stores the chosen index for its category,
 * restyles the shared PlayerClothes, and marks that category as picked. NextLevel removes the hint
 * object and, once all three categories are picked, raises _isOnVictory and slides the enter
 * button into view. The enter button runs OnVictory only while that flag is set. OnVictory saves
 * the choices to PlayerPrefs for PlayerClothes to read back, plays celebration effects, and after
 * four seconds loads the level-selection scene.
 */
using System;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class WorkClothes : MonoBehaviour
{
    [SerializeField] private PlayerClothes[] _playerClothesPre;
    public  PlayerClothes _playerClothes;
    /// <summary>
    /// Last index picked per category; these are the values saved on victory.
    /// </summary>
    private int _clothes;
    private int _hat;
    private int _handpieces;
    /// <summary>
    /// Set on the first pick and never cleared, so later picks in the same category only overwrite
    /// the stored index.
    /// </summary>
    private bool _isClothes;
    private bool _isHat;
    private bool _isHandpieces;
    private int _typePlayer;
    private DragonBones.UnityArmatureComponent _playerDB;
    [SerializeField] private GameObject _tips;
    private bool _isOnVictory;
    [SerializeField] private Image[] _isChinese;
    [SerializeField] private Button _enterBtn;
    /// <summary>
    /// Lets MovePlayer move the character only once.
    /// </summary>
    private bool _isMove = true;

    void Start()
    {
        //播放语音
        SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(6, delegate
        {
            Debug.Log("挑选一套你喜欢的空姐制服吧");
            VoiceManager.Instance.PlayVoices("挑选一套你喜欢的空姐制服吧");
        });

        // Clicks before all three categories are picked fall through OnVictory's guard.
        _enterBtn.onClick.AddListener(delegate
        {
            OnVictory();
        });

        // Read from the inspector-assigned _playerClothes; OnVictory uses it to play "Happy3".
        _playerDB = _playerClothes.GetComponentInChildren<DragonBones.UnityArmatureComponent>();
    }

    /// <summary>
    /// 设置职业装
    /// </summary>
    /// <param name="type"></param>
    public void SetClothesBtn(int type)
    {
        _clothes = type;
        _playerClothes.SetClothes(type);

        if (!_isClothes)
        {
            _isClothes = true;
        }

        NextLevel();
    }

    /// <summary>
    /// 设置帽子
    /// </summary>
    /// <param name="type"></param>
    public void SetHatBtn(int type)
    {
        _hat = type;
        _playerClothes.SetHat(type);

        if (!_isHat)
        {
            _isHat = true;
        }

        NextLevel();
    }

    /// <summary>
    /// 设置饰品
    /// </summary>
    /// <param name="type"></param>
    public void SetHandpiecesBtn(int type)
    {
        _handpieces = type;
        _playerClothes.SetHandpieces(type);

        if (!_isHandpieces)
        {
            _isHandpieces = true;
        }

        NextLevel();
    }

    public void BtnAnim(Transform btn)
    {
        // A 0.4-second pulse: 0.2 s up to scale 1.2, then 0.2 s back to 1.
        btn.DOScale(1.2f, 0.2f).onComplete += () =>
        {
            btn.DOScale(1f, 0.2f);
        };
    }

    public void MovePlayer(int posX)
    {
        if (!_isMove)
            return;

        _isMove = false;
        _playerClothes.transform.DOLocalMoveX(posX, 0.5f);
    }

    /// <summary>
    /// 进入下道关卡
    /// </summary>
    private void NextLevel()
    {
        // After victory is reached, picks still restyle the character, because the Set calls run
        // before NextLevel, but they skip this step.
        if (_isOnVictory)
            return;

        if (_tips != null)
        {
            Destroy(_tips);
        }

        if (_isClothes && _isHat && _isHandpieces)
        {
            _isOnVictory = true;

            Debug.Log("胜利");
            Singleton<AudioManager>.Instance.PlayEffect("闪亮4");
            // Brings the enter button to local y 0; OnVictory sends it back to y 1000.
            _enterBtn.transform.DOLocalMoveY(0, 1).SetEase(Ease.InOutBack);
        }
    }

    /// <summary>
    /// 胜利
    /// </summary>
    private void OnVictory()
    {
        if (!_isOnVictory)
            return;

        // Clearing the flag makes repeated enter clicks return early instead of replaying the
        // sequence.
        _isOnVictory = false;
        Singleton<AudioManager>.Instance.PlayEffect("Start");

        PlayerPrefs.SetInt("Clothes", _clothes);
        PlayerPrefs.SetInt("Hat", _hat);
        PlayerPrefs.SetInt("Handpieces", _handpieces);

        _enterBtn.transform.DOLocalMoveY(1000, 1).SetEase(Ease.InOutBack);
        _playerDB.animation.Play("Happy3");

        _playerClothes.transform.DOLocalMoveX(0, 0.5f).onComplete += () =>
        {
            transform.DOScale(1.3f, 1f);
        };

        transform.GetComponentInChildren<ClothingType>().EndClothes();

        Singleton<AudioManager>.Instance.PlayEffect("砰");
        // Random.Range with ints excludes the maximum, so this plays "胜利4", "胜利5" or "胜利6".
        Singleton<AudioManager>.Instance.PlayEffect("胜利" + UnityEngine.Random.Range(4, 7));

        GameObject.Find("通关彩带特效").GetComponent<ParticleSystem>().Play();

        SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(4, delegate
        {
            // Raises LevelIndex to at least 1 and never lowers it; a missing key reads as 0 and
            // becomes 1.
            if (PlayerPrefs.GetInt("LevelIndex") < 1)
            {
                PlayerPrefs.SetInt("LevelIndex", 1);
            }

            SingletonNormal<SceneMgr>.Instance.LoadNextScene("关卡选择");
        });
    }
}
