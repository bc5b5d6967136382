/*
 * Offers two shape instantiators, rubber and yarn, and replaces each one after it is used, so more
 * shapes can be made until a per-type use limit is reached. Awake clones both as hidden templates.
 * Each OnUse counts the use, spawns a fresh instantiator from the template with the cached vertex
 * limit, splittability, colour and material, and locks it when the count reaches the maximum.
 * Destroying a created shape gives the use back and unlocks the current instantiator unless the
 * whole tool is locked. Grid readiness is passed to both instantiators at Start and whenever the
 * grid is set.
 */
using Contents.Widgets.Geopla.Shape;
using Contents.Widgets.Geopla.Shape.Instantiators;
using UnityEngine;
namespace Contents.Widgets.Geopla.Tools {
    public class GPShapeInstantiatorsTool : GPTool {

        #region Serialized Fields
        [SerializeField] private GPGeoplaController _geopla;
        [SerializeField] private GPShapeInstantiator _rubberInstantiator;
        [SerializeField] private GPShapeInstantiator _yarnInstantiator;
        #endregion

        #region Private Fields
        /// <summary>
        /// Default use limits; the counts below are compared with them when a replacement is
        /// created and when a shape is destroyed.
        /// </summary>
        private int _maxYarnUses = 2;
        private int _maxRubberUses = 3;

        private GPShapeInstantiator _rubberInstantiatorTemplate;
        private GPShapeInstantiator _yarnInstantiatorTemplate;

        private int _currentYarnUses = 0;
        private int _currentRubberUses = 0;

        private bool _isSplittable = true;

        /// <summary>
        /// Both start at -1 and are copied onto every replacement instantiator.
        /// </summary>
        private int _maxYarnGPVertexs = -1 ;
        private int _maxRubberGPVertexs = -1;

        /// <summary>
        /// Cached so replacements created later get the same colour and material.
        /// </summary>
        private Color _color;
        private GPColorsTool.MaterialAndColor _materialAndColor;
        #endregion

        #region Publick

        public override void Lock() {
            LockYarn();
            LockRubber();
            // Set after both instantiators are locked; the shape-destroy handlers read it, so
            // removing a shape does not unlock a locked tool.
            IsLocked = true;
        }

        public override void Unlock() {
            UnlockYarn();
            UnLockRubber();
            IsLocked = false;
        }

        public GPGeoplaController Geopla => _geopla;

        public Color InstantiatorsColor { 
            set  {
                if (_yarnInstantiator != null) {
                    _yarnInstantiator.ImageColor = value;
                }

                if (_rubberInstantiator != null) {
                    _rubberInstantiator.ImageColor = value;
                }
                _color = value;
            } 
        }

        public GPColorsTool.MaterialAndColor MaterialAndColor {
            // Reads from yarn first, then rubber, and falls back to the cached value when neither
            // exists.
            get =>  _yarnInstantiator != null ? _yarnInstantiator.MaterialAndColor : _rubberInstantiator != null ? _rubberInstantiator.MaterialAndColor : _materialAndColor; 
            set { 
                if (_yarnInstantiator != null) {
                    _yarnInstantiator.MaterialAndColor = value;
                }

                if (_rubberInstantiator != null) {
                    _rubberInstantiator.MaterialAndColor = value;
                }
                _materialAndColor = value;
            }
        }

        public int MaxYarnUses {
            get => _maxYarnUses;
            // Setting the yarn limit also resets the yarn count, and any positive limit unlocks
            // the current yarn instantiator.
            set { _currentYarnUses = 0; 
                _maxYarnUses = value; 
                if (value > 0) { UnlockYarn(); } 
            }
        }

        public int MaxRubberUses {
            get => _maxRubberUses;
            set {
                // Unlike the yarn limit, this leaves the rubber count as it is.
                _maxRubberUses = value;
                if (value > 0) { UnLockRubber(); };
            }
        }

        public bool IsSplittable { 
            get => _isSplittable;
            set {
                _isSplittable = value;
                _yarnInstantiator.IsSplittable = value;
                _rubberInstantiator.IsSplittable = value;
            }
        }

        public int MaxYanGPVertexs { 
            get => _maxYarnGPVertexs;
            set {
                _maxYarnGPVertexs = value;
                if (_yarnInstantiator != null) {
                    _yarnInstantiator.MaxGPVertexs = _maxYarnGPVertexs;
                }
            }
        }

        public int MaxRubberGPVertexs { 
            get => _maxRubberGPVertexs; 
            set {
                _maxRubberGPVertexs = value;
                if (_rubberInstantiator != null) {
                    _rubberInstantiator.MaxGPVertexs = _maxRubberGPVertexs;
                }
            }
        }

        /// <summary>
        /// Gives both current instantiators the controller.
        /// </summary>
        public void Init() {
            _rubberInstantiator.Init(_geopla);
            _yarnInstantiator.Init(_geopla);
        }

        public override void TutorialMode(GameObject targetGameObject = null) {
            // Each unlocked instantiator not already in a tutorial starts one, and the tool starts
            // tutorial mode once for each instantiator started.
            if (_yarnInstantiator != null && !_yarnInstantiator.IsLocked && !_yarnInstantiator.IsPlayingTutorialMode) {
                _yarnInstantiator.TutorialMode(targetGameObject);
                StartTutorialMode();
            }
            if (_rubberInstantiator != null && !_rubberInstantiator.IsLocked && !_rubberInstantiator.IsPlayingTutorialMode) {
                _rubberInstantiator.TutorialMode(targetGameObject);
                StartTutorialMode();
            }
        }

