/*
 * Builds a random snake as a walk of orthogonal steps on a square char grid, where '.' is free,
 * 'S' is snake and 'B' is a cell the walk may not enter. GenerateSnake picks a start, takes each
 * next cell from GetNeightbour and then calls BlockNeightbours, recording positions in
 * _snakeCreated and the ends in Edge1 and Edge2. The public builders repeat whole attempts until
 * the walk reaches the requested length, then DrawSnake colours the Image grid from the final
 * matrix. The position list and step counter are shared state reset at the top of each attempt.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SnakeCreationAlgorythm : MonoBehaviour
{
    [SerializeField] private Image[] _cellGrid;
    [SerializeField] private int _gridDimension;
    [SerializeField] private int _snakeLength;
    [SerializeField] private Vector2 _snakeEdge1;
    [SerializeField] private Vector2 _snakeEdge2;

    /// <summary>
    /// Counts cells added after the start cell, so a full snake of length n ends with n - 1 here.
    /// </summary>
    private int _lengthOfSnakeCreated = 0;

    /// <summary>
    /// Cell positions in walk order, start cell first; cleared at the start of each attempt.
    /// </summary>
    [SerializeField]
    private List<Vector2> _snakeCreated;
    
    public Vector2 Edge1 { get { return _snakeEdge1; } }
    public Vector2 Edge2 { get { return _snakeEdge2; } }

    public List<Vector2> SnakeCreated { get { return _snakeCreated; } }

    [ContextMenu("CreateRandomSnake")]
    public char[,] CreateRandomSnake()
    {
        // Cap of a third of the grid, with integer division: a 10×10 grid takes at most 33 cells,
        // so length 34 returns null before any attempt.
        if (_snakeLength > (_gridDimension * _gridDimension)/3)
        {
            return null;
        }

        char[,] squareMatrix;
        do
        {
            _snakeCreated.Clear();

            _lengthOfSnakeCreated = 0;
            squareMatrix = GenerateSquareMatrix(_gridDimension);

            squareMatrix = GenerateSnake(squareMatrix, _snakeLength, _gridDimension);

            // A walk can stall before reaching full length; the whole snake is then rebuilt in a
            // loop, so each attempt must be able to succeed eventually.
            if (_lengthOfSnakeCreated != _snakeLength - 1)
            {
                Debug.Log("RECREATE");
            }
        } while (_lengthOfSnakeCreated != _snakeLength - 1);
        
        // Only the attempt that reached full length is painted.
        DrawSnake(squareMatrix, _gridDimension);
        
        return squareMatrix;
    }

    /// <summary>
    /// Same build as CreateRandomSnake but with length and size passed in; the serialized
    /// _snakeLength and _gridDimension are neither read nor changed.
    /// </summary>
    public char[,] CreateRandomSnake2(int snakeLength, int gridDimension)
    {
        if (snakeLength > (gridDimension * gridDimension) / 3)
        {
            return null;
        }

        char[,] squareMatrix;
        do
        {
            _snakeCreated.Clear();

            _lengthOfSnakeCreated = 0;
            squareMatrix = GenerateSquareMatrix(gridDimension);

            squareMatrix = GenerateSnake(squareMatrix, snakeLength, gridDimension);

            if (_lengthOfSnakeCreated != snakeLength - 1)
            {
                Debug.Log("RECREATE");
            }
        } while (_lengthOfSnakeCreated != snakeLength - 1);

        DrawSnake(squareMatrix, gridDimension);

        return squareMatrix;
    }

    #region Unity API
    private void Awake()
    {
        _snakeCreated = new List<Vector2>();
    }
    #endregion

    #region Private Methods
    // Generate all values of the grid cells as empty cell, represented as a dot
    private char[,] GenerateSquareMatrix(int dimension)
    {
        char[,] squareMatrix = new char[dimension, dimension];
        
        for(int i=0;i<dimension;i++)
        {
            for(int j=0;j<dimension;j++)
            {
                squareMatrix[i,j] = '.';
            }
        }

        return squareMatrix;
    }

    // Given a grid cell, block the sorrounding cells if there are not part of the snake
    private char[,] BlockNeightbours(char[,] matrix, int originX, int originY, int dimension)
    {
        // Marks a 4-neighbour of the new head as 'B' when it is not snake and touches two snake
        // cells; GetNeightbour rejects 'B' cells, so no later step in this attempt can enter a
        // cell lying beside the body twice.
        if (originX+1 < dimension && matrix[originX+1, originY] != 'S' && HasMoreThanTwoSnakeNeightbour(matrix, originX + 1, originY, dimension))
        {
            matrix[originX + 1, originY] = 'B';
        }
       
        if (originX-1 >= 0 && matrix[originX-1, originY] != 'S' && HasMoreThanTwoSnakeNeightbour(matrix, originX - 1, originY, dimension))
        {
            matrix[originX - 1, originY] = 'B';
        }
        
        if (originY+1 < dimension && matrix[originX, originY+1] != 'S' && HasMoreThanTwoSnakeNeightbour(matrix, originX, originY + 1, dimension))
        {
            matrix[originX, originY+1] = 'B';
        }
        
        if (originY-1 >= 0 &&  matrix[originX, originY - 1] != 'S' && HasMoreThanTwoSnakeNeightbour(matrix, originX, originY - 1, dimension))
        {
            matrix[originX, originY - 1] = 'B';
        }
       
        return matrix;
    }

    // Check if a grid cell has more than 2 snake neightbours, for blocking purposes
    private bool HasMoreThanTwoSnakeNeightbour(char[,] matrix, int x, int y, int dimension = 10)
    {
        int count = 0;

        if (x + 1 < dimension && matrix[x + 1, y] == 'S')
        {
            count++;
        }

        if (x - 1 >= 0 && matrix[x - 1, y] == 'S')
        {
            count++;
        }

        if (y + 1 < dimension && matrix[x, y + 1] == 'S')
        {
            count++;
        }

        if (y - 1 >= 0 && matrix[x, y - 1] == 'S')
        {
            count++;
        }

        // True at two or more snake neighbours; a cell beside the new head and one older body cell
        // already counts.
        return count >= 2;
    }
    // Get the neightbour of a snake cell
    private Vector2 GetNeightbour(char[,] matrix, int x, int y, int dimension)
    {
        Vector2 newPos = new Vector2(x,y);
        bool found = false;
        // Up to 50 random direction draws; draws can repeat, so a free neighbour can be missed and
        // the step then fails by chance.
        for (int i = 50; !found && i>0; i--)
        {
            // Random.Range with ints excludes the upper bound, so it yields 0 to 3, one value per
            // direction.
            switch (Random.Range(0,4))
            {
                case 0:
                    if (x + 1 < dimension && matrix[x + 1, y] != 'S' && matrix[x + 1, y] != 'B')
                    {
                        newPos.x = x + 1;
                        found = true;
                    }
                    break;
                case 1:
                    if (x - 1 >= 0 && matrix[x - 1, y] != 'S' && matrix[x - 1, y] != 'B')
                    {
                        newPos.x = x - 1;
                        found = true;
                    }
                    break;
                case 2:
                    if (y + 1 < dimension && matrix[x, y + 1] != 'S' && matrix[x, y + 1] != 'B')
                    {
                        newPos.y = y + 1;
                        found = true;
                    }
                    break;
                case 3:
                    if (y - 1 >= 0 && matrix[x, y - 1] != 'S' && matrix[x, y - 1] != 'B')
                    {
                        newPos.y = y - 1;
                        found = true;
                    }
                    break;
            }
        }
        if (found)
        {
            return newPos;
        }
        // (-1,-1) means no free neighbour was found; callers test each coordinate against -1.
        return new Vector2(-1,-1);
    }
    // Generate a snake given a length and gridDimension, taking in account sorrounding not snake cells
    private char[,] GenerateSnake(char[, ] matrix, int snakeLength,int dimension = 10)
    {
        // The upper bound dimension - 1 is excluded, so the start never lies in the last row or
        // column: 0 to 8 on a 10 grid.
        int originX = Random.Range(0, dimension - 1);
        int originY = Random.Range(0, dimension - 1);

        _snakeEdge1 = new Vector2(originX, originY);
        
        _snakeCreated.Add(new Vector2(originX, originY));
        
        matrix[originX, originY] = 'S';

        // Each pass tries one step; a failed step leaves the head where it is and is not counted,
        // so the attempt ends short and the caller's loop rebuilds it.
        for (int i = 0; i < snakeLength - 1; i++)
        {
            Vector2 newPos = GetNeightbour(matrix, originX, originY, dimension);

            int repeated = 50;

            if (newPos.x != -1 && newPos.y != -1)
            {
                while (matrix[(int)newPos.x, (int)newPos.y] == 'B' && repeated > 0)
                {
                    newPos = GetNeightbour(matrix, originX, originY, dimension);
                    repeated--;
                }

                if (newPos.x != -1 && newPos.y != -1)
                {
                    if (matrix[(int)newPos.x, (int)newPos.y] != 'S')
                    {
                        _lengthOfSnakeCreated++;
                    }
                         
                    matrix[(int)newPos.x, (int)newPos.y] = 'S';
                    
                    // Blocking after each step lets the next GetNeightbour call skip cells that
                    // touch the body.
                    matrix = BlockNeightbours(matrix, (int)newPos.x, (int)newPos.y, dimension);
                    
                    originX = (int)newPos.x;
                    originY = (int)newPos.y;
                    _snakeCreated.Add(new Vector2(originX, originY));
                }
            }
        }

        // Last head reached, which on a short attempt is not the length-th cell.
        _snakeEdge2 = new Vector2(originX, originY);
        
        return matrix;
    }
    // Draw the values of the matrix representing the snake on the grid
    private void DrawSnake(char[, ] matrix, int dimension = 10)
    {
        for (int index = 0; index < _cellGrid.Length; index++)
        {
            // Images are read row by row, x being the column and y the row, so _cellGrid can hold
            // at most dimension² images.
            Vector2 newPos = Convert1Dto2D(index, dimension);

            _cellGrid[index].color = matrix[(int)newPos.x, (int)newPos.y] == 'S' ? Color.green : Color.black;
            
            // This second assignment only overrides for 'B', so blocked cells show red, snake
            // cells green and the rest black.
            _cellGrid[index].color = matrix[(int)newPos.x, (int)newPos.y] == 'B' ? Color.red : _cellGrid[index].color;
        }
    }

     private Vector2 Convert1Dto2D(int index, int cols)
     {
         Vector2 output = Vector2.zero;
         // index / cols is already integer division; e.g. index 23 with 10 columns gives y 2, x 3.
         output.y = Mathf.Floor(index / cols);
         output.x = index - output.y * cols;
         return output;
     }
  #endregion
}
