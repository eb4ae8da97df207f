/*
 * Makes a clickable seat with a bobbing child marker. A click hides the marker and broadcasts
 * "OnChiiseSeat" carrying the serialized _index and this seat's transform.
 */
using DG.Tweening;
using UnityEngine;

public class ChooseSeatCtrl : MonoBehaviour
{
    [SerializeField]
    private int _index;

    private GameObject _tips;
    private void Awake()
    {
        // The first child is used as the marker and bobs forever between its start height and
        // local y 2.5.
        _tips = transform.GetChild(0).gameObject;

        _tips.transform.DOLocalMoveY(2.5f,.5f).SetLoops(-1, LoopType.Yoyo);
    }
    private void OnEnable()
    {
        // Showing the marker on every enable undoes the hide from an earlier click.
        _tips.SetActive(true);
    }
    private void OnMouseDown()
    {
        _tips.SetActive(false);

        MessageCenter.DispatchMessage("OnChiiseSeat", new MessageEntity(null, new object[] { _index, transform }));
    }
}
