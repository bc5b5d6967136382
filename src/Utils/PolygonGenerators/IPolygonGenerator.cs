/*
 * Declares how a polygon's vertices are produced from a grid of points.
 */
using UnityEngine;

namespace Utils.PolygonGenerators
{
    public interface IPolygonGenerator
    {
        Vector2[] Generate(Vector2[][] gridPoints, params int[] polygonArgs);
    }
}
