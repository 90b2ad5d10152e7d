/*
 * Plays game audio on one GameObject: a looping background track plus one-shot effects spread over
 * idle AudioSources, with a new source added when all are busy. Clips are looked up by SoundType
 * in the sounds list. Switch gates everything, destroying all sources when turned off and
 * restarting the background when turned on.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// 声音管理器，背景音乐循环播放，其他声音按类型播放

public class SoundMgr : MonoBehaviour {
    public static SoundMgr instance;
    public enum SoundType {
        Bg,
        Win,
        MoveCard,
        ClickUI,
        Hint,
        DealCard,
        Dou,
        Shou
    }
    [Serializable]
    public class Sounds {
        public SoundType soundType;
        public AudioClip audio;
    }
    public List<Sounds> sounds;
    private AudioSource bgPlayer;
    /// <summary>
    /// Sound-enabled flag set by Switch, not the playback state; Play does nothing while it is
    /// false.
    /// </summary>
    private bool isPlaying;

    private void Start() {
        Switch(SettingCtr.instance.GetUserData().sound);
        instance = this;
    }

    private void PlayBgSound() {
        // Destroyed components compare as false in Unity, so after Switch(false) a fresh source is
        // added here.
        if (!bgPlayer) {
            bgPlayer = gameObject.AddComponent<AudioSource>();
        }
        if (!bgPlayer.isPlaying) {
            bgPlayer.clip = sounds.Find(s => s.soundType == SoundType.Bg).audio;
            bgPlayer.loop = true;
            bgPlayer.Play();
        }
    }

    public void Play(SoundType soundType) {
        if (!isPlaying) {
            return;
        }
        bool find = false;
        AudioSource[] players = gameObject.GetComponents<AudioSource>();
        for (int i = 0; i < players.Length; i++) {
            if (!players[i].isPlaying) {
                players[i].clip = sounds.Find(s => s.soundType == soundType).audio;
                players[i].Play();
                find = true;
                break;
            }
        }

        // Sources added here stay attached, so their count grows to the peak number of overlapping
        // effects until Switch(false) removes them.
        if (!find) {
            AudioSource player = gameObject.AddComponent<AudioSource>();
            player.clip = sounds.Find(s => s.soundType == soundType).audio;
            player.Play();
        }
    }

    public void Switch(bool b) {
        isPlaying = b;
        if (!isPlaying) {
            AudioSource[] players = gameObject.GetComponents<AudioSource>();
            foreach (var item in players) {
                Destroy(item);
            }
        } else {
            PlayBgSound();
        }

        if (GameControler.instance && SDKManager.instance.isPlayed) {
            GameControler.instance.soundObj.isOn = b;
        }
    }
}
