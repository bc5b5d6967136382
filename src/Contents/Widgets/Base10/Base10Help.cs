/*
 * Builds a worked example in the Base 10 help panel. It fills the post-it and three labels, then
 * spawns one rod per unit, ten, hundred and thousand of two numbers at the positions of
 * _transformA and _transformB. The rods are created through the linked Base10Gadget, so the Base10
 * setter must be called before SetHelpVariables.
 */
using UnityEngine;
using TMPro;
using Utils;
using Core.TranslationModule.Components;
using UnityEngine.Events;

namespace Contents.Widgets.Base10
{
    public class Base10Help : MonoBehaviour
    {
        [SerializeField] TextMeshProUGUI _base10HelpPostit;
        [SerializeField] GameObject _combinationBlock;
        [SerializeField] Transform _transformA;
        [SerializeField] Transform _transformB;
        [SerializeField] TextMeshProUGUI _textA;
        [SerializeField] TextMeshProUGUI _textB;
        [SerializeField] TextMeshProUGUI _textC;

        private Base10Gadget _base10;

        /// <summary>
        /// Write-only link to the gadget that creates every rod; SetHelpVariables dereferences it
        /// whenever numA or numB is nonzero.
        /// </summary>
        public Base10Gadget Base10
        {
            set
            {
                _base10 = value;
            }
        }

        /// <summary>
        /// postItText is shown as given. textA, textB and textC are looked up in the current
        /// language and get an upper-case first letter. combination only toggles _combinationBlock.
        /// </summary>
        public void SetHelpVariables(string postItText, string textA, string textB, string textC, bool combination, int numA, int numB)
        {
            _base10HelpPostit.text = postItText;            
            bool found;
            _textA.text = TextTranslator.GetCurrentLanguageValue(textA, 0, out found, false).FirstCharUpperCase();
            _textB.text = TextTranslator.GetCurrentLanguageValue(textB, 0, out found, false).FirstCharUpperCase();
            _textC.text = TextTranslator.GetCurrentLanguageValue(textC, 0, out found, false).FirstCharUpperCase();
            _combinationBlock.SetActive(combination);

            UtilFunctions.NumberDecomposition numberDecompositionA = UtilFunctions.DecomposeNumber(numA);
            UtilFunctions.NumberDecomposition numberDecompositionB = UtilFunctions.DecomposeNumber(numB);

            // A number of 0 spawns nothing; any other number lays out its units, tens, hundreds
            // and thousands counts in bands that run further below the anchor the larger the place
            // value.
            if (numberDecompositionA._number != 0)
            {
                for (int i = 0; i < numberDecompositionA._units; i++)
                {
                    // Units sit in a row 0.1 below the anchor, 0.25 apart; the third unit (i = 2)
                    // lands at x + 0.5.
                    _base10.CreateRegletExplicit(Reglet.Types.Reglet1, false, _transformA.position + new Vector3(0.25f * i, -0.1f, 0), false);
                }
                for (int i = 0; i < numberDecompositionA._tens; i++)
                {
                    // Subtracting (-0.25i, 2, 0) is the same as adding (0.25i, -2, 0): tens run
                    // rightwards, 2 below the anchor.
                    _base10.CreateRegletExplicit(Reglet.Types.Reglet10, false, _transformA.position - new Vector3(-0.25f * i, 2, 0), false);
                }
                // The sign alternates, so hundreds zig-zag: i = 0 sits 3.6 below the anchor at x +
                // 0.6, and i = 1 sits 3.4 below at x + 1.0.
                int hundredStaggerSign = 1;
                for (int i = 0; i < numberDecompositionA._hundreds; i++)
                {
                    _base10.CreateRegletExplicit(Reglet.Types.Reglet100, false, _transformA.position - new Vector3(-0.6f - 0.4f * i, 3.5f + 0.1f * hundredStaggerSign, 0), false);
                    hundredStaggerSign = -hundredStaggerSign;
                }
                // The first six thousands form a row 5.6 below, 0.6 apart. From i = 6 on, i % 6
                // restarts the column at x + 0.6, one row lower at 6.
                for (int i = 0; i < numberDecompositionA._thousands; i++)
                {
                    if (i < 6) _base10.CreateRegletExplicit(Reglet.Types.Reglet1000, false, _transformA.position - new Vector3(-0.6f - 0.6f * i, 5.6f, 0), false);
                    else _base10.CreateRegletExplicit(Reglet.Types.Reglet1000, false, _transformA.position - new Vector3(-0.6f - (i%6) * 0.6f, 6f, 0), false);
                }
            }

            if (numberDecompositionB._number != 0)
            {             
                for (int i = 0; i < numberDecompositionB._units; i++)
                {
                    _base10.CreateRegletExplicit(Reglet.Types.Reglet1, false, _transformB.position + new Vector3(0.25f * i, -0.1f, 0), false);
                }
                for (int i = 0; i < numberDecompositionB._tens; i++)
                {
                    _base10.CreateRegletExplicit(Reglet.Types.Reglet10, false, _transformB.position - new Vector3(-0.25f * i, 2, 0), false);
                }
                int hundredStaggerSign = 1;
                for (int i = 0; i < numberDecompositionB._hundreds; i++)
                {
                    _base10.CreateRegletExplicit(Reglet.Types.Reglet100, false, _transformB.position - new Vector3(-0.6f - 0.4f * i, 3.5f + 0.1f * hundredStaggerSign, 0), false);
                    hundredStaggerSign = -hundredStaggerSign;
                }
                for (int i = 0; i < numberDecompositionB._thousands; i++)
                {
                    if (i < 6) _base10.CreateRegletExplicit(Reglet.Types.Reglet1000, false, _transformB.position - new Vector3(-0.6f - 0.6f * i, 5.6f, 0), false);
                    else _base10.CreateRegletExplicit(Reglet.Types.Reglet1000, false, _transformB.position - new Vector3(-0.6f - (i % 6) * 0.6f, 6f, 0), false);
                }
            }
        }
    }
}
