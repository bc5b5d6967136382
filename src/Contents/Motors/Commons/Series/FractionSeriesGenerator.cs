/*
 * Builds a row of fraction cells under a grid layout and keeps them in a list so they can be
 * hidden, coloured or removed later by position. Each generate call first destroys the cells
 * already built, then adds one cell per term in array order, and that order is the index
 * FractionActivation and ColorFraction take. A cell is an empty object with a horizontal layout
 * holding a pretext label, a fraction clone and a posttext label, added in that order so they line
 * up left to right.
 */
using System.Collections.Generic;
using Contents.Motors.Commons.Fractions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Contents.Motors.Commons.Series
{
    /// <summary>
    /// Shows a series of fractions in a grid, one cell per term: the fraction drawn with its
    /// numerator, line and denominator, and the term's text before and after it.
    /// </summary>
    public class FractionSeriesGenerator : MonoBehaviour
    {
        /// <summary>
        /// A cell of the series: its fraction and the texts that go round it.
        /// </summary>
        private class FractionTerm
        {
            public GameObject Cell;
            public FractionRepresentation Fraction;
            public TextMeshProUGUI Pretext;
            public TextMeshProUGUI Posttext;
        }

        [SerializeField] private GridLayoutGroup _grid;
        [SerializeField] private FractionRepresentation _fractionPrefab;
        [SerializeField] private TextMeshProUGUI _textPrefab;

        /// <summary>
        /// Kept in creation order; an index past its end makes FractionActivation and ColorFraction
        /// throw from the list indexer.
        /// </summary>
        private readonly List<FractionTerm> _terms = new List<FractionTerm>();

        public int NumFractions => _terms.Count;

        public void SetStatus(bool active)
        {
            gameObject.SetActive(active);
        }

        public void GenerateFractionSerie(FractionSerieData[] fractions)
        {
            ClearSerie();
            foreach (FractionSerieData fraction in fractions)
            {
                AddFraction(fraction);
            }
        }

        public void GenerateFraction(FractionSerieData fraction)
        {
            ClearSerie();
            AddFraction(fraction);
        }

        public void SetCellSize(Vector2 cellSize, float scale)
        {
            _grid.cellSize = cellSize;
            _grid.transform.localScale = Vector3.one * scale;
        }

        public void ClearSerie()
        {
            foreach (FractionTerm term in _terms)
            {
                Destroy(term.Cell);
            }

            // Unity's Destroy takes effect at the end of the frame, so old cells can still be in
            // the grid this frame, but the list is emptied at once and NumFractions reads 0.
            _terms.Clear();
        }

        public void FractionActivation(int index, bool active)
        {
            _terms[index].Cell.SetActive(active);
        }

        public void ColorFraction(int index, Color color)
        {
            FractionTerm term = _terms[index];
            term.Fraction.NumeratorText.color = color;
            term.Fraction.DenominatorText.color = color;
            term.Fraction.DivisionLine.color = color;
            term.Pretext.color = color;
            term.Posttext.color = color;
        }

        private void AddFraction(FractionSerieData fraction)
        {
            FractionTerm term = new FractionTerm();
            // Named Fraction0, Fraction1 and so on by the count before this term is added; passing
            // false to SetParent keeps the cell's local layout values rather than its world
            // position.
            term.Cell = new GameObject("Fraction" + _terms.Count, typeof(RectTransform), typeof(HorizontalLayoutGroup));
            term.Cell.transform.SetParent(_grid.transform, false);
            term.Pretext = Instantiate(_textPrefab, term.Cell.transform, false);
            term.Pretext.text = fraction.Pretext;
            term.Fraction = Instantiate(_fractionPrefab, term.Cell.transform, false);
            // A clone takes the prefab's active state, so the fraction is switched on here; the
            // two labels keep whatever state the text prefab has.
            term.Fraction.gameObject.SetActive(true);
            term.Fraction.NumeratorText.text = fraction.Numerator.ToString();
            term.Fraction.DenominatorText.text = fraction.Denominator.ToString();
            term.Posttext = Instantiate(_textPrefab, term.Cell.transform, false);
            term.Posttext.text = fraction.Posttext;
            _terms.Add(term);
        }
    }
}
