/*
 * Builds each Motor 4 statement for a 2x3 burrow grid and later fills the burrows with pictures.
 * GenerateVariation picks the content by variation code and labels the six burrows 0 to 5:
 * procedurally varied sprites for "777" and "778", Tetris pieces for "779", and category pictures
 * for "776" or any other code. SetBurrows is subscribed to the controller's OnUpdateBurrow on the
 * first statement. It turns each label back into an index and places the matching picture under
 * the burrow. ResetStatement destroys the objects made for one statement before the next one is
 * generated.
 */
using Contents.Motors.Commons.RandomSpriteGenerator;
using Contents.Motors.Commons.RandomTetrisShape;
using CategorizedSprite;
using CategorizedSprite.Categories;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Utils;
using static UnityEngine.Object;

namespace Contents.Motors.Motor4
{
    public class B21VariationBlock : M4VariationBlock
    {
        /// <summary>
        /// Scale applied to sprite and Tetris clones placed in a burrow, relative to the burrow
        /// object.
        /// </summary>
        private const float SHAPE_SCALE = 0.8f;

        /// <summary>
        /// One of these four colors is drawn per "779" statement and shared by all six pieces.
        /// </summary>
        private readonly Color[] TETRIS_SHAPE_COLORS = new Color[]
        {
            new Color(0.7f, 0.98f, 0.15f),
            new Color(0.21f, 0.82f, 0.88f),
            new Color(0.78f, 0.36f, 1f),
            new Color(1f, 0.42f, 0.77f)
        };

        /// <summary>
        /// Width and height used as the sizeDelta of the picture created for "776" burrows; the z
        /// part is dropped when it is assigned to the Vector2 sizeDelta.
        /// </summary>
        private readonly Vector3 INSTANTIATED_IMAGE_SIZE = new Vector3(200f, 150f);

        private Motor4Controller.Statement _statement;
        private List<CategorizedSprite.CategorizedSprite> _categorizedSprites;
        /// <summary>
        /// Pictures per category, filled from the sprite library on the first statement; the empty
        /// lists only hold the keys until LoadImagesLists replaces them.
        /// </summary>
        private Dictionary<SpriteType, List<CategorizedSprite.CategorizedSprite>> _spritesContainer = new Dictionary<SpriteType, List<CategorizedSprite.CategorizedSprite>>()
        {
            [SpriteType.QuotidianObjects] = new List<CategorizedSprite.CategorizedSprite>(),
            [SpriteType.Animals] = new List<CategorizedSprite.CategorizedSprite>(),
            [SpriteType.Plants] = new List<CategorizedSprite.CategorizedSprite>(),
            [SpriteType.Fruits] = new List<CategorizedSprite.CategorizedSprite>(),
        };

        /// <summary>
        /// The three sprites shown for "777"/"778": the base sprite first, then its variants, so
        /// entry i is the picture for column i.
        /// </summary>
        private List<RandomSprite> _randomSprites = new List<RandomSprite>();
        /// <summary>
        /// Clones placed into burrows, kept so ResetStatement can destroy them.
        /// </summary>
        private List<RandomSprite> _burrowRandomSprites = new List<RandomSprite>();

        /// <summary>
        /// For "779": three original pieces followed by three rotated clones, indexed by burrow
        /// label 0 to 5. These are destroyed at the start of the next "779" statement, not by
        /// ResetStatement.
        /// </summary>
        private List<RandomTetrisShape> _tetrisShapes = new List<RandomTetrisShape>();
        private List<RandomTetrisShape> _burrowTetrisShapes = new List<RandomTetrisShape>();

        private List<GameObject> _instantiatedImageObjects = new List<GameObject>();

        private string _variation;
        /// <summary>
        /// Index into the chosen prefab deck, reused so every variant comes from the same prefab as
        /// the base sprite.
        /// </summary>
        private int _randomSpriteId;
        /// <summary>
        /// Category for "776", advanced by one per statement so consecutive statements use
        /// different categories.
        /// </summary>
        private SpriteType _spriteType;

