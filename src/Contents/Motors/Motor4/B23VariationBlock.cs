/*
 * Builds each Motor 4 statement for a 2x3 grid in which three burrows show geometric shapes in
 * three colors and the other three show a stain in the same colors. On the first statement it
 * subscribes SetBurrows and loads the shapes that are geometric, color-customizable and part of a
 * series. It then fills a queue with three shape sets. Every statement pushes a new set that
 * matches no queued set and drops the oldest. SetBurrows reads the set at the queue head and the
 * colors chosen by SetUpStatementColors, and ResetStatement destroys the created images and clears
 * those colors.
 */
using CategorizedSprite;
using CategorizedSprite.Categories;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Utils;
using static UnityEngine.Object;

namespace Contents.Motors.Motor4
{
    public class B23VariationBlock : M4VariationBlock
    {
        private const string STATEMENT_ID = "S5347";
        /// <summary>
        /// Number of shape sets held in the queue; a new set must differ from all of them.
        /// </summary>
        private const int NON_REPEATABLE_IMAGES = 3;
        private readonly Vector3 INSTANTIATED_IMAGE_SIZE = new Vector3(160f, 160f);

        private Motor4Controller.Statement _statement;
        /// <summary>
        /// Shape sets of three, oldest first; the head is the set shown in the current statement.
        /// </summary>
        private Queue<StatementCategorizedSprites> _queueStatementCategorizedSprites;
        private List<CategorizedSprite.CategorizedSprite> _categorizedSprites;
        private List<GameObject> _instantiatedImageObjects;
        /// <summary>
        /// One color per column, filled for each statement and cleared by ResetStatement, so
        /// indices 0 to 2 hold this statement's colors.
        /// </summary>
        private List<Color> _imageColors;

        protected override Motor4Controller.Statement GenerateVariation(string variation)
        {
            if (Dependencies.MotorController.IsFirstStatement)
            {
                // SetUpStatement must run before FillImagesQueue, since building a set reads the
                // column count from _statement.
                InitVariationBlock();
                SetUpStatement(variation);
                LoadCategorizedSprites();
                FillImagesQueue();
            }
            else
            {
                SetUpStatement(variation);
            }

            Dependencies.MotorController.SetStatementText(STATEMENT_ID);
            // Adds a new set and then drops the oldest, so the head becomes the next set in line.
            // Example: queue A, B, C becomes B, C, D, and the burrows show B.
            GetNewStatementCategorizedImages();
            SetUpStatementColors();

            return _statement;
        }

        public override void ResetStatement()
        {
            // The null checks let this run before InitVariationBlock has created the lists.
            _imageColors?.Clear();

            if (_instantiatedImageObjects != null)
            {
                foreach (GameObject imageObject in _instantiatedImageObjects)
                {
                    Destroy(imageObject);
                }
                _instantiatedImageObjects.Clear();
            }
        }

        private void InitVariationBlock()
        {
            Dependencies.MotorController.OnUpdateBurrow += SetBurrows;

            _queueStatementCategorizedSprites = new Queue<StatementCategorizedSprites>();
            _categorizedSprites = new List<CategorizedSprite.CategorizedSprite>();

            _instantiatedImageObjects = new List<GameObject>();
            _imageColors = new List<Color>();
        }

        private void SetUpStatement(string variation)
        {
            Motor4Controller.RelationsType matrixSizeType = Motor4Controller.RelationsType.Matrix2x3;
            int matrixSizeX = 3;
            int matrixSizeY = 2;

            _statement = new Motor4Controller.Statement
            {
                _matrixSize = new Vector2Int(matrixSizeX, matrixSizeY),
                _relations = Dependencies.MotorController.GenerateRelations(matrixSizeType),
                _textSize = 20
            };
            int numOfBurrows = matrixSizeX * matrixSizeY;
            for (int i = 0; i < numOfBurrows; i++)
            {
                _statement._burrows.Add(new Motor4Controller.BurrowAttributes("", null));
            }

            // Label i and label 3 + i go to consecutive entries of BurrowPositions, giving 0, 3,
            // 1, 4, 2, 5 in position order.
            int relationIndex = 0;
            for (int i = 0; i < matrixSizeX; i++)
            {
                _statement._burrows[Dependencies.MotorController.BurrowPositions[relationIndex]]._text = i.ToString();
                relationIndex++;
                _statement._burrows[Dependencies.MotorController.BurrowPositions[relationIndex]]._text = (matrixSizeX + i).ToString();
                relationIndex++;
            }
        }

