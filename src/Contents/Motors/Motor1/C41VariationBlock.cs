/*
 * Sets up and grades a grid-orientation exercise in two variations. In "616" a bee robot is shown
 * at a random start cell and heading, and the player picks where a fixed movement sequence leaves
 * it. In "617" the robot is shown at its end cell, and the player picks where it started.
 * GenerateVariation picks the movement list for the current _statementNumber, builds a
 * C41StatementManager from it and places the robot. SetResultBoxes then fills four shuffled answer
 * boxes and their flags on the returned Statement, reading the same _statementNumber before
 * GenerateVariation advances it. Help reveals staged hints through _helpStep, AnimateRobot replays
 * the moves while the UI is locked, and ResetStatement removes the robot and hides the grid
 * between statements.
 */
namespace Contents.Motors.Motor1
{
    using Core.UI.Others;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;
    using Utils;
    using Utils.Lerping;
    using static C41StatementManager;
    using static Contents.Motors.Commons.OrientationGrid;
    
    /// <summary>
    /// Keeps one statement's state across the GenerateVariation, Help and ResetStatement calls: the
    /// cycling statement index, the hint flags, the spawned robot with its lerping component, and
    /// the manager and grid size that the animation reads back later.
    /// </summary>
    public class C41VariationBlock : VariationBlockM1
    {
        //------------------------------
        //          CONSTANTS
        //------------------------------

        private const int HELP_STEPS_616 = 2;
        /// <summary>
        /// Same count for "617", where step 0 highlights the start cell's row and column and step 1
        /// plays the reversed animation.
        /// </summary>
        private const int HELP_STEPS_617 = 2;
        
        /// <summary>
        /// Text id used for the first two "616" statements, the tutorial entry -1 and entry 0.
        /// </summary>
        private const string STATEMENT_ID_616_SIMPLE = "S4695";
        /// <summary>
        /// Text id used for "616" statements from entry 1 onward.
        /// </summary>
        private const string STATEMENT_ID_616 = "S4961";
        /// <summary>
        /// Single text id used for every "617" statement.
        /// </summary>
        private const string STATEMENT_ID_617 = "S4956";

        /// <summary>
        /// Help text ids for the first "616" hint, chosen through _isRotationStatement and
        /// _isBackStatement in place of the row and column highlight.
        /// </summary>
        private const string ROTATION_HELP_TEXT_ID = "S4785";
        private const string BACK_HELP_TEXT_ID = "S4786";

        /// <summary>
        /// Index into the predefined movement tables. -1 selects the "616" tutorial entry and is
        /// seen only before the first advance, because the modulo at the end of GenerateVariation
        /// keeps later values at 0 or above.
        /// </summary>
        private int _statementNumber = -1;
        /// <summary>
        /// Set for "616" entries 1 and 2, whose sequences are a single rotation, so the first hint
        /// shows the rotation text.
        /// </summary>
        private bool _isRotationStatement = false;
        /// <summary>
        /// Set for "616" entries 3 and 6, whose sequences move only backwards; Help checks it
        /// before _isRotationStatement.
        /// </summary>
        private bool _isBackStatement = false;
        /// <summary>
        /// Starts true and is cleared when "616" reaches entry 0. While it is true the robot
        /// animates automatically right after setup, and Help skips its own replay.
        /// </summary>
        private bool _isTutorial = true;
        /// <summary>
        /// Width and height of the robot image in UI units, applied through sizeDelta.
        /// </summary>
        private const int BEE_IMAGE_SIZE = 80;
        /// <summary>
        /// Robot created for each statement and destroyed in ResetStatement; AnimateRobot moves and
        /// turns it through _beeRobotTimeBasedLerping.
        /// </summary>
        private GameObject _beeRobot;
        
        private TimeBasedLerping _beeRobotTimeBasedLerping;
        
        /// <summary>
        /// Recreated on every GenerateVariation, so correct and discard flags never carry over from
        /// the previous statement; SetResultBoxes fills it before it is returned.
        /// </summary>
        private Motor1Controller.Statement _statement;
        /// <summary>
        /// Holds the current start and end positions and the movement lists; Help and AnimateRobot
        /// read it after GenerateVariation has returned.
        /// </summary>
        private C41StatementManager _statementInfo;
        
        /// <summary>
        /// Counts Help calls since the last GenerateVariation. It keeps growing past the handled
        /// steps, so later calls reach no case.
        /// </summary>
        private int _helpStep;
        /// <summary>
        /// Set per variation and passed to ApplySingleMovement during the replay, so replayed moves
        /// use the same grid bounds as the generated statement.
        /// </summary>
        private GridSize _currentGridSize;

        /// <summary>
        /// Pairs a main statement string with an optional parameter array that defaults to null.
        /// </summary>
        private struct StatementText
        {
            public string mainStatement;
            public string[] parameters;

            public StatementText(string mainStatement, string[] parameters = null)
            {
                this.mainStatement = mainStatement;
                this.parameters = parameters;
            }
        }

