/*
 * Lets the player hold one of two on-screen buttons to rotate a seat back about z until it reaches
 * 15 degrees, then moves on to the next seat back. Update picks the collider under the pointer on
 * press, shrinks and tints it, and restores it on release. While the button is held, Update moves
 * the shared angle z and writes it to _backSeatCtrl[_index]. Victory locks input with _isVictory
 * and fades the matching dotted line. It then either slides _bj left and advances _index, or fires
 * the win effects and loads the next scene.
 */
using UnityEngine;
using DG.Tweening;
/// <summary>
/// 调整座椅靠背
/// </summary>
public class AdjustSeatCtrl : MonoBehaviour
{
    [SerializeField]
    private Transform _bj;
    [SerializeField]
    private Transform[] _backSeatCtrl;
    [SerializeField]
    private SpriteRenderer[] _dottedLine;
    /// <summary>
    /// Selects both the seat back being adjusted and its dotted line, so it must stay within both
    /// arrays.
    /// </summary>
    private int _index;
    /// <summary>
    /// Signed angle in degrees, clamped by Update to the range -30..15 and written back as the
    /// local z rotation.
    /// </summary>
    private float z;

    /// <summary>
    /// Collider hit on the last press, kept across frames so that release and hold act on the same
    /// button.
    /// </summary>
    private Collider2D col;

    /// <summary>
    /// Target angle; the seat counts as correct once z is within 0.5 degrees of it.
    /// </summary>
    private int _correctZ = 15;

    private bool _isVictory;

    void Start()
    {
        SetEuler();
        Debug.Log("点击按钮调整座椅靠背");
        VoiceManager.Instance.PlayVoices("点击按钮调整座椅靠背");
    }

    /// <summary>
    /// Seeds z from the current seat back by turning the 0..360 localEulerAngles reading into a
    /// signed angle. The sign test reads the world quaternion's z component; when that is not
    /// positive, 360 is subtracted, so a reading of 350 becomes -10.
    /// </summary>
    private void SetEuler()
    {
        if (_backSeatCtrl[_index].rotation.z>0)
        {
            z = _backSeatCtrl[_index].localEulerAngles.z;
        }
        else
        {
            z = _backSeatCtrl[_index].localEulerAngles.z - 360;
        }
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            Vector2 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

            col = Physics2D.OverlapPoint(pos);

            if (col==null)
            {
                // Returning here also skips the release and hold checks for this frame.
                return;
            }
            AudioManager.Instance.PlayEffect("嘀");
            col.transform.DOScale(0.9f, 0.5f);
            col.GetComponent<SpriteRenderer>().color = new Color(200f/255,200f/255,200f/255);
        }


        if (Input.GetMouseButtonUp(0))
        {
            if (col==null)
            {
                return;
            }
            col.transform.DOScale(1, 0.5f);
            col.GetComponent<SpriteRenderer>().color = Color.white;
        }


        // Also runs on the press frame. z moves 10 degrees per second, so going from 0 to 15 takes
        // 1.5 seconds of holding.
        if (Input.GetMouseButton(0))
        {
            if (_isVictory)
            {
                return;
            }

            if (col!=null)
            {
                // Only the collider named "向上" raises z and only "向下" lowers it; any other
                // collider changes nothing but still gets its rotation rewritten.
                if (col.name=="向上")
                {
                    z =z+ Time.deltaTime * 10;
                    if (z >= 15)
                    {
                        z = 15;
                    }
                }

                if (col.name == "向下")
                {
                    z = z - Time.deltaTime * 10;

                    if (z < -30)
                    {
                        z = -30;
                    }
                }

                // The upper clamp equals _correctZ, so holding "向上" always ends inside the 0.5
                // window. At about 0.17 degrees per frame at 60 fps, the window cannot be stepped
                // over.
                if (Mathf.Abs(_correctZ-z)<0.5f)
                {
                    Victory();
                }
                _backSeatCtrl[_index].localRotation = Quaternion.Euler(0, 0, z);
            }
        }
    }

    private void Victory()
    {
        // Update already returns early once _isVictory is set; this guard stops a second tween
        // chain if Victory is reached again before the flag clears.
        if (_isVictory)
        {
            return;
        }
        _isVictory = true;

        AudioManager.Instance.PlayEffect("正确9");

        // Turns the dotted line green over 1 s, then fades it out over 1 s. Only after both does
        // the level-end or next-seat branch run.
        _dottedLine[_index].DOColor(Color.green, 1).onComplete = () =>
         {
             _dottedLine[_index].DOFade(0, 1).onComplete = () =>
              {
                  // Finishing the seat back at index 1 or later ends the level.
                  if (_index>=1)
                  {
                      Debug.Log("胜利");

                      MessageCenter.DispatchMessage("OnAddKindheartUI", new MessageEntity(null, transform.position));

                      AudioManager.Instance.PlayEffect("砰");
                      AudioManager.Instance.PlayEffect("胜利" + UnityEngine.Random.Range(4, 7));
                      GameObject.Find("通关彩带特效").GetComponent<ParticleSystem>().Play();
                      // Waits 4 seconds so the win effects can play before the scene changes.
                      SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(4, () =>
                      {
                          SingletonNormal<SceneMgr>.Instance.LoadNextScene("4飞机起飞");

                      }); 
                      return;
                  }

               // The background slides to x = -13 first. Only then are _index advanced, z reseeded
               // and input reopened, so holds during the slide are ignored.
               _bj.DOMoveX(-13, 1).onComplete = () => 
               {
                   _index++;
                   SetEuler();
                   _isVictory = false;
               };
              };
         
        };
    }
}
