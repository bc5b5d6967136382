/*
 * Builds a shape-matching statement in which each of x columns holds the same sprite twice, once
 * in a distinct color and once in grey. SetUpStatement sizes the matrix from the variation and
 * writes the column number as text into both burrows of each column. GenerateImages picks a
 * distinct sprite and color per column and queues the colored image, then the grey one, in
 * _images. When the controller raises OnUpdateBurrow, SetBurrows reads that number back, clears
 * the text, and dequeues the column's next image into a new UI Image under the burrow.
 * ResetStatement destroys those objects and empties _images, so column numbers keep matching list
 * positions in the next statement.
 */
using System.Collections.Generic;
using CategorizedSprite.Categories;
using UnityEngine;
using UnityEngine.UI;
using static UnityEngine.Object;

namespace Contents.Motors.Motor4
{
    using static Motor4Controller;
    using CategorizedSprite = global::CategorizedSprite.CategorizedSprite;

    //En: Identify the common shape.
    //Es: Identificar la forma en común.
    public class C52VariationBlock : M4VariationBlock
    {
        private const string STATEMENT_ID = "S5372";

        private Statement _statement;

        /// <summary>
        /// Pool of per-column colors. GenerateImages draws from it without repeats, so at most four
        /// columns can be colored, and the widest variation (694, four columns) uses all four.
        /// </summary>
        private readonly Color[] SHAPE_COLORS =
        {
            Color.red,
            Color.yellow,
            Color.blue,
            Color.magenta
        };

        /// <summary>
        /// Base size of a placed image, scaled by CustomImage.Size; only x and y reach sizeDelta.
        /// </summary>
        private readonly Vector3 INSTANTIATED_IMAGE_SIZE = new Vector3(200f, 150f);

        /// <summary>
        /// One entry per column, indexed by the number that SetUpStatement stores in the burrow
        /// text.
        /// </summary>
        private List<ImagePair> _images;

        /// <summary>
        /// Candidate sprites, filtered once on the first statement by GetGeometricShapes.
        /// </summary>
        List<CategorizedSprite> _categorizedSprites;

        /// <summary>
        /// Every image object that SetBurrows creates, kept so that ResetStatement can destroy
        /// them.
        /// </summary>
        private List<GameObject> _instantiatedImageObjects;
 
        protected override Statement GenerateVariation(string variation)
        {
            // The lists, the sprite filtering and the event subscription are set up once;
            // subscribing on every call would attach SetBurrows again and run it several times per
            // burrow.
            if (Dependencies.MotorController.IsFirstStatement)
            {
                _images = new List<ImagePair>();
                _instantiatedImageObjects = new List<GameObject>();

                LoadCategorizedSprites();
                Dependencies.MotorController.OnUpdateBurrow += SetBurrows;
            }

            Dependencies.MotorController.SetStatementText(STATEMENT_ID);

            // Must run before GenerateImages, which reads _statement._matrixSize.x to know how
            // many columns to fill.
            SetUpStatement(variation);

            GenerateImages();

            return _statement;
        }

        public override void ResetStatement()
        {
            // The lists are created only on the first statement, so they may still be null here.
            if(_instantiatedImageObjects != null)
            {
                foreach (GameObject gameObject in _instantiatedImageObjects)
                {
                    Destroy(gameObject);
                }

                _instantiatedImageObjects.Clear();
            }
            
            _images?.Clear();
        }

