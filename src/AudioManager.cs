using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 声音管理：一首循环的背景音乐和多个音效，音频按名称从 Resources/Sound 加载
/// </summary>
public class AudioManager : Singleton<AudioManager>
{
    const string SoundPath = "Sound/";
    AudioSource _bgm;
    List<AudioSource> _effects = new List<AudioSource>();

    protected override void Awake()
    {
        base.Awake();
        _bgm = gameObject.AddComponent<AudioSource>();
        _bgm.loop = true;
    }

    public void PlayBGM(string name)
    {
        _bgm.clip = Resources.Load<AudioClip>(SoundPath + name);
        _bgm.Play();
    }

    public void PlayEffect(string name, bool loop = false)
    {
        AudioSource effect = _effects.Find(source => !source.isPlaying);
        if (effect == null)
        {
            effect = gameObject.AddComponent<AudioSource>();
            _effects.Add(effect);
        }
        effect.clip = Resources.Load<AudioClip>(SoundPath + name);
        effect.loop = loop;
        effect.Play();
    }

    public void StopEffect(string name)
    {
        foreach (AudioSource effect in _effects)
        {
            if (effect.clip != null && effect.clip.name == name)
                effect.Stop();
        }
    }

    public void StopAllEffectAndVoice()
    {
        foreach (AudioSource effect in _effects)
        {
            effect.Stop();
        }
        VoiceManager.Instance.StopVoice();
    }
}
