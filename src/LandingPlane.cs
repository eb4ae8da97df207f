/*
 * Plays the landing sequence after "OnStart". The plane runs right to x 60 in 2 s and tilts up 15
 * degrees starting at 0.5 s. At 2 s it announces the landing, turns the wheel assembly upright,
 * and descends to (30, -2). On touchdown, the wheel's child spins endlessly while the plane levels
 * and rolls back to x -18. The engine and wind sounds are then stopped, all tweens are cleared,
 * and "OnGuestLadder" is sent.
 */
using DG.Tweening;
using UnityEngine;
public class LandingPlane : MonoBehaviour
{
    [SerializeField]
    private Transform _plane, _wheel;
    private void Start()
    {
        MessageCenter.AddMsgListener("OnStart", OnStart);
        Singleton<AudioManager>.Instance.PlayEffect("飞机");
        Singleton<AudioManager>.Instance.PlayEffect("风");
    }
    private void OnDestroy()
    {
        MessageCenter.RemoveMsgListener("OnStart", OnStart);
    }
    private void OnStart(MessageEntity msgEntity)
    {
        MessageCenter.RemoveMsgListener("OnStart", OnStart);
        //向右边跑进场
        transform.DOMoveX(60, 2).SetEase(Ease.Linear);
        SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(0.5f, () =>
        {
            _plane.DORotate(new Vector3(0, 0, 15), 3).SetEase(Ease.InQuad);
        });
        SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(2f, () =>
        {
            VoiceManager.Instance.PlayVoices("飞机降落啦");
            _wheel.DOLocalRotate(Vector3.zero, 1.5f);
            transform.DOMove(new Vector3(30, -2, 0), 2).SetEase(Ease.Linear).onComplete = delegate ()
            {
                _wheel.GetChild(0).DOLocalRotate(new Vector3(0, 0, 350), 0.3f, RotateMode.FastBeyond360).SetLoops(-1);
                _plane.DORotate(new Vector3(0, 0, 0), 1).SetEase(Ease.OutBack);
                transform.DOMoveX(-18, 3).SetEase(Ease.OutQuad).onComplete = delegate ()
                {
                    Singleton<AudioManager>.Instance.StopEffect("飞机");
                    Singleton<AudioManager>.Instance.StopEffect("风");
                    // DOTween.Clear kills every running tween in the game, including the looping
                    // wheel spin. Nothing else may rely on a tween being alive at this moment.
                    DOTween.Clear();
                    MessageCenter.DispatchMessage("OnGuestLadder", null);
                };
            };
        });
    }
}
