/*
 * A draggable quilt that reuses GoodsCtrl's drag and snap-back but stays silent when started. On
 * reaching a passenger it hands _quilt to SetQuilt, dispatches OnNextQuiltPassenger and destroys
 * itself straight away.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// 被子掉落动画
/// </summary>
public class QuiltCtrl : GoodsCtrl
{
    [SerializeField]
    private Transform _quilt;


    protected override void PlayVoice()
    {
        return;
    }

    /// <summary>
    /// Replaces the base drink handling entirely, so there is no shrink or move tween and no
    /// SetDrinkDB call.
    /// </summary>
    protected override void OnTriggerEnter2D(Collider2D collision)
    {
        _isMouse = false;
        collision.enabled = false;

        AudioManager.Instance.PlayEffect("盖上");
        collision.GetComponent<HDPassengerCtrl>().SetQuilt(_quilt);//被子放在乘客身上

        //乘客开始盖被子
        MessageCenter.DispatchMessage("OnNextQuiltPassenger", null);

        // SetQuilt has already reparented _quilt under the passenger, so _quilt is not destroyed
        // along with this object.
        Destroy(gameObject);
    }
}
