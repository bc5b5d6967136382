/*
 * Builds the multiple-choice statements for several shape-recognition variations and chooses the
 * help text for a selected option. GenerateVariation starts a fresh statement and hands it to one
 * builder chosen by the variation id. Each builder loads pictures through the image generator,
 * fills option texts or images, marks one option correct and flags two others as discardable. The
 * geometry builders draw types and specifications from the polygon lists in the shared resources.
 * The 582/583 builder keeps its four options in _generatedResults; Help reads them back using the
 * selected option index, and ResetStatement clears them. _lastStatementGeometryType lasts across
 * calls, so consecutive 431/435 statements use different answer types.
 */
using System;
using Core.TranslationModule.Components;
using static ImageAttributes;
using Utils;
using Random = UnityEngine.Random;
using System.Collections.Generic;
using Core.UI.Others;
using UnityEngine;
namespace Contents.Motors.Motor1
{
    /// <summary>
    /// Per-statement state lives in instance fields, so an instance builds one statement at a time.
    /// The 582/583 fields are meaningful only between GenerateVariation and ResetStatement.
    /// </summary>
    public class C21VariationBlock : VariationBlockM1
    {
        /// <summary>
        /// One entry of Dependencies.Resources.PolygonLists: a geometry type with the
        /// specifications and sprites available for it. GetSpecification returns from the first
        /// entry whose type matches, so it never reaches a later entry with the same type.
        /// </summary>
        [Serializable]
        public struct GeometryList
        {
            [SerializeField] private GeometryType _geometryType;
            [SerializeField] private List<GeometrySpecifications> _geometrySpecifications;

            public GeometryType GeometryType => _geometryType;
            public List<GeometrySpecifications> GeometrySpecifications => _geometrySpecifications;
        }

        /// <summary>
        /// Pairs a specification with the sprite shown for it. GetGeometrySprite matches on this
        /// specification to find the image of a generated statement.
        /// </summary>
        [Serializable]
        public struct GeometrySpecifications
        {
            [SerializeField] private SpecificGeometry _specification;
            [SerializeField] private Sprite _geometrySprite;
            
            public SpecificGeometry Specification => _specification;
            public Sprite GeometrySprite => _geometrySprite;
        }
        
        /// <summary>
        /// When the 582/583 answer type is in this list, every distractor type is drawn from here
        /// instead of from _includedTypes, so a quadrilateral answer only competes with other
        /// quadrilaterals. It has the same members as QUADRILATERS_LIST, but here only random
        /// indexing is used, so order has no effect.
        /// </summary>
        private List<GeometryType> QUADRILATER_GEOMETRY_TYPES = new List<GeometryType>
        {
            GeometryType.SQUARE,
            GeometryType.RHOMBUS,
            GeometryType.TRAPEZIUM,
            GeometryType.QUADRILATERAL,
            GeometryType.RECTANGLE,
            GeometryType.PARALLELOGRAM,
        };

        /// <summary>
        /// Type pool for variation 582. Variation58XLogic assigns this list by reference to
        /// _includedTypes, which then supplies the answer type and the non-quadrilateral
        /// distractors. Each member has a key in GEOMETRY_SIDES, which Help indexes.
        /// </summary>
        private List<GeometryType> V582_GEOMETRY_TYPES = new List<GeometryType>
        {
            GeometryType.CIRCLE,
            GeometryType.TRIANGLE,
            GeometryType.TRAPEZIUM,
            GeometryType.PARALLELOGRAM,
            GeometryType.RECTANGLE,
            GeometryType.RHOMBUS,
            GeometryType.SQUARE,
            GeometryType.QUADRILATERAL,
            GeometryType.PENTAGON,
            GeometryType.HEXAGON,
        };
        
        /// <summary>
        /// Type pool for variation 583: the 582 types plus HEPTAGON and OCTAGON, each with a side
        /// count in GEOMETRY_SIDES.
        /// </summary>
        private List<GeometryType> V583_GEOMETRY_TYPES = new List<GeometryType>
        {
            GeometryType.CIRCLE,
            GeometryType.TRIANGLE,
            GeometryType.TRAPEZIUM,
            GeometryType.PARALLELOGRAM,
            GeometryType.RECTANGLE,
            GeometryType.RHOMBUS,
            GeometryType.SQUARE,
            GeometryType.QUADRILATERAL,
            GeometryType.PENTAGON,
            GeometryType.HEXAGON,
            GeometryType.HEPTAGON, 
            GeometryType.OCTAGON 
        };
        
        /// <summary>
        /// Shape tokens compared with the part after '-' in an Objectes_Variacions picture text in
        /// variations 211 and 212. Switch statements turn each token into a text id.
        /// </summary>
        private const string CONE = "con";
        private const string CILINDER = "cilindre";
        private const string SPHERE = "esfera";
        private const string PRISM = "prisma";
        private const string CUBE = "cub";
        /// <summary>
        /// Type drawn on each 431/435 retry; IsCorrectGeometryType compares the drawn polygon list
        /// with it.
        /// </summary>
        private GeometryType _randomIncludedType;
        /// <summary>
        /// Answer type of the previous 431/435 statement. ResetStatement does not clear it, so the
        /// next statement must pick a different answer type. Before the first call it holds the
        /// enum's default value.
        /// </summary>
        private GeometryType _lastStatementGeometryType;
        /// <summary>
        /// Help text ids passed to SetHelpText by Help, one per help case.
        /// </summary>
        private const string CIRCLE_HELP_ID = "S5032";
        private const string EQUILATER_HELP_ID = "S5029";
        private const string REGULAR_HELP_ID = "S5030";
        private const string IRREGULAR_HELP_ID = "S5031";
        private const string SIDES_HELP_ID = "C377";

        /// <summary>
        /// True while the 431/435 draw must be repeated: the list at _currentIndex has a type other
        /// than _randomIncludedType, or that index is already used. Example: lists [CUBE, CONE,
        /// CUBE], used {0}, drawn type CUBE. Index 1 is retried (wrong type), index 0 is retried
        /// (used), index 2 is accepted. Needs _usedListsIndex to exist, which Variation431Logic
        /// sets up first.
        /// </summary>
        public bool IsCorrectGeometryType => Dependencies.Resources.PolygonLists[_currentIndex].GeometryType != _randomIncludedType
                                              || _usedListsIndex.Contains(_currentIndex);


