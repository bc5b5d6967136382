/*
 * Serialized settings for one figure in a statement: which prefab to instantiate, whether it is
 * marked Incorrect, and the position, z rotation and uniform size applied by
 * MTFigure.ApplyPositionValuesToFigure.
 */
using System;
using UnityEngine;

namespace Contents.AppletControllers.MotorTrace
{
    [Serializable]
    public class MTStatementComponents
    {
        [Serializable]
        public struct StatementComposition
        {
            [SerializeField] private Color _backgroundColor;
            [SerializeField] private Color _traceColor;

            public StatementComposition(Color backgroundColor, Color traceColor)
            {
                _backgroundColor = backgroundColor;
                _traceColor = traceColor;
            }
        }

        public enum FigureTypes
        {
            Normal,
            Incorrect,
        }

        [Header("Figure")] [SerializeField] private GameObject _figureTemplate;
        [SerializeField] private FigureTypes _type;

        [Header("Figure positions")] [SerializeField] private Vector2 _position;
        [SerializeField] private float _rotation;
        /// <summary>
        /// A value of exactly 1 leaves the prefab scale unchanged.
        /// </summary>
        [SerializeField] private float _size;
        
        [Header("Figure colors")] 
        [SerializeField] private StatementComposition _imageColors;
        
        public float Size => _size;
        public float Rotation => _rotation;
        public GameObject FigureTemplate => _figureTemplate;
        /// <summary>
        /// Normal counts as correct and only Incorrect makes this false, which matters only when
        /// the statement rule takes correction into account.
        /// </summary>
        public bool IsCorrect => _type != FigureTypes.Incorrect;
        public Vector2 Position => _position;
    }
}
