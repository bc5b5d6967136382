/*
 * Scene side of a brick. It switches wireframes, material, collider and effects to match the
 * aspect the model pushes, and turns pointer input into requests. It reads model state by raising
 * a demand event and caching the model's reply during the same call. Holding the pointer on a
 * deletable brick for 0.25 s starts the destroy flipbook, and the flipbook's end hides the brick;
 * releasing stops the flipbook one frame later. A ghost hides itself when its AutoDisabler
 * countdown ends.
 */
using Contents.Widgets.CityBuilder;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace Contents.Widgets.CityBuilder
{
    public class CubeView : BuildableZone, IBrickView, IPointerDownHandler, IPointerUpHandler
    {
        [SerializeField] private CubeDestroyer _destroyAnimation;
        [SerializeField] private ArestsAnimation _arestsAnimation;
        [SerializeField] private AutoDisabler _autoDisabler;

        [SerializeField] private GameObject _externWireframe;
        [SerializeField] private GameObject _fullWireframe;
        [SerializeField] private Renderer _cube;
        [SerializeField] private BoxCollider _collider;
        
        /// <summary>
        /// Model_OnBrickMustBreak writes this during the IsBrickCurrentlyDeletable getter; it keeps
        /// the last value if no controller answers.
        /// </summary>
        private bool _temporalIsBrickCurrentlyDeletableInfo;
        /// <summary>
        /// Model_OnAppearanceRecieved writes this cache; Wireframe is only the value before the
        /// first reply.
        /// </summary>
        private BrickAspects _currentAppearance = BrickAspects.Wireframe;
        private IEnumerator _holdCoroutine;

        public event UnityAction<IBrickView> OnBrickClicked;




        public event UnityAction OnAspectModified;
        public event UnityAction OnBrickMustShow;
        public event UnityAction OnBrickGhostMustShow;
        public event UnityAction OnBrickMustHide;
        public event UnityAction OnAspectIsDemanded;
        public event UnityAction<Vector3> OnPositionIsSetted;
        public event UnityAction OnIsBrickDeletableInfoIsDemanded;

        public bool IsBrickCurrentlyDeletable
        {
            get
            {
                // Round trip: GetIfBrickIsDeletableController asks the model, and the model's
                // OnBrickMustBreak reply reaches Model_OnBrickMustBreak before the return below.
                OnIsBrickDeletableInfoIsDemanded?.Invoke();
                return _temporalIsBrickCurrentlyDeletableInfo;
            }
        }

        public AutoDisabler AutoDisabler
        {
            get
            {
                return _autoDisabler;
            }
        }

        public Material Transparent { get; private set; }
        public Material Solid { get; private set; }

        public CubeDestroyer CubeDestroyer => _destroyAnimation;

        public void OnPointerUp(PointerEventData eventData)
        {
            if(_holdCoroutine != null)
            {
                StopCoroutine(_holdCoroutine);
            }

            // The stop is deferred a frame so that DestroyAnimationCoroutine is still set when the
            // click that follows this release is handled, and ObjectClicker_OnObjectClicked drops
            // that click.
            StartCoroutine(StopEffectDelayedCoroutine());

            _holdCoroutine = null;
        }

        private IEnumerator StopEffectDelayedCoroutine()
        {
            yield return null;
            _destroyAnimation.StopEffect();
        }

        public void OnPointerDown(PointerEventData eventData)
        {  
            if (!IsBrickCurrentlyDeletable) return;

            // A second pointer down while the hold timer is waiting is ignored.
            if(_holdCoroutine != null)
            {
                return;
            }

            _holdCoroutine = HoldCoroutine();
            StartCoroutine(_holdCoroutine);
        }

        private IEnumerator HoldCoroutine()
        {
            // Trace: press at 0 s, the flipbook starts at 0.25 s and ends near 0.6 s, hiding the
            // brick. Releasing before 0.25 s cancels it; releasing later stops the flipbook on the
            // next frame.
            yield return new WaitForSeconds(0.25f);

            _destroyAnimation.StartEffect();

            _holdCoroutine = null;
        }

        protected override void ObjectClicker_OnObjectClicked(GameObject gO, PointerEventData eventData)
        {
            // Clicks during destruction raise neither OnClick nor OnBrickClicked.
            if(_destroyAnimation.DestroyAnimationCoroutine != null)
            {
                return;
            }

            base.ObjectClicker_OnObjectClicked(gO, eventData);
            OnBrickClicked?.Invoke(this);
        }

        private void Start()
        {
            // Start runs on the first frame the object is active, so the position is reported then
            // to handlers already attached.
            OnPositionIsSetted?.Invoke(transform.position);
        }

        public override void Init()
        {
            // Both the finished flipbook and the ghost countdown end in HideBrick, which only
            // raises OnBrickMustHide.
            _destroyAnimation.OnEffectEnds += HideBrick;
            _autoDisabler.OnDisabling += HideBrick;
        }

        public void SetModelRelations(IBrickModel model)
        {
            model.OnAspectChange += ChangeAspect;
            model.OnBuiltIsSet += SetMaterials;
            model.OnAspectDemanded += Model_OnAppearanceRecieved;
            model.OnBrickMustBreak += Model_OnBrickMustBreak;
            // A break from the model starts the flipbook directly, without the hold delay.
            model.OnBreakBrick += CubeDestroyer.StartEffect;
        }

        public void SetMaterials(Material solid, Material transparent)
        {
            Solid = solid;
            Transparent = transparent;
        }

        public void ChangeAspect(BrickAspects newAppearance)
        {
            switch (newAppearance)
            {
                case BrickAspects.Hidden:
                    _fullWireframe.SetActive(false);
                    _externWireframe.SetActive(false);
                    gameObject.SetActive(false);
                    break;
                case BrickAspects.Wireframe:
                    _fullWireframe.SetActive(true);
                    _externWireframe.SetActive(true);
                    _cube.material = Transparent;
                    gameObject.SetActive(true);
                    break;
                case BrickAspects.Ghost:
                    _fullWireframe.SetActive(false);
                    _externWireframe.SetActive(false);
                    _cube.material = Transparent;
                    gameObject.SetActive(true);
                    _arestsAnimation.StartEffect();
                    break;
                case BrickAspects.Solid:
                    _fullWireframe.SetActive(false);
                    _externWireframe.SetActive(true);
                    _cube.material = Solid;
                    gameObject.SetActive(true);
                    break;
                case BrickAspects.Breaking:
                    break;
            }

            // A ghost disables the collider so that pointer raycasts pass through it, and starts
            // the auto-hide countdown. Any other aspect cancels the countdown and the edge scroll.
            // Breaking changes no visuals but still runs this block and raises OnAspectModified.
            if(newAppearance == BrickAspects.Ghost)
            {
                _collider.enabled = false;
                _autoDisabler.StartDisabing();
            }
            else
            {
                _collider.enabled = true;
                _autoDisabler.StopDisabler();
                _arestsAnimation.StopEffect();
            }

            // BrickInitializer attaches grid.GridModified to this event.
            OnAspectModified?.Invoke();
        }

        public void ShowBrick()
        {
            OnBrickMustShow?.Invoke();
        }

        public void ShowBrickGhost()
        {
            OnBrickGhostMustShow?.Invoke();
        }

        public void HideBrick()
        {
            OnBrickMustHide?.Invoke();
        }

        public BrickAspects GetCurrentAppearance()
        {
            // This is the same round trip as IsBrickCurrentlyDeletable, here through
            // GetBrickAspectController.
            OnAspectIsDemanded?.Invoke();
            return _currentAppearance;
        }

        private void Model_OnAppearanceRecieved(BrickAspects currentBrickAppearance)
        {
            _currentAppearance = currentBrickAppearance;
        }

        private void Model_OnBrickMustBreak(bool isDeletable)
        {
            _temporalIsBrickCurrentlyDeletableInfo = isDeletable;
        }


        
    }
}
