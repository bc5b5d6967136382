/*
 * Singleton kept across scenes that adds four AudioSources to its own object in Awake: effects,
 * background music, ambiental music and voice. Non-looping clips get an absolute end time in
 * _endTimes, and Update stops a source once Time.time reaches it unless the source is paused.
 * Pause turns those end times into remaining seconds and Resume turns them back into absolute
 * times, so the two must come in pairs. Mute flags are toggled per channel, applied to the
 * sources, and reapplied to music and voice on each play.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the game's audio on separate channels: sound effects, two music channels (background and
/// ambiental) and the voice. Each channel can be muted; a clip that is not looping frees its
/// channel once its length has passed.
/// </summary>
public class SoundManager : MonoBehaviour
{
    public enum MusicTypes
    {
        Background,
        Ambiental
    }

    public enum AudioChannel
    {
        Sounds,
        Music,
        Voice
    }

    /// <summary>
    /// Set by the first Awake and cleared only when that same object is destroyed.
    /// </summary>
    public static SoundManager Instance { get; private set; }

    private AudioSource _soundEffectsSource;
    private AudioSource _backgroundMusicSource;
    private AudioSource _ambientalMusicSource;
    private AudioSource _voiceSource;

    /// <summary>
    /// Absolute Time.time at which the non-looping clip on a source ends; while the source is
    /// paused it holds the remaining seconds instead.
    /// </summary>
    private readonly Dictionary<AudioSource, float> _endTimes = new Dictionary<AudioSource, float>();
    /// <summary>
    /// Sources halted by Pause; Update skips them and Resume unpauses them.
    /// </summary>
    private readonly List<AudioSource> _pausedSources = new List<AudioSource>();

    private bool _soundsMuted;
    private bool _musicMuted;
    private bool _voiceMuted;

    public bool SoundsMuted => _soundsMuted;
    public bool MusicMuted => _musicMuted;

    public bool VoiceChannelPlaying => _voiceSource != null && _voiceSource.isPlaying;

    public float BackgroundMusicChannelVolume
    {
        get => _backgroundMusicSource.volume;
        set => _backgroundMusicSource.volume = value;
    }

    public float AmbientalMusicChannelVolume
    {
        get => _ambientalMusicSource.volume;
        set => _ambientalMusicSource.volume = value;
    }

    private void Awake()
    {
        // A second manager destroys its own object and returns before adding sources, so only the
        // first one ever owns audio sources.
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
        DontDestroyOnLoad(gameObject);

        _soundEffectsSource = gameObject.AddComponent<AudioSource>();
        _backgroundMusicSource = gameObject.AddComponent<AudioSource>();
        _ambientalMusicSource = gameObject.AddComponent<AudioSource>();
        _voiceSource = gameObject.AddComponent<AudioSource>();
    }

    private void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    private void Update()
    {
        // A clip that does not loop ends when its length has passed.
        foreach (var source in new List<AudioSource>(_endTimes.Keys))
        {
            // The keys are copied into a list in the loop header because removing from _endTimes
            // while enumerating it directly would throw.
            if (!_pausedSources.Contains(source) && Time.time >= _endTimes[source])
            {
                source.Stop();
                _endTimes.Remove(source);
            }
        }
    }

    /// <summary>
    /// With overlap the clip is played as a one-shot beside the effects already sounding;
    /// otherwise it replaces the current effect.
    /// </summary>
    public void PlaySoundEffect(AudioClip clip, float volume = 1f, bool overlap = false)
    {
        // Muted effects are not played at all, unlike music and voice, which start playing on a
        // muted source.
        if (clip == null || _soundsMuted)
        {
            return;
        }

        if (overlap)
        {
            // One-shots bypass PlayOn, so they get no end time and are never stopped by Update.
            _soundEffectsSource.PlayOneShot(clip, volume);
            return;
        }

        PlayOn(_soundEffectsSource, clip, volume, false);
    }

    /// <summary>
    /// With replaceCurrent false a music already sounding on the channel is kept. With
    /// restartIfSame false the same clip already sounding goes on instead of starting again.
    /// </summary>
    public void PlayMusic(AudioClip clip, bool loop = true, float volume = 1f, bool replaceCurrent = true,
        bool restartIfSame = false, MusicTypes type = MusicTypes.Background)
    {
        if (clip == null)
        {
            return;
        }

        var source = GetMusicSource(type);
        // Example: with replaceCurrent true and the same clip already sounding, restartIfSame
        // false returns and the music goes on, while a different clip replaces it; a paused source
        // is not playing, so any clip replaces it.
        if (source.isPlaying && (!replaceCurrent || (source.clip == clip && !restartIfSame)))
        {
            return;
        }

        PlayOn(source, clip, volume, loop);
        source.mute = _musicMuted;
    }

    public void PlayVoice(AudioClip clip)
    {
        if (clip == null)
        {
            return;
        }

        // Reuses the voice source's current volume.
        PlayOn(_voiceSource, clip, _voiceSource.volume, false);
        _voiceSource.mute = _voiceMuted;
    }

    public void StopMusic(MusicTypes musicType = MusicTypes.Background)
    {
        StopOn(GetMusicSource(musicType));
    }

    public void StopSoundEffects()
    {
        StopOn(_soundEffectsSource);
    }

    public void StopVoice()
    {
        StopOn(_voiceSource);
    }

    public void StopAllSounds()
    {
        StopSoundEffects();
        StopMusic(MusicTypes.Background);
        StopMusic(MusicTypes.Ambiental);
        StopVoice();
    }

    public void Pause()
    {
        // Only sources playing right now are recorded, so a second Pause finds them already paused
        // and does not subtract their end times twice.
        foreach (var source in new[] { _soundEffectsSource, _backgroundMusicSource, _ambientalMusicSource, _voiceSource })
        {
            if (source.isPlaying)
            {
                source.Pause();
                _pausedSources.Add(source);
                if (_endTimes.ContainsKey(source))
                {
                    // Example: a clip due to end at 12.5, paused at Time.time 11, keeps 1.5
                    // seconds remaining.
                    _endTimes[source] -= Time.time;
                }
            }
        }
    }

    public void Resume()
    {
        foreach (var source in _pausedSources)
        {
            source.UnPause();
            if (_endTimes.ContainsKey(source))
            {
                // Continuing the example, resuming at 20 sets the end to 21.5.
                _endTimes[source] += Time.time;
            }
        }

        _pausedSources.Clear();
    }

    /// <summary>
    /// Switches the mute state of one channel.
    /// </summary>
    public void AudioChannelMuteState(AudioChannel channel)
    {
        // Each call flips the state rather than setting it; muting sounds also stops the effect
        // currently playing.
        switch (channel)
        {
            case AudioChannel.Sounds:
                _soundsMuted = !_soundsMuted;
                _soundEffectsSource.mute = _soundsMuted;
                if (_soundsMuted)
                {
                    StopSoundEffects();
                }
                break;
            case AudioChannel.Music:
                _musicMuted = !_musicMuted;
                _backgroundMusicSource.mute = _musicMuted;
                _ambientalMusicSource.mute = _musicMuted;
                break;
            case AudioChannel.Voice:
                _voiceMuted = !_voiceMuted;
                _voiceSource.mute = _voiceMuted;
                break;
        }
    }

    private AudioSource GetMusicSource(MusicTypes musicType)
    {
        // Any value other than Ambiental selects the background source.
        return musicType == MusicTypes.Ambiental ? _ambientalMusicSource : _backgroundMusicSource;
    }

    private void PlayOn(AudioSource source, AudioClip clip, float volume, bool loop)
    {
        // Playing again on a paused source drops it from the paused list, so Resume neither
        // unpauses it nor shifts its new end time.
        _pausedSources.Remove(source);
        source.clip = clip;
        source.volume = volume;
        source.loop = loop;
        source.Play();

        if (loop)
        {
            _endTimes.Remove(source);
        }
        else
        {
            // Example: a 2.5 s clip started at Time.time 10 is stopped by the first Update at or
            // after 12.5; looping clips have no end time.
            _endTimes[source] = Time.time + clip.length;
        }
    }

    private void StopOn(AudioSource source)
    {
        // Clearing both end time and paused state makes Update and Resume ignore the source from
        // then on.
        source.Stop();
        _endTimes.Remove(source);
        _pausedSources.Remove(source);
    }
}