        protected override Motor4Controller.Statement GenerateVariation(string variation)
        {
            // First statement only: picks the starting category, loads the category lists and
            // subscribes SetBurrows, so the handler is attached once.
            if (Dependencies.MotorController.IsFirstStatement)
            {
                InitVariation();
            }

            _variation = variation;

            // Reset for every statement; only the "776" path fills it again.
            _categorizedSprites = new List<CategorizedSprite.CategorizedSprite>();

            Dependencies.MotorController.SetStatementText("S5436");
            Motor4Controller.Relations[] relations;
            int matrixSizeRows;
            int matrixSizeColumns;
            switch (variation)
            {
                case "777":
                case "778":
                    {
                        matrixSizeRows = 2;
                        matrixSizeColumns = 3;
                        relations = Dependencies.MotorController.GenerateRelations(Motor4Controller.RelationsType.Matrix2x3);

                        GameObject[] randomSpritePrefabsDeck = (_variation == "777")
                            ? Dependencies.Resources.RandomSpritesPalette
                            : Dependencies.Resources.RandomSpritesShape;

                        // Random.Range with ints excludes the upper bound, so any prefab in the
                        // deck can be chosen.
                        _randomSpriteId = Random.Range(0, randomSpritePrefabsDeck.Length);
                        RandomSprite randomSprite = randomSpritePrefabsDeck[_randomSpriteId].InstantiateAndGet<RandomSprite>();
                        randomSprite.Init();
                        randomSprite.Randomize();
                        _randomSprites.Add(randomSprite);

                        // "777" keeps the shape and varies colors; "778" keeps colors and varies
                        // the shape. After this the list holds three sprites, one per column.
                        GenerateNewSprites(randomizeType: (_variation == "777") ? RandomizeType.Palette : RandomizeType.Shape, randomSprite, _randomSprites, randomSpritePrefabsDeck);
                    }
                break;
                case "779":
                    {
                        matrixSizeRows = 2;
                        matrixSizeColumns = 3;
                        relations = Dependencies.MotorController.GenerateRelations(Motor4Controller.RelationsType.Matrix2x3);

                        foreach (RandomTetrisShape tetrisShape in _tetrisShapes)
                        {
                            Destroy(tetrisShape.gameObject);
                        }
                        // Returns six pieces: three distinct shapes plus one rotated copy of each.
                        _tetrisShapes = GenerateRandomTetrisShapes(3);
                    }
                break;
                case "776":
                default:
                    {
                        matrixSizeRows = 2;
                        matrixSizeColumns = 3;
                        relations = Dependencies.MotorController.GenerateRelations(Motor4Controller.RelationsType.Matrix2x3);
                    
                        // Cycles through the four categories, wrapping after the last: Fruits (3)
                        // + 1 = 4, and 4 % 4 = 0 gives QuotidianObjects.
                        _spriteType = (SpriteType)(((int)_spriteType + 1) % (int)SpriteType.Max);
                        // Three pictures, one per column.
                        _categorizedSprites = GetCategorizedSprites(_spriteType, matrixSizeColumns);
                    }
                break;
            }

            int numberOfBurrows = matrixSizeColumns * matrixSizeRows;
            _statement = new Motor4Controller.Statement
            {
                _matrixSize = new Vector2Int(matrixSizeColumns, matrixSizeRows),
                _relations = relations,
                _textSize = 50,
            };
            // Six empty burrows are created first so the labelling loop below can write to any
            // position.
            for (int i = 0; i < numberOfBurrows; i++)
            {
                _statement._burrows.Add(new Motor4Controller.BurrowAttributes("", null));
            }

            // Each column i writes label i and label 3 + i into the next two entries of
            // BurrowPositions, so the positions receive 0, 3, 1, 4, 2, 5. A label below 3 and that
            // label plus 3 map to the same column in SetBurrows.
            int relationIndex = 0;
            for (int i = 0; i < matrixSizeColumns; i++)
            {
                _statement._burrows[Dependencies.MotorController.BurrowPositions[relationIndex]]._text = i.ToString();
                relationIndex++;
                _statement._burrows[Dependencies.MotorController.BurrowPositions[relationIndex]]._text = (matrixSizeColumns + i).ToString();
                relationIndex++;
            }

            return _statement;
        }

        /// <summary>
        /// Destroys the burrow clones, the statement sprites and the category pictures, and empties
        /// their lists so the next statement starts from none.
        /// </summary>
        public override void ResetStatement()
        {
            foreach (RandomSprite burrowImage in _burrowRandomSprites)
            {
                Destroy(burrowImage.gameObject);
            }
            _burrowRandomSprites.Clear();

            foreach (RandomTetrisShape burrowTetrisShape in _burrowTetrisShapes)
            {
                Destroy(burrowTetrisShape.gameObject);
            }
            _burrowTetrisShapes.Clear();

            foreach (RandomSprite statementImage in _randomSprites)
            {
                Destroy(statementImage.gameObject);
            }
            _randomSprites.Clear();

            foreach (GameObject imageObject in _instantiatedImageObjects)
            {
                Destroy(imageObject);
            }
            _instantiatedImageObjects.Clear();
        }

        private void InitVariation()
        {
            _spriteType = (SpriteType)(Random.Range(0, (int)SpriteType.Max));

            LoadImagesLists();

            Dependencies.MotorController.OnUpdateBurrow += SetBurrows;
        }

