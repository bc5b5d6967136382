/*
 * Fills a number-line helper with a start value, a jump and an end value, shows either the sum or
 * the subtraction jump graphic and an optional note, and then activates itself first in its
 * sibling order.
 */
using TMPro;
using UnityEngine;
using static Utils.UtilFunctions;

public class NumericLineHelp : MonoBehaviour
{
    /*
     a jump c
     -> -> ->
    */
    [SerializeField] private TextMeshProUGUI _a = null;
    [SerializeField] private TextMeshProUGUI _b = null;
    [SerializeField] private TextMeshProUGUI _c = null;

    [SerializeField] private GameObject _sumJump = null;
    [SerializeField] private GameObject _substractionJump = null;

    [SerializeField] private TextMeshProUGUI _postItText = null;
    [SerializeField] private GameObject _postIt = null;

    public void SetHelpVariables(int a, int b, int c, bool sum, string text = "")
    {
        // For subtraction, a and c swap places. Any zero is shown as a question mark; for example,
        // a sum with a=3, b=0, c=7 shows 3, ? and 7.
        if (sum)
        {
            _a.text = a == 0 ? "?" : a.ToString();
            _c.text = c == 0 ? "?" : c.ToString();
        }
        else
        {
            _a.text = c == 0 ? "?" : c.ToString();
            _c.text = a == 0 ? "?" : a.ToString();
        }

        _b.text = b == 0 ? "?" : b.ToString();
        _sumJump.SetActive(sum);
        _substractionJump.SetActive(!sum);

        // The note appears only for non-empty text; null or empty text hides it.
        if (!string.IsNullOrEmpty(text))
        {
            _postIt.SetActive(true);
            _postItText.text = text;
        }
        else
        {
            _postIt.SetActive(false);
        }


        gameObject.SetActive(true);
        gameObject.transform.SetAsFirstSibling();
    }
}
