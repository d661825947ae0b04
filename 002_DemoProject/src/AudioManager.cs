/*
 * Background music and sound effects are played from AudioSources attached to this singleton's
 * GameObject: one source for music and a pool of seven for effects. Clips are loaded through
 * ResourcesHelper under "Audio/" and cached by name. Effects take turns round-robin, so each call
 * reuses the least recently used source. Playing "BGM" starts a timer coroutine. After two full
 * clip lengths it switches to "街道", and when that clip's length has passed it returns to "BGM",
 * which restarts the cycle.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AudioManager : UnitySingleton<AudioManager> {

    private AudioSource bgm_audio;
    /// <summary>
    /// Each effect source is moved to the back after use, so the front is always the least recently
    /// played of the seven.
    /// </summary>
    private Queue<AudioSource> effects = new Queue<AudioSource>();
    private Dictionary<string, AudioClip> audioDic = new Dictionary<string, AudioClip>();

    private const int EffectMaxCount = 7;

    public bool IsCloseWindow { get; set; }

    /// <summary>
    /// Counts how many full lengths of "BGM" have elapsed. RoomBgmCalculate switches to the street
    /// track at 2, and every change of music resets it to 0.
    /// </summary>
    private int _roomBgmLoopCount = 0;
    private string _currentBgmName;

    public override void Awake() {
        base.Awake();
        //背景音乐播放器
        bgm_audio = gameObject.AddComponent<AudioSource>();

        //音效播放器队列
        for (int i = 0; i < EffectMaxCount; i++) {
            AudioSource effectAudio = gameObject.AddComponent<AudioSource>();
            effects.Enqueue(effectAudio);
        }
    }

    private AudioClip GetAudioClip(string audioName) {
        AudioClip audioClip = null;
        if (audioDic.ContainsKey(audioName)) {
            audioClip = audioDic[audioName];
        } else {
            // Only successful loads are cached, so a name that loads nothing is tried again on
            // every call.
            audioClip = (AudioClip)ResourcesHelper.Load("Audio/" + audioName);
            if (audioClip != null) {
                audioDic.Add(audioName, audioClip);
            }
        }
        return audioClip;
    }

    /// <summary>
    /// Removes the name only from the cache. The next request for it loads the clip again.
    /// </summary>
    public void RemoveAudioClip(string audioName) {
        if (audioDic.ContainsKey(audioName)) {
            audioDic.Remove(audioName);
        }
    }

    /// <summary>播放背景音乐</summary>
    /// <param name="audioName">音频文件名</param>
    /// <param name="loop">是否循环</param>
    public AudioClip PlayBgmAudio(string audioName, bool loop = true) {
        AudioClip audioClip = GetAudioClip(audioName);
        // This compares the assigned clip by name, not whether it is playing. Calling again with
        // the current track after StopBgmAudio returns null and does not restart it; use the
        // parameterless overload or RePlayBgmAudio for that.
        if (bgm_audio == null || audioClip == null || (bgm_audio.clip && bgm_audio.clip.name == audioClip.name)) {
            return null;
        }
        bgm_audio.clip = audioClip;
        bgm_audio.loop = loop;
        bgm_audio.Play();
        if (audioName == "BGM") {
            _roomBgmLoopCount = 0;
            AudioItem item = new AudioItem();
            item.length = audioClip.length;
            StartCoroutine("RoomBgmCalculate", item);
        } else {
            _roomBgmLoopCount = 0;
            // Switching away from "BGM" cancels the pending room/street timers. Coroutines stopped
            // by name here must have been started by name.
            StopCoroutine("RoomBgmCalculate");
            StopCoroutine("StreetAudioCb");
        }
        return audioClip;
    }

    /// <summary>播放背景音乐</summary>
    public void PlayBgmAudio() {
        if (bgm_audio == null || bgm_audio.clip == null) {
            return;
        }
        bgm_audio.Play();
    }

    /// <summary>调整背景音乐音量</summary>
    /// <param name="volume">音量大小</param>
    public void AlterBgmVolume(float volume) {
        if (bgm_audio == null) {
            return;
        }
        bgm_audio.volume = volume;
    }

    /// <summary>继续播放背景音乐</summary>
    /// <param name="audioName">音频文件名</param>
    /// <param name="loop">是否循环</param>
    public AudioClip RePlayBgmAudio(string audioName, bool loop = true) {
        // Unlike PlayBgmAudio, this has no same-clip check, so it always reassigns and restarts
        // from the beginning. This is what lets the street callback return to "BGM".
        AudioClip audioClip = GetAudioClip(audioName);
        if (bgm_audio == null || audioClip == null) {
            return null;
        }
        bgm_audio.clip = audioClip;
        bgm_audio.loop = loop;
        bgm_audio.Play();
        if (audioName == "BGM") {
            _roomBgmLoopCount = 0;
            AudioItem item = new AudioItem();
            item.length = audioClip.length;
            StartCoroutine("RoomBgmCalculate", item);
        } else {
            _roomBgmLoopCount = 0;
            StopCoroutine("RoomBgmCalculate");
        }
        return audioClip;
    }

    /// <summary>停止播放背景音乐</summary>
    public void StopBgmAudio() {
        if (bgm_audio == null || bgm_audio.clip == null) {
            return;
        }
        bgm_audio.Stop();
    }

    /// <summary>开启关闭背景音乐</summary>
    /// <param name="enabled">true为开启，false为关闭</param>
    public void EnableBgmAudio(bool enabled) {
        if (bgm_audio == null || bgm_audio.enabled == enabled) {
            return;
        }
        // Disabling only turns the component off. Enabling also calls Play because a re-enabled
        // source does not resume by itself.
        bgm_audio.enabled = enabled;
        if (enabled)
            bgm_audio.Play();
    }

    /// <summary>检测弹出窗口时播放的背景音乐音量是否作出变更</summary>
    /// <param name="audioName">音频文件名</param>
    /// <param name="isWindowOpen">特殊窗口是否开启</param>
    public void CheckBgm(string audioName, bool isWindowOpen) {
        // Closing the window halves the volume and opening it doubles the volume back.
        if (bgm_audio.clip.name.Equals(audioName)) {//当前播放的音频为传入的音频
            // Repeated calls in the same direction compound: a volume of 0.8 closed twice becomes
            // 0.2.
            bgm_audio.volume = isWindowOpen ? bgm_audio.volume * 2 : bgm_audio.volume / 2;
        }
    }

    /// <summary>播放音效</summary>
    /// <param name="audioName">音频文件名</param>
    public AudioSource PlayEffectAudio(string audioName) {
        AudioClip audioClip = GetAudioClip(audioName);
        // Takes the oldest source and plays on it even if it is still sounding. The eighth quick
        // call therefore cuts off the first.
        AudioSource audio = effects.Dequeue();
        audio.clip = audioClip;
        audio.Play();
        effects.Enqueue(audio);
        return audio;
    }

    /// <summary>开启关闭音效</summary>
    /// <param name="enabled">true为开启，false为关闭</param>
    public void EnableEffectAudio(bool enabled) {
        AudioSource[] audios = effects.ToArray();
        for (int i = 0; i < effects.Count; i++) {
            if (audios[i].enabled == enabled) {
                continue;
            }
            audios[i].enabled = enabled;
            if (enabled) {
                // Re-enabled sources drop their old clip so nothing stale is kept on them.
                audios[i].clip = null;
            }
        }
    }

    /// <summary>停止播放当前音效</summary>
    public void StopCurrentEffect() {
        AudioSource[] audios = effects.ToArray();
        for (int i = 0; i < effects.Count; i++) {
            if (audios[i].isPlaying) {
                audios[i].Stop();
            }
        }
    }

    /// <summary>停止播放指定音效</summary>
    /// <param name="clipName">音频文件名</param>
    public void StopEffect(string clipName) {
        AudioSource[] audios = effects.ToArray();
        for (int i = 0; i < effects.Count; i++) {
            if (audios[i].isPlaying && audios[i].clip.name == clipName) {
                audios[i].Stop();
            }
        }
    }

    /// <summary>调大/调小 音效音量</summary>
    /// <param name="volume">音量大小</param>
    public void AlterEffectVolume(float volume) {
        AudioSource[] audios = effects.ToArray();
        for (int i = 0; i < effects.Count; i++) {
            audios[i].volume = volume;
        }
    }

    #region 播放背景音乐事件完成
    /// <summary>
    /// With a 60-second "BGM", the first wait ends at 60s with the count at 1 and the coroutine
    /// restarts itself; the second ends at 120s with the count at 2, which triggers the switch.
    /// </summary>
    private IEnumerator RoomBgmCalculate(AudioItem item) {
        yield return new WaitForSeconds(item.length);
        _roomBgmLoopCount++;
        if (_roomBgmLoopCount >= 2) {
            _roomBgmLoopCount = 0;//置为0
            // If the music changed during the wait, the cycle simply ends.
            if (bgm_audio.clip.name != "BGM") {
                yield break;
            }
            StopBgmAudio();
            AudioClip clip = PlayBgmAudio("街道");
            // The volume is read before the halving, so the callback later restores the full level
            // when "BGM" returns.
            float lastVolume = bgm_audio.volume;
            if (IsCloseWindow) {
                bgm_audio.volume = lastVolume / 2;
            }
            AudioItem audioItem = new AudioItem();
            audioItem.length = clip.length;
            audioItem.clipName = "BGM";
            audioItem.action = () => {
                RePlayBgmAudio(audioItem.clipName);
                bgm_audio.volume = lastVolume;
            };
            // StreetAudioCb waits for the street clip's length and then runs the action, which
            // replays "BGM" and restarts this cycle.
            StartCoroutine("StreetAudioCb", audioItem);
        } else {
            StartCoroutine("RoomBgmCalculate", item);
        }
    }
    #endregion

    #region 播放背景音乐音效完成
    public void AudioEvent(AudioItem item) {
        StartCoroutine(AudioCb(item));
    }

    private IEnumerator StreetAudioCb(AudioItem item) {
        yield return new WaitForSeconds(item.length);
        // Skips the return to "BGM" if something else replaced the street track meanwhile.
        if (bgm_audio.clip.name != "街道") {
            yield break;
        }
        item.action();
    }

    private IEnumerator AudioCb(AudioItem item) {
        yield return new WaitForSeconds(item.length);
        item.action();
    }
    #endregion

    #region 播放音效完成
    /// <summary>
    /// The caller must pass this to StartCoroutine. The action runs after item.length seconds.
    /// </summary>
    public IEnumerator EffectsCb(AudioItem item, Action action) {
        yield return new WaitForSeconds(item.length);
        action();
    }
    #endregion
}

/// <summary>
/// length is a duration in seconds for WaitForSeconds, and action is what the callback coroutines
/// run when it ends.
/// </summary>
public class AudioItem {
    public float length;
    public Action action;
    public string clipName = string.Empty;
}
