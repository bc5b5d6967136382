/*
 * Spawns tutorial hand animations from prefabs as children of this object. Each public method
 * instantiates one prefab, places it at a local position, sets whether it loops, and tints it with
 * a randomly picked skin and arm color. The drag variants also give the animation a start and end
 * point. The object-based drag moves the dragged object under the spawned hand and remembers its
 * original parent. The last picked colors are kept in HandAnimationColors, so
 * ApplyHandAnimationData can tint another animation the same way.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Core.UI.TutorialHand
{
    /// <summary>
    /// Responsible for instantiating hands in a parent
    /// </summary>
    public class TutorialHandController : MonoBehaviour
    {
        [SerializeField] private GameObject _clickHandPrefab;
        [SerializeField] private GameObject _zoomHandPrefab;
        [SerializeField] private GameObject _dragHandPrefab;
        [SerializeField] private GameObject _pressHandPrefab;

        /// <summary>
        /// Both arrays need at least one entry, because a color is drawn from each one every time a
        /// hand spawns.
        /// </summary>
        [SerializeField] private Color[] _skinColors;
        [SerializeField] private Color[] _armColors;

        public HandColors HandAnimationColors { get; private set; }

        private GameObject ClickHandPrefab => _clickHandPrefab;
        private GameObject ZoomHandPrefab => _zoomHandPrefab;
        private GameObject DragHandPrefab => _dragHandPrefab;

        private Color[] SkinColors => _skinColors;
        private Color[] ArmColors => _armColors;

        /// <summary>
        /// Pairs the arm color with the skin color so a chosen pair can be stored and reapplied
        /// together.
        /// </summary>
        public readonly struct HandColors
        {
            public Color ArmColor { get; }
            public Color SkinColor { get; }

            public HandColors(Color armColor, Color skinColor)
            {
                ArmColor = armColor;
                SkinColor = skinColor;
            }
        }

        public TutorialHandAnimation ClickAnimation(Vector3 position, bool loop = false)
        {
            GameObject handAnimation = Instantiate(ClickHandPrefab, gameObject.transform);

            TutorialHandAnimation toReturn = SetHandAnimation(handAnimation, position, loop);

            return toReturn;
        }

        public TutorialHandAnimation PressAnimation(Vector3 position, bool loop = false)
        {
            GameObject handAnimation = Instantiate(_pressHandPrefab, gameObject.transform);

            TutorialHandAnimation toReturn = SetHandAnimation(handAnimation, position, loop);

            return toReturn;
        }

        public TutorialHandAnimation ZoomAnimation(Vector3 position, bool loop = false)
        {
            GameObject handAnimation = Instantiate(ZoomHandPrefab, gameObject.transform);

            TutorialHandAnimation toReturn = SetHandAnimation(handAnimation, position, loop);

            return toReturn;
        }

        public TutorialHandAnimation DragAnimation(Vector3 startPosition, Vector3 endPosition, bool loop = false)
        {
            GameObject handAnimation = Instantiate(DragHandPrefab, gameObject.transform);

            // Positions are local to this object, since the hand is its child.
            TutorialHandAnimation toReturn = SetHandAnimation(handAnimation, startPosition, loop);

            toReturn.StartPosition = startPosition;
            toReturn.EndPosition = endPosition;

            return toReturn;
        }

        public TutorialHandAnimation DragAnimation(GameObject objectToDrag, Vector3 endPosition, bool loop = false)
        {
            // SetParent keeps the world position by default. Parenting to this object first
            // re-expresses the object's position in the same local space the hand uses, which
            // gives a matching start point.
            GameObject objectToDragParent = objectToDrag.transform.parent.gameObject;
            objectToDrag.transform.SetParent(gameObject.transform);
            GameObject handAnimation = Instantiate(DragHandPrefab, gameObject.transform);

            TutorialHandAnimation toReturn = SetHandAnimation(handAnimation, objectToDrag.transform.localPosition, loop);

            toReturn.StartPosition = objectToDrag.transform.localPosition;
            toReturn.EndPosition = endPosition;

            toReturn.DraggedObject = objectToDrag;
            toReturn.DraggedObjectParent = objectToDragParent;
            // The object then moves under the hand and becomes its first child, which in a UI
            // hierarchy draws it beneath the hand images.
            objectToDrag.transform.SetParent(toReturn.gameObject.transform);
            objectToDrag.transform.SetAsFirstSibling();

            return toReturn;
        }

        private TutorialHandAnimation SetHandAnimation(GameObject handAnimation, Vector3 position, bool loop)
        {
            handAnimation.transform.localPosition = position;
            TutorialHandAnimation handAnimationScript = handAnimation.GetComponent<TutorialHandAnimation>();
            handAnimationScript.Loop = loop;
            SetRandomSkinAndArmColors(handAnimationScript);

            return handAnimationScript;
        }

        private void SetRandomSkinAndArmColors(TutorialHandAnimation handAnimationScript)
        {
            // Random.Range with integers excludes the upper bound, so both indices fall within
            // their arrays. Skin and arm colors are chosen independently.
            int skinIndexRandom = Random.Range(0, SkinColors.Length);
            int armIndexRandom = Random.Range(0, ArmColors.Length);

            // Overwritten on every spawn, so it holds only the most recent hand's colors.
            HandAnimationColors = new HandColors(ArmColors[armIndexRandom], SkinColors[skinIndexRandom]);

            ApplyHandAnimationData(handAnimationScript, HandAnimationColors);
        }

        public void ApplyHandAnimationData
            (TutorialHandAnimation handAnimationScript, HandColors colors)
        {
            // Every hand image gets the skin color, and the single arm image gets the arm color.
            foreach (Image image in handAnimationScript.HandImages)
            {
                image.color = colors.SkinColor;
            }

            handAnimationScript.ArmImage.color = colors.ArmColor;
        }
    }
}