        private void SetBurrows(GameObject parent, int burrowIndex)
        {
            // The burrow text holds the column index written by SetUpStatement and is cleared so
            // the number is not displayed; if the text is not a number, int.Parse throws.
            int imageIndex = int.Parse(_statement._burrows[burrowIndex]._text);
            _statement._burrows[burrowIndex]._text = string.Empty;

            GameObject placeholderGameObject = new GameObject("CategorizedImage", typeof(Image));
            Image converedImage = placeholderGameObject.GetComponent<Image>();

            // ImagePair is a struct, so this is a copy, but its Queue is a reference shared with
            // the list entry. The first burrow of a column therefore dequeues the colored image
            // and the second the grey one, and a third burrow would throw on the empty queue.
            ImagePair imagePair = _images[imageIndex];
            CustomImage customImage = imagePair.CustomImages.Dequeue();

            RectTransform rect = converedImage.rectTransform;
            // Parented under the burrow object, with scale and position reset relative to it.
            rect.parent = parent.transform;
            rect.localScale = Vector3.one;
            rect.localPosition = Vector3.zero;
            rect.sizeDelta = INSTANTIATED_IMAGE_SIZE * customImage.Size;

            converedImage.preserveAspect = true;
            converedImage.raycastTarget = false;
            converedImage.maskable = false;
            // Kept hidden until the sprite finishes loading; CategorizedImageLoader enables it in
            // its callback.
            converedImage.enabled = false;

            _instantiatedImageObjects.Add(converedImage.gameObject);

            // The load callback delegate keeps its own reference to the image, so the loader needs
            // no variable.
            new CategorizedImageLoader(converedImage, customImage.CategorizedSprite);
            converedImage.color = customImage.Color;
        }

        private void SetUpStatement(string variation)
        {
            RelationsType relationsType;
            int x;
            int y;
            // The variation picks the column count x, and every layout has two rows. Unknown ids
            // fall back to the three-column layout of 693.
            switch (variation)
            {
                case "693":
                    relationsType = RelationsType.Matrix2x3;
                    x = 3;
                    y = 2;
                    break;
                case "694":
                    relationsType = RelationsType.Matrix2x4;
                    x = 4;
                    y = 2;
                    break;
                case "789":
                    relationsType = RelationsType.Matrix2x2;
                    x = 2;
                    y = 2;
                    break;
                default:
                    relationsType = RelationsType.Matrix2x3;
                    x = 3;
                    y = 2;
                    break;
            }

            _statement = new Statement
            {
                _matrixSize = new Vector2Int(x, y),
                _relations = Dependencies.MotorController.GenerateRelations(relationsType),
                _textSize = 20
            };

            int burrowCount = x * y;
            for (int i = 0; i < burrowCount; i++)
            {
                _statement._burrows.Add(new BurrowAttributes(""));
            }

            int burrowIndex = 0;
            // Writes each column index into two consecutive logical slots: for 694 (x = 4), slots
            // 0 to 7 receive 0,0,1,1,2,2,3,3 through BurrowPositions.
            for (int i = 0; i < x; i++)
            {
                _statement._burrows[Dependencies.MotorController.BurrowPositions[burrowIndex]]._text = i.ToString();
                burrowIndex++;
                _statement._burrows[Dependencies.MotorController.BurrowPositions[burrowIndex]]._text = i.ToString();
                burrowIndex++;
            }
        }

        private void LoadCategorizedSprites()
        {
            _categorizedSprites = GetGeometricShapes();
        }

        private List<CategorizedSprite> GetGeometricShapes()
        {
            List<CategorizedSprite> geometricImages = Dependencies.MotorController.UI.SpriteLibrary.GetSpritesByCategory<GeometricShape2DSpriteCategory>();
             
            List<CategorizedSprite> colorCustomizable = Dependencies.MotorController.UI.SpriteLibrary.GetSpritesByCategory<ColorSpriteCategory>();
            List<CategorizedSprite> series = Dependencies.MotorController.UI.SpriteLibrary.GetSpritesByCategory<SeriesSpriteCategory>();

            // Filters colorCustomizable in place before it is used in the check below.
            GetCustomizableColors(colorCustomizable);
            int i = 0;
            // Keeps a geometric shape only if it also appears in both the customizable-color list
            // and the series list. i advances only when nothing was removed, because RemoveAt
            // shifts the next element into slot i.
            while (i < geometricImages.Count)
            {
                if (!colorCustomizable.Contains(geometricImages[i]) || !series.Contains(geometricImages[i]))
                {
                    geometricImages.RemoveAt(i);
                }
                else
                {
                    i++;
                }
            }

            return geometricImages;
        }

