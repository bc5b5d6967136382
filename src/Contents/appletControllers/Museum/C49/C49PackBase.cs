/*
 * Authoring data for the activity: each pack asset sets the target polygon type, the UI mode and
 * the list of statements.
 */
namespace Contents.AppletControllers.Museum.C49
{
    using System;
    using Widgets.Geopla.Shape;
    using UnityEngine;

    [CreateAssetMenu(fileName = "C49Pack", menuName = "ScriptableObjects/C49/Pack", order = 1)]
    public class C49PackBase : ScriptableObject
    {
        public bool _simplifiedUi;
        public GPShape.PolygonTypes _targetType;
        public C49Statement[] _statements;
    
    }

    [Serializable]
    public class C49Statement
    {
        public MuseumPicture _picture;
        /// <summary>
        /// How many figures must be found; also the number of icon slots.
        /// </summary>
        public int _numberOfFigures;
    }
}
