/*
 * Holds the plane level until the first tap. Start plays the instructions and sounds and shows a
 * tap hint. It also slides the tips armature in, plays it once and slides it away. The first left
 * click turns on physics, PlaneCtrl and the obstacles, then destroys this object so the hand-off
 * happens once.
 */
using UnityEngine;
using DG.Tweening;

public class OnClickCtrl : MonoBehaviour
{
    public Rigidbody2D PlayerRb;
    public DragonBones.UnityArmatureComponent _TipsDB;
    public GameObject Obstacle;
    void Start()
    {
        VoiceManager.Instance.PlayVoices("点击屏幕帮助飞机躲过危险");
        Singleton<AudioManager>.Instance.PlayBGM("BGM3");
        Singleton<AudioManager>.Instance.PlayEffect("打雷下雨声", true);
        Singleton<Finger_Tips>.Instance.ShowFingerClick(Vector2.zero);
        _TipsDB.transform.DOMoveY(2.5f, 1f).SetEase(Ease.InOutBack).onComplete = () => 
        {
            _TipsDB.animation.Play("MissionDrive", 1);
            // The slide-out waits exactly one run of the MissionDrive animation, read from its
            // state after Play.
            float time = _TipsDB.animation.lastAnimationState.totalTime;
            SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(time, () =>
             {
                 _TipsDB.transform.DOMoveY(10f, 1f).SetEase(Ease.InOutBack);
             });
        };
    }

    
    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            PlayerRb.simulated = true;  //使刚体开始受重力作用
            // PlaneCtrl stays disabled until here, so its tap-to-jump and tilt logic does not run
            // before the first tap.
            PlayerRb.GetComponent<PlaneCtrl>().enabled = true;
            Obstacle.SetActive(true);
            Singleton<Finger_Tips>.Instance.CloseFinger();
            Destroy(gameObject);
        }
    }
}
