/*
 * Switches the radio between the normal BGM and random tracks, and animates a music-note armature
 * to match. A first click stops the BGM, plays a switch sound and picks a track. When the switch
 * sound's length has passed, UnitUpdate starts that track, dispatches RADIO with true and loops
 * the radio animation. The loop's frame event shows the note armature, which plays start and then
 * loop. After the track's length, or on the next click, the BGM returns, RADIO is dispatched with
 * false, and the notes play "end", whose event hides them. LockChannel adds tape tracks to the
 * pool.
 */
using DragonBones;
using System.Collections.Generic;
using UnityEngine;

namespace RoomUnit
{
    /// <summary>
    /// 收音机
    /// </summary>
    public sealed class RadioUnit : UnitDragonBones,IUnitAction
    {

        /// <summary>
        /// 音频长度
        /// </summary>
        private float audioUpdateTimer;
        /// <summary>
        /// True from a click until the radio switches back to BGM, covering both the switch sound
        /// and the track.
        /// </summary>
        private bool isChangeAudio;
        private float timer;
        /// <summary>
        /// Holds the track waiting to start; string.Empty means it has already started, so the next
        /// timer expiry turns the radio off.
        /// </summary>
        private string clipName;
        public GameObject music;
        private UnityArmatureComponent musicArmature;
        private List<string> bgmList = new List<string>();
        /// <summary>
        /// Stops the repeating "xunhuan2" event from restarting the note animation on every loop.
        /// </summary>
        private bool isMusicLoop;
        private UnitEventClass<bool> radioAction;
        private PlayerData playerData;

        public override void Init(UnitManager manager)
        {
            base.Init(manager);
            armature = BuildDragonBone("Radio", gameObject,false);
            armature.sortingOrder = 4;
            armature.AddDBEventListener(EventObject.FRAME_EVENT, OnDBAnimationEvent);
            // GameObject.Find only finds active objects, so "music(Clone)" must be active here; it
            // is hidden right after.
            music = GameObject.Find("music(Clone)");
            musicArmature = music.GetComponent<UnityArmatureComponent>();
            musicArmature.AddDBEventListener(EventObject.FRAME_EVENT, OnDBMusicAnimationEvent);
            music.SetActive(false);
            bgmList.Add("收音机新闻2");
            bgmList.Add("新闻2");
            bgmList.Add("相声");
            bgmList.Add("收音机素材1");
            bgmList.Add("收音机素材2");
            bgmList.Add("收音机素材3");
            bgmList.Add("收音机素材4");
            bgmList.Add("收音机素材5");
            bgmList.Add("收音机素材6");
            playerData = GameData.GetData<PlayerData>();
            // bgmList is rebuilt on each Init, so tracks unlocked earlier are added back from the
            // saved flags.
            if (playerData.unlockJay) {
                LockChannel("磁带周杰伦");
            }
            if (playerData.unlockMichaelJackson) {
                LockChannel("磁带迈克杰克逊");
            }

            radioAction = new UnitEventClass<bool>();
        }

        /// <summary>
        /// Adds the tape's track to bgmList and sets its unlock flag; any other name does nothing,
        /// and calling it twice adds a duplicate entry that makes the track more likely to be
        /// picked.
        /// </summary>
        public void LockChannel(string name)
        {
            switch (name) {
                case "磁带周杰伦": bgmList.Add("周杰伦收音机1"); playerData.unlockJay = true; break;
                case "磁带迈克杰克逊": bgmList.Add("Michael Jackson 收音机1"); playerData.unlockMichaelJackson = true; break;
            }
        }

        public void UnitUpdate()
        {
            if (isChangeAudio) {
                timer += Time.deltaTime;
                // Two stages: the first expiry comes after the switch sound and starts the track;
                // the second comes after the track's length. Example: a 1.5 s switch sound and a
                // 120 s track start the track at 1.5 s and bring back the BGM at 121.5 s.
                if (timer >= audioUpdateTimer) {
                    timer = 0;

                    if (clipName == string.Empty) {
                        isChangeAudio = false;
                        UnitySingleton<AudioManager>.Instance.PlayBgmAudio("BGM", true);
                        radioAction.SetValue(false);
                        Singleton<EventManager>.Instance.DispatchEvent(RoomObjectType.RADIO, radioAction);
                        armature.animation.Reset();
                        musicArmature.animation.Play(OtherAction.MUSICEND, 1);
                    } else {
                        AudioClip clip = UnitySingleton<AudioManager>.Instance.RePlayBgmAudio(clipName, true);
                        // The next expiry now waits for the full track length.
                        audioUpdateTimer = clip.length;
                        radioAction.SetValue(true);
                        Singleton<EventManager>.Instance.DispatchEvent(RoomObjectType.RADIO, radioAction); //只发一个广播，其他的监听，判断类型做的动作。
                        armature.animation.Play(OtherAction.RADIOLOOP, -1);
                        clipName = string.Empty;
                    }
                }
            }
        }

        protected override void OnDBAnimationEvent(string type, EventObject eventObject)
        {
            switch (eventObject.name) {
                case "xunhuan2":
                    // The loop event fires on every cycle; the flag starts the notes only once per
                    // session.
                    if (!isMusicLoop) {
                        isMusicLoop = true;
                        music.SetActive(true);
                        musicArmature.animation.Play(OtherAction.MUSICSTART, 1);
                    }
                    break;
            }
        }

        private void OnDBMusicAnimationEvent(string type, EventObject eventObject)
        {
            switch (eventObject.name) {
                case "start2": musicArmature.animation.Play(OtherAction.MUSICLOOP, -1); break;
                // "end2" hides the notes and clears isMusicLoop, so the next session's loop event
                // can show them again.
                case "end2": musicArmature.animation.Reset(); isMusicLoop = false; music.SetActive(false); break;
            }
        }

        public override void MouseDown()
        {
            base.MouseDown();
            UnitySingleton<AudioManager>.Instance.PlayEffectAudio("收音机按下音效");
        }

        public override void MouseUp()
        {
            base.MouseUp();
            // Resetting here makes either branch time from the click.
            timer = 0;
            // A second click turns the radio off, even during the switch sound.
            if (isChangeAudio) {
                isChangeAudio = false;
                UnitySingleton<AudioManager>.Instance.PlayBgmAudio("BGM", true);
                radioAction.SetValue(false);
                Singleton<EventManager>.Instance.DispatchEvent(RoomObjectType.RADIO, radioAction);
                armature.animation.Reset();
                musicArmature.animation.Play(OtherAction.MUSICEND, 1);
            } else {
                UnitySingleton<AudioManager>.Instance.StopBgmAudio();
                AudioSource source = UnitySingleton<AudioManager>.Instance.PlayEffectAudio("收音机切换音乐");
                audioUpdateTimer = source.clip.length;
                // The integer Random.Range excludes its upper bound, so any entry, unlocked tracks
                // included, can be chosen.
                clipName = bgmList[UnityEngine.Random.Range(0, bgmList.Count)];
                isChangeAudio = true;
            }
        }

        public void StopAudio()
        {
            // Unlike MouseUp, this stops only the animations; it neither restores the BGM nor
            // dispatches a RADIO event.
            if (isChangeAudio) {
                isChangeAudio = false;
                armature.animation.Reset();
                musicArmature.animation.Play(OtherAction.MUSICEND, 1);
            }
        }
    }
}
