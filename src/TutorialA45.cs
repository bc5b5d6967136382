/*
 * Offers one public method per text field, each replacing that TextMeshProUGUI's text, and one
 * that plays a clip by index through SoundManager.
 */
using UnityEngine;
using TMPro;

public class TutorialA45 : MonoBehaviour
{
    [Header("Optional textInputs")]
    public TextMeshProUGUI _text1;
    public TextMeshProUGUI _text2;
    public TextMeshProUGUI _text3;

    public TextMeshProUGUI _text4;
    public TextMeshProUGUI _text5;

    [Header("Optional Audios")]
    public AudioClip[] _tutoAudios;

    //Methods
    public void Event_Text1(string text)
    {
        // Each text method requires its field to be assigned; an unassigned field throws when its
        // method is called.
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

    public void Event_PlayAudio(int index)
    {
        // The index must lie within _tutoAudios.
        SoundManager.Instance.PlaySoundEffect(_tutoAudios[index]);
    }
}
