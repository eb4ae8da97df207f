/*
 * Builds a scrolling course of obstacles in Start and scrolls it left at 4 units per second.
 * Scrolling pauses while the "OnPlaneFail" payload is true. "OnPlaneSky" clears the storm: thunder
 * off, rain stopped, dark clouds turned white at half alpha.
 */
using UnityEngine;
using DG.Tweening;

public class PlaneObstacle : MonoBehaviour
{
    [SerializeField]private GameObject[] _obstacles;
    [SerializeField]private GameObject _victory;
    [SerializeField] private ParticleSystem _raindrops;
    [SerializeField] private Transform _darkClouds;
    private Vector3 pos;
    [SerializeField] private Transform[] _thunder;
    private bool _isFail;
    void Start()
    {
        // Fifteen random obstacles are placed 13 units apart: the first at x 0, the fifteenth at x
        // 182, each later one at a random integer y from -2 to 2. The sixteenth step places
        // _obstacles[2] at x 195, then the victory object at x 208, y 0.
        for (int i = 0; i < 16; i++)
        {
            if (i < 15)
            {
                // The max-exclusive range means random picks never include the last prefab in
                // _obstacles.
                GameObject smokeObj = Instantiate(_obstacles[Random.Range(0, _obstacles.Length-1)]);
                //赋予初始状态
                smokeObj.transform.SetParent(transform);
                smokeObj.transform.localScale = Vector3.one;
                smokeObj.transform.localPosition = pos;
            }
            else
            {
                // The final obstacle is always index 2, so _obstacles needs at least three
                // entries.
                GameObject victoryObj = Instantiate(_obstacles[2]);
                //赋予初始状态
                victoryObj.transform.SetParent(transform);
                victoryObj.transform.localScale = Vector3.one;
                victoryObj.transform.localPosition = pos;
            }
            pos.y = Random.Range(-2,3);
            pos.x += 13f;

            if (i >= 15)
            {
                pos.y = 0;
                GameObject victoryObj = Instantiate(_victory);
                //赋予初始状态
                victoryObj.transform.SetParent(transform);
                victoryObj.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
                victoryObj.transform.localPosition = pos;
            }
        }
        MessageCenter.AddMsgListener("OnPlaneFail", OnPlaneFail);
        MessageCenter.AddMsgListener("OnPlaneSky", OnPlaneSky);
    }

    private void OnDestroy()
    {
        MessageCenter.RemoveMsgListener("OnPlaneFail", OnPlaneFail);
        MessageCenter.RemoveMsgListener("OnPlaneSky", OnPlaneSky);
    }

    void OnPlaneSky(MessageEntity msgEntity)
    {
        MessageCenter.RemoveMsgListener("OnPlaneSky", OnPlaneSky);
        for (int i = 0; i < _thunder.Length; i++)
        {
            _thunder[i].gameObject.SetActive(false);
        }
        _raindrops.Stop();
        for (int i = 0; i < _darkClouds.childCount; i++)
        {
            _darkClouds.GetChild(i).GetComponent<SpriteRenderer>().color = Color.white;
            _darkClouds.GetChild(i).GetComponent<SpriteRenderer>().DOFade(0.5f, 0f);
        }
    }

    void OnPlaneFail(MessageEntity msgEntity)
    {
        // The payload's first value is unboxed as bool: PlaneCtrl sends true on a hit and false
        // when play resumes.
        _isFail = (bool)msgEntity.Value[0];
    }


    void Update()
    {
        if (_isFail)
            return;
        transform.position -= new Vector3(4f, 0f, 0f) * Time.deltaTime;
        // Only the first two thunder entries are scrolled, so _thunder needs at least two.
        _thunder[0].transform.localPosition -= new Vector3(4f, 0f, 0f) * Time.deltaTime;
        _thunder[1].transform.localPosition -= new Vector3(4f, 0f, 0f) * Time.deltaTime;
    }
}
