using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ColorShapeSeriesParameters = Contents.Motors.Commons.Series.ColorShapeSeriesGenerator.ColorShapeSeriesGenerator.ColorShapeSeriesParameters;
using MovementSeriesParameters = Contents.Motors.Commons.Series.MovementSeriesGenerator.MovementSeriesGenerator.MovementSeriesParameters;
using RotationSeriesParameters = Contents.Motors.Commons.Series.RotationSeriesGenerator.RotationSeriesGenerator.RotationSeriesParameters;
using RotationInitializationType = Contents.Motors.Commons.Series.RotationSeriesGenerator.RotationSeriesGenerator.RotationInitializationType;

namespace Contents.Motors.Commons.Series
{
    /// <summary>
    /// Builds picture series (colour and shape, rotation, movement) from prefabs into the
    /// statement grid or into any other parent, such as an answer button.
    /// </summary>
    public class SeriesGenerator : MonoBehaviour
    {
        /// <summary>
        /// Picture prefabs picked by the array index the variation passes. With different objects,
        /// object k of a picture comes from the prefab k places after that index.
        /// </summary>
        [SerializeField] private GameObject[] _seriesPrefabs;
        [SerializeField] private Transform _gridTransform;
        [SerializeField] private GridLayoutGroup _gridLayout;

        public Transform GridTransform => _gridTransform;

        public void ModifyGridLayout(Vector2 spacing, Vector2 cellSize, float scale)
        {
            _gridLayout.spacing = spacing;
            _gridLayout.cellSize = cellSize;
            _gridTransform.localScale = Vector3.one * scale;
        }

        public ColorShapeSeriesComponents[] InstantiateColorShapeSeries(ColorShapeSeriesParameters parameters, int arrayIndex)
        {
            return BuildSeries(parameters, arrayIndex, (target, colorShape) =>
            {
                Image image = target.GetComponent<Image>();
                if (colorShape.Sprite != null)
                    image.sprite = colorShape.Sprite;
                image.color = colorShape.Color;
            });
        }

        public void InstantiateRotationSeries(RotationSeriesParameters parameters, int arrayIndex)
        {
            Vector3 turned = Vector3.zero;
            BuildSeries(parameters, arrayIndex, (target, rotation) =>
            {
                if (parameters.InitializationType == RotationInitializationType.rotate)
                {
                    turned += rotation;
                    target.localEulerAngles = Vector3.zero;
                    target.Rotate(turned);
                }
                else
                {
                    target.localEulerAngles = rotation;
                }
            });
        }

        public void InstantiateMovementSeries(MovementSeriesParameters parameters, int arrayIndex)
        {
            BuildSeries(parameters, arrayIndex, (target, movement) => target.localPosition = movement);
        }

        /// <summary>
        /// Creates the cells of the series and hands each object with its value to apply. With
        /// different objects a cell is an empty holder for one object of each prefab from the
        /// index on; otherwise a cell is one prefab, and its object is its first child when it has
        /// one (a piece on a board) or the cell itself.
        /// </summary>
        private ColorShapeSeriesComponents[] BuildSeries<T>(SeriesParameters<T> parameters, int arrayIndex, Action<Transform, T> apply)
        {
            int objectsPerCell = parameters.DifferentObjects ? parameters.TotalObjects : 1;
            int totalObjects = parameters.TotalImages * parameters.TotalObjects;
            List<ColorShapeSeriesComponents> components = new List<ColorShapeSeriesComponents>();

            for (int objectIndex = 0; objectIndex < totalObjects; objectIndex += objectsPerCell)
            {
                GameObject cell;
                Transform[] targets = new Transform[objectsPerCell];
                if (parameters.DifferentObjects)
                {
                    cell = new GameObject("SerieCell", typeof(RectTransform));
                    cell.transform.SetParent(parameters.Parent, false);
                    for (int k = 0; k < objectsPerCell; k++)
                        targets[k] = Instantiate(_seriesPrefabs[(arrayIndex + k) % _seriesPrefabs.Length], cell.transform, false).transform;
                }
                else
                {
                    cell = Instantiate(_seriesPrefabs[arrayIndex], parameters.Parent, false);
                    targets[0] = cell.transform.childCount > 0 ? cell.transform.GetChild(0) : cell.transform;
                }

                cell.SetActive(true);
                Image[] images = new Image[objectsPerCell];
                for (int k = 0; k < objectsPerCell; k++)
                {
                    targets[k].gameObject.SetActive(true);
                    apply(targets[k], parameters.Values[(objectIndex + k) % parameters.Values.Length]);
                    images[k] = targets[k].GetComponent<Image>();
                }

                components.Add(new ColorShapeSeriesComponents(cell, images));
            }

            return components.ToArray();
        }
    }
}
