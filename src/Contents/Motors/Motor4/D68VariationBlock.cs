/*
 * Builds a matrix statement from related image pairs. Burrows in the first row show a pair's first
 * sprite, and those in the second row show its second sprite, with one size per column. The first
 * statement subscribes SetBurrows to OnUpdateBurrow and seeds a two-entry queue of distinct pairs.
 * Each statement then adds a fresh pair and drops the oldest. The pair displayed is the queue's
 * front, so consecutive statements show different pairs. ResetStatement destroys the images that
 * SetBurrows created.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;


namespace Contents.Motors.Motor4
{
    public class D68VariationBlock : M4VariationBlock
    {
        private readonly Vector3 INSTANTIATED_IMAGE_SIZE = new(160, 160);
        /// <summary>
        /// Size factor for each column, indexed by burrow value modulo width.
        /// </summary>
        private readonly List<float> IMAGE_SCALES = new() { 1f, 0.4f, 0.7f };
        
        private const string STATEMENT_ID ="S5445";
        private const float IMAGE_SCALE_OFFSET = 0.3f;
        private const int NON_REPEATABLE_IMAGES = 2;

        private Motor4Controller.Statement _statement;

        private Queue<M4ResourcesManager.ImagePair> _imagePairs;
        private List<GameObject> _instantiatedImageObjects;

        protected override Motor4Controller.Statement GenerateVariation(string variation)
        {
            if (Dependencies.MotorController.IsFirstStatement)
            {
                InitVariationBlock();
                FillImagePairs();
            }

            Dependencies.MotorController.SetStatementText(STATEMENT_ID);

            SetUpStatement(variation);
            SelectNewImagePair();

            return _statement;
        }

        public override void ResetStatement()
        {
            // The list exists only after InitVariationBlock has run on a first statement, so a
            // reset before that is skipped.
            if (_instantiatedImageObjects is not null)
            {
                foreach (var obj in _instantiatedImageObjects)
                    Object.Destroy(obj);

                _instantiatedImageObjects.Clear();
            }
        }

        private void InitVariationBlock()
        {
            Dependencies.MotorController.OnUpdateBurrow += SetBurrows;
            _imagePairs = new Queue<M4ResourcesManager.ImagePair>();
            _instantiatedImageObjects = new List<GameObject>();
        }

        private void SetBurrows(GameObject parent, int burrowIndex)
        {
            // Getting the burrow value
            var burrowValue = int.Parse(_statement._burrows[burrowIndex]._text);
 
            // Setting Burrow Text to empty
            _statement._burrows[burrowIndex]._text = string.Empty;

            var instantiatedImage = new GameObject("InstantiatedImage", typeof(Image)).GetComponent<Image>();
            SetUpImageParameters(instantiatedImage, burrowValue);
            SetUpRectTransformParameters(parent, instantiatedImage, burrowValue);
            _instantiatedImageObjects.Add(instantiatedImage.gameObject);
        }

        private void SetUpImageParameters(Image instantiatedImage, int optionID)
        {
            var imagePair = _imagePairs.Peek();
            // Values below width are first-row markers and take FirstSprite, and the rest take
            // SecondSprite.
            instantiatedImage.sprite = optionID < _statement._matrixSize.x ? imagePair.FirstSprite : imagePair.SecondSprite;
            instantiatedImage.preserveAspect = true;
            instantiatedImage.raycastTarget = false;
            instantiatedImage.maskable = false;
            instantiatedImage.enabled = true;
        }

        private void SetUpRectTransformParameters(GameObject parent, Image instantiatedImage, int optionID)
        {
            var rectTransform = instantiatedImage.rectTransform;
            rectTransform.parent = parent.transform;
            rectTransform.localScale = Vector3.one;
            rectTransform.localPosition = Vector3.zero;
            // The modulo maps both rows of a column to one scale: in a 2-wide matrix, value 3 maps
            // to column 1 and gives 160 × 0.4 = 64.
            rectTransform.sizeDelta = INSTANTIATED_IMAGE_SIZE * IMAGE_SCALES[optionID % _statement._matrixSize.x];
            rectTransform.eulerAngles = Vector3.forward;
        }

        private void SetUpStatement(string variation)
        {
            Motor4Controller.RelationsType relationType;
            var width = 2;
            var height = 2;

            // "717" gives 2x2 and "718" gives a 3-wide by 2-high matrix, and other ids fall back
            // to 2x2.
            if (variation == "717")
            {
                relationType = Motor4Controller.RelationsType.Matrix2x2;
                width = 2;
                height = 2;
            }
            else if (variation == "718")
            {
                relationType = Motor4Controller.RelationsType.Matrix2x3;
                width = 3;
                height = 2;
            }
            else
            {
                relationType = Motor4Controller.RelationsType.Matrix2x2;
            }

            _statement = new Motor4Controller.Statement
            {
                _matrixSize = new Vector2Int(width, height),
                _relations = Dependencies.MotorController.GenerateRelations(relationType),
                _textSize = 20
            };
            
            var burrowCount = width * height;

            for (var i = 0; i < burrowCount; i++)
                _statement._burrows.Add(new Motor4Controller.BurrowAttributes(""));

            var positionIndex = 0;

            // Writes i and width + i into consecutive burrow positions, so a 2-wide matrix gets 0,
            // 2, 1, 3. SetBurrows later reads these values to pick a sprite and a scale.
            for (var i = 0; i < width; i++)
            {
                _statement._burrows[Dependencies.MotorController.BurrowPositions[positionIndex]]._text = i.ToString();
                positionIndex++;
                _statement._burrows[Dependencies.MotorController.BurrowPositions[positionIndex]]._text = (width + i).ToString();
                positionIndex++;
            }
        }
        
        private void FillImagePairs()
        {
            for (var i = 0; i < NON_REPEATABLE_IMAGES; i++)
            {
                var imagePair = GetUniqueImagePair();
                _imagePairs.Enqueue(imagePair);
            }
        }

        /// <summary>
        /// Enqueues before dequeuing, so the new pair is checked against both queued pairs. After
        /// seeding [A, B], the queue becomes [B, C] and B is shown.
        /// </summary>
        private void SelectNewImagePair()
        {
            var newImagePair = GetUniqueImagePair();
            _imagePairs.Enqueue(newImagePair);
            _imagePairs.Dequeue();
        }

        /// <summary>
        /// Redraws until the pair is not queued, so RelatedImagePairs must hold at least three
        /// distinct pairs, or the loop never ends.
        /// </summary>
        private M4ResourcesManager.ImagePair GetUniqueImagePair()
        {
            M4ResourcesManager.ImagePair newImagePair;

            do
            {
                newImagePair = Dependencies.Resources.RelatedImagePairs[Random.Range(0, Dependencies.Resources.RelatedImagePairs.Length)];
            }
            while (_imagePairs.Contains(newImagePair));

            return newImagePair;
        }
    }
}