        private void GetCustomizableColors(List<CategorizedSprite> colorCustomizable)
        {
            for (int i = 0; i < colorCustomizable.Count; i++)
            {
                for (int j = 0; j < colorCustomizable[i].Categories.Count; j++)
                {
                    // A sprite is dropped as soon as one of its ColorSpriteCategory entries is not
                    // Customizable. i-- re-examines the element shifted into slot i, and break
                    // stops scanning the removed sprite's categories.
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

        private void GenerateImages()
        {
            HashSet<CategorizedSprite> categorizedSpritesUsed = new HashSet<CategorizedSprite>();

            HashSet<Color> colors = new HashSet<Color>();

            // One image pair per column, appended to _images so that its position equals the
            // column index written by SetUpStatement, provided _images started empty.
            for (int i = 0; i < _statement._matrixSize.x; i++)
            {
                CategorizedSprite categorizedSprite;
                // Rejection sampling for a sprite not yet used in this statement; it needs at
                // least x eligible sprites, or the loop never ends.
                do
                {
                    categorizedSprite = _categorizedSprites[Random.Range(0, _categorizedSprites.Count)];
                } while (categorizedSpritesUsed.Contains(categorizedSprite));
                categorizedSpritesUsed.Add(categorizedSprite);

                Color color;

                Queue<CustomImage> customImages = new Queue<CustomImage>();

                do
                {
                    // Random.Range with int arguments excludes the upper bound, so any of the four
                    // colors can be drawn and no index falls outside the array.
                    color = SHAPE_COLORS[UnityEngine.Random.Range(0, SHAPE_COLORS.Length)];
                } while (colors.Contains(color));
                colors.Add(color);

                float size = 1f;

                // Order matters: the first burrow of the column dequeues the colored image and the
                // second burrow the grey one.
                customImages.Enqueue(new CustomImage(categorizedSprite, color, size));
                customImages.Enqueue(new CustomImage(categorizedSprite, Color.grey, size));

                _images.Add(new ImagePair(customImages));
            }
        }

        /// <summary>
        /// Holds the images still to be placed for one column.
        /// </summary>
        private struct ImagePair
        {
            public Queue<CustomImage> CustomImages { get; private set; }

            public ImagePair(Queue<CustomImage> customImages)
            {
                CustomImages = customImages;
            }
        }

        /// <summary>
        /// Immutable description of one placed image.
        /// </summary>
        private struct CustomImage
        {
            public CategorizedSprite CategorizedSprite { get; }

            public Color Color { get; }
            public float Size { get; }

            public CustomImage(CategorizedSprite categorizedSprite, Color color, float size)
            {
                CategorizedSprite = categorizedSprite;
                Color = color;
                Size = size;
            }

            /// <summary>
            /// Two images are equal when sprite, color and size all match.
            /// </summary>
            public static bool operator ==(CustomImage customImage1, CustomImage customImage2)
            {
                return customImage1.CategorizedSprite == customImage2.CategorizedSprite &&
                       customImage1.Color == customImage2.Color &&
                       customImage1.Size == customImage2.Size;
            }

            public static bool operator !=(CustomImage customImage1, CustomImage customImage2)
            {
                return !(customImage1 == customImage2);
            }
        }

        /// <summary>
        /// Assigns the sprite to the image once the asynchronous load completes, and makes the
        /// image visible only then.
        /// </summary>
        private struct CategorizedImageLoader
        {
            private Image _image;

            public CategorizedImageLoader(Image image, CategorizedSprite categorizedSprite) 
            {
                _image = image;

                // The callback is a delegate bound to this struct instance after _image is set, so
                // the copy it captures already refers to the image.
                categorizedSprite.LoadAsync(OnSpriteLoaded);
            }

            private void OnSpriteLoaded(Sprite sprite)
            {
                _image.sprite = sprite;
                _image.enabled = true;
            }
        }
    }
}
