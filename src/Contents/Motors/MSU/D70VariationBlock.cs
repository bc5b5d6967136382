/*
 * Builds each round of a D70 exercise: the statement asks for the shortest or the longest image,
 * and every button shows the same sprite stretched to a different length. OnVariationInit picks
 * the option count and pivot mode for the current variation. Generate then picks the length type
 * and the correct button, takes the next sprite from a shuffled queue, and starts a coroutine that
 * places the images at the end of the frame. The correct button gets the smallest or largest
 * proportion, and the other buttons get the remaining proportions at random. The orientation
 * handlers rotate, pivot and stretch each image so it grows from the button's anchor.
 */
using System.Collections;
using System.Collections.Generic;
using Contents.Motors.MSU.D70;
using Contents.Motors.Shared;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Utils;

namespace Contents.Motors.MSU
{
    public class D70VariationBlock : MSUVariationBlock
    {
        private enum StatementLengthType
        {
            Shortest,
            Longest
        }

        /// <summary>
        /// Gap in UI units between the image and the button edges. CalculateImageSize subtracts it
        /// twice from the button width, and it is added once to the x offset when images are pinned
        /// left.
        /// </summary>
        private const float BUTTON_PADDING = 25;

        private readonly BackgroundConfiguration _backgroundConfiguration = new BackgroundConfiguration(BackgroundConfiguration.CompositionType.Bubbles);
        private readonly InterfaceConfiguration _interfaceConfiguration = new InterfaceConfiguration(false);
        /// <summary>
        /// Maps each length type to the statement text key that SetStatementText returns.
        /// </summary>
        private readonly Dictionary<StatementLengthType, string> _lengthStatements = new Dictionary<StatementLengthType, string>
        {
            [StatementLengthType.Longest] = "S898",
            [StatementLengthType.Shortest] = "S899",
        };

        /// <summary>
        /// Stretch factors keyed by StatementOptionsAmount. Both option counts used in
        /// InitializeDictionaries (2 and 3) have an entry, and each list holds one factor per
        /// button.
        /// </summary>
        private readonly Dictionary<int, List<float>> _spriteProportions = new Dictionary<int, List<float>>
        {
            [2] = new List<float>
            {
                .4f,
                1f
            },
            [3] = new List<float>
            {
                .33f,
                .66f,
                1f
            }
        };

        /// <summary>
        /// Index into the buttons list. Generate chooses it, and the coroutine reads it later to
        /// find the correct button.
        /// </summary>
        private int _correctButton;
        private int _lengthsAmount;
        private D70StatementParameters _statementParameters;
        private StatementLengthType _statementLength;
        /// <summary>
        /// Starts as Shortest (the enum default), so the first round is always Longest; with only
        /// two length types, rounds then alternate.
        /// </summary>
        private StatementLengthType _previousStatementLength;
        private OrientedSprite _previousStatementSprite;
        private List<OrientedSprite> _availableSprites = new List<OrientedSprite>();
        /// <summary>
        /// Sprites still to show before the list is reshuffled.
        /// </summary>
        private Queue<OrientedSprite> _spritesToDisplay = new Queue<OrientedSprite>();
        private Dictionary<int, D70StatementParameters> _d70StatementParameters;

        /// <summary>
        /// Maps each orientation to the handler that rotates, pivots and stretches an image for it.
        /// It is filled in InitializeDictionaries.
        /// </summary>
        private Dictionary<OrientedSprite.Orientation, UnityAction<RectTransform, float>> _orientationTransformations;

        protected override void OnVariationInit()
        {
            // Counts the length types (2), so Random.Range's exclusive upper bound covers all of
            // them.
            _lengthsAmount = System.Enum.GetNames(typeof(StatementLengthType)).Length;
            _availableSprites = Dependencies.D70SpritesList.UsedSprites;
            InitializeDictionaries();
            // Throws if the current variation is not a key set in InitializeDictionaries. It is
            // assigned before base.OnVariationInit, so any Configure call made from there finds it
            // set.
            _statementParameters = _d70StatementParameters[Dependencies.MotorController.CurrentVariation];
            base.OnVariationInit();
        }

