/*
 * Shows a score panel when the game starts. Start masks the screen, slides the background to y 0,
 * fills in the localized title and skill labels, and plays the optional voice. When the slide
 * ends, the items pop in one every 0.2 s. Each pop's completion callback advances _index, and that
 * count triggers the score texts and ring fills. Six seconds after Start, SetTips slides the panel
 * up to y 1200 without the mask, and the optional Message is then dispatched.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
public class GameStartTipsMgr : MonoBehaviour
{
    /// <summary>
    /// 开始后发送的消息名称
    /// </summary>
    public string Message;
    [SerializeField]
    private GameObject _mask;
    [SerializeField]
    private GameObject _goBg;
    [SerializeField]
    private Text _txtTitle;
    [SerializeField]
    private GameObject[] _items;
    [SerializeField]
    private Text[] _txtScores;//分数
    [SerializeField]
    private Text[] _txtSkill;//能力
    public int[] Scores;
    public string Title;
    public string Voice;
    private int _index = 0;
    private void Start()
    {
        SetTips();
        SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(6, () =>
        {
            SetTips(false, 1200);
            if (!string.IsNullOrEmpty(Message))
                MessageCenter.DispatchMessage(Message, null);
        });
        if (!string.IsNullOrEmpty(Voice))
            VoiceManager.Instance.PlayVoices(Voice);
    }
    private void SetTips(bool isMask = true, int posY = 0)
    {
        _mask.SetActive(isMask);
        // Only the masked opening slide pops the items in, once its one second ends.
        _goBg.GetComponent<RectTransform>().DOAnchorPosY(posY, 1).onComplete = isMask ? OnBgMove : (TweenCallback)null;
        _txtTitle.text = LanguageLocalization.GetLanguage(Title);
        SetSkillText();
    }
    private void SetSkillText()
    {
        for (int i = 0; i < _txtSkill.Length; i++)
        {
            // Each skill label uses its own GameObject name as the localization key.
            _txtSkill[i].text = LanguageLocalization.GetLanguage(_txtSkill[i].gameObject.name);
        }
    }
    private void OnBgMove()
    {
        StartCoroutine(ShowItem());
    }
    private IEnumerator ShowItem()
    {
        for (int i = 0; i < _items.Length; i++)
        {
            _items[i].SetActive(true);
            _items[i].transform.DOPunchScale(new Vector3(0.2f, 0.2f, 0.2f), 0.2f, 10, 1).onComplete = OnItemShow;
            yield return new WaitForSeconds(0.2f);
        }
    }
    private void OnItemShow()
    {
        _index++;
        // The score coroutine starts once, when the count reaches one less than the item count (1
        // for a single item). With 4 items, that is after the third punch finishes.
        if (_index == Mathf.Max(_items.Length - 1, 1))
        {
            StartCoroutine(SetScoreCircle());
        }
    }
    private IEnumerator SetScoreCircle()
    {
        for (int i = 0; i < _items.Length; i++)
        {
            // Scores and _txtScores must hold at least as many entries as _items, or this indexing
            // throws.
            _txtScores[i].text = Scores[i].ToString();
            yield return new WaitForSeconds(0.3f);
            // Scores are on a 0 to 100 scale. A score of 75 fills the child Image named "圆" to
            // 0.75 over one second.
            _items[i].transform.Find("圆").GetComponent<Image>().DOFillAmount(((float)Scores[i]) / 100, 1);
        }
    }
}