        /// <summary>
        /// Type pool of the current variation. 431/435 build a new list; 582/583 point it at one of
        /// the lists above.
        /// </summary>
        private List<GeometryType> _includedTypes;
        private int _currentIndex;
        /// <summary>
        /// Polygon list indices already given to options in the current 431/435 statement. Option i
        /// came from _usedListsIndex[i], and the answer pick depends on that order.
        /// </summary>
        private List<int> _usedListsIndex;
        /// <summary>
        /// Slot 0–3 of the correct option in 582/583. Help uses it as an index into
        /// _generatedResults.
        /// </summary>
        private int _statementAnswerId;
        /// <summary>
        /// Image names of silhouette pictures that variation 124 never offers.
        /// </summary>
        private readonly List<string> AVOIDED_SPRITES = new List<string>() {"I2185"};
        /// <summary>
        /// The four options of the current 582/583 statement, in display order. Variation58XLogic
        /// fills it, Help reads it and ResetStatement clears it. Options are read from indices 0 to
        /// 3, so the list must be empty when a new 582/583 statement starts.
        /// </summary>
        private List<GeometryStructure> _generatedResults = new List<GeometryStructure>();
        /// <summary>
        /// The statement being built. GenerateVariation replaces it on each call and the builders
        /// write into it.
        /// </summary>
        private Motor1Controller.Statement statement;

        /// <summary>
        /// Ordered list used by MeetsQuadrilatersHelpCondition: a selected type later in the list
        /// than the answer type gets the quadrilateral help. Example: selected TRAPEZIUM (index 4)
        /// against answer RECTANGLE (index 2) qualifies. A selected SQUARE (index 0) never does.
        /// </summary>
        private readonly List<GeometryType> QUADRILATERS_LIST = new List<GeometryType>()
        {
            GeometryType.SQUARE, GeometryType.RHOMBUS, GeometryType.RECTANGLE, GeometryType.PARALLELOGRAM, GeometryType.TRAPEZIUM, GeometryType.QUADRILATERAL
        };

        /// <summary>
        /// One 582/583 option: a type plus a specification. List.Contains in Variation58XLogic uses
        /// the default value-type Equals, which compares these same two fields, so it agrees with
        /// == below.
        /// </summary>
        public struct GeometryStructure
        {
            public GeometryType GeometryType { get; private set; }
            public SpecificGeometry GeometrySpecification { get; private set; }

            public GeometryStructure(GeometryType geometryType, SpecificGeometry specificGeometry)
            {
                GeometryType = geometryType;
                GeometrySpecification = specificGeometry;
            }

            /// <summary>
            /// Equal only when both the type and the specification match, so the same type with
            /// another specification counts as a different option.
            /// </summary>
            public static bool operator ==(GeometryStructure geometryType1, GeometryStructure geometryType2)
            { 
                return geometryType1.GeometryType == geometryType2.GeometryType && geometryType1.GeometrySpecification == geometryType2.GeometrySpecification; 
            }

            public static bool operator !=(GeometryStructure geometryType1, GeometryStructure geometryType2)
            { 
                return !(geometryType1 == geometryType2); 
            }
        }

        /// <summary>
        /// Triangle specifications counted as angle-based. If the statement's specification is in
        /// this list, triangle distractors come from it. Any other specification counts as
        /// side-based.
        /// </summary>
        private List<SpecificGeometry> _angleBasedTriangles = new List<SpecificGeometry>()
        {
            SpecificGeometry.OBTUSE,
            SpecificGeometry.ACUTANGLE,
            SpecificGeometry.REGULAR
        };

        /// <summary>
        /// Side-based triangle family, used for triangle distractors when the statement's
        /// specification is not angle-based.
        /// </summary>
        private List<SpecificGeometry> _sideBasedTriangles = new List<SpecificGeometry>()
        {
            SpecificGeometry.SCALENE,
            SpecificGeometry.EQUILATERAL,
            SpecificGeometry.ISOSCELES
        };

        /// <summary>
        /// Specification family that triangle distractors must share with a triangle answer.
        /// </summary>
        private enum TriangleType
        {
            ANGLE,
            SIDE
        }

        /// <summary>
        /// Selected option isosceles and answer equilateral. Both indices must fall within
        /// _generatedResults, which is why Help checks SelectedResultRegister against -1 first.
        /// </summary>
        private bool MeetsTrianglesHelpCondition => _generatedResults[Dependencies.MotorController.SelectedResultRegister].GeometrySpecification == SpecificGeometry.ISOSCELES &&
                                                    _generatedResults[_statementAnswerId].GeometrySpecification == SpecificGeometry.EQUILATERAL;

        /// <summary>
        /// True only when both the selected type and the answer type are in QUADRILATERS_LIST and
        /// the selected one comes later. Equal types give false because the indices are equal.
        /// </summary>
        private bool MeetsQuadrilatersHelpCondition
        {
            get
            {
                if (QUADRILATERS_LIST.Contains(_generatedResults[Dependencies.MotorController.SelectedResultRegister].GeometryType) &&
                    QUADRILATERS_LIST.Contains(_generatedResults[_statementAnswerId].GeometryType))
                {
                    return QUADRILATERS_LIST.IndexOf(_generatedResults[Dependencies.MotorController.SelectedResultRegister].GeometryType) >
                           QUADRILATERS_LIST.IndexOf(_generatedResults[_statementAnswerId].GeometryType);
                }
                return false;
            }
        }

        /// <summary>
        /// Side counts for the side-count help. CIRCLE is 0, so a circle never matches a polygon's
        /// count. The indexer throws for a type without a key, so every type that 582/583 can
        /// produce needs an entry here.
        /// </summary>
        private readonly Dictionary<GeometryType, int> GEOMETRY_SIDES = new Dictionary<GeometryType, int>()
        {
            {GeometryType.CIRCLE, 0},
            {GeometryType.TRIANGLE, 3},
            {GeometryType.SQUARE, 4},
            {GeometryType.RHOMBUS, 4},
            {GeometryType.PARALLELOGRAM, 4},
            {GeometryType.TRAPEZIUM, 4},
            {GeometryType.QUADRILATERAL, 4},
            {GeometryType.RECTANGLE, 4},
            {GeometryType.PENTAGON, 5},
            {GeometryType.HEXAGON, 6},
            {GeometryType.HEPTAGON, 7},
            {GeometryType.OCTAGON, 8}
        };

        /// <summary>
        /// Help id for the quadrilateral case. Each id below is passed as its single argument,
        /// chosen by the selected type.
        /// </summary>
        private const string QUADRILATER_HELP_ID = "C325";
        private const string QUADRILATERAL_ID = "#S5042#";
        private const string TRAPEZIUM_ID = "#S4804#";
        private const string PARALLELOGRAM_ID = "#S4805#";
        private const string RECTANGLE_ID = "#S4806#";
        private const string RHOMBUS_ID = "#S4807#";

