/*
 * Event types for the area-multiplication widget, raised through Core.EventManager. Most carry no
 * data. The selection event carries the sign's orientation, the fill-refresh event carries whether
 * all signs are filled, and the popup event carries its grid. AMGridSign raises the selected,
 * deselected and fill-refreshed events.
 */
using Contents.Widgets.AreaMultiplication;
using Core.EventManager;

//
//  AREA MULTIPLICATION WIDGET
//

namespace Contents.Widgets.AreaMultiplication
{
    public class AdditionSolvedEvent : GameEvent
    {

    }

    public class SubmitButtonClickedEvent : GameEvent
    {

    }

    public class StatementSolvedEvent : GameEvent
    {

    }
    public class MultiplicationFailedEvent : GameEvent
    {

    }

    public class InputFieldSelectedEvent : GameEvent
    {
        public AMGridSign.PositionType PositionType { get; }

        public InputFieldSelectedEvent(AMGridSign.PositionType positionType)
        {
            this.PositionType = positionType;
        }
    }

    public class InputFieldDeselectedEvent : GameEvent
    {

    }

    public class SignsFillRefreshedEvent : GameEvent
    {
        /// <summary>
        /// Holds the generator's IsSignValidationFilled result at the moment the event was raised.
        /// </summary>
        public bool AreSignsFilled { get; }
        public SignsFillRefreshedEvent(bool areSignsFilled)
        {
            this.AreSignsFilled = areSignsFilled;
        }
    }

    public class MultiplicationPopupShownEvent : GameEvent
    {
        public AMFullGrid FullGrid { get; }

        public MultiplicationPopupShownEvent(AMFullGrid fullGrid)
        {
            this.FullGrid = fullGrid;
        }
    }
}
