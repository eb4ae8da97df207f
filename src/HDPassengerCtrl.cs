/*
 * Drives one passenger's DragonBones armature and the floating request bubble above it.
 * SetStartDrink and SetStartSnack show a request by enabling the passenger's collider and pulsing
 * the bubble with the requested sprite. SetDrinkDB, SetSnackDB and SetQuilt shrink the bubble away
 * and play the reaction. The drink and snack reactions chain animations by waiting for each one's
 * totalTime. They end by dispatching OnNextDrinkPassenger or OnNextSnackPassenger so the manager
 * moves on.
 */
using UnityEngine;
using DragonBones;
using DG.Tweening;

/// <summary>
/// 飞机用餐乘客管理
/// </summary>
public class HDPassengerCtrl : MonoBehaviour
{
    private UnityArmatureComponent _passengerDB;
    private SpriteRenderer _goods;
    private UnityEngine.Transform _goodsBox;

    [SerializeField]
    private UnityEngine.Transform _quiltPos;


    void Start()
    {
        _passengerDB = GetComponentInChildren<UnityArmatureComponent>();

        // A child named "菜单浮窗框" must exist, and its first child must hold the SpriteRenderer that
        // shows the requested item.
        _goodsBox = transform.Find("菜单浮窗框");
        _goods = _goodsBox.GetChild(0).GetComponent<SpriteRenderer>();
    }

    private void OnDestroy()
    {
    }


    /// <summary>
    /// 回到默认状态
    /// </summary>
    private void OnIdle(string type, EventObject eventObject)
    {
        _passengerDB.animation.Play("Idle", -1);
    }

    /// <summary>
    /// 获取人物龙骨
    /// </summary>
    public UnityArmatureComponent GetPassengerDB()
    {
        return _passengerDB;
    }

    /// <summary>
    /// 乘客开始需要点饮料
    /// </summary>
    public void SetStartDrink(Sprite goods)
    {
        // In DragonBones a playTimes of 0 loops, so Happy repeats until another animation replaces
        // it.
        _passengerDB.animation.Play("Happy", 0);
        SetGoodsBox(goods);
    }

    /// <summary>
    /// 乘客喝饮料
    /// </summary>
    public void SetDrinkDB(string DBName)
    {
        // DOKill on completion also stops the endless yoyo pulse started in SetGoodsBox, which
        // would otherwise keep rescaling the bubble.
        _goodsBox.DOScale(0, 0.5f).onComplete = () => { _goodsBox.DOKill(); };

        //吃饮料动画
        _passengerDB.animation.Play("Drink", 1);

        // The armature must have a slot named DBName. displayIndex 0 shows its first display, and
        // it is set back to -1 to hide it once Drink ends.
        _passengerDB.armature.GetSlot(DBName).displayIndex = 0;

        // A zero-duration tween sets the hand bone's local z to -2 immediately.
        _passengerDB.transform.Find("手外").DOLocalMoveZ(-2, 0);

        //获取播放时间
        float time = _passengerDB.animation.lastAnimationState.totalTime;
        // The state just started by Play gives the wait length, so AfterDrink begins exactly when
        // Drink finishes.
        SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(time, () =>
        {
            if (Random.Range(0,2)==0)
            {
                VoiceManager.Instance.PlayVoices("真好喝");
            }

            _passengerDB.armature.GetSlot(DBName).displayIndex = -1;

            _passengerDB.animation.Play("AfterDrink", 1);

            // Read right after Play so it measures AfterDrink, not Drink.
            float time1 = _passengerDB.animation.lastAnimationState.totalTime;

            SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(time1, () =>
            {
                _passengerDB.animation.Play("Idle", -1);
                //继续下一个乘客喂饮料的请求
                MessageCenter.DispatchMessage("OnNextDrinkPassenger", null);

            });
        });
    }

    /// <summary>
    /// 乘客开始需要点小食品
    /// </summary>
    public void SetStartSnack(Sprite snack, string DBName)
    {
        // DBName here is an animation name: the manager passes "Happy" for snacks and "Sleepy" for
        // quilts.
        _passengerDB.animation.Play(DBName, 0);
        SetGoodsBox(snack);
    }

    /// <summary>
    /// /吃饼干吃薯片/
    /// </summary>
    public void SetSnackDB()
    {
        _goodsBox.DOScale(0, 0.5f).onComplete = () => { _goodsBox.DOKill(); };

        _passengerDB.animation.Play("Eat", 1);
        var time = _passengerDB.animation.lastAnimationState.totalTime;

        // Same two-stage timing as SetDrinkDB, Eat then AfterEat. The final step dispatches
        // OnNextSnackPassenger instead.
        SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(time, () => 
        {
            if (Random.Range(0, 2) == 0)
            {
                VoiceManager.Instance.PlayVoices("真好吃");
            }

            AudioManager.Instance.PlayEffect("胜利3");
            _passengerDB.animation.Play("AfterEat", 1);

            var time1 = _passengerDB.animation.lastAnimationState.totalTime;

            SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(time1, () => 
            {
                _passengerDB.animation.Play("Idle", -1);

                //继续下一个乘客的请求
                MessageCenter.DispatchMessage("OnNextSnackPassenger", null);
            });
        });
    }

    /// <summary>
    /// 设置被子盖在乘客身上
    /// </summary>
    public void SetQuilt(UnityEngine.Transform quilt)
    {
        // Sends no message itself; QuiltCtrl dispatches OnNextQuiltPassenger after calling this.
        _goodsBox.DOScale(0, 0.5f).onComplete = () => { _goodsBox.DOKill(); };

        //打呼噜动画
        _passengerDB.animation.Play("Sleep", -1);

        //被子在被子盒子里
        quilt.SetParent(_quiltPos);
        // Reparenting under _quiltPos and zeroing the local position places the quilt exactly at
        // that marker.
        quilt.localPosition = Vector3.zero;
        quilt.gameObject.SetActive(true);
    }

    private void SetGoodsBox(Sprite goods)
    {
        // Lets the dropped item's trigger reach this passenger; the item's OnTriggerEnter2D
        // disables it again.
        GetComponent<CircleCollider2D>().enabled = true;

        _goods.sprite = goods;

        // Grows the bubble to 0.8 over 1 s, then pulses it between 0.8 and 1.0 forever until a
        // reaction kills it.
        _goodsBox.DOScale(0.8f, 1).onComplete = () =>
        {
            _goodsBox.DOScale(1.0f, 0.5f).SetLoops(-1, LoopType.Yoyo);
        };
    }
}