        /// <summary>
        /// Called by the controller with a burrow object and its index. It reads the numeric label
        /// GenerateVariation wrote and clears the text so only the picture shows. It then creates
        /// the picture for the current variation under parent. Relies on _statement and _variation
        /// from the latest GenerateVariation call.
        /// </summary>
        private void SetBurrows(GameObject parent, int burrowIndex)
        {
            int value = int.Parse(_statement._burrows[burrowIndex]._text);
            _statement._burrows[burrowIndex]._text = string.Empty;

            switch (_variation)
            {
                case "777":
                case "778":
                {
                    // value % 3 picks the column: labels 1 and 4 both clone sprite 1, so each
                    // column shows the same sprite twice.
                    RandomSprite burrowRandomSprite = _randomSprites[value % _statement._matrixSize.x].gameObject.InstantiateAndGet<RandomSprite>();
                    Transform burrowRandomSpriteTransform = burrowRandomSprite.transform;
                    burrowRandomSpriteTransform.parent = parent.transform;
                    burrowRandomSpriteTransform.localScale = Vector3.one * SHAPE_SCALE;
                    burrowRandomSpriteTransform.localPosition = Vector3.zero;
                    _burrowRandomSprites.Add(burrowRandomSprite);
                }
                break;
                case "779":
                {
                    // The label indexes all six pieces directly: labels 0 to 2 get the originals,
                    // 3 to 5 their rotated copies.
                    RandomTetrisShape burrowRandomTetrisShape = _tetrisShapes[value].gameObject.InstantiateAndGet<RandomTetrisShape>();
                    Transform burrowRandomTetrisShapeTransform = burrowRandomTetrisShape.transform;
                    burrowRandomTetrisShapeTransform.parent = parent.transform;
                    burrowRandomTetrisShapeTransform.localScale = Vector3.one * SHAPE_SCALE;
                    burrowRandomTetrisShapeTransform.localPosition = Vector3.zero;
                    _burrowTetrisShapes.Add(burrowRandomTetrisShape);
                }
                break;
                case "776":
                default:
                {
                    // The picture stays disabled until its sprite finishes loading, so an empty
                    // image is never shown.
                    Image image = new GameObject("CategorizedImage", typeof(Image)).GetComponent<Image>();
                    RectTransform rectTransform = image.rectTransform;
                    rectTransform.parent = parent.transform;
                    rectTransform.localScale = Vector3.one;
                    rectTransform.localPosition = Vector3.zero;
                    rectTransform.sizeDelta = INSTANTIATED_IMAGE_SIZE;
                    image.preserveAspect = true;
                    image.raycastTarget = false;
                    image.maskable = false;
                    image.enabled = false;
                    _instantiatedImageObjects.Add(image.gameObject);
                    // The loader is not stored; its callback enables the image once the sprite
                    // arrives. Same column mapping as above: label 5 uses picture 2.
                    new SpriteCategorizerLoader(image, _categorizedSprites[value % _statement._matrixSize.x]);
                }
                break;
            }
        }

        /// <summary>
        /// Replaces each category list with the library's sprites for that category;
        /// GetCategorizedSprites indexes into these.
        /// </summary>
        private void LoadImagesLists()
        {
            _spritesContainer[SpriteType.QuotidianObjects] =
                Dependencies.MotorController.UI.SpriteLibrary.GetSpritesByCategory<QuotidianObjectSpriteCategory>();

            _spritesContainer[SpriteType.Animals] =
                Dependencies.MotorController.UI.SpriteLibrary.GetSpritesByCategory<AnimalSpriteCategory>();

            _spritesContainer[SpriteType.Fruits] =
                Dependencies.MotorController.UI.SpriteLibrary.GetSpritesByCategory<FruitSpriteCategory>();

            _spritesContainer[SpriteType.Plants] =
                Dependencies.MotorController.UI.SpriteLibrary.GetSpritesByCategory<PlantSpriteCategory>();
        }

        /// <summary>
        /// Shuffles the stored category list in place and returns its first numImages entries, so
        /// the pick differs between calls; the category needs at least numImages sprites.
        /// </summary>
        private List<CategorizedSprite.CategorizedSprite> GetCategorizedSprites(SpriteType spriteType, int numImages)
        {
            List<CategorizedSprite.CategorizedSprite> categorizedSpritesResult = new List<CategorizedSprite.CategorizedSprite>();
            List<CategorizedSprite.CategorizedSprite> categorizedSprites = _spritesContainer[spriteType];
            UtilFunctions.ShuffleList(categorizedSprites);

            for (int i = 0; i < numImages; i++)
            {
                categorizedSpritesResult.Add(categorizedSprites[i]);
            }

            return categorizedSpritesResult;
        }