        public override InterfaceConfiguration ConfigureInterface()
        {
            return _interfaceConfiguration;
        }

        public override ButtonsConfiguration ConfigureButtons()
        {
            return new ButtonsConfiguration(MSUButtonHandler.ButtonType.RectangularVerticalBigCentered,
                _statementParameters.StatementOptionsAmount);
        }

        public override BackgroundConfiguration ConfigureBackground()
        {
            return _backgroundConfiguration;
        }

        public override StepsConfiguration ConfigureSteps()
        {
            // Steps and helps follow the option count: 3 options give 1 step and 0 helps, and 2
            // options give 0 steps and -1 helps.
            var steps = _statementParameters.StatementOptionsAmount - 2;
            var helps = steps - 1;
            return new StepsConfiguration(steps, helps);
        }

        public override int Generate(List<MSUButton> buttons)
        {
            SetStatementLength();
            // ConfigureButtons makes the button count equal StatementOptionsAmount, so this index
            // picks one of 2 or 3 buttons.
            _correctButton = Random.Range(0, buttons.Count);

            var statementSprite = HandleStatementSprite();

            // The images are placed later by the coroutine, so the correct index is returned
            // before they exist.
            Dependencies.CoroutineHolder.StartCoroutine(SetButtonsImages(buttons, statementSprite));

            return _correctButton;
        }

        public override StatementText SetStatementText()
        {
            return new StatementText(_lengthStatements[_statementLength]);
        }

        public override void Help(bool calledByHelper)
        {
            
        }

        public override void ButtonsHelp(bool calledByHelper)
        {
            HelpController.HidePressedButton();
        }

        public override void Reset()
        {

        }

        private void SetStatementLength()
        {
            do
            {
                // Rerolls until the type differs from the previous round's type.
                _statementLength = (StatementLengthType)Random.Range(0, _lengthsAmount);
            }
            while (_statementLength == _previousStatementLength);

            _previousStatementLength = _statementLength;
        }

        private void SetImageInButton(MSUButton button, OrientedSprite sprite, float size)
        {
            // Each call instantiates a new sliced image under the button's InstantiationParent.
            var image = Object.Instantiate(Dependencies.D70SlicedImage, button.InstantiationParent);
            image.sprite = sprite.Sprite;
            image.type = Image.Type.Sliced;
            var imageTransform = image.rectTransform;

            // The size is set before the orientation handlers run, because they scale this
            // sizeDelta along the image's length axis.
            imageTransform.sizeDelta = CalculateImageSize(button, sprite);

            SetImageTransformations(imageTransform, sprite.SpriteOrientation, size);
        }
        private IEnumerator SetButtonsImages(List<MSUButton> buttons, OrientedSprite sprite)
        {
            // Waits until the end of the frame, so the button rect sizes read in
            // CalculateImageSize are taken after that frame's other updates.
            yield return new WaitForEndOfFrame();

            List<float> availableSizes = _spriteProportions[_statementParameters.StatementOptionsAmount];
            List<float> usedSizes = new List<float>();

            // Example with 3 options and Longest: the correct button gets 1, and the other two
            // buttons get .33 and .66 in random order.
            float correctSize = CorrectSize(availableSizes);
            SetImageInButton(buttons[_correctButton], sprite, correctSize);

            usedSizes.Add(correctSize);

            foreach(MSUButton button in buttons)
            {
                // Compares references to skip the button that already has its image.
                if(button == buttons[_correctButton])
                    continue;

                // Draws a proportion not yet used, so every button's length is distinct.
                float currentRandomSize = GetRandomSize(usedSizes, availableSizes);

                SetImageInButton(button, sprite, currentRandomSize);

                usedSizes.Add(currentRandomSize);
            }
        }

