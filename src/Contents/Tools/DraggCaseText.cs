using TMPro;
using UnityEngine;

namespace Contents.Tools
{
    /// <summary>
    /// A DraggCase that shows a text (a digit, a sign or a Roman letter).
    /// </summary>
    public class DraggCaseText : DraggCase
    {
        [SerializeField] private TextMeshProUGUI _text;

        public TextMeshProUGUI Text => _text;
    }
}
