/*
 * Plays interface sound effects through a fixed pool of AudioSources on one persistent object.
 * Start makes the first instance the shared Instance, builds the pool and keeps the object across
 * scene loads, and it destroys any later copy. Each Play method forwards one serialized clip to
 * PlaySound, which takes the first idle source. Only the farm sound loops, until StopFarmSound
 * releases its source.
 */
using UnityEngine;

public class SoundController : MonoBehaviour
{
    private static SoundController _instance;

    /// <summary>
    /// Pool size; zero or less leaves _soundSources null, so every Play call does nothing.
    /// </summary>
    [SerializeField] private int _maxSoundSources;

    [SerializeField] private AudioClip _correctResultSound;
    [SerializeField] private AudioClip _incorrectResultSound;
    [SerializeField] private AudioClip _standardButtonSound;
    [SerializeField] private AudioClip _farmSound;
    [SerializeField] private AudioClip _prizeSound;
    [SerializeField] private AudioClip _unableButtonSound;
    [SerializeField] private AudioClip _backButtonSound;
    [SerializeField] private AudioClip _panelOpenSound;
    [SerializeField] private AudioClip _itemUpgradeSound;
    [SerializeField] private AudioClip _levelUpSound;
    [SerializeField] private AudioClip _ableButtonSound;
    [SerializeField] private AudioClip _comboSound;
    [SerializeField] private AudioClip _specialButtonSound;
    [SerializeField] private AudioClip _panelClosedSound;
    [SerializeField] private AudioClip _clickSound;

    private AudioSource[] _soundSources;

    public static SoundController Instance { get => _instance; }

    void Start()
    {
        if(_instance == null)
        {
            if(_maxSoundSources > 0)
            {
                _soundSources = new AudioSource[_maxSoundSources];
                for(int i = 0; i < _maxSoundSources; i++)
                {
                    _soundSources[i] = gameObject.AddComponent<AudioSource>();
                    // Sources ignore AudioListener.volume, so their loudness comes only from the
                    // volume PlaySound sets.
                    _soundSources[i].ignoreListenerVolume = true;
                    _soundSources[i].rolloffMode = AudioRolloffMode.Linear;
                    _soundSources[i].playOnAwake = false;
                }
            }

            DontDestroyOnLoad(gameObject);
            _instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
    }

    public void PlayClickSound()
    {
        PlaySound(_clickSound);
    }

    public void PlayPrizeSound()
    {
        PlaySound(_prizeSound);
    }

    public void PlayLevelUpSound()
    {
        // Any duration other than -1 plays once through PlayOneShot, so the 3 here gives a single
        // play at 0.6 volume.
        PlaySound(_levelUpSound, 3, 0.6f);
    }

    public void PlaySpecialButtonSound()
    {
        PlaySound(_specialButtonSound);
    }

    public void PlayItemUpgradeSound()
    {
        PlaySound(_itemUpgradeSound);
    }

    public void PlayBackButtonSound()
    {
        PlaySound(_backButtonSound);
    }

    public void PlayComboSound()
    {
        PlaySound(_comboSound);
    }

    public void PlayStandardButtonSound()
    {
        PlaySound(_standardButtonSound);
    }

    public void PlayAbleButtonSound()
    {
        PlaySound(_ableButtonSound);
    }

    public void PlayUnableButtonSound()
    {
        PlaySound(_unableButtonSound);
    }

    public void PlayPanelOpenSound()
    {
        PlaySound(_panelOpenSound);
    }

    public void PlayFarmSound()
    {
        // A duration of -1 makes PlaySound assign the clip to one source and loop it until
        // StopFarmSound.
        PlaySound(_farmSound, -1, 0.75f);
    }

    public void PlayPanelCloseSound()
    {
        PlaySound(_panelClosedSound);
    }

    public void PlayCorrectResultSound()
    {
        PlaySound(_correctResultSound);
    }

    public void PlayIncorrectResultSound()
    {
        PlaySound(_incorrectResultSound);
    }

    /// <summary>
    /// Only the looping path sets source.clip, so this search finds the farm loop; clip and loop
    /// are reset so the source no longer carries it.
    /// </summary>
    public void StopFarmSound()
    {
        if (_soundSources != null)
        {
            foreach (var source in _soundSources)
            {
                if (source.clip != null && source.clip == _farmSound)
                {
                    source.Stop();
                    source.clip = null;
                    source.loop = false;
                    return;
                }
            }
        }
    }

    /// <summary>
    /// When every source is busy, the clip is dropped rather than cutting off another sound.
    /// </summary>
    private void PlaySound(AudioClip clip, int duration = 1, float volume = 1f)
    {
        if (_soundSources != null)
        {
            AudioSource source = null;
            foreach (var s in _soundSources)
            {
                if (!s.isPlaying)
                {
                    source = s;
                    break;
                }
            }

            if (source != null)
            {
                if (duration == -1)
                {
                    source.loop = true;
                }

                // Volume persists on the source, so each call sets it again.
                source.volume = volume;

                if (duration != -1)
                {
                    source.PlayOneShot(clip);
                }
                else
                {
                    source.clip = clip;
                    source.Play();
                }
            }
        }
    }
}
