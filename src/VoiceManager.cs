using UnityEngine;

/// <summary>
/// 语音管理：同一时间只播一条语音，语音按名称从 Resources/Voice 加载
/// </summary>
public class VoiceManager : Singleton<VoiceManager>
{
    const string VoicePath = "Voice/";
    AudioSource _voice;

    protected override void Awake()
    {
        base.Awake();
        _voice = gameObject.AddComponent<AudioSource>();
    }

    /// <summary>
    /// 播放语音，替换正在播放的语音，返回语音片段（调用方按其长度等待）
    /// </summary>
    public AudioClip PlayVoices(string name)
    {
        _voice.Stop();
        _voice.clip = Resources.Load<AudioClip>(VoicePath + name);
        _voice.Play();
        return _voice.clip;
    }

    public void StopVoice()
    {
        _voice.Stop();
    }

    public void ChangeVoiceMuteState(bool mute)
    {
        _voice.mute = mute;
    }
}
