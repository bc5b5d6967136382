/*
 * Collects animation-event callbacks for a tutorial. These set any of five optional text targets,
 * play the AudioSource on the same object as a click sound, play indexed clips through
 * SoundManager, and raise OnClose.
 */
using static Definitions.General;
using TMPro;
using UnityEngine;

public class Tutorial : MonoBehaviour
{
    [Header("Optional textInputs")]
    public TextMeshProUGUI _text1;
    public TextMeshProUGUI _text2;
    public TextMeshProUGUI _text3;
    public TextMeshProUGUI _text4;
    public TextMeshProUGUI _text5;

    [Header("Optional Audios")]
    public AudioClip[] _tutoAudios;

    AudioSource _player;

    public event VoidDelegate OnClose;

    // Use this for initialization
    void Start()
    {
        // GetComponent yields null when there is no AudioSource; Event_PlayClackSound checks for
        // that.
        _player = this.gameObject.GetComponent<AudioSource>();

    }

    public void Event_closeTutorial()
    {
        // Logs and raises OnClose only when something is subscribed.
        if(OnClose!= null)
        {
            print("CloseTutorial");
            OnClose();
        }
    }

    public void Event_PlayClackSound()
    {
        if (_player!=null)
        {
            _player.Play();
        }
    }
  

    //Tutorial Text
    //-------------Optional event animation-----------
    public void Event_Text1(string text)
    {
        _text1.text = text;
    }

    public void Event_Text2(string text)
    {
        _text2.text = text;
    }

    public void Event_Text3(string text)
    {
        _text3.text = text;
    }

    public void Event_Text4(string text)
    {
        _text4.text = text;
    }

    public void Event_Text5(string text)
    {
        _text5.text = text;
    }

    /// <summary>
    /// The index must lie within _tutoAudios.
    /// </summary>
    public void Event_PlayAudio(int index)
    {
        SoundManager.Instance.PlaySoundEffect(_tutoAudios[index], 1f, true);
    }

    public void PlayAnimation(GameObject animatorObject)
    {
        GameObject.Find("").GetComponent<Animator>().SetTrigger("");
    }


}