        /// <summary>
        /// Selected option irregular and answer regular; Help checks this only after the triangle
        /// and quadrilateral cases fail.
        /// </summary>
        private bool MeetsRegularToIrregularHelpCondition => _generatedResults[Dependencies.MotorController.SelectedResultRegister].GeometrySpecification == SpecificGeometry.IRREGULAR &&
                                                    _generatedResults[_statementAnswerId].GeometrySpecification == SpecificGeometry.REGULAR;
        
        /// <summary>
        /// The reverse case: selected option regular and answer irregular.
        /// </summary>
        private bool MeetsIrregularToRegularHelpCondition => _generatedResults[Dependencies.MotorController.SelectedResultRegister].GeometrySpecification == SpecificGeometry.REGULAR &&
                                                    _generatedResults[_statementAnswerId].GeometrySpecification == SpecificGeometry.IRREGULAR;
        
        /// <summary>
        /// Replaces statement, then runs the builder for variationId. An id not listed returns the
        /// fresh statement with nothing filled in. 431/435 share one builder and 582/583 another;
        /// each branches on the id itself.
        /// </summary>
        protected override Motor1Controller.Statement GenerateVariation(string variationId)
        {
            statement = new Motor1Controller.Statement();

            switch (variationId)
            {
                case "123":
                    Variation123Logic();
                    break;
                case "124":
                    Variation124Logic();
                    break;
                case "210":
                    Variation210Logic();
                    break;
                case "211":
                    Variation211Logic();
                    break;
                case "212":
                    Variation212Logic();
                    break;
                case "431":
                case "435":
                    Variation431Logic(variationId);
                    break;
                case "582":
                case "583":
                    Variation58XLogic(variationId);
                    break;
            }

            return statement;
        }

        

        /// <summary>
        /// Four text options naming the solid in a random Objectes_Variacions picture. Tokens are
        /// collected first and translated afterwards, so duplicates are checked on tokens and not
        /// on translated text.
        /// </summary>
        private void Variation212Logic()
        {
            Dependencies.MotorController.SetStatementText("S853");

            int tupleAmount = 4;

            // Slot 0–3 that receives the correct text.
            int inversedAnswerIndex = Random.Range(0, tupleAmount);

            //Imatge objecte
            Picture[] pics = Dependencies.ImageGenerator.GetAllPicturesFromCategory(Category.Objectes_Variacions);

            int index = Random.Range(0, pics.Length);
            Dependencies.Resources.ImageVariationContainer.sprite = Dependencies.ImageGenerator.LoadAssetSync(pics[index]._imageName);
            Dependencies.Resources.ImageVariationContainer.gameObject.SetActive(true);


            List<string> options = new List<string>();
            bool repeated = true;
            
            //Afegim la correcta a la primera posició de la llista de les 4 opcions
            string indexText = string.Empty;

            // The part after '-' is the shape token; a picture text without '-' would throw here.
            // The correct token goes into options[0].
            indexText = pics[index]._text.Split('-')[1];
            options.Add(indexText);

            string text = string.Empty;

            //Omplim la resta d'opcions, fent càlculs, per a que no tinguin el mateix valor ni la correcta
            for (int i = 0; i < 3; i++)
            {
                // Reset for each slot so the while loop runs at least once. Inside, repeated ends
                // true if any collected token matched, because a match breaks out and a non-match
                // only clears the flag for that position. With five tokens and a CUBE answer,
                // PRISM is excluded, leaving exactly CONE, CILINDER and SPHERE for the three
                // slots.
                repeated = true;

                while (repeated)
                {
                    text = pics[Random.Range(0, pics.Length)]._text.Split('-')[1];
                    for (int j = 0; j < options.Count; j++)
                    {
                        if (text == options[j] || (text == PRISM && options[0] == CUBE))
                        {
                            repeated = true;
                            break;
                        }
                        else
                        {
                            repeated = false;
                        }
                    }
                }
                options.Add(text);
            }

            // Converts each token into its text id. An unknown token falls to default and gets the
            // same id as CONE.
            for(int i = 0; i < options.Count; i++)
            {
                switch (options[i])
                {
                    default:
                    case CONE:
                        options[i] = "S2053";
                        break;
                    case CILINDER:
                        options[i] = "S2052";
                        break;
                    case SPHERE:
                        options[i] = "S2050";
                        break;
                    case PRISM:
                        options[i] = "S2051";
                        break;
                    case CUBE:
                        options[i] = "S2049";
                        break;
                }
            }

            // Recomputes the correct id from the same token, so indexText equals options[0]. The
            // switch below places it and fills the other slots from options[1] to options[3].
            switch (pics[index]._text.Split('-')[1])
            {
                default:
                case CONE:
                    indexText = "S2053";
                    break;
                case CILINDER:
                    indexText = "S2052";
                    break;
                case SPHERE:
                    indexText = "S2050";
                    break;
                case PRISM:
                    indexText = "S2051";
                    break;
                case CUBE:
                    indexText = "S2049";
                    break;
            }

          
                // Example: inversedAnswerIndex 2 gives OP1=options[1], OP2=options[2],
                // OP3=correct, OP4=options[3]. Each case flags two options other than the correct
                // one as discardable.
                switch (inversedAnswerIndex)
                {
                    case 0:
                        statement._OP1Text = TextTranslator.GetCurrentLanguageValue(indexText, 0, out _, false);
                        statement._OP2Text = TextTranslator.GetCurrentLanguageValue(options[1], 0, out _, false);
                        statement._OP3Text = TextTranslator.GetCurrentLanguageValue(options[2], 0, out _, false);
                        statement._OP4Text = TextTranslator.GetCurrentLanguageValue(options[3], 0, out _, false);

                        statement._OP1Correcta = true;
                        statement._OP2EsDescarta = true;
                        statement._OP3EsDescarta = true;
                        break;
                    case 1:
                        statement._OP1Text = TextTranslator.GetCurrentLanguageValue(options[1], 0, out _, false);
                        statement._OP2Text = TextTranslator.GetCurrentLanguageValue(indexText, 0, out _, false);
                        statement._OP3Text = TextTranslator.GetCurrentLanguageValue(options[2], 0, out _, false);
                        statement._OP4Text = TextTranslator.GetCurrentLanguageValue(options[3], 0, out _, false);

                        statement._OP2Correcta = true;
                        statement._OP1EsDescarta = true;
                        statement._OP3EsDescarta = true;
                        break;
                    case 2:
                        statement._OP1Text = TextTranslator.GetCurrentLanguageValue(options[1], 0, out _, false);
                        statement._OP2Text = TextTranslator.GetCurrentLanguageValue(options[2], 0, out _, false);
                        statement._OP3Text = TextTranslator.GetCurrentLanguageValue(indexText, 0, out _, false);
                        statement._OP4Text = TextTranslator.GetCurrentLanguageValue(options[3], 0, out _, false);

                        statement._OP3Correcta = true;
                        statement._OP2EsDescarta = true;
                        statement._OP4EsDescarta = true;
                        break;
                    case 3:
                        statement._OP1Text = TextTranslator.GetCurrentLanguageValue(options[1], 0, out _, false);
                        statement._OP2Text = TextTranslator.GetCurrentLanguageValue(options[2], 0, out _, false);
                        statement._OP3Text = TextTranslator.GetCurrentLanguageValue(options[3], 0, out _, false);
                        statement._OP4Text = TextTranslator.GetCurrentLanguageValue(indexText, 0, out _, false);

                        statement._OP4Correcta = true;
                        statement._OP2EsDescarta = true;
                        statement._OP3EsDescarta = true;
                        break;
                }
        }

