/*
 * Groups the seven geoplane tools so they can be locked, unlocked, reset and tutored together. The
 * constructor subscribes to every tool's use and tutorial events, so all seven arguments must be
 * non-null. Each use is recorded in _usedTools, and PlayCorrespondantTutorials checks that list so
 * a used tool does not get its tutorial again. Tutorial start and end events from any tool are
 * relayed through this controller's own events.
 */
using System.Collections.Generic;

namespace Contents.Widgets.Geopla.Tools
{
    public class GPToolsController
    {
        GPTool _colorsTool = null;
        GPTool _shapeInstantiatorTool = null;
        GPTool _gpPinTool = null;
        GPTool _gpShapeRemoverTool = null;
        GPTool _distanceVisualizerTool = null;
        GPTool _gridGeneratorsTool = null;
        GPTool _symmetryVisualizerTool = null;

        /// <summary>
        /// The list grows by one on every use, duplicates included. Nothing here clears it, so once
        /// a tool is used its tutorial stays suppressed for the controller's lifetime.
        /// </summary>
        List<GPTool> _usedTools = new List<GPTool>();

        public event GPTool.GPToolDelagate OnToolTutorialStarted;
        public event GPTool.GPToolDelagate OnToolTutorialEnd;

        public GPTool ColorsTool => _colorsTool;
        public GPTool ShapeInstantiatorTool => _shapeInstantiatorTool;
        public GPTool PinTool => _gpPinTool;
        public GPTool GPShapeRemoverTool => _gpShapeRemoverTool;
        public GPTool DistanceVisualizerTool => _distanceVisualizerTool;
        public GPTool GridGeneratorsTool => _gridGeneratorsTool;
        public GPTool SymmetryVisualizerTool => _symmetryVisualizerTool;

        public GPToolsController (GPTool colorsTool, GPTool shapeInstantiatorTool, GPTool gpPinTool, GPTool gpshapeRemoverTool, GPTool distanceVisualizerTool, GPTool gridGeneratorsTool, GPTool symmetryVisualizerTool)
        {
            _colorsTool = colorsTool;
            _shapeInstantiatorTool = shapeInstantiatorTool;
            _gpPinTool = gpPinTool;
            _gpShapeRemoverTool = gpshapeRemoverTool;
            _distanceVisualizerTool =  distanceVisualizerTool;
            _gridGeneratorsTool = gridGeneratorsTool;
            _symmetryVisualizerTool = symmetryVisualizerTool;
            
            SubscribeTools();
        }
        
        /// <summary>
        /// Only the pin, grid generator and shape instantiator tools get ResetToolState, whose base
        /// version does nothing.
        /// </summary>
        public void ResetState()
        {
            _gpPinTool.ResetToolState();
            _gridGeneratorsTool.ResetToolState();
            _shapeInstantiatorTool.ResetToolState();
        }

        /// <summary>
        /// Only the colours, shape instantiator and pin tools have tutorials started here, each
        /// when unlocked and not yet used. Several can start in one call, and each tool's
        /// TutorialMode ignores the call while its own tutorial is running.
        /// </summary>
        public void PlayCorrespondantTutorials()
        {
            if (!_colorsTool.IsLocked && !_usedTools.Contains(_colorsTool))
            {
                _colorsTool.TutorialMode();
            }
            
            if (!_shapeInstantiatorTool.IsLocked && !_usedTools.Contains(_shapeInstantiatorTool))
            {
                _shapeInstantiatorTool.TutorialMode();
            }

            if (!_gpPinTool.IsLocked && !_usedTools.Contains(_gpPinTool))
            {
                _gpPinTool.TutorialMode();
            }
        }
        
        /// <summary>
        /// Locks six tools; the symmetry tool is not included.
        /// </summary>
        public void LockAll()
        {
            _colorsTool.Lock();
            _shapeInstantiatorTool.Lock();
            _gpPinTool.Lock();
            _gpShapeRemoverTool.Lock();
            _distanceVisualizerTool.Lock();
            _gridGeneratorsTool.Lock();
        }

        /// <summary>
        /// Unlocks five tools; the grid generators and symmetry tools are left as they were.
        /// </summary>
        public void UnlockAll()
        {
            _colorsTool.Unlock();
            _shapeInstantiatorTool.Unlock();
            _gpPinTool.Unlock();
            _gpShapeRemoverTool.Unlock();
            _distanceVisualizerTool.Unlock();
        }

        void SubscribeTools()
        {
            _colorsTool.OnUseExplicit += OnToolIsUsed;
            _shapeInstantiatorTool.OnUseExplicit += OnToolIsUsed;
            _gpPinTool.OnUseExplicit += OnToolIsUsed;
            _gpShapeRemoverTool.OnUseExplicit += OnToolIsUsed;
            _distanceVisualizerTool.OnUseExplicit += OnToolIsUsed;
            _gridGeneratorsTool.OnUseExplicit += OnToolIsUsed;
            _symmetryVisualizerTool.OnUseExplicit += OnToolIsUsed;
            
            _colorsTool.OnToolTutorialStarted += OnGPToolTutorialStarted;
            _colorsTool.OnToolTutorialEnd += OnGPToolTutorialEnd;

            _shapeInstantiatorTool.OnToolTutorialStarted += OnGPToolTutorialStarted;
            _shapeInstantiatorTool.OnToolTutorialEnd += OnGPToolTutorialEnd;

            _gpPinTool.OnToolTutorialStarted += OnGPToolTutorialStarted;
            _gpPinTool.OnToolTutorialEnd += OnGPToolTutorialEnd;

            _gpShapeRemoverTool.OnToolTutorialStarted += OnGPToolTutorialStarted;
            _gpShapeRemoverTool.OnToolTutorialEnd += OnGPToolTutorialEnd;

            _distanceVisualizerTool.OnToolTutorialStarted += OnGPToolTutorialStarted;
            _distanceVisualizerTool.OnToolTutorialEnd += OnGPToolTutorialEnd;

            _gridGeneratorsTool.OnToolTutorialStarted += OnGPToolTutorialStarted;
            _gridGeneratorsTool.OnToolTutorialEnd += OnGPToolTutorialEnd;

            _symmetryVisualizerTool.OnToolTutorialStarted += OnGPToolTutorialStarted;
            _symmetryVisualizerTool.OnToolTutorialEnd += OnGPToolTutorialEnd;
        }

        void OnToolIsUsed(GPTool tool)
        {
            _usedTools.Add(tool);
        }

        void OnGPToolTutorialStarted(GPTool tool)
        {
            OnToolTutorialStarted?.Invoke(tool);
        }
        void OnGPToolTutorialEnd(GPTool tool)
        {
            OnToolTutorialEnd?.Invoke(tool);
        }
    }
}
