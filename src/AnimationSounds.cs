/*
 * Plays one of three inspector-assigned clips through the SoundManager singleton, or does nothing
 * when that clip is unassigned or no SoundManager exists. The argument lowers the volume from
 * full, so 0.25 plays at 0.75 and 1 plays at 0.
 */
using UnityEngine;

public class AnimationSounds : MonoBehaviour
{
    [SerializeField] private AudioClip _sound_01;
    [SerializeField] private AudioClip _sound_02;
    [SerializeField] private AudioClip _sound_03;


    public void PlaySound_01(float volumeReduction)
    {
        if (_sound_01 != null && SoundManager.Instance)
            SoundManager.Instance.PlaySoundEffect(_sound_01, 1.0f - volumeReduction);
    }

    public void PlaySound_02(float volumeReduction)
    {
        if (_sound_02 != null && SoundManager.Instance)
            SoundManager.Instance.PlaySoundEffect(_sound_02, 1.0f - volumeReduction);
    }

    public void PlaySound_03(float volumeReduction)
    {
        if (_sound_03 != null && SoundManager.Instance)
            SoundManager.Instance.PlaySoundEffect(_sound_03, 1.0f - volumeReduction);
    }
}