        private void SetImageTransformations(RectTransform imageTransform, OrientedSprite.Orientation orientation, float size)
        {
            // The handler runs before the anchors are set. It decides the rotation, the pivot and
            // which sizeDelta axis is scaled.
            _orientationTransformations[orientation].Invoke(imageTransform, size);

            // Both anchors share one point, so sizeDelta is the image's absolute size rather than
            // a stretch relative to the button.
            imageTransform.anchorMax = imageTransform.anchorMin = _statementParameters.AnchorPosition;
            if (_statementParameters.PivotPosition != D70StatementParameters.PivotPositionType.Left)
                return;

            // With left pivots the image starts at the button's left-middle anchor, and this
            // shifts it right by the padding. Centred images keep their position.
            var currentAnchoredPosition = imageTransform.anchoredPosition;
            imageTransform.anchoredPosition = new Vector2(
                    currentAnchoredPosition.x + BUTTON_PADDING,
                    currentAnchoredPosition.y);
        }

        private void OrientationUpTransformations(RectTransform imageTransform, float size)
        {
            // Rotates 90 degrees clockwise so the image's local up points right. With left pivots,
            // the bottom-centre pivot makes the image extend rightward from the anchor. Local
            // height is the length axis, so only it is scaled.
            imageTransform.Rotate(Vector3.forward * -90);
            imageTransform.pivot = _statementParameters.PivotPosition == D70StatementParameters.PivotPositionType.Left
                ? new Vector2(.5f, 0)
                : Vector2.one * .5f;

            var currentSize = imageTransform.sizeDelta;
            imageTransform.sizeDelta = new Vector2(currentSize.x, currentSize.y * size);
        }

        private void OrientationDownTransformations(RectTransform imageTransform, float size)
        {
            // Rotates 90 degrees counter-clockwise so local down points right. The top-centre
            // pivot makes the image extend rightward, and local height is scaled.
            imageTransform.Rotate(Vector3.forward * 90);
            imageTransform.pivot = _statementParameters.PivotPosition == D70StatementParameters.PivotPositionType.Left
                ? new Vector2(.5f, 1)
                : Vector2.one * .5f;

            var currentSize = imageTransform.sizeDelta;
            imageTransform.sizeDelta = new Vector2(currentSize.x, currentSize.y * size);
        }

        private void OrientationLeftTransformations(RectTransform imageTransform, float size)
        {
            // Pivots on the right-middle edge and scales the width. It then flips the image around
            // Y, so the mirrored image extends to the right of the pivot.
            imageTransform.pivot = _statementParameters.PivotPosition == D70StatementParameters.PivotPositionType.Left
                ? new Vector2(1, .5f)
                : Vector2.one * .5f;

            var currentSize = imageTransform.sizeDelta;
            imageTransform.sizeDelta = new Vector2(currentSize.x * size, currentSize.y);

            imageTransform.Rotate(Vector3.up * 180);
        }

        private void OrientationRightTransformations(RectTransform imageTransform, float size)
        {
            // No rotation is needed here. The left-middle pivot already makes the image extend
            // rightward, and the width is scaled.
            imageTransform.pivot = _statementParameters.PivotPosition == D70StatementParameters.PivotPositionType.Left
                ? new Vector2(0, .5f)
                : Vector2.one * .5f;

            var currentSize = imageTransform.sizeDelta;
            imageTransform.sizeDelta = new Vector2(currentSize.x * size, currentSize.y);
        }