        /// <summary>
        /// Builds one statement for "616" (an unlisted variation falls into it through default) or
        /// "617" and returns the Statement that SetResultBoxes filled. Per variation it picks the
        /// texts, help counts, movement table, start cell range and grid size, then creates the
        /// manager with a random heading, places the robot and fills the boxes. The advance of
        /// _statementNumber must stay last, because the manager lookup and SetResultBoxes both
        /// index by the current value.
        /// </summary>
        protected override Motor1Controller.Statement GenerateVariation(string variation)
        {
            _statement = new Motor1Controller.Statement();
 
            // Re-enables every answer button before the new boxes are set, so none stay disabled
            // from the previous statement's help removals.
            Dependencies.MotorController.AllButtonsActivated();

            // Both hint flags are cleared here because only the "616" branch sets them; a "617"
            // statement must not inherit them.
            _isRotationStatement = false;
            _isBackStatement = false; 

            // Hint steps restart at zero for each new statement.
            _helpStep = 0;
            Dictionary<int, C41StatementManager.Movement[]> predefinedMovements;
            Vector2 beePosition;
            OrientationMovementContainer.Direction orientationMovementContainerDirection;

            switch (variation)
            {
                default:
                case "616":
                    // Entries 1 and 2 hold a single turn and entries 3 and 6 only backward moves.
                    // The other entries keep both flags false and get the row and column highlight
                    // as their first hint.
                    switch (_statementNumber)
                    {
                        case 1:
                        case 2:
                            _isRotationStatement = true;
                            break;
                        case 3:
                        case 6:
                            _isBackStatement = true;
                            break;
                    }
                    
                    // The tutorial entry -1 and entry 0 both show the simple text. Reaching entry
                    // 0 also ends the tutorial, so from then on the robot is not animated at setup
                    // and Help may replay it.
                    if (_isTutorial && _statementNumber == -1)
                    {
                        Dependencies.MotorController.SetStatementText(STATEMENT_ID_616_SIMPLE);
                    }
                    else if (_statementNumber == 0)
                    {
                        _isTutorial = false;
                        Dependencies.MotorController.SetStatementText(STATEMENT_ID_616_SIMPLE);

                    }
                    else
                    {
                        Dependencies.MotorController.SetStatementText(STATEMENT_ID_616);
                    }

                    Dependencies.MotorController.ChangeStepComposition(HELP_STEPS_616);
                    Dependencies.MotorController.ChangeHelpsComposition(HELP_STEPS_616);
 
                    // Keys -1 to 6 give eight entries. Entry -1 is used once, because the modulo
                    // at the end subtracts one from the count and keeps later indices at 0 to 6.
                    // Entry 0 is empty, so the robot does not move.
                    predefinedMovements = new Dictionary<int, Movement[]> {
                        { -1, new []{Movement.Forward, Movement.RotationLeft, Movement.Backwards, Movement.Backwards}},
                        { 0, new Movement[]{}},
                        { 1, new [] {Movement.RotationRight}},
                        { 2, new [] {Movement.RotationLeft}},
                        { 3, new [] {Movement.Backwards}},
                        { 4, new [] {Movement.RotationRight, Movement.Backwards}},
                        { 5, new [] {Movement.RotationLeft, Movement.Forward}},
                        { 6, new [] {Movement.Backwards, Movement.Backwards}}
                    };

                    // Random.Range with ints excludes the upper bound, so start cells span 1 to 5
                    // on the five-cell grid. Entry 6, two backward moves, is limited to 2 to 4,
                    // one cell in from each edge.
                    beePosition = _statementNumber != 6  ?
                        new Vector2(Random.Range(1, 6), Random.Range(1, 6)) :
                        new Vector2(Random.Range(2, 5), Random.Range(2, 5));
                        // Assigned for every "616" statement, whichever start range was chosen
                        // above.
                        _currentGridSize = GridSize.Five;

                    // Direction handed to OrientationMovementContainer.SetUp; "617" passes
                    // Backward instead.
                    orientationMovementContainerDirection = OrientationMovementContainer.Direction.Forward;
                    break;

                case "617":
                    // "617" has no tutorial entry, so an unstarted index of -1 moves to 0 before
                    // the table lookup.
                    if(_statementNumber == -1)
                    {
                        _statementNumber = 0;
                    }
                    Dependencies.MotorController.ChangeStepComposition(HELP_STEPS_617);
                    Dependencies.MotorController.ChangeHelpsComposition(HELP_STEPS_617);

                    Dependencies.MotorController.SetStatementText(STATEMENT_ID_617);

                    // Keys 0 to 5. Entries 2 and 5 are arrays of one and two elements left at the
                    // enum's default value; their candidates below are the four cells one step and
                    // two steps away, with the heading unchanged.
                    predefinedMovements = new Dictionary<int, C41StatementManager.Movement[]> {
                        { 0, new [] {C41StatementManager.Movement.RotationLeft}},
                        { 1, new [] {C41StatementManager.Movement.RotationRight}},
                        { 2, new C41StatementManager.Movement[1]},
                        { 3, new [] {C41StatementManager.Movement.Forward, C41StatementManager.Movement.RotationLeft}},
                        { 4, new [] {C41StatementManager.Movement.Backwards, C41StatementManager.Movement.RotationRight}},
                        { 5, new C41StatementManager.Movement[2]},
                    };
                    
                    // Start cells span 1 to 6 on the six-cell grid; entry 5 is limited to 2 to 5,
                    // one cell in from each edge.
                    beePosition = _statementNumber != 5?
                        new Vector2(Random.Range(1, 7), Random.Range(1, 7)) :
                        new Vector2(Random.Range(2, 6), Random.Range(2, 6));
                    _currentGridSize = GridSize.Six;
                    orientationMovementContainerDirection = OrientationMovementContainer.Direction.Backward;
                    break;
            }

            // The grid is switched on before the manager is built and the robot is placed;
            // ResetStatement switches it off again.
            Dependencies.Resources.OrientationGrid.gameObject.SetActive(true);

            // The heading is drawn from 0 to 3 and cast to CardinalDirection. The manager receives
            // the start, the movements for the current index and the grid size, and exposes
            // EndBeePosition as used below.
            _statementInfo = new C41StatementManager(
                new BeePosition(
                beePosition, 
                (CardinalDirection)Random.Range(0, 4)
                ), 
                predefinedMovements[_statementNumber],
                _currentGridSize);

            // Gives the movement display the same manager and the variation's direction.
            Dependencies.OrientationMovementContainer.SetUp(_statementInfo, orientationMovementContainerDirection);
            
            Dependencies.Resources.OrientationGrid.SetGridSize(_currentGridSize);

            switch (variation)
            {
                case "616":
                    // For "616" the robot appears at the start, since the player predicts the end.
                    InstantiateBeeRobot(_statementInfo.StartBeePosition.Position, _statementInfo.StartBeePosition.CardinalDirection);
                    if(_isTutorial)
                    {
                        // The tutorial replay waits three seconds, then highlights each arrow as
                        // the robot performs the sequence, with the UI locked.
                        Dependencies.CoroutineHolder.StartCoroutine(AnimateRobot(_statementInfo, false, true));
                    }
                    break;
                case "617":
                    // For "617" the robot appears at the end, since the player works back to the
                    // start.
                    InstantiateBeeRobot(_statementInfo.EndBeePosition.Position, _statementInfo.EndBeePosition.CardinalDirection);
                    break;
            }

            // Must run before the advance below, because it reads the same _statementNumber that
            // selected the movements.
            SetResultBoxes(variation);

            // Example for "616": the table has 8 entries, so the modulus is 7. -1 becomes 0, and 6
            // becomes 7 % 7 = 0, so the index cycles 0 to 6 and never returns to the tutorial
            // entry. For "617" the modulus is 6, cycling 0 to 5.
            _statementNumber = (_statementNumber + 1) % (predefinedMovements.Count - (variation == "616"? 1:0));
            return _statement;
        }