        public override void Hightlight() {
            // Only unlocked, draggable instantiators are highlighted.
            if (_yarnInstantiator != null && !_yarnInstantiator.IsLocked && _yarnInstantiator.Draggable.IsDraggable) {
                _yarnInstantiator.Hightlight();
            }
            if (_rubberInstantiator != null && !_rubberInstantiator.IsLocked && _rubberInstantiator.Draggable.IsDraggable) {
                _rubberInstantiator.Hightlight();
            }
        }

        public void LockYarn() {
            if (_yarnInstantiator != null) { _yarnInstantiator.Lock(); }
        }

        public void UnlockYarn() {
            if (_yarnInstantiator != null) { _yarnInstantiator.Unlock(); }
        }

        public void LockRubber() {
            if (_rubberInstantiator != null) { _rubberInstantiator.Lock(); }
        }

        public void UnLockRubber() {
            if (_rubberInstantiator != null) { _rubberInstantiator.Unlock(); }
        }

        public void ResetCounters() {
            _currentRubberUses = _currentYarnUses = 0;
        }

        public override void ResetToolState() {
            _rubberInstantiator.ResetToolState();
            _yarnInstantiator.ResetToolState();
        }
        #endregion

        #region Private Methods
        private void Awake() {
            // The clones are kept inactive and serve as the source for every replacement
            // instantiator.
            _yarnInstantiatorTemplate = Instantiate(_yarnInstantiator, _yarnInstantiator.transform.parent);
            _rubberInstantiatorTemplate = Instantiate(_rubberInstantiator, _rubberInstantiator.transform.parent);
            ManageSubscription(_yarnInstantiator);
            ManageSubscription(_rubberInstantiator);
            _yarnInstantiatorTemplate.gameObject.SetActive(false);
            _rubberInstantiatorTemplate.gameObject.SetActive(false);
        }

        private void Start() {
            // Subscribed here and removed in OnDestroy; the direct call applies the current grid
            // state at start.
            _geopla.Grid.OnGridIsSet += ManageResponsive;
            ManageResponsive();
        }

        private void OnDestroy() {
            if (_geopla != null && _geopla.Grid != null) {
                _geopla.Grid.OnGridIsSet -= ManageResponsive;
            }
        }

        private void ManageResponsive() {
            // Instantiators respond only while the grid is set.
            bool unlocked = _geopla.Grid.IsSet;
            if (_yarnInstantiator != null) {
                _yarnInstantiator.ManageResponsive(unlocked);
            }
            if (_rubberInstantiator != null) {
                _rubberInstantiator.ManageResponsive(unlocked);
            }
        }

        private void ManageSubscription(GPShapeInstantiator target) {
            target.OnUse += () => {
                    UseTool();
                    // The kind is read from the instantiator that was used: a dependent vector
                    // type counts as rubber, anything else as yarn.
                    if (target.VectorType == Vector2Type.dependent) {
                        _currentRubberUses++;
                        // The replacement is locked once the count reaches the limit; with
                        // MaxRubberUses = 3, the third use creates a locked rubber instantiator.
                        CreateRubber(_currentRubberUses >= MaxRubberUses);
                        // Each created shape gives its use back when destroyed, and the current
                        // rubber instantiator is unlocked if the count falls below the limit and
                        // the tool is not locked.
                        target.CreatedGPShape.OnDestroyEvent += (GPShape gpshape) => {
                            _currentRubberUses--;
                            if (_currentRubberUses < MaxRubberUses && !IsLocked) {
                                UnLockRubber();
                            }
                        };
                    } else {
                        _currentYarnUses++;
                        // With MaxYarnUses = 2, the first use leaves the new yarn instantiator
                        // open, and the second locks it until a yarn shape is destroyed.
                        CreateYarn(_currentYarnUses >= MaxYarnUses);
                        target.CreatedGPShape.OnDestroyEvent += (GPShape gpshape) => {
                            _currentYarnUses--;
                            if (_currentYarnUses < MaxYarnUses && !IsLocked) {
                                UnlockYarn();
                            }
                        };
                    }
            };
            target.OnToolTutorialEnd += (GPTool tool) => { EndTutorialMode(); };
        }

        private void CreateRubber(bool locked = false) {
            // The field now points at the replacement, so later property changes, locks and
            // tutorials reach only the newest rubber instantiator.
            GPShapeInstantiator newRubberInstantiator = _rubberInstantiator = Instantiate(_rubberInstantiatorTemplate, _rubberInstantiatorTemplate.transform.parent);
            newRubberInstantiator.gameObject.SetActive(true);
            // Applies the tool's cached settings to the new clone.
            newRubberInstantiator.MaxGPVertexs = _maxRubberGPVertexs;
            newRubberInstantiator.IsSplittable = _isSplittable;
            newRubberInstantiator.ImageColor = _color;
            newRubberInstantiator.MaterialAndColor = _materialAndColor;
            ManageSubscription(newRubberInstantiator);
            // LockRubber acts on the field, which already points at this replacement.
            if (locked) { LockRubber(); }
            // Refreshes grid responsiveness for both current instantiators, including the new one.
            ManageResponsive();
        }

        private void CreateYarn(bool locked = false) {
            // Same replacement steps as CreateRubber, applied to yarn.
            GPShapeInstantiator newYarnInstantiator = _yarnInstantiator = Instantiate(_yarnInstantiatorTemplate, _yarnInstantiatorTemplate.transform.parent);
            newYarnInstantiator.gameObject.SetActive(true);
            newYarnInstantiator.MaxGPVertexs = MaxYanGPVertexs;
            newYarnInstantiator.IsSplittable = _isSplittable;
            newYarnInstantiator.ImageColor = _color;
            newYarnInstantiator.MaterialAndColor = _materialAndColor;
            ManageSubscription(newYarnInstantiator);
            if (locked) { LockYarn(); }
            ManageResponsive();
        }
        #endregion
    }
}