        /// <summary>
        /// Two text options. The picture must have the SPHERE or CUBE token, and the wrong option
        /// is the id of the other one of those two.
        /// </summary>
        private void Variation211Logic()
        {
            Dependencies.MotorController.SetStatementText("S853");

            int tupleAmount = 2;

            //Imatge objecte
            Picture[] texts = Dependencies.ImageGenerator.GetAllPicturesFromCategory(Category.Objectes_Variacions);

            // The first pick sets the sprite right away. If the redraw below changes index, the
            // sprite is loaded again for the new picture.
            int index = Random.Range(0, texts.Length);
            Dependencies.Resources.ImageVariationContainer.sprite = Dependencies.ImageGenerator.LoadAssetSync(texts[index]._imageName);
            Dependencies.Resources.ImageVariationContainer.gameObject.SetActive(true);

            // 0 or 1, because Range's integer upper bound is exclusive.
            int inversedAnswerIndex = Random.Range(0, tupleAmount);

            string secondOption = String.Empty;

            Dependencies.MotorController.RecenterButtons2();
            // Redraws until the token is not CONE, CILINDER or PRISM. The category needs at least
            // one picture with another token, or this loop never ends.
            while (texts[index]._text.Split('-')[1] == CONE || texts[index]._text.Split('-')[1] == CILINDER || texts[index]._text.Split('-')[1] == PRISM)
                index = UnityEngine.Random.Range(0, texts.Length);

            Dependencies.Resources.ImageVariationContainer.sprite = Dependencies.ImageGenerator.LoadAssetSync(texts[index]._imageName);

            // A SPHERE picture gets CUBE's id as its wrong option; any other token gets SPHERE's
            // id.
            secondOption = texts[index]._text.Split('-')[1] == SPHERE ? "S2049" : "S2050"; 

            string indexText = string.Empty;

            switch (texts[index]._text.Split('-')[1])
            {
                default:
                case CONE:
                    indexText = "S2053";
                    break;
                case CILINDER:
                    indexText = "S2052";
                    break;
                case SPHERE:
                    indexText = "S2050";
                    break;
                case PRISM:
                    indexText = "S2051";
                    break;
                case CUBE:
                    indexText = "S2049";
                    break;
            }


                // Case 0 puts the correct text first and case 1 puts it second. Both cases also
                // set option three's discard flag.
                switch (inversedAnswerIndex)
                {
                    case 0:
                        statement._OP1Text = TextTranslator.GetCurrentLanguageValue(indexText, 0, out _, false);
                        statement._OP2Text = TextTranslator.GetCurrentLanguageValue(secondOption, 0, out _, false);

                        statement._OP1Correcta = true;
                        statement._OP2EsDescarta = true;
                        statement._OP3EsDescarta = true;
                        break;
                    case 1:
                        statement._OP1Text = TextTranslator.GetCurrentLanguageValue(secondOption, 0, out _, false);
                        statement._OP2Text = TextTranslator.GetCurrentLanguageValue(indexText, 0, out _, false);

                        statement._OP2Correcta = true;
                        statement._OP1EsDescarta = true;
                        statement._OP3EsDescarta = true;
                        break;
                }
        }

