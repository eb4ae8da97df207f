/*
 * Runs the dining level as three rounds over four passengers: drinks, snacks, then quilts. After
 * OnStart, PlaneMove plays the intro tweens and opens the menu. Each round fills rans from
 * GameHelper.RandomTheNum(4) and walks _index through it, serving the entry at rans[_index] and
 * waiting for that passenger's completion message. A round ends when _index reaches 4: it removes
 * its listener, dispatches OnAddKindheartUI and slides the menu on. The quilt round then saves
 * progress and returns to level selection. _drinks, _snacks and _passengers are indexed by the
 * same value, so their entries are paired by position.
 */
using DG.Tweening;
using UnityEngine;


/// <summary>
/// 乘客用餐管理
/// </summary>
public class HaveDinnerMgr : MonoBehaviour
{
    [SerializeField]
    private GameObject _tipsUi;
    [SerializeField]
    private GameObject _teXiao;
    [SerializeField]
    private SpriteRenderer _planeSprite;
    [SerializeField]
    private Transform _plane;
    [SerializeField]
    private Transform _menu;
    [SerializeField]
    private GoodsCtrl[] _drinks;
    [SerializeField]
    private SnackCtrl[] _snacks;
    [SerializeField]
    private QuiltCtrl[] _quilts;
    [SerializeField]
    private Sprite _sleepy;
    [SerializeField]
    private HDPassengerCtrl[] _passengers;
    /// <summary>
    /// Position within rans for the current round; SelectSnack and SelectQuilt reset it to 0.
    /// </summary>
    private int _index;
    /// <summary>
    /// Replaced at the start of each round; its entries index the item and passenger arrays.
    /// </summary>
    private int[] rans = new int[4];

    void Start()
    {
        // Registered here and removed in OnDestroy; each round's listener also removes itself when
        // that round ends.
        MessageCenter.AddMsgListener("OnNextDrinkPassenger", OnNextDrinkPassenger);
        MessageCenter.AddMsgListener("OnNextSnackPassenger", OnNextSnackPassenger);
        MessageCenter.AddMsgListener("OnNextQuiltPassenger", OnNextQuiltPassenger);

        MessageCenter.AddMsgListener("OnStart", OnStart);

        AudioManager.Instance.PlayEffect("飞机");
        AudioManager.Instance.PlayEffect("风", true);
    }

    private void OnDestroy()
    {
        MessageCenter.RemoveMsgListener("OnStart", OnStart);

        MessageCenter.RemoveMsgListener("OnNextQuiltPassenger", OnNextQuiltPassenger);
        MessageCenter.RemoveMsgListener("OnNextSnackPassenger", OnNextSnackPassenger);
        MessageCenter.RemoveMsgListener("OnNextDrinkPassenger", OnNextDrinkPassenger);
    }


    private void OnStart(MessageEntity msgEntity)
    {
        // Unsubscribes first so the intro runs only once even if OnStart is dispatched again.
        MessageCenter.RemoveMsgListener("OnStart", OnStart);
        PlaneMove();
    
    }

    /// <summary>
    /// 飞机动画
    /// </summary>
    private void PlaneMove()
    {
        // Bobs the plane between its position and y = 1 until DOTween.Clear below stops it.
        _plane.DOMoveY(1, 1).SetLoops(-1, LoopType.Yoyo);

        SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(2, () => 
        {
            _planeSprite.DOFade(0, 2).onComplete = () =>
            {

                SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(2, () =>
                {

                    Camera.main.DOOrthoSize(5, 2).onComplete = () =>
                    {
                        _teXiao.SetActive(false);
                        _plane.DOMoveY(0, 1).onComplete = () =>
                        {
                            AudioManager.Instance.StopEffect("飞机");
                            AudioManager.Instance.StopEffect("风");
                            // Clears every DOTween tween, including the endless bob above, before
                            // the menu tweens start.
                            DOTween.Clear();
                            SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(1, () =>
                            {
                                Menu();

                                AudioManager.Instance.PlayEffect("正确3");

                            });
                        };
                    };
                });
            };
        });
    }

    /// <summary>
    /// 打开菜单
    /// </summary>
    private void Menu()
    {
        _tipsUi.gameObject.SetActive(true);
        _menu.gameObject.SetActive(true);

        // The drink round begins only after both the menu drop and the camera move finish.
        _menu.DOMoveY(0, 1).SetEase(Ease.InOutBack).onComplete = () =>
        {
            Camera.main.transform.DOMoveY(-1.7f, 0.5f).onComplete = () => 
            {
                //进入点饮料阶段
                SelectDrink();
            };
        };
    }

    /// <summary>
    /// 选择饮料
    /// </summary>
    private void SelectDrink()
    {
        rans = GameHelper.RandomTheNum(4);

        // The finger hint runs from the drink to its passenger, and the passenger's bubble shows
        // that same drink's sprite.
        _drinks[rans[_index]].SetStart(_passengers[rans[_index]].transform.position);
        _passengers[rans[_index]].SetStartDrink(_drinks[rans[_index]].GetGoodsSprite());
    }

