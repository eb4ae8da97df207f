/*
 * Lets passengers leave the plane one at a time after the door slides open. Each one walks down to
 * local y -3.5 while growing, then walks sideways to its matching _pos x. After that walk time it
 * plays a random happy animation and says thanks, and the next passenger starts. After the last
 * one, hearts appear at every _pos. Two seconds later the celebration effects play, and five
 * seconds after that the "关卡选择" scene loads.
 */
using UnityEngine;
using DG.Tweening;
using DragonBones;
public class DownstairsCtrl : MonoBehaviour
{
    [SerializeField]
    private Transform _door;
    [SerializeField]
    private AnimalCtrl[] _players;
    [SerializeField]
    private Transform[] _pos;
    /// <summary>
    /// _index is the passenger currently moving. The callbacks read it when they run, and it
    /// advances only after the thanks, so they always act on the same passenger.
    /// </summary>
    private int _index = 0;
	void Start ()
    {
        _door.DOLocalMoveX(1.25f, 0.5f).SetEase(Ease.InOutBack).onComplete = delegate()
          {
              PlayerMove();
          };
    }
    private void PlayerMove()
    {
        _players[_index].YAxisMove(-3.5f, 3, Ease.Linear);
        // DOScale with a float sets a uniform scale, so a passenger at x scale 1 grows to 1.9 over
        // the 3 s descent.
        _players[_index].transform.DOScale(_players[_index].transform.localScale.x + 0.9f, 3).SetEase(Ease.Linear).onComplete = () =>
        {
            // _pos must have at least as many entries as _players.
            float time = _players[_index].XAxisMove(_pos[_index].position.x, Ease.Linear);
            SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(time, () =>
            {
                // Random.Range with ints excludes the upper bound, so this picks "HappyFinish1" or
                // "HappyFinish2".
                _players[_index].PlayAnimalDB("HappyFinish" + Random.Range(1, 3), 0);
                VoiceManager.Instance.PlayVoices("谢谢");
                _index++;
                if (_index >= _players.Length)
                {
                    VoiceManager.Instance.PlayVoices("欢迎您乘坐我们的飞机");
                    for (int i = 0; i < _pos.Length; i++)
                    {
                        MessageCenter.DispatchMessage("OnAddKindheartUI", new MessageEntity(null, _pos[i].position));
                    }
                    SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(2f, () =>
                    {
                        Singleton<AudioManager>.Instance.PlayEffect("砰");
                        // This picks "胜利4", "胜利5" or "胜利6".
                        Singleton<AudioManager>.Instance.PlayEffect("胜利" + Random.Range(4, 7));
                        // The particle effect is found by name, so an object called "通关彩带特效" must
                        // be active in the scene.
                        GameObject.Find("通关彩带特效").GetComponent<ParticleSystem>().Play();
                        SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(5f, () =>
                        {
                            SingletonNormal<SceneMgr>.Instance.LoadNextScene("关卡选择");
                        });
                    });
                }
                else
                {
                    PlayerMove();
                }
            });
        };
    }
}
