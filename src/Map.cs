/*
 * Holds a fixed 109 by 108 collision grid and answers whether a footprint fits on it. A zero cell
 * is free and any other value is occupied.
 */
using Core.CityBuilder;
using UnityEngine;

public class Map
{
    public enum LoadOptions
    {
        File = 0,
        Scene = 1,
        Default = 2
    }

    private static int _sizeMapX = 109;
    private static int _sizeMapY = 108;

    private int[,] _mapDistributions;
    private int[,] _mapCollisions;

    public static int SizeX { get { return _sizeMapX; } }
    public static int SizeY { get { return _sizeMapY; } }

    public int[,] MapCollisions { get { return _mapCollisions; } }

    public Map()
    {
        // Every cell starts at zero, so the whole grid is free.
        _mapCollisions = new int[_sizeMapX, _sizeMapY];
    }

    public Map(int[,] map)
    {
        // Keeps the given array itself, while the bounds still come from the fixed static sizes.
        _mapCollisions = map;
    }

    public bool IsLocationPosible(int pX, int pY, int sizeX, int sizeY)
    {
        var isPosible = true;
        if (IsInsideMap(pX, pY))
        {
            var coordX = pX;
            var coordY = pY;

            // Each visited cell is (pX - i + j, pY - i - j). For pX=10, pY=10 and size 2x2 it
            // checks (10,10), (11,9), (9,9) and (10,8). The first occupied or outside cell ends
            // both loops with false, and a zero size returns true once the anchor is inside.
            for (var i = 0; i < sizeX && isPosible; i++)
            {
                var coordIX = coordX - i;
                var coordIY = coordY - i;

                for (var j = 0; j < sizeY && isPosible; j++)
                {
                    try
                    {
                        isPosible = IsInsideMap(coordIX, coordIY) && _mapCollisions[coordIX, coordIY] == 0;
                    }
                    catch (System.Exception ex)
                    {
                        Debug.Log(ex.StackTrace);
                    }
                    coordIX++;
                    coordIY--;
                }
            }
        }
        else
        {
            isPosible = false;
        }

        return isPosible;
    }

    public bool IsLocationPosible(float pX, float pY, float sizeX, float sizeY)
    {
        // The casts truncate toward zero, so 2.9 becomes 2.
        return IsLocationPosible((int)pX, (int)pY, (int)sizeX, (int)sizeY);
    }

    public bool IsInsideMap(int pX, int pY)
    {
        return pY >= 0 && pY < _sizeMapY && pX >= 0 && pX < _sizeMapX;
    }
}