    /// <summary>
    /// 完成点饮料，喂下一个乘客
    /// </summary>
    private void OnNextDrinkPassenger(MessageEntity msgEntity)
    {
        // Dispatched by HDPassengerCtrl.SetDrinkDB once the AfterDrink animation ends.
        _index++;
        // Entries 0 to 3 have been served at this point, so four drinks end the round.
        if (_index >= 4)
        {
            MessageCenter.RemoveMsgListener("OnNextDrinkPassenger", OnNextDrinkPassenger);

            MessageCenter.DispatchMessage("OnAddKindheartUI", new MessageEntity(null, transform.position));


            SelectSnack();
            return;
        }

        _drinks[rans[_index]].SetStart(_passengers[rans[_index]].transform.position);
        _passengers[rans[_index]].SetStartDrink(_drinks[rans[_index]].GetGoodsSprite());
    }

    /// <summary>
    /// 食物膨化
    /// </summary>
    private void SelectSnack()
    {
        // Reset before the tween, so the callback serves rans[0] of the freshly drawn order.
        _index = 0;

        _menu.DOMoveX(24.5f, 1).onComplete = () => 
        {
            rans = GameHelper.RandomTheNum(4);

            _snacks[rans[_index]].SetStart(_passengers[rans[_index]].transform.position);

            // Hands the snack the target passenger's armature before the request is shown.
            _snacks[rans[_index]].SetPassengerDB(_passengers[rans[_index]].GetPassengerDB());

            _passengers[rans[_index]].SetStartSnack(_snacks[rans[_index]].GetGoodsSprite(), "Happy");
        };

    }

    //完成点小食品，喂下一个乘客
    private void OnNextSnackPassenger(MessageEntity msgEntity)
    {
        _index++;
        if (_index >= 4)
        {
            MessageCenter.RemoveMsgListener("OnNextSnackPassenger", OnNextSnackPassenger);

            // Unlike the other rounds, the kindheart effect is placed at the fixed point (0,
            // -2.5).
            MessageCenter.DispatchMessage("OnAddKindheartUI", new MessageEntity( null,new Vector3(0, -2.5f)));
            SelectQuilt();
            return;
        }

        _snacks[rans[_index]].SetStart(_passengers[rans[_index]].transform.position);

        _snacks[rans[_index]].SetPassengerDB(_passengers[rans[_index]].GetPassengerDB());

        _passengers[rans[_index]].SetStartSnack(_snacks[rans[_index]].GetGoodsSprite(), "Happy");

    }

    /// <summary>
    /// 挑选被子
    /// </summary>
    private void SelectQuilt()
    {
        Debug.Log("给旅客盖上被子吧");
        VoiceManager.Instance.PlayVoices("给旅客盖上被子吧");

        _index = 0;

        _menu.DOMoveX(49f, 1).onComplete = () =>
        {
            rans = GameHelper.RandomTheNum(4);

            // Every quilt is enabled and hinted toward the same current passenger, so any quilt
            // can be dropped on whoever is asking.
            for (int i=0;i<_quilts.Length;i++)
            {
                _quilts[rans[i]].SetStart(_passengers[rans[_index]].transform.position);
            }
            // The sleepy sprite and "Sleepy" animation form the request; a quilt drop answers it
            // through SetQuilt.
            _passengers[rans[_index]].SetStartSnack(_sleepy, "Sleepy");

        };
    }

    /// <summary>
    /// 完成乘客是否睡觉
    /// </summary>
    private void OnNextQuiltPassenger(MessageEntity msgEntity)
    {
        // Dispatched by QuiltCtrl as soon as a quilt lands, with no animation wait.
        _index++;

        if (_index==1)
        {
            // The looping snore starts with the first covered passenger and is stopped just before
            // leaving the scene.
            AudioManager.Instance.PlayEffect("打呼声",true);
        }

        if (_index>=4)
        {
            Debug.Log("成功通关");
            SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(2, () => 
            {
                AudioManager.Instance.PlayEffect("砰");
                AudioManager.Instance.PlayEffect("胜利" + UnityEngine.Random.Range(4, 7));
                GameObject.Find("通关彩带特效").GetComponent<ParticleSystem>().Play();
            });

            MessageCenter.RemoveMsgListener("OnNextQuiltPassenger", OnNextQuiltPassenger);

            MessageCenter.DispatchMessage("OnAddKindheartUI", new MessageEntity( null,transform.position));
            // After 6 s, LevelIndex is raised to 4 but never lowered, pending waits are cancelled,
            // and level selection loads.
            SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(6, () =>
            {
                if (PlayerPrefs.GetInt("LevelIndex") < 4)
                {
                    PlayerPrefs.SetInt("LevelIndex", 4);
                }
                AudioManager.Instance.StopEffect("打呼声");
                SingletonMono<WaitToDoSomething>.Instance.StopAllCoroutines();
                SingletonNormal<SceneMgr>.Instance.LoadNextScene("关卡选择");

            });
            return;
        }
        // Only the passenger's request changes here; the quilts enabled in SelectQuilt stay
        // draggable for the next sleeper.
        _passengers[rans[_index]].SetStartSnack(_sleepy, "Sleepy");
    }
}
