/*
 * State contract with Enter, an Enter overload that takes a colour, Execute and Exit.
 */
using UnityEngine;

namespace Contents.Widgets.NumericGrid
{
    public interface ICellAestheticsStateHandler
    {
        void Enter();
        void Enter(Color color);
        void Execute();
        void Exit();
    }
}
