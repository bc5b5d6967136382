/*
 * Shows a roulette made of two filled images whose fill amounts and directions are set on each
 * call, and hides it again on clear.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Contents.Motors.Probability
{
    public class ProbabilityMeasurerRoulette : MonoBehaviour
    {
        [SerializeField] private GameObject _roulette;
        [SerializeField] private Image[] _rouletteColors;

        public void SetColorRoulette(float fillAmount1, float fillAmount2 = 0f, bool clockwise1 = true, bool clockwise2 = true)
        {
            _roulette.SetActive(true);
            // Fill amounts run from 0 to 1; for example 0.25 and 0.75 leave the two images a
            // quarter and three quarters filled.
            _rouletteColors[0].fillAmount = fillAmount1;
            _rouletteColors[0].fillClockwise = clockwise1;
            _rouletteColors[1].fillAmount = fillAmount2;
            _rouletteColors[1].fillClockwise = clockwise2;
        }

        public void ClearProbabilityMeasurer()
        {
            _roulette.SetActive(false);
        }
    }
}
