/*
 * Provides help for the activity controller passed to Init. On step 1 it checks whether the
 * learner's shape has the target's side lengths. If it does, the target is animated through every
 * result step with a half-second pause after each, then snapped back to its initial position a
 * second later; otherwise a help text is shown. On step 2 it lays a shadow shape over the final
 * position. The steps of the animation are sequenced through the animator's OnLerpFinished event
 * and the _nextStep flag.
 */
using System;
using System.Collections;
using Contents.Widgets.Geopla.Shape;
using Core.TranslationModule.Components;
using Core.UI.Components;
using Core.UI.Others;
using UnityEngine;

namespace Contents.AppletControllers.C44
{
    public class C44HelpController
    {
        public static event Definitions.General.VoidDelegate OnHelpAnimationStepStarted;
        
        private const string TEXT_ID = "S4935";

        private C44Controller _c44Controller;

        /// <summary>
        /// Set by SetNextStep when a lerp ends and awaited by MoveShapeThroughSteps; two animations
        /// running at once would share this flag.
        /// </summary>
        private bool _nextStep;
        
        public void Init(C44Controller c44Controller)
        {
            _c44Controller = c44Controller;
        }
        
        public void HelpAction(int currentStep, UIHelpComponentPro helpComponentPro)
        {
            switch (currentStep)
            {
                case 1:
                    if (IsShapeCorrect())
                    {
                        _c44Controller.StartAnimationCoroutine(MoveShapeThroughSteps(_c44Controller.GeneratedShape, ResetPosition));
                    }
                    else
                    {
                        helpComponentPro.ShowHelpText(TEXT_ID);
                    }
                    break;
                case 2:
                    _c44Controller.InstantiateShape(_c44Controller.LastStep).DeactivateVertices();
                    break;
            }
        }

        /// <summary>
        /// SetNextStep is subscribed anew for each step because it unsubscribes itself when called.
        /// The callback runs only after the last step and its pause.
        /// </summary>
        public IEnumerator MoveShapeThroughSteps(GPShape shape, Action callback = null)
        {
            int step = 0;
            while (step < _c44Controller.ResultSteps.Count)
            {
                OnHelpAnimationStepStarted?.Invoke();
                _nextStep = false;
                _c44Controller.ShapeAnimatorController.OnLerpFinished += SetNextStep;
                _c44Controller.ShapeAnimatorController.MoveShape(shape, _c44Controller.ResultSteps[step]);
                yield return new WaitUntil(() => _nextStep);
                yield return new WaitForSeconds(0.5f);
                step++;
            }
            
            callback?.Invoke();
        }
        
        /// <summary>
        /// Compares only side lengths: each user side must match, within 0.001, a target side not
        /// yet matched, so side order, angles and position are ignored. Example: target sides
        /// {1,2,1,2} pass against {2,1,2,1}, while {1,1,1,1} fails at its third side. Sides are
        /// read by following RightAdjacentVector from the first vector, and a shape with no sides
        /// returns false.
        /// </summary>
        private bool IsShapeCorrect()
        {
            if (_c44Controller.UserShape is null)
            {
                return false;
            }
            
            if (_c44Controller.UserShape.VertexsCount != _c44Controller.GeneratedShape.VertexsCount)
            {
                return false;
            }

            float[] generatedShapeSizes = new float[_c44Controller.GeneratedShape.SidesCount];
            GPVector2 lineController = _c44Controller.GeneratedShape.VectorsList[0];
            for (int i = 0; i < _c44Controller.GeneratedShape.VectorsList.Count; i++)
            {
                generatedShapeSizes[i] =
                    (lineController.B.transform.position -
                     lineController.A.transform.position).magnitude;
                lineController = lineController.RightAdjacentVector;
            }

            float[] userShapeSizes = new float[_c44Controller.GeneratedShape.SidesCount];
            lineController = _c44Controller.UserShape.VectorsList[0];
            for (int i = 0; i < _c44Controller.UserShape.VectorsList.Count; i++)
            {
                userShapeSizes[i] =
                    (lineController.B.transform.position -
                     lineController.A.transform.position).magnitude;
                lineController = lineController.RightAdjacentVector;
            }

            var pass = false;
            var verifiedIndexes = new System.Collections.Generic.List<int>();
            for (int i = 0; i < userShapeSizes.Length; i++)
            {
                pass = false;
                for (int j = 0; j < generatedShapeSizes.Length; j++)
                {
                    if (Math.Abs(userShapeSizes[i] - generatedShapeSizes[j]) < 0.001f && !verifiedIndexes.Contains(j))
                    {
                        pass = true;
                        verifiedIndexes.Add(j);
                        break;
                    }
                }

                if (!pass)
                {
                    break;
                }
            }

            return pass;
        }
        
        private void ResetPosition()
        {
            _c44Controller.StartAnimationCoroutine(ResetShapePosition());
        }
        
        /// <summary>
        /// After one second, restores each vertex's x and y from ShapeInitialPosition while keeping
        /// its z, then rebuilds the mesh.
        /// </summary>
        private IEnumerator ResetShapePosition()
        {
            yield return new WaitForSeconds(1f);

            for (int i = 0; i < _c44Controller.GeneratedShape.VertexPositions.Length; i++)
            {
                _c44Controller.GeneratedShape.Vertices[i].transform.position = 
                    new Vector3(_c44Controller.ShapeInitialPosition[i].x, _c44Controller.ShapeInitialPosition[i].y, _c44Controller.GeneratedShape.Vertices[i].transform.position.z);
            }
            
            _c44Controller.GeneratedShape.UpdateMeshRendererPoints();
        }

        private void SetNextStep()
        {
            _nextStep = true;
            _c44Controller.ShapeAnimatorController.OnLerpFinished -= SetNextStep;
        }
    }
}