        /// <summary>
        /// Creates the robot image under the grid's parent, sized BEE_IMAGE_SIZE and carrying a
        /// TimeBasedLerping component, then places it on the given cell and turns it to the given
        /// heading.
        /// </summary>
        private void InstantiateBeeRobot(Vector2 position, CardinalDirection cardinalDirection)
        {
            _beeRobot = GameObject.Instantiate(new GameObject("BeeRobot"), Dependencies.Resources.OrientationGrid.transform.parent);
            Image image = _beeRobot.AddComponent<Image>();
            // Initialize receives the robot's transform, so the later LerpElement and
            // LerpRotationElement calls in AnimateRobot act on this object.
            _beeRobotTimeBasedLerping = _beeRobot.AddComponent<TimeBasedLerping>();
            _beeRobotTimeBasedLerping.Initialize(_beeRobot.transform);

            image.sprite = Dependencies.Resources.BeeRobotSprite;
            image.preserveAspect = true;
            // With raycasts off, the image does not catch pointer events meant for UI beneath it.
            image.raycastTarget = false;
            image.rectTransform.sizeDelta = Vector2.one * BEE_IMAGE_SIZE;
            
            // The cell transform is looked up by GridPosition, so the position must be a cell that
            // the grid holds at its current size.
            _beeRobot.transform.position = Dependencies.Resources.OrientationGrid.GridPositions[new GridPosition(position)].position;

            // Rotating about Vector3.back turns the image clockwise on screen: North stays
            // upright, and East, South and West are a quarter turn, a half turn and a minus
            // quarter turn. A heading outside these four leaves the rotation unchanged.
            switch (cardinalDirection)
            {
                case CardinalDirection.North:
                    image.transform.rotation = Quaternion.AngleAxis(0, Vector3.back);
                    break;
                case CardinalDirection.East:
                    image.transform.rotation = Quaternion.AngleAxis(90, Vector3.back);
                    break;
                case CardinalDirection.South:
                    image.transform.rotation = Quaternion.AngleAxis(180, Vector3.back);
                    break;
                case CardinalDirection.West:
                    image.transform.rotation = Quaternion.AngleAxis(-90, Vector3.back);
                    break;
            }
        }
        
