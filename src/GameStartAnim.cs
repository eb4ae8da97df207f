/*
 * Runs the same voiced sequence as GameOverAnim, but skip jumps past only the current step. At the
 * end it hides the sequence and sends "ShowMoreGameItem" and "OnStewardess" instead of loading a
 * scene.
 */
using System;
using UnityEngine;
using DG.Tweening;

public class GameStartAnim : GameOverAnim
{
    protected override void OnBtnSkipClick()
    {
        FadeOut();
        // The button stays hidden during the fade, and the next PlayBoneAnim shows it again.
        _btnSkip.gameObject.SetActive(false);
        // Stops every coroutine on the shared WaitToDoSomething instance, including ones other
        // scripts started there.
        SingletonMono<WaitToDoSomething>.Instance.StopAllCoroutines();
    }

    protected override void PlayBoneAnim(Action finishDel)
    {        
        base.PlayBoneAnim(finishDel);
        _btnSkip.gameObject.SetActive(true);
    }

    protected override void FinishAnim()
    {
        VoiceManager.Instance.StopVoice();
        gameObject.SetActive(false);
        MessageCenter.DispatchMessage("ShowMoreGameItem");
        MessageCenter.DispatchMessage("OnStewardess");
    }
}
