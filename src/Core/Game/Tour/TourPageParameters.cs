/*
 * Carries what a tour page needs from its caller: completion and exit callbacks, the shared page
 * resources, and its position among the pages.
 */
namespace Core.Game.Tour
{
    using UnityEngine.Events;

    public class TourPageParameters
    {
        public UnityAction OnPageCompleted { get; private set; }
        public UnityAction OnExit          { get; private set; }

        public int  TotalPages  { get; private set; }
        public int  CurrentPage { get; set; }
        /// <summary>
        /// True only when CurrentPage equals TotalPages, e.g. page 5 of 5, so CurrentPage must
        /// count from 1.
        /// </summary>
        public bool IsLastPage => CurrentPage == TotalPages;

        public TourPageResources PageResources { get; private set; }

        public TourPageParameters(TourPageResources pageResources, UnityAction onPageCompleted, UnityAction onExit,
                                  int totalPages, int currentPage)
        {
            PageResources   = pageResources;
            OnPageCompleted = onPageCompleted;
            OnExit          = onExit;
            TotalPages      = totalPages;
            CurrentPage     = currentPage;
        }
    }
}
