/*
 * Shows a notification by setting its message and firing the animator's "Down" trigger.
 * PlayDownAnimation sets the text through the translator with optional parameters, while
 * PlaySimpleTextDownAnimation writes the raw string.
 */
using Core.TranslationModule.Components;
using TMPro;
using UnityEngine;

public class NotificationMessageController : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI _text;
    [SerializeField] private Animator _animator;
    [SerializeField] private SoundTextTranslator _translator;

    public void PlayDownAnimation(string newtext, string[] parameters = null)
    {
        _translator.SetImmediate(newtext, parameters);
        _animator.SetTrigger("Down");
    }

    public void PlaySimpleTextDownAnimation(string newtext)
    {
        _text.text = newtext;

        _animator.SetTrigger("Down");
    }

    //Optional Event animation------------------


    public void Event_Destroy()
    {
        Destroy(gameObject);
    }

}
