/*
 * Starts the text at size 100 and shrinks it by 2 each frame until it reaches 50, which takes 25
 * frames.
 */
using TMPro;
using UnityEngine;

public class EggNumberController : MonoBehaviour
{
    float _size = 100f;

    TextMeshProUGUI _text;
    void Start()
    {
        _text = GetComponent<TextMeshProUGUI>();
        _text.fontSize = _size;
    }

    void Update()
    {
        if (_text.fontSize > 50f)
            _text.fontSize -= 2f;
    }
}
