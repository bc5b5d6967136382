/*
 * Draws one domino, either in the chain or as an answer button, from a background image and two
 * symbol images. Setting Characteristics rotates and mirrors the parts for a vertical or
 * horizontal piece. Setting SpritesIndexes records which two entries of a sprite list the piece
 * shows, and LoadSprites assigns the actual sprites once it receives that list. FadeIn reactivates
 * a hidden piece and raises its alpha over FADE_IN_SECONDS.
 */
using Core.EventManager;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Contents.Motors.MSU
{
    [RequireComponent(typeof(Image))]
    public class DominoPiece : MonoBehaviour
    {
        #region Properties
        public DominoCharacteristics Characteristics
        {
            get => _characteristics;
            // Assigning characteristics is what applies the orientation, so the piece's look
            // follows them immediately.
            set
            {
                _characteristics = value;
                SetPieceOrientation();
            }
        }

        public DominoSprites SpritesIndexes
        {
            get => _spritesIndexes;
            // The flag lets LoadSprites skip pieces that were never given indexes.
            set
            {
                _spritesIndexes = value;
                _areSpritesSet = true;
            }
        }

        /// <summary>
        /// Unrotated footprint: sizeDelta times the absolute local scale. A mirrored piece
        /// (negative x scale) or one shrunk by ConvertToButton therefore reports a positive, scaled
        /// size; B27Display swaps x and y for horizontal pieces.
        /// </summary>
        public Vector2 Size => _rectTransform.sizeDelta * new Vector2(Mathf.Abs(_rectTransform.localScale.x),Mathf.Abs(_rectTransform.localScale.y));
        #endregion

        #region Public Methods
        /// <summary>
        /// Both indexes must lie inside the list. Pieces that are not forward show the pair
        /// reversed, with sprite2 in the first image.
        /// </summary>
        public void LoadSprites(List<Sprite> sprites)
        {
            if (_areSpritesSet)
            {
                if (Characteristics.IsForwardDirection)
                {
                    _dominoImage1.sprite = sprites[_spritesIndexes.sprite1];
                    _dominoImage2.sprite = sprites[_spritesIndexes.sprite2];
                }
                else
                {
                    _dominoImage1.sprite = sprites[_spritesIndexes.sprite2];
                    _dominoImage2.sprite = sprites[_spritesIndexes.sprite1];
                }
            }
            
        }

        /// <summary>
        /// Vertical pieces keep the background at 0 degrees with a positive x scale; horizontal
        /// ones turn it 90 degrees and mirror it on x. The symbols' world z rotation is reset to 0.
        /// ScalateX takes the absolute value first, so calling this again gives the same result
        /// instead of toggling the mirror.
        /// </summary>
        public void SetPieceOrientation()
        {
            _background.transform.localRotation = SetZRotation(_background.transform.localRotation,Characteristics.IsVertical ? 0 : 90);
            _background.transform.localScale = ScalateX(_background.transform.localScale,Characteristics.IsVertical ? 1 : -1);

            _dominoImage1.transform.rotation = SetZRotation(_dominoImage1.transform.rotation, 0);
            _dominoImage2.transform.rotation = SetZRotation(_dominoImage2.transform.rotation, 0);

            _dominoImage1.transform.localScale = ScalateX(_dominoImage1.transform.localScale, Characteristics.IsVertical ? 1 : -1);
            _dominoImage2.transform.localScale = ScalateX(_dominoImage2.transform.localScale, Characteristics.IsVertical ? 1 : -1);
        }

        /// <summary>
        /// Multiplies the current scale, so each call shrinks the piece by another 20 percent.
        /// </summary>
        public void ConvertToButton()
        {
            transform.localScale = transform.localScale * SCALE_BUTTONS;
        }

        /// <summary>
        /// The object is activated before StartCoroutine because Unity cannot start a coroutine on
        /// an inactive object; all alphas start at 0 so the fade begins from invisible.
        /// </summary>
        public void FadeIn()
        {
            gameObject.SetActive(true);
            SetAlpha(_background, 0f);
            SetAlpha(_dominoImage1, 0f);
            SetAlpha(_dominoImage2, 0f);
            StartCoroutine(FadeInCoroutine());
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Adds deltaTime / 0.75 each frame until the background alpha reaches 1, which takes about
        /// 45 frames at 60 frames per second; the last step can push alpha slightly above 1.
        /// </summary>
        private IEnumerator FadeInCoroutine()
        {
            float alpha = 0f;

            while(_background.color.a < 1f){
                alpha += 1f / FADE_IN_SECONDS * Time.deltaTime;
                SetAlpha(_background, alpha);
                SetAlpha(_dominoImage1, alpha);
                SetAlpha(_dominoImage2, alpha);
                yield return null;

            }
        }

        private Quaternion SetZRotation(Quaternion quat, float rot)
        {
            Vector3 euler = quat.eulerAngles;
            euler.z = rot;
            return Quaternion.Euler(euler);
        }

        private Vector3 ScalateX(Vector3 scale,float valueToScale)
        {
            Vector3 auxScale = scale;
            auxScale.x = Mathf.Abs(auxScale.x);
            auxScale.x *= valueToScale;
            return auxScale;
        }

        private void SetAlpha(Image image, float a)
        {
            Color col = image.color;
            col.a = a;
            col.a = a;
            image.color = col;
        }

        #endregion

        #region Subclasses
        /// <summary>
        /// Indexes into the list passed to LoadSprites; in a chain, a piece's sprite1 matches the
        /// previous piece's sprite2.
        /// </summary>
        public struct DominoSprites
        {
            public int sprite1;
            public int sprite2;

            public DominoSprites(int spr1,int spr2)
            {
                sprite1 = spr1;
                sprite2 = spr2;
            }
        }

        /// <summary>
        /// Serializable so B27Display's sets can be authored in the inspector; only IsVertical can
        /// change after construction.
        /// </summary>
        [Serializable]
        public class DominoCharacteristics
        {
            public bool IsVertical
            {
                get => _isVertical;
                set => _isVertical = value;
            }

            public bool IsDouble => _isDouble;
            public bool IsCorner => _isCorner;
            public bool IsForwardDirection => _isForwardDirection;

            public DominoCharacteristics(bool isVertical,bool isDouble,bool isCorner, bool isForwardDirection)
            {
                _isVertical = isVertical;
                _isDouble = isDouble;
                _isCorner = isCorner;
                _isForwardDirection = isForwardDirection;
            }
            
            [SerializeField] private bool _isVertical;
            [SerializeField] private bool _isForwardDirection;
            [SerializeField] private bool _isDouble;
            [SerializeField] private bool _isCorner;
        }
        #endregion

        #region Variables

        //Constants
        private const float FADE_IN_SECONDS = 0.75f,
                            SCALE_BUTTONS = 0.8f;

        //Serialized
        [SerializeField] private Image _dominoImage1;
        [SerializeField] private Image _dominoImage2;
        [SerializeField] private Image _background;
        [SerializeField] private RectTransform _rectTransform; //aixo es per modificar la posicio en funcio del que es la mida de la imatge

        //Private
        DominoSprites _spritesIndexes;
        bool _areSpritesSet;
        DominoCharacteristics _characteristics;
        #endregion
    }
}
