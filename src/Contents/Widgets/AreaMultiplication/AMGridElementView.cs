/*
 * Draws one cell of the area grid and switches its visual states: empty, selected, full and solved
 * images, shadow and shadow border, four fences and a rake. Visibility is changed through
 * CanvasGroup alpha rather than by activating objects. Init must run first to bind the owning
 * element, the rake controller and the fence map, and to pick the mode. Proportional and Abstract
 * models use tiled RawImages whose uvRect repeats the texture; other models use sprite Images. The
 * Show methods for the empty, selected, full and solved states do nothing until SetDecoration has
 * supplied the assets, while the Hide methods work at any time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Contents.Widgets.AreaMultiplication
{
    public class AMGridElementView : MonoBehaviour
    {
        public enum FenceDirectionType
        {
            Top,
            Bottom,
            Left,
            Right
        }
        
        [SerializeField] private RectTransform _thisRect;
        [SerializeField] private UnityEngine.UI.Image _fieldImage;
        [SerializeField] private UnityEngine.UI.Image _plantImage;
        [SerializeField] private UnityEngine.UI.Image _shadowImage;
        [SerializeField] private UnityEngine.UI.Image _shadowBorderImage;
        [SerializeField] private AMRakeView _rakeView;
        [SerializeField] private UnityEngine.UI.RawImage _tiledFieldImage;
        [SerializeField] private UnityEngine.UI.RawImage _tiledPlantImage;
        [Header("Canvas groups - for efficiency")]
        [SerializeField] private CanvasGroup _fieldImageCG;
        [SerializeField] private CanvasGroup _plantImageCG;
        [SerializeField] private CanvasGroup _tiledFieldImageCG;
        [SerializeField] private CanvasGroup _tiledPlantImageCG;
        [SerializeField] private CanvasGroup _shadowImageCG;
        [SerializeField] private CanvasGroup _shadowBorderImageCG;
        [SerializeField] private CanvasGroup _fenceTopImageCG;
        [SerializeField] private CanvasGroup _fenceLeftImageCG;
        [SerializeField] private CanvasGroup _fenceRightImageCG;
        [SerializeField] private CanvasGroup _fenceBottomImageCG;
        
        public RectTransform ThisRect { get { return _thisRect; }}
        public GameObject PlantImageGO => _plantImage.gameObject;

        /// <summary>
        /// Builds a new one-item list on every read, holding only the tiled plant image object.
        /// </summary>
        public List<GameObject> TiledPlantImageGOs
        {
            get
            {
                var goList = new List<GameObject>();
                goList.Add(_tiledPlantImage.gameObject);

                return goList;
            }
        }
        
        public bool IsTiled { get; private set; }
        public AMRakeView RakeView => _rakeView;
        /// <summary>
        /// The comparison is exact, so a partly faded plant image with alpha between 0 and 1 counts
        /// as not visible.
        /// </summary>
        public bool IsPlantImageVisible => _plantImageCG.alpha == 1;

        private AMGridDecoration _decoration;
        private bool _isDecorationSet;
        private Dictionary<FenceDirectionType, CanvasGroup> _fenceDirectionDictionary;
        
        private UnityEngine.UI.RawImage _duplicatedTiledPlantImage;
        private CanvasGroup _duplicatedTiledPlantImageCG;
        private AMGridElement _thisElement;
        private AMRakeController _rakeController;

        /// <summary>
        /// The current decoration's empty texture, sprite and material are kept. The new
        /// decoration's empty assets are taken only when the current one has neither an empty
        /// sprite nor an empty texture. Every other asset comes from the new decoration. The tiled
        /// plant image gets the full assets right away; the other images change only on the next
        /// Show call.
        /// </summary>
        public void SetDecoration(AMGridDecoration decoration)
        {
            var emptyTexture = _decoration.EmptyTexture;
            var emptySprite = _decoration.EmptySprite;
            var emptyMaterial = _decoration.EmptyMaterial;

            if (emptySprite == null && emptyTexture == null)
            {
                emptyTexture = decoration.EmptyTexture;
                emptySprite = decoration.EmptySprite;
                emptyMaterial = decoration.EmptyMaterial;
            }

            _decoration = decoration;
            _decoration.EmptyTexture = emptyTexture;
            _decoration.EmptySprite = emptySprite;
            _decoration.EmptyMaterial = emptyMaterial;
            _isDecorationSet = true;

            _tiledPlantImage.texture = _decoration.FullTexture;
            _tiledPlantImage.material = _decoration.FullMaterial;
        }
        
        /// <summary>
        /// Call before any other method: HideSolvedImage reads _thisElement.GridGenerator, and the
        /// fence methods need the dictionary built here.
        /// </summary>
        public void Init(AMGridElement thisElement, AMRakeController rakeController, AMController.ModelType modelType)
        {
            _thisElement = thisElement;
            _rakeController = rakeController;
            _fenceDirectionDictionary = new Dictionary<FenceDirectionType, CanvasGroup>
            {
                { FenceDirectionType.Bottom, _fenceBottomImageCG},
                { FenceDirectionType.Top, _fenceTopImageCG},
                { FenceDirectionType.Left, _fenceLeftImageCG},
                { FenceDirectionType.Right, _fenceRightImageCG}
            };
            
            // Runs before IsTiled is assigned, so on a first Init it hides the sprite plant image;
            // the tiled plant image is hidden below once the mode is known. The empty-field part
            // does nothing unless a decoration is already set.
            HideAllDecoratorSprites();

            IsTiled = modelType == AMController.ModelType.Proportional || modelType == AMController.ModelType.Abstract;

            if (IsTiled)
            {
                HideFullImage();
                SetImageTiling();
            }
        }

        public void ShowEmptyImage()
        {
            if (!CheckDecorationPreCondition()) return;

            // In tiled mode each property is written only when it differs from its target. The
            // sprite field and plant images are hidden, and the tiled plant image is left as it
            // was.
            if (IsTiled)
            {
                if (_fieldImageCG.alpha > 0)
                {
                    _fieldImageCG.alpha = 0;
                }

                if (_plantImageCG.alpha > 0)
                {
                    _plantImageCG.alpha = 0;
                }

                if (_tiledFieldImageCG.alpha < 1)
                {
                    _tiledFieldImageCG.alpha = 1;
                }

                if (_tiledFieldImage.texture != _decoration.EmptyTexture)
                {
                    _tiledFieldImage.texture = _decoration.EmptyTexture;
                }

                if (_tiledFieldImage.material != _decoration.EmptyMaterial)
                {
                    _tiledFieldImage.material = _decoration.EmptyMaterial;
                }
            }
            else
            {
                _tiledFieldImageCG.alpha = 0;
                _tiledPlantImageCG.alpha = 0;
                _fieldImageCG.alpha = 1;
                _fieldImage.sprite = _decoration.EmptySprite;
                _fieldImage.material = _decoration.EmptyMaterial;
            }
        }

        public void ShowSelectedImage()
        {
            if (!CheckDecorationPreCondition()) return;

            if (IsTiled)
            {
                _fieldImageCG.alpha = 0;
                _tiledFieldImageCG.alpha = 1;
                _tiledFieldImage.texture = _decoration.SelectedTexture;
                _tiledFieldImage.material = _decoration.SelectedMaterial;
            }
            else
            {
                _tiledFieldImageCG.alpha = 0;
                _fieldImageCG.alpha = 1;
                _fieldImage.sprite = _decoration.SelectedSprite;
                _fieldImage.material = _decoration.SelectedMaterial;
            }
        }

        public void HideSelectedImage()
        {
            ShowEmptyImage();
        }

        /// <summary>
        /// In tiled mode the duplicate's texture and material are reassigned on every call, while
        /// the main tiled plant image keeps what SetDecoration gave it.
        /// </summary>
        public void ShowFullImage()
        {
            if (!CheckDecorationPreCondition()) return;

            if (IsTiled)
            {
                _tiledPlantImageCG.alpha = 1;

                if (_duplicatedTiledPlantImage != null)
                {
                    _duplicatedTiledPlantImageCG.alpha = 1;
                    _duplicatedTiledPlantImage.texture = _decoration.FullTexture;
                    _duplicatedTiledPlantImage.material = _decoration.FullMaterial;
                }
            }
            else
            {
                _plantImageCG.alpha = 1;
                _plantImage.sprite = _decoration.FullSprite;
                _plantImage.material = _decoration.FullMaterial;
            }
        }

        /// <summary>
        /// Has no decoration check, so it also works during Init before any assets exist.
        /// </summary>
        public void HideFullImage()
        {
            if (IsTiled)
            {
                _tiledPlantImageCG.alpha = 0;

                if (_duplicatedTiledPlantImage != null)
                {
                    _duplicatedTiledPlantImageCG.alpha = 0;
                }
            }
            else
            {
                _plantImageCG.alpha = 0;
            }
        }

        /// <summary>
        /// Skipped for the Abstract model. Otherwise the sprite plant image shows the solved sprite
        /// with a null material, which means the default UI material. This happens even in the
        /// tiled Proportional mode.
        /// </summary>
        public void ShowSolvedImage()
        {
            if (CheckDecorationPreCondition() && _thisElement.GridGenerator.ModelType != AMController.ModelType.Abstract)
            {
                _plantImageCG.alpha = 1;
                _plantImage.sprite = _decoration.SolvedSprite;
                _plantImage.material = null;
            }
        }
        
        /// <summary>
        /// Abstract hides the tiled plant images; every other model hides the sprite plant image.
        /// In sprite mode that is the same image ShowFullImage uses, so a full plant is hidden too.
        /// </summary>
        public void HideSolvedImage()
        {
            if (_thisElement.GridGenerator.ModelType == AMController.ModelType.Abstract)
            {
                _tiledPlantImageCG.alpha = 0;

                if (_duplicatedTiledPlantImage != null)
                {
                    _duplicatedTiledPlantImageCG.alpha = 0;
                }
            }
            else
            {
                _plantImageCG.alpha = 0;
            }
        }

        public void ShowShadowImage()
        {
            _shadowImageCG.alpha = 1;
        }

        public void HideShadowImage()
        {
            _shadowImageCG.alpha = 0;
        }

        public void ShowShadowBorderImage()
        {
            _shadowBorderImageCG.alpha = 1;
        }

        public void HideShadowBorderImage()
        {
            _shadowBorderImageCG.alpha = 0;
        }

        public void HideAllDecoratorSprites()
        {
            HideSelectedImage();
            HideFullImage();
            HideSolvedImage();
        }

        public void ShowRake()
        {
            _rakeController?.Show();
        }

        /// <summary>
        /// Without a controller the serialized rake view is hidden directly, so the rake is still
        /// hidden.
        /// </summary>
        public void HideRake()
        {
            if (_rakeController != null)
                _rakeController.Hide();
            else
                _rakeView.Hide();
        }

        public void ResetRakePosition()
        {
            _rakeController?.ResetPosition();
        }

        /// <summary>
        /// Needs Init to have run, because the dictionary is created there. After Init it holds all
        /// four directions.
        /// </summary>
        public void ShowFence(FenceDirectionType direction)
        {
            if (_fenceDirectionDictionary.ContainsKey(direction))
            { 
                _fenceDirectionDictionary[direction].alpha = 1f;
            }
        }

        public void HideFence(FenceDirectionType direction)
        {
            if (_fenceDirectionDictionary.ContainsKey(direction))
            {
                _fenceDirectionDictionary[direction].alpha = 0f;
            }
        }

        public void HideAllFences()
        {
            HideFence(FenceDirectionType.Bottom);
            HideFence(FenceDirectionType.Top);
            HideFence(FenceDirectionType.Left);
            HideFence(FenceDirectionType.Right);
        }

        private bool CheckDecorationPreCondition()
        {
           return _isDecorationSet;
        }

        /// <summary>
        /// The coroutine runs on the generator's MonoBehaviour, so its lifetime follows the
        /// generator rather than this view. The size is read after the current frame rather than
        /// during Init.
        /// </summary>
        private void SetImageTiling()
        {
            _thisElement.GridGenerator.StartCoroutine(SetImageTilingAtEndOfFrame());
        }

        /// <summary>
        /// The texture repeats once per square of the cell along its longer side, rounded up. A
        /// 300x100 rect gives 3 by 1, a 250x100 rect gives ceil(2.5) = 3 by 1, a 100x200 rect gives
        /// 1 by 2, and a square gives 1 by 1.
        /// </summary>
        private IEnumerator SetImageTilingAtEndOfFrame()
        {
            yield return new WaitForEndOfFrame();

            var newRect = new Rect(_thisRect.rect);

            if (_thisRect.rect.width > _thisRect.rect.height) //Is wider than taller
            {
                var xScale = _thisRect.rect.width / _thisRect.rect.height;
                xScale = Mathf.Ceil(xScale);
                newRect.width = xScale;
                newRect.height = 1;
            }
            else
            {
                var yScale = _thisRect.rect.height / _thisRect.rect.width;
                yScale = Mathf.Ceil(yScale);
                newRect.width = 1;
                newRect.height = yScale;
            }

            newRect.x = 0;
            newRect.y = 0;

            _tiledFieldImage.uvRect = newRect;
            _tiledPlantImage.uvRect = newRect;
        }
    }
}
