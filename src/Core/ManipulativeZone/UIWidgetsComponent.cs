/*
 * Carries a serializable struct of inspector toggles that choose which manipulative widgets are
 * enabled, plus an option to disable color pens; the component itself has no behavior.
 */
using MyBox;
using UnityEngine;

namespace Core.ManipulativeZone
{
    public class UIWidgetsComponent : MonoBehaviour
    {
        /// <summary>
        /// Each flag is private but serialized, so it is set in the inspector and read through a
        /// matching read-only property.
        /// </summary>
        [System.Serializable]
        public struct WidgetsInputs                {
            /// <summary>
            /// Header and Space only group the toggles in the inspector and leave the stored values
            /// unchanged.
            /// </summary>
            [Header("Widgets")] 
            [SerializeField] private bool _base10;
            [SerializeField] private bool _liniaNumerica;
            [SerializeField] private bool _operacionsVerticals;
            [SerializeField] private bool _calculator;
            [SerializeField] private bool _randomNumberGenerator;
            [SerializeField] private bool _areaMultiplication;
            [SerializeField] private bool _geopla;
            [SerializeField] private bool _abacus;
            [SerializeField] private bool _numericGrid;
            [SerializeField] private bool _cityBuilder;
            
            [Header("Others")]    
            [Space(10)]
            [SerializeField] private  bool _disableColorPens;

            public bool DisableColorPens => _disableColorPens;
            public bool Base10 => _base10;
            public bool LiniaNumerica => _liniaNumerica;

            public bool OperacionsVerticals => _operacionsVerticals;

            public bool Calculator => _calculator;

            public bool RandomNumberGenerator => _randomNumberGenerator;

            public bool AreaMultiplication => _areaMultiplication;

            public bool Geopla => _geopla;

            public bool Abacus => _abacus;

            public bool NumericGrid => _numericGrid;
            public bool CityBuilder => _cityBuilder;

            /// <summary>
            /// Sets all eleven fields to allEnabled; for example, WidgetsInputs(true) makes every
            /// property return true, DisableColorPens included.
            /// </summary>
            public WidgetsInputs(bool allEnabled)
            {
                _base10 = allEnabled;
                _liniaNumerica = allEnabled;
                _operacionsVerticals = allEnabled;
                _calculator = allEnabled;
                _randomNumberGenerator = allEnabled;
                _areaMultiplication = allEnabled;
                _geopla = allEnabled;
                _abacus = allEnabled;
                _numericGrid = allEnabled;
                _cityBuilder = allEnabled;
                _disableColorPens = allEnabled;
            }
        }
    }
}
