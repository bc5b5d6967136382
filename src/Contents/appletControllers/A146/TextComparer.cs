/*
 * Makes two texts share the smaller of their font sizes by lowering the larger one, and leaves
 * equal sizes untouched.
 */
using TMPro;
using UnityEngine;

namespace Contents.AppletControllers.A146
{
    public class TextComparer
    {
        public void SetSmallestSize(TextMeshProUGUI text1, TextMeshProUGUI text2)
        {
            if (text1.fontSize == text2.fontSize)
                return;


            if (text1.fontSize < text2.fontSize)
            {
                text2.fontSize = text1.fontSize;
            }
            else
            {
                text1.fontSize = text2.fontSize;
            }
        }
    }
}
