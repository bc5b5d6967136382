/*
 * Models a bee on a square grid as a position plus a cardinal facing, moved by forward and
 * backward steps and by left and right quarter turns. The constructor first runs the movement list
 * from the given position to find the end position. It then undoes the list from that end to
 * recompute the start. Every step clamps the coordinates to the range 1..gridSize. It also keeps
 * the inverse movement list in reverse order, for walking the path back.
 */
using static Contents.Motors.Commons.OrientationGrid;
using Contents.Motors.Motor1;
using UnityEngine;
using Utils;

namespace Contents.Motors.Motor1
{
    public class C41StatementManager
    {
        /// <summary>
        /// Equality needs both the position, compared with Unity's Vector2 operator, and the facing
        /// to match.
        /// </summary>
        public struct BeePosition
        {
            public Vector2 Position { get; }
            public CardinalDirection CardinalDirection { get; }

            public BeePosition(Vector2 position, CardinalDirection cardinalDirection)
            {
                Position = position;
                CardinalDirection = cardinalDirection;
            }

            public static bool operator ==(BeePosition position1, BeePosition position2)
            {
                return position1.Position == position2.Position && position1.CardinalDirection == position2.CardinalDirection;
            }

            public static bool operator !=(BeePosition position1, BeePosition position2)
            {
                return !(position1 == position2);
            }
        }

        public enum Movement { Forward, Backwards, RotationLeft, RotationRight }

        public BeePosition StartBeePosition { get; }
        public BeePosition EndBeePosition { get; }
        public Movement[] Movements { get; }
        /// <summary>
        /// Each entry is the inverse of a move, taken in reverse order. For example, [Forward,
        /// RotationLeft] becomes [RotationRight, Backwards].
        /// </summary>
        public Movement[] ReverseMovments { get; }

        public C41StatementManager(BeePosition beePosition, Movement[] movements, GridSize gridSize)
        {
            Movements = movements;
            ReverseMovments = GenerateReversedMovements(movements);
            EndBeePosition = ApplyMovementsToPosition(beePosition, movements, gridSize);
            // The start is recomputed rather than kept, because clamping can swallow a step. For
            // example, on a 5 grid, (1,1) facing North with Backwards stays at (1,1). Undoing that
            // with Forward gives a start of (1,2).
            StartBeePosition = ApplyMovementsToPosition(EndBeePosition, movements, gridSize, true);
        }

        private BeePosition ApplyMovementsToPosition(BeePosition beePosition, Movement[] movements, GridSize gridSize, bool applyBackwards = false)
        {
            if (applyBackwards)
            {
                // Undoing walks the list from last to first and applies each move's inverse, so
                // turns and steps are unwound in the right order.
                for (int movementIndex = movements.Length - 1; movementIndex >= 0; movementIndex--)
                {
                    beePosition = ApplySingleMovement(beePosition, GetReversedMovement(movements[movementIndex]), gridSize);
                }

            }
            else
            {
                foreach (var movement in movements)
                {
                    beePosition = ApplySingleMovement(beePosition, movement, gridSize);
                }
            }
            return beePosition;
        }

        public Movement GetReversedMovement(Movement movement)
        {
            switch (movement)
            {
                case Movement.Forward:
                    return Movement.Backwards;
                case Movement.Backwards:
                    return Movement.Forward;
                case Movement.RotationLeft:
                    return Movement.RotationRight;
                case Movement.RotationRight:
                    return Movement.RotationLeft;
            }
            // Every defined Movement returns inside the switch. This line only serves values
            // outside the enum.
            return Movement.Backwards;
        }

        public BeePosition ApplySingleMovement(BeePosition beePosition, Movement movement, GridSize gridSize)
        {
            var beePositionContainer = beePosition.Position;
            var cardinalDirection = beePosition.CardinalDirection;
            switch (movement)
            {
                case Movement.Forward:
                case Movement.Backwards:
                    // Steps use the facing before this move. A rotation changes only the facing,
                    // never the position.
                    beePositionContainer = SetPositionByCardinalDirection(beePosition.CardinalDirection, movement, beePositionContainer);
                    break;
                case Movement.RotationLeft:
                case Movement.RotationRight:
                    cardinalDirection = HandleRotation(movement, cardinalDirection);
                    break;

            }
            // Clamping runs after every move, so a step that would leave the grid is absorbed
            // instead of carried into later moves.
            beePositionContainer = SnapBeePositionToBorder(gridSize, beePositionContainer);
            return new BeePosition(beePositionContainer, cardinalDirection);
        }

        private static Vector2 SetPositionByCardinalDirection(CardinalDirection beeDirection, Movement movement, Vector2 beePositionContainer)
        {
            switch (beeDirection)
            {
                case CardinalDirection.North:
                    // North is +y and East is +x. Backwards moves the opposite way along the same
                    // axis.
                    beePositionContainer.y += movement == Movement.Forward ? 1 : -1;
                    break;
                case CardinalDirection.South:
                    beePositionContainer.y += movement == Movement.Forward ? -1 : 1;
                    break;
                case CardinalDirection.East:
                    beePositionContainer.x += movement == Movement.Forward ? 1 : -1;
                    break;
                case CardinalDirection.West:
                    beePositionContainer.x += movement == Movement.Forward ? -1 : 1;
                    break;
            }
            return beePositionContainer;
        }

        private CardinalDirection HandleRotation(Movement rotation, CardinalDirection cardinalDirection)
        {
            if (rotation == Movement.RotationLeft)
            {
                // Left subtracts one and right adds one from the direction's integer value,
                // wrapped with UtilFunctions.Mod over four values.
                return (CardinalDirection)UtilFunctions.Mod((int)cardinalDirection - 1, 4);
            }
            return (CardinalDirection)UtilFunctions.Mod((int)cardinalDirection + 1, 4);
        }

        private Vector2 SnapBeePositionToBorder(GridSize gridSize, Vector2 beePositionContainer)
        {
            // The grid size cast to a number is the largest coordinate. For example, with size 5,
            // an x of 6 becomes 5 and an x of 0 becomes 1.
            if (beePositionContainer.x > (int)gridSize) beePositionContainer.x = (float)gridSize;
            else if (beePositionContainer.x < 1f) beePositionContainer.x = 1;
            if (beePositionContainer.y > (int)gridSize) beePositionContainer.y = (float)gridSize;
            else if (beePositionContainer.y < 1f) beePositionContainer.y = 1;
            return beePositionContainer;
        }

        private Movement[] GenerateReversedMovements(Movement[] movements)
        {
            Movement[] reversedMovements = new Movement[movements.Length];
            for (int movementPosition = 0; movementPosition < movements.Length; movementPosition++)
            {
                // Output slot i takes the inverse of input slot Length−1−i, which reverses the
                // order.
                reversedMovements[movementPosition] = GetReversedMovement(movements[movements.Length - 1 - movementPosition]);
            }
            return reversedMovements;
        }
    }
}
