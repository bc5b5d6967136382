/*
 * Event types sent through the EventManager. Those with a FigureIndex or IsDrawing value carry it
 * from the sender, and the others only signal that something happened.
 */
using Core.EventManager;
using UnityEngine;

namespace Contents.AppletControllers.MotorTrace
{
    public class OnTraceSequenceCompleted : GameEvent
    {
        public int FigureIndex { get; }
        
        public OnTraceSequenceCompleted(int figureIndex)
        {
            FigureIndex = figureIndex;
        }
    }
    
    public class OnFigureCompleted : GameEvent
    {
        public int FigureIndex { get; }
        
        /// <summary>
        /// MTFigure raises this with its index, and MTController uses it to look up the figure.
        /// </summary>
        public OnFigureCompleted(int figureIndex)
        {
            FigureIndex = figureIndex;
        }
    }
    
    public class OnPlayerIsDrawing : GameEvent
    {
        public bool IsDrawing { get; }
        
        public OnPlayerIsDrawing(bool isDrawing)
        {
            IsDrawing = isDrawing;
        }
    }
    
    public class OnFigureInstantiated : GameEvent { }
    
    public class OnFigureFinishedAnimations : GameEvent { }
    
    public class OnFigureEnded : GameEvent { }
}