        /// <summary>
        /// Turns a burrow's label back into an index and builds its image under parent. Labels 0 to
        /// 2 load shape i of the head set with a random quarter-turn; labels 3 to 5 show the stain
        /// sprite unrotated.
        /// </summary>
        private void SetBurrows(GameObject parent, int burrowIndex)
        {
            int value = int.Parse(_statement._burrows[burrowIndex]._text);
            float rotation = 0;
            _statement._burrows[burrowIndex]._text = string.Empty;

            Image image = new GameObject("InstantiatedImage", typeof(Image)).GetComponent<Image>();
            if (value < _statement._matrixSize.x)
            {
                CategorizedSprite.CategorizedSprite categorizedSprite = _queueStatementCategorizedSprites.Peek().CategorizedSprites[value];
                new CategorizedImageLoader(image, categorizedSprite);
                rotation = Random.Range(0, 4) * 90;

                // Kept hidden until CategorizedImageLoader receives the sprite.
                image.enabled = false;
            }
            else
            {
                image.sprite = Dependencies.Resources.StainSprite;
                image.enabled = true;
            }
            RectTransform rectTransform = image.rectTransform;
            rectTransform.parent = parent.transform;
            rectTransform.localScale = Vector3.one;
            rectTransform.localPosition = Vector3.zero;
            rectTransform.sizeDelta = INSTANTIATED_IMAGE_SIZE;
            rectTransform.eulerAngles = Vector3.forward * rotation;
            image.preserveAspect = true;
            image.raycastTarget = false;
            image.maskable = false;
            // A label and that label plus 3 share a color: label 4 uses color 1, the same as shape
            // 1.
            image.color = _imageColors[value % _statement._matrixSize.x];
            _instantiatedImageObjects.Add(image.gameObject);
        }

        private void FillImagesQueue()
        {
            for (int i = 0; i < NON_REPEATABLE_IMAGES; i++)
            {
                _queueStatementCategorizedSprites.Enqueue(GetUniqueStatementCategorizedSprites());
            }
        }

        /// <summary>
        /// Generates fresh sets until one compares unequal to every queued set under
        /// StatementCategorizedSprites.Equals.
        /// </summary>
        private StatementCategorizedSprites GetUniqueStatementCategorizedSprites()
        {
            StatementCategorizedSprites statementCategorizedSprites;

            do
            {
                statementCategorizedSprites = new StatementCategorizedSprites(GenerateUniqueCategorizedSpritesList());
            } while (_queueStatementCategorizedSprites.Contains(statementCategorizedSprites));

            return statementCategorizedSprites;
        }

        /// <summary>
        /// Draws three different sprites at random from _categorizedSprites by retrying repeats;
        /// the pool needs at least three sprites or the loop never ends.
        /// </summary>
        private List<CategorizedSprite.CategorizedSprite> GenerateUniqueCategorizedSpritesList()
        {
            List<CategorizedSprite.CategorizedSprite> options = new List<CategorizedSprite.CategorizedSprite>();

            for (int i = 0; i < _statement._matrixSize.x; i++)
            {
                CategorizedSprite.CategorizedSprite chosenCategorizedSprite;
                
                do
                {
                    chosenCategorizedSprite = _categorizedSprites[Random.Range(0, _categorizedSprites.Count)];
                } while (options.Contains(chosenCategorizedSprite));

                options.Add(chosenCategorizedSprite);
            }

            return options;
        }

        private void GetNewStatementCategorizedImages()
        {
            _queueStatementCategorizedSprites.Enqueue(GetUniqueStatementCategorizedSprites());
            _queueStatementCategorizedSprites.Dequeue();
        }

        /// <summary>
        /// Example with a palette of 5 colors and start index 4: the columns get indices 4, 1 and
        /// 3.
        /// </summary>
        private void SetUpStatementColors()
        {
            int colorIndex = Random.Range(0, Definitions.Colors.VARIATION_SPRITE_COLOR_PALETTE.Count);

            for (int i = 0; i < _statement._matrixSize.x; i++)
            {
                _imageColors.Add(Definitions.Colors.VARIATION_SPRITE_COLOR_PALETTE[colorIndex]);

                // Incremented of two to ensure no repetition
                colorIndex = (colorIndex + 2) % Definitions.Colors.VARIATION_SPRITE_COLOR_PALETTE.Count;
            }
        }
        