        /// <summary>
        /// Picks four candidate answers, shuffles them into boxes OP1 to OP4, flags the box that
        /// matches the target plus two discard boxes, and writes each box's text. The target is
        /// EndBeePosition for "616" and StartBeePosition for "617", because the player reasons
        /// forward in one variation and backward in the other.
        /// </summary>
        private void SetResultBoxes(string variation)
        {
            Dictionary<int, BeePosition[]> correctPositions = new Dictionary<int, BeePosition[]>();
            List<BeePosition> descarta = new List<BeePosition>();
            const int wrongBoxCount = 3;

            // Draws three random cell and heading pairs on a 1 to 5 grid. Each draw repeats until
            // it differs from the earlier draws and from the end position. Only the "616" tutorial
            // entry uses these pairs.
            for(int i = 0; i < wrongBoxCount; i++)
            {
                BeePosition wrongPosition;
                do
                {
                    wrongPosition = new BeePosition(new Vector2(Random.Range(1, 6), Random.Range(1, 6)), (CardinalDirection)Random.Range(0, 4));   
                } while (descarta.Contains(wrongPosition) || _statementInfo.EndBeePosition == wrongPosition);
                descarta.Add(wrongPosition);
            }

            // Outside the tutorial entry, candidates are fixed offsets of the start ("616") or the
            // end ("617"). Because the heading is random, which candidate is right is decided
            // below by comparing each one with the target, not by its index. Example for "616"
            // entry 3: a start at (3,2) gives candidates (2,2), (3,1), (4,2) and (3,3), and
            // whichever equals EndBeePosition becomes the correct box.
            switch (variation)
            {
                case "616":
                    // Keys match the "616" movement table. Entry -1 puts the true end first,
                    // followed by the three random draws. Entry 0 repeats the unchanged start as
                    // its third candidate. Entries 1 and 2 turn the start heading by +1 and -1.
                    // Entries 3 to 5 are the four neighbours with the heading kept or turned.
                    // Entry 6 holds the four cells two steps away.
                    correctPositions = new Dictionary<int, BeePosition[]>
                    {
                        {-1, new [] { 
                            new BeePosition(_statementInfo.EndBeePosition.Position,  _statementInfo.EndBeePosition.CardinalDirection), 
                            descarta[0], 
                            descarta[1], 
                            descarta[2], 
                        }},
                        {
                            0, new [] {
                                
                                new BeePosition(new Vector2(_statementInfo.StartBeePosition.Position.x + 1, _statementInfo.StartBeePosition.Position.y), _statementInfo.StartBeePosition.CardinalDirection),
                                new BeePosition(new Vector2(_statementInfo.StartBeePosition.Position.x, _statementInfo.StartBeePosition.Position.y + 1), _statementInfo.StartBeePosition.CardinalDirection),
                                new BeePosition(_statementInfo.StartBeePosition.Position, _statementInfo.StartBeePosition.CardinalDirection),
                                new BeePosition(_statementInfo.StartBeePosition.Position, GetModifiedCardinalDirection(_statementInfo.StartBeePosition.CardinalDirection, 2))
                            }
                        },
                        {
                            1, new []{ 
                            
                                new BeePosition(new Vector2(_statementInfo.StartBeePosition.Position.x + 1, _statementInfo.StartBeePosition.Position.y), _statementInfo.StartBeePosition.CardinalDirection),
                                new BeePosition(new Vector2(_statementInfo.StartBeePosition.Position.x, _statementInfo.StartBeePosition.Position.y + 1), _statementInfo.StartBeePosition.CardinalDirection),
                                new BeePosition(_statementInfo.StartBeePosition.Position, GetModifiedCardinalDirection(_statementInfo.StartBeePosition.CardinalDirection, 1)),
                                new BeePosition(_statementInfo.StartBeePosition.Position, GetModifiedCardinalDirection(_statementInfo.StartBeePosition.CardinalDirection, 2))}},
                        {2, new []{ 
                        
                            new BeePosition(new Vector2(_statementInfo.StartBeePosition.Position.x + 1, _statementInfo.StartBeePosition.Position.y), _statementInfo.StartBeePosition.CardinalDirection),
                            new BeePosition(new Vector2(_statementInfo.StartBeePosition.Position.x, _statementInfo.StartBeePosition.Position.y), _statementInfo.StartBeePosition.CardinalDirection),
                            new BeePosition(_statementInfo.StartBeePosition.Position, GetModifiedCardinalDirection(_statementInfo.StartBeePosition.CardinalDirection, -1)),
                            new BeePosition(_statementInfo.StartBeePosition.Position, GetModifiedCardinalDirection(_statementInfo.StartBeePosition.CardinalDirection, 2))}},
                            
                        {3, new []{
                        
                            new BeePosition(new Vector2(_statementInfo.StartBeePosition.Position.x - 1, _statementInfo.StartBeePosition.Position.y), _statementInfo.StartBeePosition.CardinalDirection),
                            new BeePosition(new Vector2(_statementInfo.StartBeePosition.Position.x, _statementInfo.StartBeePosition.Position.y - 1), _statementInfo.StartBeePosition.CardinalDirection),
                            new BeePosition(new Vector2(_statementInfo.StartBeePosition.Position.x + 1, _statementInfo.StartBeePosition.Position.y), _statementInfo.StartBeePosition.CardinalDirection),
                            new BeePosition(new Vector2(_statementInfo.StartBeePosition.Position.x, _statementInfo.StartBeePosition.Position.y + 1), _statementInfo.StartBeePosition.CardinalDirection)}},
                        
                        {4, new [] {
                        
                            new BeePosition(new Vector2(_statementInfo.StartBeePosition.Position.x - 1, _statementInfo.StartBeePosition.Position.y), GetModifiedCardinalDirection(_statementInfo.StartBeePosition.CardinalDirection, 1)),
                            new BeePosition(new Vector2(_statementInfo.StartBeePosition.Position.x, _statementInfo.StartBeePosition.Position.y - 1), GetModifiedCardinalDirection(_statementInfo.StartBeePosition.CardinalDirection, 1)),
                            new BeePosition(new Vector2(_statementInfo.StartBeePosition.Position.x + 1, _statementInfo.StartBeePosition.Position.y), GetModifiedCardinalDirection(_statementInfo.StartBeePosition.CardinalDirection, 1)),
                            new BeePosition(new Vector2(_statementInfo.StartBeePosition.Position.x, _statementInfo.StartBeePosition.Position.y + 1), GetModifiedCardinalDirection(_statementInfo.StartBeePosition.CardinalDirection, 1))}},
                        {5, new [] {
                        
                            new BeePosition(new Vector2(_statementInfo.StartBeePosition.Position.x - 1, _statementInfo.StartBeePosition.Position.y), GetModifiedCardinalDirection(_statementInfo.StartBeePosition.CardinalDirection, -1)),
                            new BeePosition(new Vector2(_statementInfo.StartBeePosition.Position.x, _statementInfo.StartBeePosition.Position.y - 1), GetModifiedCardinalDirection(_statementInfo.StartBeePosition.CardinalDirection, -1)),
                            new BeePosition(new Vector2(_statementInfo.StartBeePosition.Position.x + 1, _statementInfo.StartBeePosition.Position.y), GetModifiedCardinalDirection(_statementInfo.StartBeePosition.CardinalDirection, -1)),
                            new BeePosition(new Vector2(_statementInfo.StartBeePosition.Position.x, _statementInfo.StartBeePosition.Position.y + 1), GetModifiedCardinalDirection(_statementInfo.StartBeePosition.CardinalDirection, -1))}},
                        {6, new []{ 
                        
                            new BeePosition(new Vector2(_statementInfo.StartBeePosition.Position.x - 2, _statementInfo.StartBeePosition.Position.y), _statementInfo.StartBeePosition.CardinalDirection),
                            new BeePosition(new Vector2(_statementInfo.StartBeePosition.Position.x, _statementInfo.StartBeePosition.Position.y - 2), _statementInfo.StartBeePosition.CardinalDirection),
                            new BeePosition(new Vector2(_statementInfo.StartBeePosition.Position.x + 2, _statementInfo.StartBeePosition.Position.y), _statementInfo.StartBeePosition.CardinalDirection),
                            new BeePosition(new Vector2(_statementInfo.StartBeePosition.Position.x, _statementInfo.StartBeePosition.Position.y + 2), _statementInfo.StartBeePosition.CardinalDirection)
                        }},
                    };
                    break;
                case "617":
                    // Keys match the "617" table and are built around the end position, because
                    // the player must reconstruct the start.
                    correctPositions = new Dictionary<int, BeePosition[]>
                    {
                        {0, new [] {
                        
                            new BeePosition(new Vector2(_statementInfo.EndBeePosition.Position.x + 1, _statementInfo.EndBeePosition.Position.y), _statementInfo.EndBeePosition.CardinalDirection),
                            new BeePosition(new Vector2(_statementInfo.EndBeePosition.Position.x, _statementInfo.EndBeePosition.Position.y + 1), _statementInfo.EndBeePosition.CardinalDirection),
                            new BeePosition(_statementInfo.EndBeePosition.Position, GetModifiedCardinalDirection(_statementInfo.EndBeePosition.CardinalDirection, 1)),
                            new BeePosition(_statementInfo.EndBeePosition.Position, GetModifiedCardinalDirection(_statementInfo.EndBeePosition.CardinalDirection, 2))
                        }},
                        {1, new [] {
                        
                            new BeePosition(new Vector2(_statementInfo.EndBeePosition.Position.x + 1, _statementInfo.EndBeePosition.Position.y), _statementInfo.EndBeePosition.CardinalDirection),
                            new BeePosition(new Vector2(_statementInfo.EndBeePosition.Position.x, _statementInfo.EndBeePosition.Position.y), _statementInfo.EndBeePosition.CardinalDirection),
                            new BeePosition(_statementInfo.EndBeePosition.Position, GetModifiedCardinalDirection(_statementInfo.EndBeePosition.CardinalDirection, -1)),
                            new BeePosition(_statementInfo.StartBeePosition.Position, GetModifiedCardinalDirection(_statementInfo.EndBeePosition.CardinalDirection, 2))
                        }},
                        {2, new [] {
                        
                            new BeePosition(new Vector2(_statementInfo.EndBeePosition.Position.x - 1, _statementInfo.EndBeePosition.Position.y), _statementInfo.EndBeePosition.CardinalDirection),
                            new BeePosition(new Vector2(_statementInfo.EndBeePosition.Position.x, _statementInfo.EndBeePosition.Position.y - 1), _statementInfo.EndBeePosition.CardinalDirection),
                            new BeePosition(new Vector2(_statementInfo.EndBeePosition.Position.x + 1, _statementInfo.EndBeePosition.Position.y), _statementInfo.EndBeePosition.CardinalDirection),
                            new BeePosition(new Vector2(_statementInfo.EndBeePosition.Position.x, _statementInfo.EndBeePosition.Position.y + 1), _statementInfo.EndBeePosition.CardinalDirection)
                        }},
                        {3, new [] {
                        
                            new BeePosition(new Vector2(_statementInfo.EndBeePosition.Position.x - 1, _statementInfo.EndBeePosition.Position.y), GetModifiedCardinalDirection(_statementInfo.EndBeePosition.CardinalDirection, 1)),
                            new BeePosition(new Vector2(_statementInfo.EndBeePosition.Position.x, _statementInfo.EndBeePosition.Position.y - 1), GetModifiedCardinalDirection(_statementInfo.EndBeePosition.CardinalDirection, 1)),
                            new BeePosition(new Vector2(_statementInfo.EndBeePosition.Position.x + 1, _statementInfo.EndBeePosition.Position.y), GetModifiedCardinalDirection(_statementInfo.EndBeePosition.CardinalDirection, 1)),
                            new BeePosition(new Vector2(_statementInfo.EndBeePosition.Position.x, _statementInfo.EndBeePosition.Position.y + 1), GetModifiedCardinalDirection(_statementInfo.EndBeePosition.CardinalDirection, 1))
                        }},
                        {4, new [] {
                        
                            new BeePosition(new Vector2(_statementInfo.EndBeePosition.Position.x - 1, _statementInfo.EndBeePosition.Position.y), GetModifiedCardinalDirection(_statementInfo.EndBeePosition.CardinalDirection, -1)),
                            new BeePosition(new Vector2(_statementInfo.EndBeePosition.Position.x, _statementInfo.EndBeePosition.Position.y - 1), GetModifiedCardinalDirection(_statementInfo.EndBeePosition.CardinalDirection, -1)),
                            new BeePosition(new Vector2(_statementInfo.EndBeePosition.Position.x + 1, _statementInfo.EndBeePosition.Position.y), GetModifiedCardinalDirection(_statementInfo.EndBeePosition.CardinalDirection, -1)),
                            new BeePosition(new Vector2(_statementInfo.EndBeePosition.Position.x, _statementInfo.EndBeePosition.Position.y + 1), GetModifiedCardinalDirection(_statementInfo.EndBeePosition.CardinalDirection, -1))
                        }},
                        {5, new [] {
                        
                            new BeePosition(new Vector2(_statementInfo.EndBeePosition.Position.x - 2, _statementInfo.EndBeePosition.Position.y), _statementInfo.EndBeePosition.CardinalDirection),
                            new BeePosition(new Vector2(_statementInfo.EndBeePosition.Position.x, _statementInfo.EndBeePosition.Position.y - 2), _statementInfo.EndBeePosition.CardinalDirection),
                            new BeePosition(new Vector2(_statementInfo.EndBeePosition.Position.x + 2, _statementInfo.EndBeePosition.Position.y), _statementInfo.EndBeePosition.CardinalDirection),
                            new BeePosition(new Vector2(_statementInfo.EndBeePosition.Position.x, _statementInfo.EndBeePosition.Position.y + 2), _statementInfo.EndBeePosition.CardinalDirection)
                        }},
                    };
                break;
            }

            // Result boxes' order shuffling
            List<int> wrongBoxPositions = new List<int>();
            // Draws without replacement from 0 to 3, so wrongBoxPositions becomes a random
            // permutation and box k shows candidate wrongBoxPositions[k]. Example: index 2 of
            // {0,1,2,3} gives 2 and leaves {0,1,3}; index 0 then gives 0 and leaves {1,3}; the run
            // might end as [2,0,3,1].
            List<int> incrementalPositions = new List<int> { 0, 1, 2, 3 };
            int position;
            do
            {
                position = Random.Range(0, incrementalPositions.Count);
                wrongBoxPositions.Add(incrementalPositions[position]);
                
                incrementalPositions.RemoveAt(position);
            }
            while (incrementalPositions.Count > 0);

            switch (variation)
            {
                case "616":
                    // A box is correct only when its candidate matches the target in both cell and
                    // heading; the right cell with another heading counts as wrong.
                    _statement._OP1Correcta = correctPositions[_statementNumber][wrongBoxPositions[0]].Position == _statementInfo.EndBeePosition.Position && correctPositions[_statementNumber][wrongBoxPositions[0]].CardinalDirection == _statementInfo.EndBeePosition.CardinalDirection;
                    _statement._OP2Correcta = correctPositions[_statementNumber][wrongBoxPositions[1]].Position == _statementInfo.EndBeePosition.Position && correctPositions[_statementNumber][wrongBoxPositions[1]].CardinalDirection == _statementInfo.EndBeePosition.CardinalDirection;
                    _statement._OP3Correcta = correctPositions[_statementNumber][wrongBoxPositions[2]].Position == _statementInfo.EndBeePosition.Position && correctPositions[_statementNumber][wrongBoxPositions[2]].CardinalDirection == _statementInfo.EndBeePosition.CardinalDirection;
                    _statement._OP4Correcta = correctPositions[_statementNumber][wrongBoxPositions[3]].Position == _statementInfo.EndBeePosition.Position && correctPositions[_statementNumber][wrongBoxPositions[3]].CardinalDirection == _statementInfo.EndBeePosition.CardinalDirection;
                    break;
                case "617":
                    // Same test, made against the start position, which is the answer for "617".
                    _statement._OP1Correcta = correctPositions[_statementNumber][wrongBoxPositions[0]].Position == _statementInfo.StartBeePosition.Position && correctPositions[_statementNumber][wrongBoxPositions[0]].CardinalDirection == _statementInfo.StartBeePosition.CardinalDirection;
                    _statement._OP2Correcta = correctPositions[_statementNumber][wrongBoxPositions[1]].Position == _statementInfo.StartBeePosition.Position && correctPositions[_statementNumber][wrongBoxPositions[1]].CardinalDirection == _statementInfo.StartBeePosition.CardinalDirection;
                    _statement._OP3Correcta = correctPositions[_statementNumber][wrongBoxPositions[2]].Position == _statementInfo.StartBeePosition.Position && correctPositions[_statementNumber][wrongBoxPositions[2]].CardinalDirection == _statementInfo.StartBeePosition.CardinalDirection;
                    _statement._OP4Correcta = correctPositions[_statementNumber][wrongBoxPositions[3]].Position == _statementInfo.StartBeePosition.Position && correctPositions[_statementNumber][wrongBoxPositions[3]].CardinalDirection == _statementInfo.StartBeePosition.CardinalDirection;
                    break;
            }
            
            // Only the first correct box, in the order OP1 to OP4, receives discard flags, and
            // each case marks two other boxes. OP1 marks 2 and 3, OP2 marks 1 and 3, OP3 marks 2
            // and 4, and OP4 marks 2 and 3. If no box is correct, no discard flag is set.
            if (_statement._OP1Correcta)
            {
                _statement._OP1Correcta = true;
                _statement._OP2EsDescarta = true;
                _statement._OP3EsDescarta = true;
            }
            else if (_statement._OP2Correcta)
            {
                _statement._OP2Correcta = true;
                _statement._OP1EsDescarta = true;
                _statement._OP3EsDescarta = true;
            }
            else if (_statement._OP3Correcta)
            {
                _statement._OP3Correcta = true;
                _statement._OP2EsDescarta = true;
                _statement._OP4EsDescarta = true;
            }
            else if (_statement._OP4Correcta)
            {
                _statement._OP4Correcta = true;
                _statement._OP2EsDescarta = true;
                _statement._OP3EsDescarta = true;
            }

            // Box text is "(x,y)" followed by the heading's name in the current language. It uses
            // the same permutation index as the correctness test, so each box's text and flag stay
            // aligned.
            _statement._OP1Text = "(" + UtilFunctions.NumberToString(correctPositions[_statementNumber][wrongBoxPositions[0]].Position.x) + 
                                    "," + UtilFunctions.NumberToString(correctPositions[_statementNumber][wrongBoxPositions[0]].Position.y) + 
                                    ")" + Core.TranslationModule.Components.TextTranslator.GetCurrentLanguageValue(
                                        UtilFunctions.GetCardinalDirectionTranslation(correctPositions[_statementNumber][wrongBoxPositions[0]].CardinalDirection), 0, out _, false);
            
            _statement._OP2Text = "(" + UtilFunctions.NumberToString(correctPositions[_statementNumber][wrongBoxPositions[1]].Position.x) + 
                                    "," + UtilFunctions.NumberToString(correctPositions[_statementNumber][wrongBoxPositions[1]].Position.y) +
                                    ")" + Core.TranslationModule.Components.TextTranslator.GetCurrentLanguageValue(
                                        UtilFunctions.GetCardinalDirectionTranslation(correctPositions[_statementNumber][wrongBoxPositions[1]].CardinalDirection), 0, out _, false);
            
            _statement._OP3Text = "(" + UtilFunctions.NumberToString(correctPositions[_statementNumber][wrongBoxPositions[2]].Position.x) + 
                                    "," + UtilFunctions.NumberToString(correctPositions[_statementNumber][wrongBoxPositions[2]].Position.y) + 
                                    ")" + Core.TranslationModule.Components.TextTranslator.GetCurrentLanguageValue(
                                        UtilFunctions.GetCardinalDirectionTranslation(correctPositions[_statementNumber][wrongBoxPositions[2]].CardinalDirection), 0, out _, false);
            
            _statement._OP4Text = "(" + UtilFunctions.NumberToString(correctPositions[_statementNumber][wrongBoxPositions[3]].Position.x) + 
                                    "," + UtilFunctions.NumberToString(correctPositions[_statementNumber][wrongBoxPositions[3]].Position.y) + 
                                    ")" + Core.TranslationModule.Components.TextTranslator.GetCurrentLanguageValue(
                                        UtilFunctions.GetCardinalDirectionTranslation(correctPositions[_statementNumber][wrongBoxPositions[3]].CardinalDirection), 0, out _, false);

        }

