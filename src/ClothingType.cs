/*
 * Drives the three dress-up buttons and their wardrobes. Each button's icon pulses until that
 * button is first pressed. Pressing a button slides it out, moves the player aside, drops its
 * wardrobe in and sends the other wardrobes away. _isWardrobe blocks further presses until the
 * drop is done. EndClothes puts the buttons back, clears the wardrobes and removes this component.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class ClothingType : MonoBehaviour
{
    [SerializeField]
    Button _clothes;
    bool _isClothes;
    [SerializeField]
    Button _hat;
    bool _isHat;
    [SerializeField]
    Button _handpieces;
    bool _isHandpieces;
    [SerializeField]
    Transform[] _wardrobe;
    bool _isTips;

    /// <summary>
    /// These are the pulse targets: 1.3 until a button is pressed and 1 after that, so that
    /// button's icon stops growing.
    /// </summary>
    float _x1 = 1.3f, _x2 = 1.3f, _x3 = 1.3f;
    bool _isWardrobe = true;
    // Use this for initialization
    void Start()
    {
        BtnAnim();
        _clothes.onClick.AddListener(() =>
        {
            MoveWardrobe(0);
            if (_isClothes)
                return;
            _isClothes = true;
            _x1 = 1f;
        });
        _hat.onClick.AddListener(() =>
        {
            MoveWardrobe(1);
            if (_isHat)
                return;
            _isHat = true;
            _x2 = 1f;
        });
        _handpieces.onClick.AddListener(() =>
        {
            MoveWardrobe(2);
            if (_isHandpieces)
                return;
            _isHandpieces = true;
            _x3 = 1f;
        });
    }

    public void EndClothes()
    {
        _clothes.transform.DOLocalMoveX(0, 0.2f);
        _hat.transform.DOLocalMoveX(0, 0.2f);
        _handpieces.transform.DOLocalMoveX(0, 0.2f);
        MoveOtherWardrobe(3, 0);
        Destroy(this);
    }

    void BtnAnim()
    {
        _clothes.transform.GetChild(0).DOScale(_x1, 0.5f).SetLoops(2, LoopType.Yoyo);
        _hat.transform.GetChild(0).DOScale(_x2, 0.5f).SetLoops(2, LoopType.Yoyo);
        // Only the last tween restarts the loop; all three tweens share one duration, so they stay
        // in step.
        _handpieces.transform.GetChild(0).DOScale(_x3, 0.5f).SetLoops(2, LoopType.Yoyo).onComplete = () =>
         {
             if (this != null) BtnAnim();
         };
    }

    void BtnType(int type)
    {
        switch (type)
        {
            case 0:
                MoveBtn(_clothes.transform);
                break;
            case 1:
                MoveBtn(_hat.transform);
                break;
            case 2:
                MoveBtn(_handpieces.transform);
                break;
            default:
                break;
        }
    }
    void MoveBtn(Transform btn)
    {
        _clothes.transform.DOLocalMoveX(0, 0.2f);
        _hat.transform.DOLocalMoveX(0, 0.2f);
        _handpieces.transform.DOLocalMoveX(0, 0.2f);
        // Every button first returns to x 0, so only the chosen one stays pushed out.
        btn.DOLocalMoveX(30, 0.4f).SetEase(Ease.InOutBack);
    }
    void MoveWardrobe(int type)
    {
        if (!_isWardrobe)
            return;
        _isWardrobe = false;
        AudioManager.Instance.PlayEffect("点击文字", false);
        // The tip hand is shown only on the first wardrobe press.
        if (!_isTips)
        {
            _isTips = true;
            CMTipHand.Instance.OnStartTips2(new Vector3(-2.5f, -0.2f));
        }
        transform.parent.GetComponent<WorkClothes>().MovePlayer(400);
        BtnType(type);
        // The other wardrobes leave at once. When the chosen one lands, they are hidden and parked
        // at y 1000.
        MoveOtherWardrobe(type, 0);
        _wardrobe[type].gameObject.SetActive(true);

        _wardrobe[type].DOLocalMoveY(-30, 0.5f).SetEase(Ease.InOutBack).onComplete = () =>
          {
              AudioManager.Instance.PlayEffect("打开盖子", false);
              MoveOtherWardrobe(type, 1000);
              _isWardrobe = true;
          };
        _wardrobe[type].DOScale(new Vector3(1.1f, 0.95f, 1f), 0.4f).onComplete = () =>
          {
              _wardrobe[type].DOScale(new Vector3(1f, 1f, 1f), 0.3f);
          };

    }
    /// <summary>
    /// With change 0, each other wardrobe goes away, at random either shrinking to zero or dropping
    /// to y -1000. Any other value hides it and moves it to that y. EndClothes passes type 3, which
    /// matches no index, so every wardrobe leaves.
    /// </summary>
    void MoveOtherWardrobe(int type, int change)
    {
        for (int i = 0; i < _wardrobe.Length; i++)
        {
            if (i != type)
            {
                if (change == 0)
                {
                    if (Random.Range(0, 2) == 1)
                        _wardrobe[i].DOScale(change, 0.4f);
                    else
                        _wardrobe[i].DOLocalMoveY(-1000, 0.3f);
                }
                else
                {
                    _wardrobe[i].gameObject.SetActive(false);
                    _wardrobe[i].DOLocalMoveY(change, 0.1f);
                }

            }
        }
    }
}
