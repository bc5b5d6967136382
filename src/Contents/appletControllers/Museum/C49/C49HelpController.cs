/*
 * Shows the activity's rising levels of help and its final correction, timing the panels with
 * coroutines run on the C49Controller. One Coroutine field holds the active panel timer. Each
 * entry that starts a timer stops the previous one first, so a new help replaces the old one
 * instead of being hidden by its pending timer. ShowCorrection ends a statement itself: it clicks
 * the remaining target figures one at a time, waiting for each panel animation, then calls
 * WrongManualSubmit.
 */
namespace Contents.AppletControllers.Museum.C49
{
    using System;
    using System.Collections;
    using Core.UI.Components;
    using Core.UI.Others;
    using Widgets.Geopla.Shape;
    using static Definitions.General;
    using UnityEngine;

    public class C49HelpController
    {
        private readonly UIHelpComponentPro _helpComponent;
        private readonly MuseumPanel _panelController;
        private readonly C49Controller _activityController;
        private Coroutine _helpCoroutine;
        private bool _nextFigure;

        public C49HelpController(C49Controller activityController, UIHelpComponentPro helpComponentPro, MuseumPanel panelController)
        {
            _activityController = activityController;
            _helpComponent = helpComponentPro;
            _panelController = panelController;
        }

        public void FirstHelp(string id, string[] param)
        {
            SetHelpText(id, param);
            CheckHelpCoroutine();
            // The shape panel shows for 3.5 seconds, because the wait adds half a second to the
            // given time.
            _helpCoroutine = _activityController.StartCoroutine(ShowHelpPanelCoroutine(3f));
            _panelController.ShowIconsFigure();
        }

        public void ShowHelpPanel(float time)
        {
            CheckHelpCoroutine();
            _helpCoroutine = _activityController.StartCoroutine(ShowHelpAndExamplePanelCoroutine(time));
        }
        private IEnumerator ShowHelpPanelCoroutine(float time)
        {
            _panelController.ShowShapePanel(true);
            yield return new WaitForSeconds(time + 0.5f);
            _panelController.ShowShapePanel(false);
        }

        private IEnumerator ShowHelpAndExamplePanelCoroutine(float time)
        {
            // A zero duration becomes 2, so the panel shows for 2.5 seconds; a 4-second clip gives
            // 4.5.
            if (time == 0) time += 2f;
            _panelController.ShowAll(true);
            yield return new WaitForSeconds(time + 0.5f);
            _panelController.ShowAll(false);
        }

        public void SecondHelp(string id, string[] param)
        {
            SetHelpText(id, param);
            CheckHelpCoroutine();
            _helpCoroutine = _activityController.StartCoroutine(ShowHelpPanelCoroutine(3f));
            _panelController.SetIconsColor();
        }

        public void ThirdHelp(Camera cam, MuseumPicture picture, GPShape.PolygonTypes type)
        {
            CheckHelpCoroutine();
            // Only figures of the target type visible to the camera are candidates. With none, no
            // figure beats, but the panel still shows.
            var fileredFigures = picture.CheckFiguresInView(cam, cam.gameObject, type);
            if (fileredFigures != null && fileredFigures.Count > 0)
            {
                fileredFigures[UnityEngine.Random.Range(0, fileredFigures.Count)].Beat(true);
            }
            _helpCoroutine = _activityController.StartCoroutine(ShowHelpPanelCoroutine(3f));
        }

        public void IncorrectSelectedShape()
        {
            CheckHelpCoroutine();
            _helpCoroutine = _activityController.StartCoroutine(ShowHelpPanelCoroutine(2f));
        }

        private void SetHelpText(string id, string[] param)
        {
            CheckHelpCoroutine();
            _helpComponent.ShowHelpText(id, param, UIBaffle.BaffleType.vertical);
        }

        public void CheckHelpCoroutine()
        {
            // Only the last started coroutine is tracked; stopping it is how a new help cancels
            // the pending hide.
            if (_helpCoroutine != null) _activityController.StopCoroutine(_helpCoroutine);    
        }

        public IEnumerator ShowCorrection(MuseumPicture picture, GPShape.PolygonTypes type, int numberOfCorrectFigures)
        {
            
            for (int i = 0; i < picture.Figures.Length; i++)
            {
                // Turns off every figure's beat hint before the correction starts.
                picture.Figures[i].Beat(false);
                 
                
            }
            var typeFigures = picture.CheckFiguresOfType(type);
            // numberOfCorrectFigures is the count still missing, and that many figures of the type
            // are clicked in turn, taken from the start of the list.
            for (int i = 0; i < numberOfCorrectFigures; i++)
            {
                _nextFigure = false;
                typeFigures[i].OnPointerClick(null);
                // Subscribed after the click. SetNextFigure removes itself, so each iteration
                // waits for exactly one end of a panel animation.
                _panelController.OnShapeAnimationFinished += SetNextFigure;
                yield return new WaitUntil(()=> _nextFigure);
            }

            _activityController.WrongManualSubmit();
        }

        private void SetNextFigure()
        {
            _panelController.OnShapeAnimationFinished -= SetNextFigure;
            _nextFigure = true;
        }
    }
}
