/*
 * Builds a picture-matrix statement in which each first-row image also appears as a rotated and/or
 * mirrored copy. GenerateVariation lays out numbered burrows, and SetBurrows later swaps each
 * number for an image. SetBurrows is subscribed to OnUpdateBurrow once, on the first statement. A
 * queue of recently drawn sprites stops a sprite from coming back within a few statements. The
 * image shown is always the queue's front, which is the sprite added a few statements earlier.
 * ResetStatement destroys the created images and clears the per-column scales.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Contents.Motors.Motor4
{
    public class D67VariationBlock : M4VariationBlock
    {
        private readonly Vector3 INSTANTIATED_IMAGE_SIZE = new Vector3(160, 160);
        /// <summary>
        /// Per-column size factors indexed by column, so a matrix can be at most three wide.
        /// </summary>
        private readonly float[] IMAGE_SCALE_OFFSET = new[] { 1f, 0.4f, 0.7f };

        private const string STATEMENT_ID ="S5445";
        private const int NON_REPEATABLE_IMAGES = 5;
        private const int ROTATION_OFFSET = 180;

        private Motor4Controller.Statement _statement;

        private List<float> _imageScales = new List<float>();
        private Queue<Sprite> _randomSprites = new Queue<Sprite>();
        private List<GameObject> _instantiatedImageObjects = new List<GameObject>();

        private int _selectedImageRotation;
        private bool _hasSymmetry;

        protected override Motor4Controller.Statement GenerateVariation(string variation)
        {
            if (Dependencies.MotorController.IsFirstStatement)
                InitVariation();

            SelectRotationParameters();

            Dependencies.MotorController.SetStatementText(STATEMENT_ID);

            SetUpStatement(variation);
            InitImageScaleQueue();
            // The queue grows to NON_REPEATABLE_IMAGES + 1 and is trimmed back to five, so the new
            // sprite differs from the five before it.
            AddRandomSpriteToQueue();

            if(_randomSprites.Count > NON_REPEATABLE_IMAGES)
                _randomSprites.Dequeue();

            return _statement;
        }

        public override void ResetStatement()
        {
            _imageScales.Clear();

            foreach (var obj in _instantiatedImageObjects)
                Object.Destroy(obj);

            _instantiatedImageObjects.Clear();
        }

        /// <summary>
        /// Redraws until the sprite is not queued, so DistinguishableSprites must hold more
        /// distinct sprites than the queue does, six with five queued.
        /// </summary>
        private void AddRandomSpriteToQueue()
        {
            Sprite newSprite;

            do
            {
                newSprite = Dependencies.Resources.DistinguishableSprites[Random.Range(0,Dependencies.Resources.DistinguishableSprites.Length)];
            }
            while (_randomSprites.Contains(newSprite));

            _randomSprites.Enqueue(newSprite);
        }

        private void InitVariation()
        {
            Dependencies.MotorController.OnUpdateBurrow += SetBurrows;

            for (var i = 0; i < NON_REPEATABLE_IMAGES; i++)
                AddRandomSpriteToQueue();
        }

        private void InitImageScaleQueue()
        {
            // Appends one scale per column. Without ResetStatement clearing the list between
            // statements, it would keep growing.
            for (var i = 0; i < _statement._matrixSize.x; i++)
                _imageScales.Add(IMAGE_SCALE_OFFSET[i]);
        }

        private void SetUpStatement(string variation)
        {
            Motor4Controller.RelationsType relationType;
            var width = 2;
            var height = 2;

            // "697" gives a 2x2 matrix, "698" a 3-wide by 2-high matrix, and any other id falls
            // back to 2x2.
            if (variation is "697")
            {
                relationType = Motor4Controller.RelationsType.Matrix2x2;
                width = 2;
                height = 2;
            }
            else if (variation is "698")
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

            // Each column fills two burrow positions with i and width + i. For width 3 the
            // positions in BurrowPositions order get 0, 3, 1, 4, 2, 5. Values below width mark
            // originals and higher values mark transformed copies of the same column.
            for (var i = 0; i < width; i++)
            {
                _statement._burrows[Dependencies.MotorController.BurrowPositions[positionIndex]]._text = i.ToString();
                positionIndex++;
                _statement._burrows[Dependencies.MotorController.BurrowPositions[positionIndex]]._text = (width + i).ToString();
                positionIndex++;
            }
        }

        private void SetBurrows(GameObject parent, int burrowIndex)
        {
            // Reads the column marker written by SetUpStatement before clearing the text, so the
            // burrow shows only the image.
            var burrowValue = int.Parse(_statement._burrows[burrowIndex]._text);
 
            // Setting Burrow Text to empty
            _statement._burrows[burrowIndex]._text = string.Empty;

            var instantiatedImage = new GameObject("InstantiatedImage", typeof(Image)).GetComponent<Image>();
            SetUpImageParameters(instantiatedImage);

            // Originals keep the default orientation, and copies get the rotation and mirroring
            // chosen for this statement. Both are sized by column, so value 4 in a 3-wide matrix
            // gives column 1, scale 0.4 and a 64x64 image.
            if (burrowValue < _statement._matrixSize.x)
                SetUpRectTransformParameters(parent, instantiatedImage, 0, false, burrowValue % _statement._matrixSize.x);
                
            else
                SetUpRectTransformParameters(parent, instantiatedImage, _selectedImageRotation, _hasSymmetry, burrowValue % _statement._matrixSize.x);

            _instantiatedImageObjects.Add(instantiatedImage.gameObject);

        }

        private void SetUpImageParameters(Image instantiatedImage)
        {
            instantiatedImage.sprite = _randomSprites.Peek();
            instantiatedImage.preserveAspect = true;
            instantiatedImage.raycastTarget = false;
            instantiatedImage.maskable = false;
            instantiatedImage.enabled = true;
        }

        private void SetUpRectTransformParameters(GameObject parent, Image instantiatedImage, int rotation, bool symmetry, int optionID)
        {
            var rectTransform = instantiatedImage.rectTransform;
            rectTransform.parent = parent.transform;
            // A negative x scale mirrors the image horizontally.
            rectTransform.localScale = new Vector3(symmetry ? -1 : 1, 1f, 1f);
            rectTransform.localPosition = Vector3.zero;
            rectTransform.sizeDelta = INSTANTIATED_IMAGE_SIZE * _imageScales[optionID];
            rectTransform.eulerAngles = Vector3.forward * rotation;
        }


        /// <summary>
        /// Rotation is 0 or 180 and mirroring is on or off. The loop rejects the unchanged pair (0,
        /// off), so a copy is always 180 degrees, mirrored, or both.
        /// </summary>
        private void SelectRotationParameters()
        {
            do
            {
                _selectedImageRotation = Random.Range(0, 2) * ROTATION_OFFSET;
                _hasSymmetry = Random.Range(0, 2) == 0;
            }
            while(_selectedImageRotation == 0 && !_hasSymmetry);
        }
    }
}
