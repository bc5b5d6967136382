using System;
using UnityEngine;

namespace Contents.Motors.Motor2
{
    /// <summary>
    /// Pictures of solids by name, each with how many vertices, faces and edges it has.
    /// </summary>
    public class GeometryImageGenerator : MonoBehaviour
    {
        [Serializable]
        public struct GeometryImageType
        {
            public string Name;
            public Sprite Image;
            public int Vertices;
            public int Faces;
            public int Edges;
        }

        [SerializeField] private GeometryImageType[] _images;

        /// <summary>
        /// The solid with that name; the name must be one of the listed solids.
        /// </summary>
        public GeometryImageType GetImageName(string name)
        {
            return Array.Find(_images, image => image.Name == name);
        }
    }
}