        private Vector2 CalculateImageSize(MSUButton button, OrientedSprite sprite)
        {
            // Returns the local size before stretching. For Up and Down, local height runs across
            // the button after rotation, so height is the button width minus both paddings. The
            // width expression reduces to the sprite's pixel width, capped at the button height.
            // Example: a 400x200 button with a 300x100 Up sprite gives height 350 and width
            // min(300, 200) = 200. Left and Right swap the axes: width is the button width minus
            // 50, and height is the sprite's pixel height capped at the button height.
            var parentSize = button.Image.rectTransform.rect.size;
            var spriteProportion = new Vector2(
                    sprite.Sprite.rect.width / sprite.Sprite.rect.height,
                    sprite.Sprite.rect.height / sprite.Sprite.rect.width);

            float calculatedSpriteWidth;
            float calculatedSpriteHeight;

            if (sprite.SpriteOrientation == OrientedSprite.Orientation.Up ||
                sprite.SpriteOrientation == OrientedSprite.Orientation.Down)
            {
                calculatedSpriteHeight = parentSize.x - BUTTON_PADDING * 2;
                calculatedSpriteWidth = Mathf.Min(calculatedSpriteHeight * spriteProportion.x / (calculatedSpriteHeight / sprite.Sprite.rect.height), parentSize.y);
            }
            else
            {
                calculatedSpriteWidth = parentSize.x - BUTTON_PADDING * 2;
                calculatedSpriteHeight = Mathf.Min(calculatedSpriteWidth * spriteProportion.y / (calculatedSpriteWidth / sprite.Sprite.rect.width), parentSize.y);
            }
            return new Vector2(calculatedSpriteWidth, calculatedSpriteHeight);
        }

        private OrientedSprite HandleStatementSprite()
        {
            // Each sprite is shown once per pass before a new shuffle refills the queue.
            // ShuffleList receives a copy, not the asset's own list. An empty sprite list makes
            // Dequeue throw.
            if (_spritesToDisplay.Count != 0)
                return _spritesToDisplay.Dequeue();
            var shuffledList = UtilFunctions.ShuffleList(new List<OrientedSprite>(_availableSprites));
            foreach (var sprite in shuffledList)
                _spritesToDisplay.Enqueue(sprite);
            return _spritesToDisplay.Dequeue();
        }

        private float GetRandomSize(List<float> usedSizes, List<float> availableSizes)
        {
            float currentRandomSize;
            // Rerolls until it finds a proportion not in usedSizes. Callers add each result to
            // usedSizes, so when there are as many buttons as proportions, every value is used
            // once.
            do
            {
                currentRandomSize = availableSizes[Random.Range(0, availableSizes.Count)];
            }
            while (usedSizes.Contains(currentRandomSize));

            return currentRandomSize;
        }

        private float CorrectSize(List<float> availableSizes)
        {
            // Shortest maps to the smallest proportion and Longest to the largest. The final
            // return covers any other enum value.
            switch (_statementLength)
            {
                case StatementLengthType.Shortest:
                    return Mathf.Min(availableSizes.ToArray());
                case StatementLengthType.Longest:
                    return Mathf.Max(availableSizes.ToArray());
            }
            return Mathf.Min(availableSizes.ToArray());
        }

        private void InitializeDictionaries()
        {
            // Maps variation ids to an option count and a pivot mode. Variation ids not listed
            // here have no parameters.
            _d70StatementParameters = new Dictionary<int, D70StatementParameters>
            {
                [740] = new D70StatementParameters(2, D70StatementParameters.PivotPositionType.Left),
                [741] = new D70StatementParameters(3, D70StatementParameters.PivotPositionType.Left),
                [742] = new D70StatementParameters(2, D70StatementParameters.PivotPositionType.Center),
                [794] = new D70StatementParameters(3, D70StatementParameters.PivotPositionType.Center)
            };

            _orientationTransformations = new Dictionary<OrientedSprite.Orientation, UnityAction<RectTransform, float>>
            {
                [OrientedSprite.Orientation.Up] = OrientationUpTransformations,
                [OrientedSprite.Orientation.Down] = OrientationDownTransformations,
                [OrientedSprite.Orientation.Left] = OrientationLeftTransformations,
                [OrientedSprite.Orientation.Right] = OrientationRightTransformations
            };
        }
    }
}
