/*
 * Adds an Inspector-assigned SquareRoot component to the shared goals and draggables panel.
 */
using Contents.Motors.Commons;
using Contents.Tools;
using UnityEngine;

namespace Contents.Motors.Motor8
{
    public class A159Distribution : M8GoalsDistribution
    {
        [SerializeField]
        private SquareRoot _squareRoot;

        public SquareRoot SquareRoot => _squareRoot;
    }
}
