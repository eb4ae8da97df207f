/*
 * Plays a cartoon sequence one DragonBones armature at a time, each step lasting as long as its
 * voice clip, then loads the next scene. PlayBoneAnim and FadeOut call each other in a chain. A
 * step shows its armature, plays the "Step" animation and the voice, and after the clip length
 * FadeOut darkens _mask, hides that armature and advances _index. It then either starts the next
 * step or calls FinishAnim. _index is the shared cursor, so Voices and _subtitleKey need an entry
 * for every armature in _boneArr.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;

public class GameOverAnim : MonoBehaviour
{
    [SerializeField] protected Button _btnSkip;
    [SerializeField] protected Image _mask;
    [SerializeField] protected Text _txtSubtitle;    //显示字幕

    [SerializeField] protected string[] _subtitleKey; //存储 对话的key
    [SerializeField] protected DragonBones.UnityArmatureComponent[] _boneArr;
    public string[] Voices;

    protected int _index;
    protected AudioClip _ac;

    public bool IsPlaySubtitle = true;

    protected virtual void Start()
    {
        PlayBoneAnim(FadeOut);
        
        _btnSkip.gameObject.GetComponent<Image>().sprite = LanguageLocalization.GetSprite("跳过");

        _btnSkip.onClick.AddListener(OnBtnSkipClick);
    }

    public void SetBtnColor(Color color)
    {
        _btnSkip.gameObject.GetComponent<Image>().color = color;
    }

    protected virtual void OnBtnSkipClick()
    {
        VoiceManager.Instance.StopVoice();
        LoadToNextScene();
    }

    /// <summary>
    /// Only the current armature is switched on. The wait uses the voice clip's length, so a step
    /// ends when its voice ends, not when the animation does.
    /// </summary>
    protected virtual void PlayBoneAnim(Action finishDel)
    {   
        _boneArr[_index].gameObject.SetActive(true);
            _boneArr[_index].animation.Play("Step");
            _ac = VoiceManager.Instance.PlayVoices(Voices[_index]);
            SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(_ac.length, ()=>
            {                
                finishDel();
            });

            // Subtitles appear only when the language is not Chinese and IsPlaySubtitle is set.
            if(!LanguageLocalization.IsChinese && IsPlaySubtitle)
            {
                PlaySubtitle();
            }
    }

    protected virtual void PlaySubtitle()
    {
        string str = LanguageLocalization.GetSubtitle(_subtitleKey[_index]);

        // Types the text out letter by letter over a fixed 3 seconds at a linear pace.
        _txtSubtitle.DOText(str, 3).SetEase(Ease.Linear);
    }

    protected virtual void CleanSubtitle()
    {
        // Killing the typing tween first keeps it from writing characters back after the text is
        // cleared.
        _txtSubtitle.DOKill();
        _txtSubtitle.text = string.Empty;
    }

    protected virtual void FadeOut()
    {
        CleanSubtitle();
        // The mask reaches full opacity over 1 second before the armature is swapped, which hides
        // the cut. The next step then fades the mask back to clear over 1 second while it is
        // already playing.
        _mask.DOFade(1, 1).SetEase(Ease.Linear).onComplete = delegate
        {            
            _boneArr[_index].gameObject.SetActive(false);
            _index++;
            if (_index < _boneArr.Length)
            {
                _mask.DOFade(0, 1);
                PlayBoneAnim(FadeOut);
            }
            else
            {
                FinishAnim();
            }       
            
        };
    }

    protected virtual void FinishAnim()
    {
        Debug.Log("完成小漫画");
        LoadToNextScene();
    }

    protected virtual void LoadToNextScene()
    {
        // GamePlayTimes reads as 0 when it was never saved, so the first run goes to "HighRisers"
        // and stores 1. Every later run goes to the level selection scene.
        if (PlayerPrefs.GetInt("GamePlayTimes") == 0)
        {
            SingletonNormal<SceneMgr>.Instance.LoadNextScene("HighRisers");
            PlayerPrefs.SetInt("GamePlayTimes", 1);
        }
        else
        {
            SingletonNormal<SceneMgr>.Instance.LoadNextScene("关卡选择");
        }
    }
}
