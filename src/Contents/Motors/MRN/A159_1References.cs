/*
 * Holds the scene objects for variations 662 and 663 of the A159_1 exercise. The block that uses
 * it activates only the content root matching the current variation. For 662 it provides exponent
 * and square-root equalities plus a stain image. Solve hides the stain and shows the square-root
 * equality, and Reset reverses both. For 663 it provides a square root whose number is set for
 * each exercise.
 */
using Contents.Motors.Commons;
using UnityEngine;
using UnityEngine.UI;

namespace Contents.Motors.MRN
{
    public class A159_1References : MonoBehaviour
    {
        [Header("V662")]
        [SerializeField] private GameObject _v662Content;
        [SerializeField] private ExponentEquality _exponentEquality;
        [SerializeField] private SquareRootEquality _squareRootEquality;
        [SerializeField] private Image _stainImage;

        [Header("V663")]
        [SerializeField] private GameObject _v663Content;
        [SerializeField] private SquareRoot _squareRoot;

        public GameObject V662Content => _v662Content;
        public GameObject V663Content => _v663Content;
        public ExponentEquality ExponentEquality => _exponentEquality;
        public SquareRootEquality SquareRootEquality => _squareRootEquality;
        public Image StainImage => _stainImage;
        public SquareRoot SquareRoot => _squareRoot;
    }
}
