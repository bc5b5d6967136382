/*
 * Moves a shape's vertices to a destination in a coroutine run on the shape itself, then raises
 * OnLerpFinished; callers subscribe to that event to chain work after a move.
 */
using System.Collections;
using System.Collections.Generic;
using static Definitions.General;
using Contents.Widgets.Geopla.Shape;
using UnityEngine;

namespace Contents.AppletControllers.C44
{
    public class C44ShapeAnimatorController

    {
        public event VoidDelegate OnLerpFinished;

        public void MoveShape(GPShape shape, Vector2[] destination)
        {
            shape.StartCoroutine(LerpCoroutine(shape, destination));
        }

        /// <summary>
        /// Lerp's t is elapsed seconds, clamped to 1, so the move takes about one second from the
        /// VertexPositions read at the start. The loop ends once vertex 0 is within 0.001 of its
        /// target, and then every vertex is snapped exactly. If vertex 0 already starts there, the
        /// event fires without waiting a frame.
        /// </summary>
        private IEnumerator LerpCoroutine(GPShape shape, Vector2[] destination)
        {
            Vector2[] vertexInitialPositions = shape.VertexPositions;
            float elapsedTime = 0f;
            while (Vector2.Distance(shape.Vertices[0].transform.position, destination[0]) > 0.001f)
            {
                for (int i = 0; i < vertexInitialPositions.Length; i++)
                {
                    Vector3 lerp = Vector3.Lerp(vertexInitialPositions[i], destination[i], elapsedTime);
                    shape.Vertices[i].transform.position =
                        new Vector3(lerp.x, lerp.y, shape.Vertices[i].transform.position.z);
                }

                shape.UpdateMeshRendererPoints();
                elapsedTime += Time.deltaTime;
                yield return null;
            }

            for (int i = 0; i < vertexInitialPositions.Length; i++)
            {
                shape.Vertices[i].transform.position =
                    new Vector3(destination[i].x, destination[i].y, shape.Vertices[i].transform.position.z);
            }

            shape.UpdateMeshRendererPoints();

            OnLerpFinished?.Invoke();
        }
        
    }
}
