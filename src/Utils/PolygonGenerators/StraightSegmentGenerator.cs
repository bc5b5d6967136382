/*
 * Places two vertices as grid indices, one at inner index 0 and one at the last inner index, each
 * with a random outer index from 0 to Length-1 (integer Random.Range excludes its upper bound). It
 * then passes them through TransformShape and SubgridPointsToGridPoints.
 */
using UnityEngine;

namespace Utils.PolygonGenerators {
    public class StraightSegmentGenerator : IPolygonGenerator {
        public Vector2[] Generate(Vector2[][] gridPoints, params int[] polygonArgs) {
            Vector2[] vertexPositions = new Vector2[2];
            int randomX = Random.Range(0, gridPoints.Length);
            int randomY = Random.Range(0, gridPoints.Length);

            vertexPositions[0] = new Vector2(randomX, 0);
            vertexPositions[1] = new Vector2(randomY, gridPoints[0].Length-1);

            vertexPositions = PolygonTransformationController.TransformShape(vertexPositions,gridPoints);
            return PolygonTransformationController.SubgridPointsToGridPoints(vertexPositions,gridPoints);
        }
    }
}