        /// <summary>
        /// Four image options. The correct one is the image named by the part before '-' in the
        /// shown picture's text; distractors come from other pictures with different image names.
        /// </summary>
        private void Variation210Logic()
        {
            Dependencies.MotorController.SetStatementText("S853");

            int tupleAmount = 4;

            int inversedAnswerIndex = Random.Range(0, tupleAmount);

            //Imatge objecte
            Picture[] texts = Dependencies.ImageGenerator.GetAllPicturesFromCategory(Category.Objectes_Variacions);

            int index = Random.Range(0, texts.Length);
            Dependencies.Resources.ImageVariationContainer.sprite = Dependencies.ImageGenerator.LoadAssetSync(texts[index]._imageName);
            Dependencies.Resources.ImageVariationContainer.gameObject.SetActive(true);


            // Picture indices of the options. Index 0 is the shown picture, so its image-name part
            // is the correct option.
            List<int> textIndexes = new List<int>();
            bool repeated = false;
            int aux = 0;

            //Afegim la correcta a la primera posició de la llista de les 4 opcions
            textIndexes.Add(index);

            //Omplim la resta d'opcions, fent càlculs, per a que no tinguin el mateix valor ni la correcta
            for (int i = 0; i < 3; i++)
            {
                // Redraws until the image-name part differs from every collected one. The category
                // therefore needs four pictures with distinct names.
                repeated = true;

                while (repeated)
                {
                    aux = Random.Range(0, texts.Length);
                    for (int j = 0; j < textIndexes.Count; j++)
                    {
                        if (texts[aux]._text.Split('-')[0] == texts[textIndexes[j]]._text.Split('-')[0])
                        {
                            repeated = true;
                            break;
                        }
                        else
                        {
                            repeated = false;
                        }
                    }
                }
                textIndexes.Add(aux);
            }

            // Distractor positions shift around the correct slot. Example: case 2 gives OP1=[3],
            // OP2=[1], OP3=correct [0], OP4=[2].
            switch (inversedAnswerIndex)
            {
                case 0:
                    statement._OP1Imatge = Dependencies.ImageGenerator.LoadAssetSync(texts[textIndexes[0]]._text.Split('-')[0]);
                    statement._OP2Imatge = Dependencies.ImageGenerator.LoadAssetSync(texts[textIndexes[1]]._text.Split('-')[0]);
                    statement._OP3Imatge = Dependencies.ImageGenerator.LoadAssetSync(texts[textIndexes[2]]._text.Split('-')[0]);
                    statement._OP4Imatge = Dependencies.ImageGenerator.LoadAssetSync(texts[textIndexes[3]]._text.Split('-')[0]);

                    statement._OP1Correcta = true;
                    statement._OP2EsDescarta = true;
                    statement._OP3EsDescarta = true;
                    break;
                case 1:
                    statement._OP1Imatge = Dependencies.ImageGenerator.LoadAssetSync(texts[textIndexes[3]]._text.Split('-')[0]);
                    statement._OP2Imatge = Dependencies.ImageGenerator.LoadAssetSync(texts[textIndexes[0]]._text.Split('-')[0]);
                    statement._OP3Imatge = Dependencies.ImageGenerator.LoadAssetSync(texts[textIndexes[1]]._text.Split('-')[0]);
                    statement._OP4Imatge = Dependencies.ImageGenerator.LoadAssetSync(texts[textIndexes[2]]._text.Split('-')[0]);

                    statement._OP2Correcta = true;
                    statement._OP1EsDescarta = true;
                    statement._OP3EsDescarta = true;
                    break;
                case 2:
                    statement._OP1Imatge = Dependencies.ImageGenerator.LoadAssetSync(texts[textIndexes[3]]._text.Split('-')[0]);
                    statement._OP2Imatge = Dependencies.ImageGenerator.LoadAssetSync(texts[textIndexes[1]]._text.Split('-')[0]);
                    statement._OP3Imatge = Dependencies.ImageGenerator.LoadAssetSync(texts[textIndexes[0]]._text.Split('-')[0]);
                    statement._OP4Imatge = Dependencies.ImageGenerator.LoadAssetSync(texts[textIndexes[2]]._text.Split('-')[0]);

                    statement._OP3Correcta = true;
                    statement._OP2EsDescarta = true;
                    statement._OP4EsDescarta = true;
                    break;
                case 3:
                    statement._OP1Imatge = Dependencies.ImageGenerator.LoadAssetSync(texts[textIndexes[3]]._text.Split('-')[0]);
                    statement._OP2Imatge = Dependencies.ImageGenerator.LoadAssetSync(texts[textIndexes[1]]._text.Split('-')[0]);
                    statement._OP3Imatge = Dependencies.ImageGenerator.LoadAssetSync(texts[textIndexes[2]]._text.Split('-')[0]);
                    statement._OP4Imatge = Dependencies.ImageGenerator.LoadAssetSync(texts[textIndexes[0]]._text.Split('-')[0]);

                    statement._OP4Correcta = true;
                    statement._OP2EsDescarta = true;
                    statement._OP3EsDescarta = true;
                    break;
            }
        }

        /// <summary>
        /// Four silhouette image options. The question shows the Objectes_Per_Formes picture that
        /// has the same picture number as the correct Figures_Siluetes option, so that number links
        /// the two categories.
        /// </summary>
        private void Variation124Logic()
        {
            int tupleAmount = 4;
            int inversedAnswerIndex;
            List<int> sizeValues = new List<int>();
            int scale = 2;
            // Doubles the option grid's scale for this variation.
            Dependencies.Resources.GridLayout.transform.localScale = Vector3.one * scale;

            // Number of object pictures. It is the exclusive upper bound of the index into
            // NumberOfPictures.
            int imagesSiluetesAmount = Dependencies.ImageGenerator.GetCategoryImagesCount(Category.Objectes_Per_Formes);
            Dependencies.MotorController.SetStatementText("S853");
            
            // Collects four distinct picture numbers. A draw is repeated while its silhouette's
            // image name is in AVOIDED_SPRITES. A duplicate number is skipped and the outer loop
            // draws again, so four distinct allowed numbers must exist.
            while (sizeValues.Count < tupleAmount)
            {
                int indexOfCategory;
                int indexToAdd;
                do
                {
                    indexOfCategory = UnityEngine.Random.Range(0, imagesSiluetesAmount);
                    indexToAdd = Dependencies.ImageGenerator.NumberOfPictures[indexOfCategory];
                }
                while (AVOIDED_SPRITES.Contains(Dependencies.ImageGenerator.GetPictureByIntegerAndCategory(indexToAdd, Category.Figures_Siluetes).
                                       _imageName));

                if (!sizeValues.Contains(indexToAdd))
                    sizeValues.Add(indexToAdd);
            }
            
            // 1 to 4, because Range's integer upper bound is exclusive; it is used both as the
            // option number and, minus one, as an index into sizeValues.
            inversedAnswerIndex = UnityEngine.Random.Range(1, tupleAmount + 1);

            switch (inversedAnswerIndex)
            {
                case 1:
                    statement._OP1Correcta = true;
                    statement._OP2EsDescarta = true;
                    statement._OP3EsDescarta = true;
                    break;
                case 2:
                    statement._OP2Correcta = true;
                    statement._OP1EsDescarta = true;
                    statement._OP3EsDescarta = true;
                    break;
                case 3:
                    statement._OP3Correcta = true;
                    statement._OP2EsDescarta = true;
                    statement._OP4EsDescarta = true;
                    break;
                case 4:
                    statement._OP4Correcta = true;
                    statement._OP2EsDescarta = true;
                    statement._OP3EsDescarta = true;
                    break;
            }
            
            // Options follow sizeValues in order, so option N shows sizeValues[N-1].
            statement._OP1Imatge = Dependencies.ImageGenerator.LoadAssetSync(Dependencies.ImageGenerator.GetPictureByIntegerAndCategory(sizeValues[0], Category.Figures_Siluetes)._imageName);
            statement._OP2Imatge = Dependencies.ImageGenerator.LoadAssetSync(Dependencies.ImageGenerator.GetPictureByIntegerAndCategory(sizeValues[1], Category.Figures_Siluetes)._imageName);
            statement._OP3Imatge = Dependencies.ImageGenerator.LoadAssetSync(Dependencies.ImageGenerator.GetPictureByIntegerAndCategory(sizeValues[2], Category.Figures_Siluetes)._imageName);
            statement._OP4Imatge = Dependencies.ImageGenerator.LoadAssetSync(Dependencies.ImageGenerator.GetPictureByIntegerAndCategory(sizeValues[3], Category.Figures_Siluetes)._imageName);
            // Colours the small images of the first four button components, in the same order as
            // in variation 123.
            Dependencies.Resources.ButtonComponents[0].LittleImage.color = Color.red;
            Dependencies.Resources.ButtonComponents[1].LittleImage.color = Color.blue;
            Dependencies.Resources.ButtonComponents[2].LittleImage.color = Color.yellow;
            Dependencies.Resources.ButtonComponents[3].LittleImage.color = Color.green;
            
            statement._images = new Sprite[1];
            // Example: answer 3 shows the object picture numbered sizeValues[2], the same number
            // as option three's silhouette.
            statement._images[0] = Dependencies.ImageGenerator.LoadAssetSync(Dependencies.ImageGenerator.GetPictureByIntegerAndCategory(sizeValues[inversedAnswerIndex - 1], Category.Objectes_Per_Formes)._imageName);
        }

