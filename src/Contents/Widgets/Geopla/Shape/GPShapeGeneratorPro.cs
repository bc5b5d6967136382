/*
 * Builds a shape at runtime from a list of world positions. It clones a shape template, clones one
 * vertex per position and joins consecutive vertices into linked GPVector2 edges. The first edge
 * is built with GPVector2.CreateVector and handed to shape.Init, and each later edge is chained
 * onto the previous one with AddRightVector, which returns the new rightmost edge. Rubber shapes
 * with three or more points are then joined back to the first vertex and, when a material is
 * given, filled through the shape's mesh renderer controller. Init stores the controller that
 * Generate passes on to shape.Init.
 */
using System;
using UnityEngine;
using Contents.Widgets.Geopla.Tools;

namespace Contents.Widgets.Geopla.Shape
{
    public class GPShapeGeneratorPro : MonoBehaviour
    {
        /// <summary>
        /// Prototype cloned once per call; each clone is placed under the prototype's own parent.
        /// </summary>
        [SerializeField] GPShape _shapeTemplate = null;
        /// <summary>
        /// Index 0 is the ordinary vertex prototype, and index 1 is used only for the last vertex
        /// of a yarn shape, so yarn shapes need both entries.
        /// </summary>
        [SerializeField] GPVertex[] _vertexTemplate = null;
        [SerializeField] Measure.GPMeasurePanel _measurePanelTemplate = null;
        private GPGeoplaController _geoplaController = null;

        public void Init(GPGeoplaController geoplaController)
        {
            _geoplaController = geoplaController;
        }

        public GPShape Generate(
            Vector2[] vertexPositions,
            GPVector2.Type vectorType,
            GPColorsTool.MaterialAndColor materialAndColor,
            GPShape.PolygonTypes polygonType,
            bool isLocked = true,
            bool isSplittable = true,
            bool isDestructable = false,
            bool isSelectable = true,
            bool visibleGridPoints = true
        )
        {
            if (vertexPositions.Length < 2)
            {
                throw new Exception("Shape must have a minimum of 2 points");
            }

            GPShape shape = Instantiate(_shapeTemplate, _shapeTemplate.transform.parent);
            shape.IsDestructable = isDestructable;
            shape.IsSelectable = isSelectable;
            shape.SetSplittable(isSplittable);

            GPVector2 leftestVector = null; 
            GPVector2 globalVector = null;
            GPVertex lastVertex = null;
            GPVertex firstVertex = null;

            shape.gameObject.SetActive(true);

            shape.MaterialAndColor = materialAndColor;
            shape.Type = vectorType;

            Vector2[] shapeVectorsPositions = new Vector2[vertexPositions.Length];

            for (int i = 0; i < vertexPositions.Length; i++)
            {
                GPVertex vertexTemplate = vectorType == GPVector2.Type.yarn && i == vertexPositions.Length - 1
                    ? _vertexTemplate[1]
                    : _vertexTemplate[0];

                GPVertex vertex = Instantiate(vertexTemplate, shape.VertexsParent);
                vertex.gameObject.SetActive(true);
                vertex.IsLocked = isLocked;
                if (!visibleGridPoints && vertex.AttachedImage != null) vertex.AttachedImage.enabled = false;

                // The free end of a yarn stays unlocked even when isLocked is true, so it can
                // still be moved.
                if (vectorType == GPVector2.Type.yarn && i == vertexPositions.Length - 1)
                {
                    vertex.IsLocked = false;
                }

                Vector3 position = vertexPositions[i];
                // Only x and y come from the input, and depth is copied from the template so every
                // vertex sits on the same plane.
                position.z = vertexTemplate.transform.position.z;
                vertex.transform.position = position;

                if(firstVertex == null)
                {
                    firstVertex = vertex;
                }

                if (lastVertex != null)
                {
                    if (leftestVector != null)
                    {
                        // From the third vertex on, the new edge starts at the previous edge's B
                        // and becomes the new rightmost edge.
                        leftestVector = leftestVector.AddRightVector(vertex);
                    }
                    else
                    {
                        // At the second vertex the first edge (position 0 to 1) is created, kept
                        // as globalVector, and used to initialise the shape.
                        leftestVector = globalVector = GPVector2
                            .CreateVector(lastVertex, vertex, shape.VectorsParent, shape, materialAndColor, vectorType, _measurePanelTemplate);

                        shape.Init(leftestVector, _geoplaController, polygonType, isSplittable);
                    }

                    leftestVector.A.SetAttachedColor();
                    leftestVector.B.SetAttachedColor();
                }
            
                // Local position under VertexsParent, which is the space the fill mesh is built
                // in.
                shapeVectorsPositions[i] = vertex.transform.localPosition;

                lastVertex = vertex;
            }

            // For rubber points p0, p1, p2 the loop builds p0→p1 and p1→p2, and this adds p2→p0
            // linked on its right to p0→p1, closing the ring. Two points stay a single edge.
            if (vectorType == GPVector2.Type.rubber && vertexPositions.Length > 2)
            {
                leftestVector.AddRightVector(firstVertex, globalVector);
            }

            if (materialAndColor.Material != null && vectorType == GPVector2.Type.rubber)
            {
                shape.GPShapeMeshRendererController.GenerateMeshRenderer(
                    shape,
                    shapeVectorsPositions
                );
            }

            return shape;
        }
    }
}