        /// <summary>
        /// Adds variants of randomSprite, built from the same prefab, until the list holds three.
        /// The do-while adds at least one even when the list is already full; with only the base
        /// sprite in the list, two variants are added.
        /// </summary>
        private void GenerateNewSprites(RandomizeType randomizeType, RandomSprite randomSprite, List<RandomSprite> randomSprites, GameObject[] selectedSpritesCollection)
        {
            do
            {
                RandomSprite generatedRandomSprite = selectedSpritesCollection[_randomSpriteId].InstantiateAndGet<RandomSprite>();
                generatedRandomSprite.Init();
                // Starts from the base sprite's parameters so only the part chosen by
                // randomizeType differs.
                generatedRandomSprite.SetParameters(randomSprite);
                GenerateRandomSprites(randomizeType, generatedRandomSprite, randomSprites);
                randomSprites.Add(generatedRandomSprite);
            } while (randomSprites.Count < 3);
        }

        /// <summary>
        /// Re-randomizes the chosen part until SpriteExistsInCollection reports no clash with the
        /// sprites already in the list.
        /// </summary>
        private void GenerateRandomSprites(RandomizeType randomizeType, RandomSprite generatedRandomSprite, List<RandomSprite> _randomSprites)
        {
            do
            {
                switch (randomizeType)
                {
                    case RandomizeType.All:
                        generatedRandomSprite.Randomize();
                        break;
                    case RandomizeType.Shape:
                        generatedRandomSprite.RandomizeShape();
                        break;
                    case RandomizeType.Palette:
                        generatedRandomSprite.RandomizePalette();
                        break;
                }
            } while (SpriteExistsInCollection(generatedRandomSprite, _randomSprites));
        }

        /// <summary>
        /// Returns true as soon as any listed sprite reports through FitsRequirements that the
        /// candidate does not satisfy it; an empty list returns false.
        /// </summary>
        private bool SpriteExistsInCollection(RandomSprite generatedRandomSprite, List<RandomSprite> randomSprites)
        {
            foreach (RandomSprite randomSprite in randomSprites)
            {
                if (!randomSprite.FitsRequirements(generatedRandomSprite))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Builds numTetrisShapes distinct prefab shapes in one shared color, then appends one
        /// clone of each with its own random rotation, so the list ends with twice numTetrisShapes
        /// entries. Needs at least numTetrisShapes prefabs, or the retry loop cannot find a new
        /// index.
        /// </summary>
        private List<RandomTetrisShape> GenerateRandomTetrisShapes(int numTetrisShapes)
        {
            List<RandomTetrisShape> randomTetrisShapes = new List<RandomTetrisShape>();
            List<int> randomShapeIndexes = new List<int>();
            Color color = TETRIS_SHAPE_COLORS[Random.Range(0, TETRIS_SHAPE_COLORS.Length)];

            for (int i = 0; i < numTetrisShapes; i++)
            {
                int randomIndex = 0;

                do
                {
                    // Retries until an index not yet used in this call comes up.
                    randomIndex = Random.Range(0, Dependencies.Resources.TetrisShapes.Length);
                } while (randomShapeIndexes.Contains(randomIndex));

                randomShapeIndexes.Add(randomIndex);

                RandomTetrisShape randomTetrisShape = Dependencies.Resources.TetrisShapes[randomIndex].InstantiateAndGet<RandomTetrisShape>();
                // Rotation is 0, 90, 180 or 270, since the upper bound 4 is excluded.
                randomTetrisShape.Init(Random.Range(0, 4) * 90, color);
                randomTetrisShapes.Add(randomTetrisShape);
            }

            for (int i = 0; i < numTetrisShapes; i++)
            {
                // Clone i keeps the shape of piece i; index i stays within the first half because
                // the clones are appended after it.
                RandomTetrisShape generatedTetrisShape = randomTetrisShapes[i].gameObject.InstantiateAndGet<RandomTetrisShape>();

                do
                {
                    generatedTetrisShape.Init(Random.Range(0, 4) * 90, color);
                }
                while (randomTetrisShapes.Contains(generatedTetrisShape));
                randomTetrisShapes.Add(generatedTetrisShape);
            }

            return randomTetrisShapes;
        }

        private enum SpriteType
        {
            QuotidianObjects,
            Animals,
            Plants,
            Fruits,
            /// <summary>
            /// Count of categories, used as the modulus and the random bound, not as a real
            /// category.
            /// </summary>
            Max,
        }

        /// <summary>
        /// Ties a disabled Image to an async sprite load. Creating the callback from this struct's
        /// method copies the struct with _image already set, which is why the field is assigned
        /// before LoadAsync.
        /// </summary>
        private struct SpriteCategorizerLoader
        {
            private Image _image;

            public SpriteCategorizerLoader(Image image, CategorizedSprite.CategorizedSprite categorizedSprite)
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
    }
}
