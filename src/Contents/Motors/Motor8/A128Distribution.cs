/*
 * Extends the shared goals distribution with three text elements set in the inspector: a value to
 * compare, a more-or-less sign and a colon. Each text is paired with its parent GameObject, so
 * callers can show or hide the container separately from changing its text. All six are exposed
 * through read-only getters.
 */
using Contents.Tools;
using TMPro;
using UnityEngine;

namespace Contents.Motors.Motor8
{
    public class A128Distribution : M8GoalsDistribution
    {
        #region Atributes
        [SerializeField] GameObject _valueToCompareParent;
        [SerializeField] TextMeshProUGUI _valueToCompre;
        [SerializeField] GameObject _moreOrLessSignParent;
        [SerializeField] TextMeshProUGUI _moreOrLessSign;
        [SerializeField] GameObject _colonParent;
        [SerializeField] TextMeshProUGUI _colon;
        public TextMeshProUGUI ValueToCompre { get => _valueToCompre; }
        public GameObject ValueToCompareParent { get => _valueToCompareParent; }
        public TextMeshProUGUI MoreOrLessSign { get => _moreOrLessSign; }
        public GameObject MoreOrLessSignParent { get => _moreOrLessSignParent; }
        public TextMeshProUGUI Colon { get => _colon; }
        public GameObject ColonParent { get => _colonParent; }
        #endregion
    }
}
