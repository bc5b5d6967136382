/*
 * A build-bar tool for one brick colour with the build methods None, TapToBuild and DraggAndDrop.
 * A click toggles tap-to-build, a pointer drag switches to drag-and-drop, and ending a drag falls
 * back into tap-to-build. Each switch goes through SetState, which recolours the background and
 * raises the select or deselect event that BuildBar listens to. A locked builder ignores pointer
 * clicks and drags.
 */
using UnityEngine;
using UnityEngine.UI;
using Core.ManipulativeZone;
using Core.ManipulativeZone.Tools;
using UnityEngine.Events;
using UnityEngine.EventSystems;



namespace Contents.Widgets.CityBuilder
{
    public class Builder : BaseTool, IDragHandler, IEndDragHandler, IPointerClickHandler
    {
        [SerializeField] private Image _background;
        [SerializeField] private Image _cube;
        [SerializeField] private Image _lockImg;

        /// <summary>
        /// This colour is used only when the tool is linked through LinkToWidget; Init then sets
        /// Color from the setup it receives.
        /// </summary>
        [Header("Manipulative zone - tool prefab color")]
        [SerializeField] private BrickColoursOptions _brickColoursOption;

        /// <summary>
        /// These defaults are replaced in Init by the colours BuildBar passes.
        /// </summary>
        private Color32 _deselected = new Color32(221, 221, 221, 0);
        private Color32 _selected = new Color32(221, 221, 221, 255);

        private BuilderStatus _currentState = BuilderStatus.Unlocked;

        public enum BuilderStatus
        {
            Locked,
            Unlocked
        }

        public BuildMethods CurrentBuildMethod { get; set; }
        public Material Solid { get; set; }
        public Material Trasparent { get; set; }

        public BrickColoursOptions Color { get; set; }

        public BuilderStatus CurrentState {
            get => _currentState;
            // The lock image is shown exactly when the state is Locked.
            set
            {
                _currentState = value;
                _lockImg.gameObject.SetActive(value == BuilderStatus.Locked);
            }
        }

        public void Init(BrickColorSetUp brickSetUp , Color32 builderSelected, Color32 builderDeselected)
        {
            _selected = builderSelected;
            _deselected = builderDeselected;

            Solid = brickSetUp.SolidMaterial;
            Trasparent = brickSetUp.TransparentMaterial;
            _cube.color = brickSetUp.ImgColor;
            Color = brickSetUp.Color;

            _background.color = _deselected;
        }

        /// <summary>
        /// The event fires before CurrentBuildMethod is updated, so handlers still read the
        /// previous method. Moving between TapToBuild and DraggAndDrop raises OnBuilderSelected
        /// again even though the builder is already selected.
        /// </summary>
        public void SetState(BuildMethods newState)
        {
            switch (newState)
            {
                case BuildMethods.None:
                    _background.color = _deselected;
                    OnBuilderDeselected?.Invoke(this);
                    break;
                case BuildMethods.TapToBuild:
                case BuildMethods.DraggAndDrop:
                    _background.color = _selected;
                    OnBuilderSelected?.Invoke(this);
                    break;
            }

            CurrentBuildMethod = newState;
        }

        public event UnityAction<Builder> OnBuilderSelected;
        public event UnityAction<Builder> OnBuilderDeselected;
        public event UnityAction<Builder> OnEndDragEvent;
        public event UnityAction<Builder> OnStopTapToBuild;
        public event UnityAction<Builder> OnActionHasStarted;

        /// <summary>
        /// Toggle: None becomes TapToBuild and raises OnActionHasStarted; TapToBuild raises
        /// OnStopTapToBuild and returns to None; DraggAndDrop is left unchanged.
        /// </summary>
        private void TapToBuildActivation()
        {
            if (CurrentBuildMethod == BuildMethods.None)
            {
                SetState(BuildMethods.TapToBuild);
                OnActionHasStarted(this);
            }
            else if(CurrentBuildMethod == BuildMethods.TapToBuild)
            {
                OnStopTapToBuild?.Invoke(this);
                SetState(BuildMethods.None);
            }
        }

        public override void OnClick()
        {
            base.OnClick();
            TapToBuildActivation();
        }

        /// <summary>
        /// Casts the widget to Installer and registers this tool with its BuildBar under the
        /// serialized colour.
        /// </summary>
        public override void LinkToWidget(IWidget widget)
        {
            ((Installer)widget).BuildBar.LinkToolToWidget(this, _brickColoursOption);
        }

        /// <summary>
        /// The GameObject overloads only forward to BaseTool; the drag logic is in the
        /// PointerEventData overloads below.
        /// </summary>
        public override void OnDrag(GameObject draggedGameObject)
        {
            base.OnDrag(draggedGameObject);
        }

        public override void OnEndDrag(GameObject draggedGameObject)
        {
            base.OnEndDrag(draggedGameObject);
        }

        /// <summary>
        /// This runs on every drag event, and the method check makes the switch and
        /// OnActionHasStarted happen once per drag. A drag also takes over from TapToBuild.
        /// </summary>
        public void OnDrag(PointerEventData eventData)
        {
            if(CurrentState == BuilderStatus.Unlocked && CurrentBuildMethod != BuildMethods.DraggAndDrop)
            {
                SetState(BuildMethods.DraggAndDrop);
                OnActionHasStarted?.Invoke(this);
            }
        }

        /// <summary>
        /// Trace: from DraggAndDrop it raises OnEndDragEvent, goes to None (deselect), and then
        /// TapToBuildActivation sees None and goes to TapToBuild (select) with OnActionHasStarted.
        /// The builder stays selected for tapping after a drop.
        /// </summary>
        public void OnEndDrag(PointerEventData eventData)
        {
            if(CurrentBuildMethod == BuildMethods.DraggAndDrop)
            {
                OnEndDragEvent?.Invoke(this);
                SetState(BuildMethods.None);
                TapToBuildActivation();
            }
        }

        /// <summary>
        /// The lock is checked here and not in OnClick, so direct OnClick calls bypass it.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            if(CurrentState == BuilderStatus.Unlocked)
            {
                OnClick();
            }   
        }
    }
}