        /// <summary>
        /// Destroys the robot, clears the movement display and hides the grid before the base
        /// reset, undoing what GenerateVariation set up.
        /// </summary>
        public override void ResetStatement()
        {
            GameObject.Destroy(_beeRobot);
            Dependencies.OrientationMovementContainer.Clear();
            Dependencies.Resources.OrientationGrid.gameObject.SetActive(false);
            base.ResetStatement();
        }

        /// <summary>
        /// Steps through the four headings with wraparound, in the same order AnimateRobot uses: a
        /// right turn is +1 and a left turn is -1. Example: heading value 3 with offset 1 gives 4,
        /// and 4 mod 4 is 0; offset 2 gives the heading two steps round.
        /// </summary>
        private CardinalDirection GetModifiedCardinalDirection(CardinalDirection cardinalDirection, int offset)
        {
            return (CardinalDirection)UtilFunctions.Mod(((int) cardinalDirection + offset), 4);
        }
        
        /// <summary>
        /// Each call first runs the base help and then applies the hint for the current _helpStep.
        /// </summary>
        public override void Help(string variation, bool calledByHelper)
        {
            base.Help(variation, calledByHelper);
            // When SelectedResultRegister is not -1, a wrong box is removed before the hint.
            if(Dependencies.MotorController.SelectedResultRegister != -1)
            {
                Dependencies.MotorController.RemoveWrongBox();
            }
            switch (variation)
            {
                case "616":
                    switch (_helpStep)
                    {
                        // First "616" hint: the back text for backward-only entries, the rotation
                        // text for single turns, otherwise a highlight of the end cell's row and
                        // column.
                        case 0:
                            if (_isBackStatement)
                            {
                                Dependencies.MotorController.SetHelpText(BACK_HELP_TEXT_ID, null, UIBaffle.BaffleType.horizontal);
                            }
                            else if (_isRotationStatement)
                            {
                                Dependencies.MotorController.SetHelpText(ROTATION_HELP_TEXT_ID,null, UIBaffle.BaffleType.horizontal);
                            }
                            else
                            {
                                HelpColumnRow(_statementInfo.EndBeePosition);
                            }
                            break;
                        // Second "616" hint replays the moves from the start; it is skipped during
                        // the tutorial, which already animated at setup.
                        case 1:
                            if(!_isTutorial)
                            {
                                Dependencies.CoroutineHolder.StartCoroutine(AnimateRobot(_statementInfo));
                            }
                            break;
                    }
                    // The step advances even when no case ran, so calls after step 1 add no
                    // further hint.
                    _helpStep++;
                    break;

                case "617":
                    switch (_helpStep)
                    {
                        // First "617" hint highlights the row and column of the start cell, which
                        // is the answer.
                        case 0:
                            HelpColumnRow(_statementInfo.StartBeePosition);
                            break;
                        // Second "617" hint replays ReverseMovments from the end position toward
                        // the start.
                        case 1:
                            Dependencies.CoroutineHolder.StartCoroutine(AnimateRobot(_statementInfo, true));
                            break;
                    }
                    _helpStep++;
                    break;
            }
        }