        /// <summary>
        /// Three fixed options: basic pictures 0, 4 and 3, in that order. The answer slot sets
        /// colorIndex to the basic picture number in that slot, and that number picks the similar
        /// picture shown as the question.
        /// </summary>
        private void Variation123Logic()
        {
            int tupleAmount = 4;
            int inversedAnswerIndex;
            
            // 1 to 3, one value for each of the three options.
            inversedAnswerIndex = UnityEngine.Random.Range(1, tupleAmount);
            Dependencies.MotorController.RecenterButtons3();

            Dependencies.Resources.GridLayout.transform.localScale = Vector3.one * 2;

            Dependencies.MotorController.SetStatementText("S853");

            int colorIndex = 0;
            // Example: answer 2 marks OP2 correct and sets colorIndex to 4, the number of the
            // basic picture OP2 shows.
            switch (inversedAnswerIndex)
            {
                case 1:
                    statement._OP1Correcta = true;
                    statement._OP2EsDescarta = true;
                    statement._OP3EsDescarta = true;
                    colorIndex = 0;
                    break;
                case 2:
                    statement._OP2Correcta = true;
                    statement._OP1EsDescarta = true;
                    statement._OP3EsDescarta = true;
                    colorIndex = 4;
                    break;
                case 3:
                    statement._OP3Correcta = true;
                    statement._OP2EsDescarta = true;
                    statement._OP1EsDescarta = true;
                    colorIndex = 3;
                    break;
            }
            
            statement._OP1Imatge = Dependencies.ImageGenerator.LoadAssetSync(Dependencies.ImageGenerator.GetPictureByIntegerAndCategory(0, Category.Figures_Basiques)._imageName);
            statement._OP2Imatge = Dependencies.ImageGenerator.LoadAssetSync(Dependencies.ImageGenerator.GetPictureByIntegerAndCategory(4, Category.Figures_Basiques)._imageName);
            statement._OP3Imatge = Dependencies.ImageGenerator.LoadAssetSync(Dependencies.ImageGenerator.GetPictureByIntegerAndCategory(3, Category.Figures_Basiques)._imageName);
            Dependencies.Resources.ButtonComponents[0].LittleImage.color = Color.red;
            Dependencies.Resources.ButtonComponents[1].LittleImage.color = Color.blue;
            Dependencies.Resources.ButtonComponents[2].LittleImage.color = Color.yellow;
            Dependencies.Resources.ButtonComponents[3].LittleImage.color = Color.green;
            
            statement._images = new[]
            {
                Dependencies.ImageGenerator.LoadAssetSync(Dependencies.ImageGenerator.GetPictureByIntegerAndCategory(colorIndex, Category.Figures_Semblants)._imageName)
            };
        }
        
        /// <summary>
        /// Four text options, each from a different polygon list whose type is one of the solid
        /// types in _includedTypes. The answer option then gets a fresh random specification whose
        /// sprite is shown.
        /// </summary>
        private void Variation431Logic(string variationId)
        {
            int animalIndex;

            List<GeometryList> polygonLists = Dependencies.Resources.PolygonLists;
            // New for each statement, so earlier statements never block a list.
            _usedListsIndex = new List<int>();

            const int tupleAmount = 4;
            GeometryType[] correctGeometryTypes = new GeometryType[tupleAmount];
            GeometrySpecifications[] correctGeometrySpecifications = new GeometrySpecifications[tupleAmount];

            Dependencies.MotorController.SetStatementText("S853");
            Dependencies.MotorController.SetTextSize(25, 100);
            
            // Variation 435 extends this pool with POLYHEDRON.
            _includedTypes = new List<GeometryType>() {GeometryType.CUBE, GeometryType.PRISM, GeometryType.SPHERE, GeometryType.CYLINDER, GeometryType.CONE, GeometryType.PYRAMID };

            if (variationId == "435")
                _includedTypes.Add(GeometryType.POLYHEDRON);

            // PolygonLists needs at least four entries whose types are in _includedTypes, or the
            // retry loop never ends.
            for (int i = 0; i < tupleAmount; i++)
            {
                do
                {
                    _randomIncludedType = _includedTypes[Random.Range(0, _includedTypes.Count)]; 
                    _currentIndex = Random.Range(0, polygonLists.Count);
                }
                while (IsCorrectGeometryType);
                
                correctGeometryTypes[i] = polygonLists[_currentIndex].GeometryType;
                // A random specification of the accepted list; the answer slot's value is
                // overwritten later.
                correctGeometrySpecifications[i] = polygonLists[_currentIndex].GeometrySpecifications[Random.Range(0, polygonLists[_currentIndex].GeometrySpecifications.Count)];
                _usedListsIndex.Add(_currentIndex);
            }

            GeometryList randomList;

            // Picks the answer slot among the four options. Its list type must differ from the
            // previous statement's answer type; if all four options have that type, this loop
            // never ends.
            do
            {
                animalIndex = Random.Range(0, tupleAmount);
                int nextListIndex = _usedListsIndex[animalIndex];
                randomList = Dependencies.Resources.PolygonLists[nextListIndex];
            }
            while (randomList.GeometryType == _lastStatementGeometryType);

            // Stored so the next 431/435 statement avoids this answer type.
            _lastStatementGeometryType = randomList.GeometryType;

            // A fresh random specification of the answer list, which can differ from the one drawn
            // for that slot. Overwriting the slot keeps the option text and the shown sprite
            // consistent.
            GeometrySpecifications randomAnswerSpecification = randomList.GeometrySpecifications[Random.Range(0, randomList.GeometrySpecifications.Count)];
            Dependencies.Resources.ImageVariationContainer.sprite = randomAnswerSpecification.GeometrySprite;
            correctGeometrySpecifications[animalIndex] = randomAnswerSpecification;

            Dependencies.Resources.ImageVariationContainer.gameObject.SetActive(true);

            statement._OP1Text = UtilFunctions.ComplexGeometryString(correctGeometryTypes[0], correctGeometrySpecifications[0].Specification);
            statement._OP2Text = UtilFunctions.ComplexGeometryString(correctGeometryTypes[1], correctGeometrySpecifications[1].Specification);
            statement._OP3Text = UtilFunctions.ComplexGeometryString(correctGeometryTypes[2], correctGeometrySpecifications[2].Specification);
            statement._OP4Text = UtilFunctions.ComplexGeometryString(correctGeometryTypes[3], correctGeometrySpecifications[3].Specification);

            // animalIndex is 0-based; adding one gives the option number.
            switch (animalIndex + 1)
            {
                case 1:
                    statement._OP1Correcta = true;
                    statement._OP2EsDescarta = true;
                    statement._OP3EsDescarta = true;
                    break;
                case 2:
                    statement._OP2Correcta = true;
                    statement._OP1EsDescarta = true;
                    statement._OP3EsDescarta = true;
                    break;
                case 3:
                    statement._OP3Correcta = true;
                    statement._OP2EsDescarta = true;
                    statement._OP4EsDescarta = true;
                    break;
                case 4:
                    statement._OP4Correcta = true;
                    statement._OP2EsDescarta = true;
                    statement._OP3EsDescarta = true;
                    break;
            }
        }

