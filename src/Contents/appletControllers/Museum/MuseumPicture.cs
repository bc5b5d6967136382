/*
 * Holds one museum picture's figures and filters them by polygon type. CheckFiguresInView also
 * requires each figure to be visible from the camera, while CheckFiguresOfType ignores visibility;
 * both keep only clickable matches, through CheckFigure. EnableFiguresClick writes IsClickable
 * directly, so enabling also makes figures already marked correct clickable again.
 */
using System.Collections.Generic;
using UnityEngine;
using Contents.Widgets.Geopla.Shape;

namespace Contents.AppletControllers.Museum
{
    public class MuseumPicture : MonoBehaviour
    {
        [SerializeField]
        private RectTransform _transform;
        [SerializeField]
        private MuseumFigure[] _figures;

        public MuseumFigure[] Figures => _figures;
        public RectTransform Transform => _transform;

        public List<MuseumFigure> CheckFiguresInView(Camera cam, GameObject origin, GPShape.PolygonTypes type)
        {
            var seenFigures = new List<MuseumFigure>();
            for (int i = 0; i < _figures.Length; i++)
            {
                if (_figures[i].IsInView(cam, origin) && _figures[i].CheckFigure(type))
                {
                    seenFigures.Add(_figures[i]);
                }
            }

            return seenFigures;
        }

        public void EnableFiguresClick(bool enable)
        {
            for (int i = 0; i < _figures.Length; i++)
            {
                _figures[i].IsClickable = enable;
            }
        }

        public List<MuseumFigure> CheckFiguresOfType(GPShape.PolygonTypes type)
        {
            var seenFigures = new List<MuseumFigure>();
            for (int i = 0; i < _figures.Length; i++)
            {
                if (_figures[i].CheckFigure(type))
                {
                    seenFigures.Add(_figures[i]);
                }
            }

            return seenFigures;
        }
    }
}
