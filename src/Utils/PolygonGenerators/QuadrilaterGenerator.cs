/*
 * Picks one quadrilateral type at random and delegates to the generator registered for it in the
 * constructor. It does no size check itself, so a subgrid too small for the picked type makes that
 * generator throw; for example, ParallelogramGenerator throws below 3 by 3.
 */
using Contents.Widgets.Geopla;
using Contents.Widgets.Geopla.Shape;
using System.Collections.Generic;
using UnityEngine;

namespace Utils.PolygonGenerators
{
    public class QuadrilaterGenerator : IPolygonGenerator
    {
        private Dictionary<GPShape.PolygonTypes, IPolygonGenerator> _quadrilateralGenerators = new Dictionary<GPShape.PolygonTypes, IPolygonGenerator>();
        /// <summary>
        /// trapezoid appears twice, so it is drawn with chance 2/8, while each other listed type
        /// has 1/8.
        /// </summary>
        private GPShape.PolygonTypes[] _polygonTypes = new GPShape.PolygonTypes[]
            {GPShape.PolygonTypes.concaveQuad,
            GPShape.PolygonTypes.parallelogram, GPShape.PolygonTypes.rectangle,
            GPShape.PolygonTypes.trapezius, GPShape.PolygonTypes.trapezoid, GPShape.PolygonTypes.trapezoid,
            GPShape.PolygonTypes.rhombus, GPShape.PolygonTypes.square};

        public Vector2[] Generate(Vector2[][] gridPoints, params int[] polygonArgs)
        {
            var randomPolygonType = _polygonTypes[Random.Range(0, _polygonTypes.Length)];
            // Each type in _polygonTypes has a registered generator, so the lookup finds one.
            return _quadrilateralGenerators[randomPolygonType].Generate(gridPoints, polygonArgs);
        }

        /// <summary>
        /// Registers one generator instance per type, and the same instances serve every Generate
        /// call on this object.
        /// </summary>
        public QuadrilaterGenerator()
        {
            _quadrilateralGenerators.Add(GPShape.PolygonTypes.concaveQuad, new ConcaveQuadrilateralGenerator());
            _quadrilateralGenerators.Add(GPShape.PolygonTypes.parallelogram, new ParallelogramGenerator());
            _quadrilateralGenerators.Add(GPShape.PolygonTypes.rectangle, new RectangleGenerator());
            _quadrilateralGenerators.Add(GPShape.PolygonTypes.NonOrthogonalRectangle, new NonOrthogonalRectangleGenerator());
            _quadrilateralGenerators.Add(GPShape.PolygonTypes.NonOrthogonalSquare, new NonOrthogonalSquareGenerator());
            _quadrilateralGenerators.Add(GPShape.PolygonTypes.trapezius, new TrapeziusGenerator());
            _quadrilateralGenerators.Add(GPShape.PolygonTypes.trapezoid, new TrapezoidGenerator());
            _quadrilateralGenerators.Add(GPShape.PolygonTypes.rhombus, new RhombusGenerator());
            _quadrilateralGenerators.Add(GPShape.PolygonTypes.square, new SquareGenerator());
        }

    }

}