        /// <summary>
        /// Locks the UI around the grid highlight and passes a new BeePosition built from the given
        /// cell and heading.
        /// </summary>
        private void HelpColumnRow(BeePosition position)
        {
            Dependencies.MotorController.LockUI();
            Dependencies.Resources.OrientationGrid.HelpColumnRow(new BeePosition(position.Position, position.CardinalDirection));
            Dependencies.MotorController.UnLockUI();
        }
        
        /// <summary>
        /// Replays a movement list on the robot, one second per move, with the UI locked for the
        /// whole run. reversed starts from the end and uses ReverseMovments; highlightContainer
        /// adds a three-second lead-in and highlights each arrow. The movement lists come from
        /// _statementInfo, not from the statement argument. Example: the four-move tutorial
        /// sequence takes three plus four seconds.
        /// </summary>
        IEnumerator AnimateRobot(C41StatementManager statement, bool reversed = false, bool highlightContainer = false)
        {
            Dependencies.MotorController.LockUI();

            if (highlightContainer)
            {
                yield return new WaitForSeconds(3f);
            }
            
            // Rotations update the heading held in cardinalDirectionContainer. Each translation
            // rebuilds its input from the current cell and that tracked heading, so the direction
            // inside destinyBeePosition is not carried forward.
            BeePosition _startPosition = reversed? statement.EndBeePosition :statement.StartBeePosition;

            CardinalDirection cardinalDirectionContainer = _startPosition.CardinalDirection;
            C41StatementManager.Movement[] movements = reversed ? _statementInfo.ReverseMovments : _statementInfo.Movements;
            
            int i = 0;
            foreach (C41StatementManager.Movement movement in movements)
            {
                switch (movement)
                {
                    case Movement.Forward:
                    case Movement.Backwards:
                        if (highlightContainer)
                        {
                            Dependencies.OrientationMovementContainer.HighlightArrow(i);
                        }
                        // ApplySingleMovement computes the next cell within _currentGridSize. The
                        // robot lerps to that cell's transform over one second while the coroutine
                        // waits the same second.
                        BeePosition destinyBeePosition = statement.ApplySingleMovement(new BeePosition(_startPosition.Position, cardinalDirectionContainer), movement, _currentGridSize);
                        
                        var gridPosition = new GridPosition(destinyBeePosition.Position);
                        _beeRobotTimeBasedLerping.LerpElement(Dependencies.Resources.OrientationGrid.GridPositions[gridPosition].position, 1f);
                        _startPosition = destinyBeePosition;
                        yield return new WaitForSeconds(1f);
                        break;
                    
                    case Movement.RotationLeft:
                    case Movement.RotationRight:
                        if (highlightContainer)
                        {
                            Dependencies.OrientationMovementContainer.HighlightArrow(i);
                        }
                        // Adds a quarter turn on z, +90 degrees for a left turn and -90 for a
                        // right turn. The tracked heading steps -1 or +1 to match, using
                        // GetModifiedCardinalDirection's order.
                        _beeRobotTimeBasedLerping.LerpRotationElement(_beeRobot.transform.rotation.eulerAngles + Vector3.back * (movement == Movement.RotationLeft? -90 : 90), 1f);
                        cardinalDirectionContainer = GetModifiedCardinalDirection(cardinalDirectionContainer, movement == Movement.RotationLeft ? -1 : 1);

                        yield return new WaitForSeconds(1f);
                        break;
                }
                
                // i counts every move, so it stays equal to the arrow index in the movement
                // display.
                i++;
            }
            // After the loop, i equals the number of moves, and this highlight runs whether or not
            // highlightContainer was set. The UI unlocks only after the last move's wait.
            Dependencies.OrientationMovementContainer.HighlightArrow(i);
            Dependencies.MotorController.UnLockUI();
        }
    }
}