        /// <summary>
        /// Builds four geometry-name options for one shown 2D shape. It fills _generatedResults,
        /// which must be empty on entry.
        /// </summary>
        private void Variation58XLogic(string variation)
        {
            const int tupleAmount = 4;
            
            Dependencies.MotorController.SetStatementText("S4953");
            Dependencies.MotorController.SetTextSize(23, 100);

            switch (variation)
            {
                case "582":
                    // Assigns the list by reference, not a copy, so _includedTypes is the same
                    // list object.
                    _includedTypes = V582_GEOMETRY_TYPES;
                    break;
                case "583":
                    _includedTypes = V583_GEOMETRY_TYPES;
                    break;
            }
            
            GeometryType randomGeneratedGeometryType = _includedTypes[Random.Range(0, _includedTypes.Count)];
            // The answer's specification is a random one from the first polygon list of that type,
            // or NONE if no list has that type.
            var generatedStatementGeometryType = new GeometryStructure(randomGeneratedGeometryType, GetSpecification(randomGeneratedGeometryType));

            _statementAnswerId = Random.Range(0, tupleAmount);
            // A quadrilateral answer restricts distractor types to quadrilaterals.
            bool isQuadrilater = QUADRILATER_GEOMETRY_TYPES.Contains(randomGeneratedGeometryType);
            bool isTriangleStatement = randomGeneratedGeometryType == GeometryType.TRIANGLE;
            // Read only for triangle statements. It decides whether triangle distractors use the
            // angle-based or side-based family.
            var triangleTypeType = _angleBasedTriangles.Contains(generatedStatementGeometryType.GeometrySpecification) ? TriangleType.ANGLE : TriangleType.SIDE;
            
            // The answer goes at its slot; every other slot is redrawn until it differs from the
            // entries already added and from the answer. Example: answer TRIANGLE/ACUTANGLE;
            // triangle distractors can only be OBTUSE or REGULAR, while other types get any
            // specification from their list.
            for (int i = 0; i < tupleAmount; i++)
            {
                if(i == _statementAnswerId )
                    _generatedResults.Add(generatedStatementGeometryType);
                else
                {
                    GeometryType geometryType;
                    SpecificGeometry geometrySpecification;
                    GeometryStructure geometryStructure;

                    do
                    {
                        geometryType = GenerateRandomGeometryType(isQuadrilater);
                        geometrySpecification = GetSpecificGeometry(isTriangleStatement, geometryType, triangleTypeType);
                        geometryStructure = new GeometryStructure(geometryType, geometrySpecification);
                    }
                    while (_generatedResults.Contains(geometryStructure) || geometryStructure == generatedStatementGeometryType);
                    
                    _generatedResults.Add(geometryStructure);
                }
            }

            // Null when no polygon list pairs this type with this specification.
            Dependencies.Resources.ImageVariationContainer.sprite = GetGeometrySprite(generatedStatementGeometryType);
            Dependencies.Resources.ImageVariationContainer.gameObject.SetActive(true);

            statement._OP1Text = UtilFunctions.ComplexGeometryString(_generatedResults[0].GeometryType, _generatedResults[0].GeometrySpecification);
            statement._OP2Text = UtilFunctions.ComplexGeometryString(_generatedResults[1].GeometryType, _generatedResults[1].GeometrySpecification);
            statement._OP3Text = UtilFunctions.ComplexGeometryString(_generatedResults[2].GeometryType, _generatedResults[2].GeometrySpecification);
            statement._OP4Text = UtilFunctions.ComplexGeometryString(_generatedResults[3].GeometryType, _generatedResults[3].GeometrySpecification);
            
            // _statementAnswerId is already 0-based, so case N marks option N+1 correct.
            switch (_statementAnswerId)
            {
                case 0:
                    statement._OP1Correcta = true;
                    statement._OP2EsDescarta = true;
                    statement._OP3EsDescarta = true;
                    break;
                case 1:
                    statement._OP2Correcta = true;
                    statement._OP1EsDescarta = true;
                    statement._OP3EsDescarta = true;
                    break;
                case 2:
                    statement._OP3Correcta = true;
                    statement._OP2EsDescarta = true;
                    statement._OP4EsDescarta = true;
                    break;
                case 3:
                    statement._OP4Correcta = true;
                    statement._OP2EsDescarta = true;
                    statement._OP3EsDescarta = true;
                    break;
            }
        }
        
        /// <summary>
        /// Triangle statements use the family-aware lookup; all others use a plain random
        /// specification.
        /// </summary>
        private SpecificGeometry GetSpecificGeometry(bool isTriangleStatement, GeometryType randomGeneratedGeometryType, TriangleType triangleTypeType)
        {
            return !isTriangleStatement ? GetSpecification(randomGeneratedGeometryType) : GetSpecification(randomGeneratedGeometryType, triangleTypeType);
        }

        /// <summary>
        /// Quadrilateral answers draw from the quadrilateral pool; all others draw from
        /// _includedTypes.
        /// </summary>
        private GeometryType GenerateRandomGeometryType(bool isQuadrilater)
        {
            return !isQuadrilater ? _includedTypes[Random.Range(0, _includedTypes.Count)] : QUADRILATER_GEOMETRY_TYPES[Random.Range(0, QUADRILATER_GEOMETRY_TYPES.Count)];
        }

