/*
 * Plays a sound for each change in a progress bar. Rising quarters pick a clip from one of two
 * tables keyed 1 to 4, the max-level table or the normal one, while drops and level losses play
 * fixed clips. Initialize must run before OnBarProgressUp or OnBarLevelUp, since it builds both
 * tables from the serialized clips. Every clip is played through SoundManager at volume 0.7.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Component that triggers sounds depending of the current progress (states) of a progress bar 
/// </summary>
[HelpURL("https://docs.example/statement-streak-fx-handler")]
public class StatementStreakFxHandler : MonoBehaviour
{
    #region Private Variables

    private const float VOLUME = 0.7f;

    [Header("Quarter circle up")]
    [SerializeField]
    private AudioClip _quarterCircleUp01;
    [SerializeField]
    private AudioClip _quarterCircleUp02;
    [SerializeField]
    private AudioClip _quarterCircleUp03;

    [Header("Combo counter")]
    [SerializeField]
    private AudioClip _comboCounter01;

    [Header("Quarter circle up combo")]
    [SerializeField]
    private AudioClip _quarterCircleUpCombo01;
    [SerializeField]
    private AudioClip _quarterCircleUpCombo02;
    [SerializeField]
    private AudioClip _quarterCircleUpCombo03;
    [SerializeField]
    private AudioClip _quarterCircleUpCombo04;

    [Header("Half or full circle down")]
    [SerializeField]
    private AudioClip _halfCircleDown;
    [SerializeField]
    private AudioClip _fullCircleDown;

    [Header("Combo down")]
    [SerializeField]
    private AudioClip _comboDown;

    private Dictionary<int, AudioClip> _progressUpAudioClips;
    private Dictionary<int, AudioClip> _maxLevelProgressUpAudioClips;

    #endregion Private Variables

    #region Public Methods

    #region Initialize

    public void Initialize()
    {
        // Key 4 in the normal table is the combo counter clip, so the fourth quarter below max
        // level plays the combo counter.
        _progressUpAudioClips = new Dictionary<int, AudioClip>() {
            { 1, _quarterCircleUp01 },
            { 2, _quarterCircleUp02 },
            { 3, _quarterCircleUp03 },
            { 4, _comboCounter01 }
        };

        _maxLevelProgressUpAudioClips = new Dictionary<int, AudioClip>()
        {
            { 1, _quarterCircleUpCombo01 },
            { 2, _quarterCircleUpCombo02 },
            { 3, _quarterCircleUpCombo03 },
            { 4, _quarterCircleUpCombo04 }
        };
    }

    #endregion Initialize

    #region Desmarcando bien

    public void OnBarProgressUp(bool isMaxLevel, int quarter)
    {
        Dictionary<int, AudioClip> clips = isMaxLevel ? _maxLevelProgressUpAudioClips : _progressUpAudioClips;

        // quarter must be 1 to 4: any other value throws KeyNotFoundException, and a call made
        // before Initialize fails because the tables are still null.
        PlayAudio(clips[quarter]);
    }

    public void OnBarLevelUp(bool isMaxLevel)
    {
        Dictionary<int, AudioClip> clips = isMaxLevel ? _maxLevelProgressUpAudioClips : _progressUpAudioClips;
        // Passes the table size as the quarter, so with four entries a level-up plays key 4: the
        // combo counter below max level and the fourth combo clip at max level.
        OnBarProgressUp(isMaxLevel, clips.Count);
    }

    public void OnFullProgressDown()
    {
        PlayAudio(_fullCircleDown);
    }

    public void OnPartialProgressDown()
    {
        PlayAudio(_halfCircleDown);
    }

    public void OnLevelDown()
    {
        PlayAudio(_comboDown);
    }

    #endregion Desmarcando bien

    #endregion Public Methods

    #region Private Methods

    private void PlayAudio(AudioClip clip)
    {
        SoundManager.Instance.PlaySoundEffect(clip, VOLUME, true);
    }

    #endregion Private Methods
}
