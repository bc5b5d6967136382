using Contents.AppletControllers.C44;
using Contents.Widgets.Geopla.Shape;
using UnityEngine;

namespace Contents.Applets.C44.TutorialComponents
{
    /// <summary>
    /// Guides the first statement of a pack: a shadow copy of the statement shape glides peg by peg
    /// along the path to its final position and stays there as the outline the learner copies with
    /// the band. The shadow copy is the second shape on the board, which C44Controller ignores.
    /// </summary>
    public class C44TutorialController
    {
        private C44Controller _c44Controller;
        private GPShape _tutorialShape;
        private Coroutine _animationCoroutine;

        public bool InTutorial { get; private set; }

        public void Init(C44Controller c44Controller)
        {
            _c44Controller = c44Controller;
            InTutorial = true;
            _tutorialShape = _c44Controller.InstantiateShape(_c44Controller.ShapeInitialPosition);
            _tutorialShape.DeactivateVertices();
            _animationCoroutine = _c44Controller.StartAnimationCoroutine(
                _c44Controller.HelpController.MoveShapeThroughSteps(_tutorialShape));
        }

        public void EndTutorial()
        {
            InTutorial = false;
            if (_animationCoroutine != null)
            {
                _c44Controller.StopAnimationCoroutine(_animationCoroutine);
                _animationCoroutine = null;
            }

            // The board may have destroyed the shape already when the next statement was loaded.
            if (_tutorialShape != null)
            {
                _tutorialShape.DestroyGPShape();
                _tutorialShape = null;
            }
        }
    }
}
