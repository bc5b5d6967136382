namespace Core.Game.Tour
{
    public partial class TourEventsTranslator
    {
        /// <summary>Events a tour page can wait for before it counts as completed.</summary>
        public enum TourEventsType
        {
            PageCompleted
        }
    }
}