        /// <summary>
        /// Takes a random specification from the first polygon list of the given type. Returns NONE
        /// if no list has that type.
        /// </summary>
        private SpecificGeometry GetSpecification(GeometryType statementAnswer)
        {
            foreach (GeometryList polygonList in Dependencies.Resources.PolygonLists)
            {
                if (polygonList.GeometryType == statementAnswer)
                {
                    GeometrySpecifications specifications = polygonList.GeometrySpecifications[Random.Range(0, polygonList.GeometrySpecifications.Count)];

                    return specifications.Specification;
                }
            }

            return SpecificGeometry.NONE;
        }

        /// <summary>
        /// Like the one-argument overload, except that a triangle draws from the requested family
        /// list instead of its polygon list's specifications.
        /// </summary>
        private SpecificGeometry GetSpecification(GeometryType statementAnswer, TriangleType triangleTypeType)
        {
            foreach (GeometryList polygonList in Dependencies.Resources.PolygonLists)
            {
                if (polygonList.GeometryType == statementAnswer)
                {
                    if (statementAnswer != GeometryType.TRIANGLE)
                    {
                        return polygonList.GeometrySpecifications[Random.Range(0, polygonList.GeometrySpecifications.Count)].Specification;
                    }
                    return triangleTypeType == TriangleType.ANGLE ? _angleBasedTriangles[Random.Range(0, _angleBasedTriangles.Count)] : 
                                                                    _sideBasedTriangles[Random.Range(0, _sideBasedTriangles.Count)];
                }
            }
            
            return SpecificGeometry.NONE;
        }

        /// <summary>
        /// Finds the first specification entry matching both the type and the specification,
        /// searching every list of that type. Returns null if none matches.
        /// </summary>
        private Sprite GetGeometrySprite(GeometryStructure geometryStructure)
        {
            foreach (GeometryList polygonList in Dependencies.Resources.PolygonLists)
            {
                if (polygonList.GeometryType == geometryStructure.GeometryType)
                {
                    for (int i = 0; i < polygonList.GeometrySpecifications.Count; i++)
                    {
                        if (polygonList.GeometrySpecifications[i].Specification == geometryStructure.GeometrySpecification)
                        {
                            return polygonList.GeometrySpecifications[i].GeometrySprite;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// For 582/583 with a selected option, compares that option with the answer and sets at
        /// most one help text. The checks run in order and the first match wins. base.Help runs
        /// both before and after.
        /// </summary>
        public override void Help(string variation, bool calledByHelper)
        {
            base.Help(variation, calledByHelper);    
            
            if(variation == "582" || variation == "583")
            {
                // -1 means no option is selected; the conditions below index _generatedResults
                // with this value.
                if(Dependencies.MotorController.SelectedResultRegister != -1)
                {
                    if (MeetsTrianglesHelpCondition)
                    {
                        Dependencies.MotorController.SetHelpText(EQUILATER_HELP_ID);
                    }
                    else if (MeetsQuadrilatersHelpCondition)
                    {
                        string[] strings = { };

                        // Builds the single argument from the selected type. SQUARE cannot reach
                        // here, because index 0 is never later than another type.
                        switch (_generatedResults[Dependencies.MotorController.SelectedResultRegister].GeometryType)
                        {
                            case GeometryType.TRAPEZIUM:
                                strings = new string[]{ TRAPEZIUM_ID };
                                break;
                            case GeometryType.PARALLELOGRAM:
                                strings = new string[] { PARALLELOGRAM_ID };
                                break;
                            case GeometryType.RECTANGLE:
                                // A selected RECTANGLE against a RHOMBUS answer passes the order
                                // check but gets no quadrilateral text; base.Help runs and the
                                // method returns.
                                if (_generatedResults[_statementAnswerId].GeometryType == GeometryType.RHOMBUS)  {base.Help(variation, calledByHelper); return;}
                                strings = new string[] { RECTANGLE_ID };
                                break;
                            case GeometryType.RHOMBUS:
                                strings = new string[] { RHOMBUS_ID };
                                break;
                            case GeometryType.QUADRILATERAL:
                                strings = new string[] { QUADRILATERAL_ID };
                                break;
                        }

                        Dependencies.MotorController.SetHelpText(QUADRILATER_HELP_ID, strings);
                    }
                    else if (MeetsRegularToIrregularHelpCondition)
                    {
                        Dependencies.MotorController.SetHelpText(IRREGULAR_HELP_ID);
                    }
                    else if (MeetsIrregularToRegularHelpCondition)
                    {
                        Dependencies.MotorController.SetHelpText(REGULAR_HELP_ID);
                    }
                    else if (_generatedResults[Dependencies.MotorController.SelectedResultRegister].GeometryType == GeometryType.CIRCLE)
                    {
                        // Reached only when no earlier case matched and the selected option is a
                        // circle; no argument array is passed.
                        Dependencies.MotorController.SetHelpText(CIRCLE_HELP_ID, null, UIBaffle.BaffleType.horizontal);
                    }
                    else if (GEOMETRY_SIDES[_generatedResults[Dependencies.MotorController.SelectedResultRegister].GeometryType] != GEOMETRY_SIDES[_generatedResults[_statementAnswerId].GeometryType])
                    {
                        if (_generatedResults[_statementAnswerId].GeometryType != GeometryType.CIRCLE)
                        {

                            string[] helpChangeString;

                            helpChangeString = new string[2]{UtilFunctions.ComplexGeometryString(_generatedResults[Dependencies.MotorController.SelectedResultRegister].GeometryType, _generatedResults[Dependencies.MotorController.SelectedResultRegister].GeometrySpecification).ToLower(),
                                                 UtilFunctions.NumberToString(GEOMETRY_SIDES[_generatedResults[Dependencies.MotorController.SelectedResultRegister].GeometryType])};

                            Dependencies.MotorController.SetHelpText(SIDES_HELP_ID, helpChangeString, UIBaffle.BaffleType.horizontal);
                        }
                    }
                }
            }
            
            // Runs base.Help again after any help text set above.
            base.Help(variation, calledByHelper);
        }

        public override void ResetStatement()
        {
            // Clears the 582/583 options so the next statement's options start at index 0. Then it
            // re-enables all buttons and lets the base class reset.
            _generatedResults.Clear();
            Dependencies.MotorController.AllButtonsActivated();
            base.ResetStatement();
        }
    }
}
