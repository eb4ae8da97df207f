/*
 * Flappy-style plane control. Taps call PlaneJump, which zeroes velocity and sets an upward speed
 * of 10 while a 0.2-second tween tilts the plane to 30 degrees. Between taps, rotZ drops 80
 * degrees per second so the nose dips. Hitting an obstacle freezes physics, reports "OnPlaneFail"
 * true, and after two seconds resets the plane and waits for a tap. That tap resumes play, reports
 * false and gives brief invincibility. The "PlaneSky" and "PlaneEnd" triggers handle clearing
 * weather and winning.
 */
using UnityEngine;
using DG.Tweening;

public class PlaneCtrl : MonoBehaviour
{
    private Rigidbody2D _rbPlane;
    private float rotZ;
    private bool _isRot;
    [SerializeField] private SpriteRenderer _bj;
    private DragonBones.UnityArmatureComponent _planeDB;
    private bool _isFail;
    private bool _isOnMouse = true;
    private bool _isInvincible;
    
    void Start()
    {
        //初始化才拿到组件
        _rbPlane = GetComponent<Rigidbody2D>();
        rotZ = transform.eulerAngles.z;
        _planeDB = GetComponentInChildren<DragonBones.UnityArmatureComponent>();

    }

    void Update()
    {
        if(_isFail)
        {
            if(Input.GetMouseButtonDown(0))
            {
                // Resuming is tied to the tap: physics and input come back on and the obstacles
                // are told to scroll again with false.
                _isFail = false;
                _isInvincible = true;
                _isOnMouse = true;
                _rbPlane.simulated = true;
                PlaneJump();
                Singleton<Finger_Tips>.Instance.CloseFinger();
                MessageCenter.DispatchMessage("OnPlaneFail", new MessageEntity(null,false));
                var meshRenderers = _planeDB.GetComponentsInChildren<MeshRenderer>();
                // Every renderer except index 0 flashes without a callback, and index 0's tween
                // alone clears invincibility. Four 0.3-second yoyo steps give about 1.2 seconds.
                for (int i = 1; i < meshRenderers.Length; i++)
                {
                    meshRenderers[i].material.DOFade(0.3f, 0.3f).SetLoops(4,LoopType.Yoyo);
                }
                meshRenderers[0].material.DOFade(0.3f, 0.3f).SetLoops(4, LoopType.Yoyo).onComplete = () =>
                 {
                     _isInvincible = false;
                 };
            }
        }
        else
        {
            if (!_isOnMouse)
                return;

            //当按鼠标左键，给飞机一个向上的刚体速度帮助飞机向上起飞
            if (Input.GetMouseButtonDown(0))
            {
                PlaneJump();
            }
            // While the jump tween runs, manual tilting is skipped so the two do not fight over
            // the rotation.
            if (_isRot)
                return;
            //飞机下降的时候朝下旋转（rotZ逐渐减小，达到顺时针旋转飞机的效果）
            rotZ -= Time.deltaTime * 80;
            //改变z轴的值
            transform.rotation = Quaternion.Euler(0, 0, rotZ);       
        }
    }

    void PlaneJump()
    {
        //当按下鼠标左键抬头30度向上
        //使用移动DOTWEEN改变飞机的角度
        _isRot = true;
        Singleton<AudioManager>.Instance.PlayEffect("点击飞机", false);
        // On completion rotZ is set to 30 so the downward tilt continues from the pose the tween
        // reached. For example, 0.5 seconds later rotZ is 30 - 40 = -10.
        transform.DORotate(new Vector3(0, 0, 30f), 0.2f).onComplete = () =>
        {
            _isRot = false;
            rotZ = 30;
        };

        //飞机向上的速度
        //刷新飞机起飞时候的速度
        _rbPlane.velocity = Vector2.zero;
        _rbPlane.velocity = new Vector2(0, 10);
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "PlaneSky")
        {
            Singleton<AudioManager>.Instance.StopEffect("打雷下雨声");
            _bj.DOFade(1f, 2f);
            MessageCenter.DispatchMessage("OnPlaneSky",null);
        }
        if (collision.tag == "PlaneEnd")
        {
            _isOnMouse = false;
            _rbPlane.simulated = false;
            transform.DORotate(new Vector3(0f, 0f, 0), 0.2f);
            VoiceManager.Instance.PlayVoices("谢谢你的帮忙");
            Singleton<AudioManager>.Instance.PlayEffect("砰", false);
            Singleton<AudioManager>.Instance.PlayEffect("胜利" + Random.Range(4, 7), false);
            GameObject.Find("通关彩带特效").GetComponent<ParticleSystem>().Play();
            SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(4f, () =>
             {
                 // LevelIndex is only raised, never lowered, so an unlock already past 5 is kept.
                 if(PlayerPrefs.GetInt("LevelIndex")<5)
                 {
                     PlayerPrefs.SetInt("LevelIndex", 5);
                 }
                 // Stopping the scheduler's pending callbacks keeps delayed actions, such as
                 // thunder repeats, from firing across the scene change.
                 SingletonMono<WaitToDoSomething>.Instance.StopAllCoroutines();
                 SingletonNormal<SceneMgr>.Instance.LoadNextScene("关卡选择");
             });
        }
        if(collision.tag == "PlaneObstacle")
        {
            // Invincibility ignores obstacles but not the collider with that exact name.
            if (_isInvincible && collision.name!="边界")
                return;
            _isOnMouse = false;
            _rbPlane.simulated = false;
            //当碰撞障碍物的时候使飞机的停止旋转并不再受重力的影响，等待2秒飞机回到起飞前的位置和角度
            Singleton<AudioManager>.Instance.PlayEffect("失败", false);
            _planeDB.animation.Play("Hit",1);
            MessageCenter.DispatchMessage("OnPlaneFail", new MessageEntity(null, true));
            SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(2f, () =>
             {
                 // A zero-duration DOMoveY snaps the plane to y 0 at once. rotZ is reset as well
                 // so the next tilt starts from level.
                 transform.DOMoveY(0f, 0f);
                 transform.rotation = Quaternion.Euler(0f, 0f, 0f);
                 rotZ = 0f;
                 _isFail = true;
                 Singleton<Finger_Tips>.Instance.ShowFingerClick(Vector2.zero);
             });
        }
    }
}
