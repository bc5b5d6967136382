/*
 * Sets up the E13 two-choice statements, where an image is shown and the player picks whether
 * randomness plays a part in it. Each call picks an entry from the resource list that differs from
 * the previous pick. For variation "407" it shows the entry's image in 350-pixel cells, and it
 * fills two options whose order is randomised while correctness follows the entry's
 * HasRandomIntervention flag.
 */
using Contents.Motors.Commons;
using Core;
using Core.TranslationModule.Components;
using System;
using UnityEngine;
using UnityEngine.UI;
using Utils;
namespace Contents.Motors.Motor1
{
    public class E13VariationBlock : VariationBlockM1
    {
        private const string ID_TRANSLATOR_STATEMENT = "S3673";
        private const string ID_INTERVENES_RANDOM = "S3705";
        private const string ID_NO_RANDOM_INTERVENES = "S3706";
        private Motor1Controller.Statement _statement;
        /// <summary>
        /// Starts at -1 so the first draw accepts any index. Later draws must differ from the
        /// previous one, which needs at least two entries for the loop to end.
        /// </summary>
        private int _idPicked = -1;
        private string _intervenesRandom;
        private string _doesntInterveRandom;
        protected override Motor1Controller.Statement GenerateVariation(string variation)
        {
            _statement = new Motor1Controller.Statement();
            int newIdPicked;
            do
            {
                newIdPicked = UnityEngine.Random.Range(0, Dependencies.Resources.E13Stataments.Length);
            } while (_idPicked == newIdPicked);
            _idPicked = newIdPicked;
            // Other variation ids return a statement with no text or images set.
            if (variation.Equals("407"))
            {
                Dependencies.MotorController.SetStatementText(ID_TRANSLATOR_STATEMENT);
                Dependencies.Resources.GridLayoutGroup.cellSize = Vector2.one * 350f;
                _statement._images = new[] { Dependencies.Resources.E13Stataments[_idPicked].StatementImage };
                SetupChoiceBoxes();
            }
            return _statement;
        }
        private void SetupChoiceBoxes()
        {
            bool correctOP1;
            // The two option labels are translated only on the first statement and are cached in
            // fields. Later calls reuse them, falling back to the translation ids when no
            // translation exists.
            if (Dependencies.MotorController.IsFirstStatement)
            {
                string t;
                bool hasTranslation;
                t = TextTranslator.GetCurrentLanguageValue(ID_INTERVENES_RANDOM, 0, out hasTranslation);
                _intervenesRandom = hasTranslation ? t : ID_INTERVENES_RANDOM;
                t = TextTranslator.GetCurrentLanguageValue(ID_NO_RANDOM_INTERVENES, 0, out hasTranslation);
                _doesntInterveRandom = hasTranslation ? t : ID_NO_RANDOM_INTERVENES;
            }
            correctOP1 = Dependencies.Resources.E13Stataments[_idPicked].HasRandomIntervention;
            // A coin flip decides which label goes in the first box. Correctness always tracks the
            // label, so the answer stays right in either order.
            if (UnityEngine.Random.value > 0.5f)
            {
                _statement._OP1Text = _intervenesRandom;
                _statement._OP1Correcta = correctOP1;
                _statement._OP2Text = _doesntInterveRandom;
                _statement._OP2Correcta = !correctOP1;
            }
            else
            {
                _statement._OP1Text = _doesntInterveRandom;
                _statement._OP1Correcta = !correctOP1;
                _statement._OP2Text = _intervenesRandom;
                _statement._OP2Correcta = correctOP1;
            }
        }
        public override void ResetStatement()
        {
            // The two-button layout is recentred before the base reset.
            Dependencies.MotorController.RecenterButtons2();
            base.ResetStatement();
        }
        /// <summary>
        /// Serializable so that each image and its flag can be set in the inspector, and the
        /// resources expose them as a list of E13Stataments.
        /// </summary>
        [Serializable]
        public struct E13Statement
        {
            [SerializeField] private Sprite _image;
            [SerializeField] private bool _random;
            public Sprite StatementImage => _image;
            public bool HasRandomIntervention => _random;
        }
    }
}
