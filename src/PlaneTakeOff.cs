/*
 * Plays a scripted take-off. The wheel's first child spins continuously while this object
 * accelerates to x 30. At 1.3 seconds the plane body pitches to 15 degrees, with the first
 * particle effect and a looping wind sound. After the run the wheel rotates to 111 degrees, the
 * pitch eases back to 0, and the object climbs to (60, 22.5), starts the second effect and flies
 * on to x 110. Four seconds later progress is raised to at least 3, both looping sounds stop and
 * the level-select scene loads.
 */
using DG.Tweening;
using UnityEngine;

public class PlaneTakeOff : MonoBehaviour
{
    [SerializeField]
    private Transform _plane;

    [SerializeField]
    private Transform _wheel;

    [SerializeField]
    private ParticleSystem[] _texiao;
    void Start()
    {
        Debug.Log("飞机起飞啦");
        VoiceManager.Instance.PlayVoices("飞机起飞啦");

        Singleton<AudioManager>.Instance.PlayEffect("飞机", false);

        // Repeated 350-degree turns with FastBeyond360 keep the wheel spinning; nothing in this
        // script stops it.
        _wheel.transform.GetChild(0).DOLocalRotate(new Vector3(0, 0, 350), .3f, RotateMode.FastBeyond360).SetLoops(-1);
        SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(1.3f,()=>
        {
            _plane.DORotate(new Vector3(0, 0, 15), 3).SetEase(Ease.InQuad);

            _texiao[0].Play();

            Singleton<AudioManager>.Instance.PlayEffect("风", true);

        });

        transform.DOMoveX(30, 3).SetEase(Ease.InQuad).onComplete = () =>
          {
              _wheel.DOLocalRotate(new Vector3(0, 0, 111), 1.5f);

              SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(.5f,()=>
              {
                  _plane.DORotate(new Vector3(0, 0, 0), 3).SetEase(Ease.InQuad);
              });

              transform.DOMove(new Vector3(60, 22.5f, 0), 2).SetEase(Ease.Linear).onComplete = () =>
                {
                    _texiao[1].Play();

                    transform.DOMoveX(110, 3).SetEase(Ease.Linear).onComplete = () =>
                    {
                        SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(4f, () =>
                        {
                            // Progress is only raised, never lowered.
                            if (PlayerPrefs.GetInt("LevelIndex") < 3)
                            {
                                PlayerPrefs.SetInt("LevelIndex", 3);
                            }

                            Singleton<AudioManager>.Instance.StopEffect("飞机");
                            Singleton<AudioManager>.Instance.StopEffect("风");
                            SingletonNormal<SceneMgr>.Instance.LoadNextScene("关卡选择");
                        });

                    };
                };

          };
    }
    private void Update()
    {
        // Every frame, the z component of the rotation quaternion (not an angle in degrees) times
        // 3 sets the first effect's particle start rotation.
        _texiao[0].startRotation = _plane.transform.localRotation.z*3;
    }
}
