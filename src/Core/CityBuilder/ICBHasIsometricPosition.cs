/*
 * Grid column and row plus a world position for isometric placement.
 */
using UnityEngine;

namespace Core.CityBuilder
{
    public interface ICBHasIsometricPosition
    {
        int Column { get; }
        int Row { get; }
        Vector3 Position { get; }
    }
}