        private void LoadCategorizedSprites()
        {
            _categorizedSprites = GetGeometricShapes();
        }

        /// <summary>
        /// Keeps only the geometric shapes that are also in the customizable color list and the
        /// series list. Removing at i without advancing means the element shifted into i is checked
        /// next.
        /// </summary>
        private List<CategorizedSprite.CategorizedSprite> GetGeometricShapes()
        {
            List<CategorizedSprite.CategorizedSprite> sprites = Dependencies.MotorController.UI.SpriteLibrary.GetSpritesByCategory<GeometricShape2DSpriteCategory>();
            List<CategorizedSprite.CategorizedSprite> colorCustomizable = Dependencies.MotorController.UI.SpriteLibrary.GetSpritesByCategory<ColorSpriteCategory>();
            List<CategorizedSprite.CategorizedSprite> series = Dependencies.MotorController.UI.SpriteLibrary.GetSpritesByCategory<SeriesSpriteCategory>();

            GetCustomizableColors(colorCustomizable);

            for (int i = 0; i < sprites.Count; )
            {
                if (!colorCustomizable.Contains(sprites[i]) || !series.Contains(sprites[i]))
                {
                    sprites.RemoveAt(i);
                }
                else
                {
                    i++;
                }
            }

            return sprites;
        }

        /// <summary>
        /// Removes in place every sprite that has a ColorSpriteCategory whose ColorType is not
        /// Customizable; sprites without such a category stay. The i-- after RemoveAt revisits
        /// index i, now holding the next sprite, and break leaves the category loop for the removed
        /// sprite.
        /// </summary>
        private void GetCustomizableColors(List<CategorizedSprite.CategorizedSprite> colorCustomizable)
        {
            for (int i = 0; i < colorCustomizable.Count; i++)
            {
                for (int j = 0; j < colorCustomizable[i].Categories.Count; j++)
                {
                    if (colorCustomizable[i].Categories[j] is ColorSpriteCategory colorSpriteCategory
                        && colorSpriteCategory.ColorType != ColorSpriteCategory.ColorTag.Customizable)
                    {
                        colorCustomizable.RemoveAt(i);
                        i--;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Stores the image before starting LoadAsync so the callback's copy of this struct can set
        /// and enable it when the sprite arrives.
        /// </summary>
        private struct CategorizedImageLoader
        {
            private Image _image;

            public CategorizedImageLoader(Image image, CategorizedSprite.CategorizedSprite categorizedSprite)
            {
                _image = image;
                categorizedSprite.LoadAsync(OnSpriteLoaded);
            }

            private void OnSpriteLoaded(Sprite sprite)
            {
                _image.sprite = sprite;
                _image.enabled = true;
            }
        }

        private struct StatementCategorizedSprites
        {
            public List<CategorizedSprite.CategorizedSprite> CategorizedSprites { get; }

            public StatementCategorizedSprites(List<CategorizedSprite.CategorizedSprite> categorizedSprites)
            {
                CategorizedSprites = categorizedSprites;
            }

            /// <summary>
            /// True when every sprite of obj has a sprite with the same TargetSprite in this set.
            /// Order does not matter, so sets {a, b, c} and {c, a, b} are equal. The cast throws if
            /// obj is not this struct type.
            /// </summary>
            public override bool Equals(object obj)
            {
                StatementCategorizedSprites statementCategorizedSprites = (StatementCategorizedSprites)obj;

                for (int i = 0; i < statementCategorizedSprites.CategorizedSprites.Count; i++)
                {
                    bool invalid = false;

                    for (int j = 0; j < CategorizedSprites.Count; j++)
                    {
                        if (statementCategorizedSprites.CategorizedSprites[i].TargetSprite == CategorizedSprites[j].TargetSprite)
                        {
                            invalid = true;
                        }
                    }

                    if (!invalid)
                    {
                        return false;
                    }
                }

                return true;
            }
        }
    }
}
