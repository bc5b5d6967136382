/*
 * Sizes and places a UI row made of a train image, a gripper image and a grid of balls so that
 * they fit the parent's width. UpdateTransforms counts the active ball children and picks a column
 * count from the parent's shape. It then splits the width into equal slots, sizes the train,
 * gripper and grid cells from one slot, and asks each listed ball controller to refresh. The first
 * call saves the balls' width and the train's height, and later calls work from those saved
 * values.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Contents.Motors.Commons
{
    public class BallsRepresentationAdapter : MonoBehaviour
    {
        [SerializeField]
        private RectTransform _parentTransform;
        [SerializeField]
        private RectTransform _trainTransform;
        [SerializeField]
        private RectTransform _gripperTransform;
        [SerializeField]
        private Image _gripperImage;
        [SerializeField]
        private RectTransform _ballsTransform;
        [SerializeField]
        private GridLayoutGroup _gridLayout;
        [SerializeField]
        private List<BallImageController> _ballControllers;

        private const float SPACING_RATIO_Y = 2;

        private const int TRAIN_SLOTS = 2;
        private const int GRIPPER_SLOTS = 1;
        
        private const int MIN_BALLS = 5;
        private const int MAX_BALLS = 10;

        private float? _ballsBaseWidth;
        private float? _trainBaseY;

        

        /// <summary>
        /// Height over width of the gripper sprite, so the gripper keeps the sprite's proportions;
        /// a 40x80 sprite gives 2.
        /// </summary>
        private float GripperImageRatio => _gripperImage.sprite.rect.height / _gripperImage.sprite.rect.width;

        public void UpdateTransforms()
        {
            var rect = _parentTransform.rect;


            int cols = 0;
            int balls = 0;

            // Only active children are counted, so inactive ball objects take no column.
            foreach (RectTransform child in _ballsTransform)
            {
                if (child.gameObject.activeSelf)
                {
                    balls++;
                }
            }



            // A portrait parent gets a fixed MAX_BALLS + 1 = 11 columns, so more balls wrap onto
            // further rows; a landscape parent puts every active ball in one row.
            if (rect.width < rect.height)
            {
                cols = MAX_BALLS + 1;
            }
            else
            {
                cols = balls;
            }

            _gridLayout.constraint = GridLayoutGroup.Constraint.FixedColumnCount;
            _gridLayout.constraintCount = cols;

            // The train takes TRAIN_SLOTS extra slots beside the ball columns. Example: width 1200
            // in landscape with 10 active balls gives 1200 / (10 + 2) = 100 per slot, so the train
            // is 200x200 and the gripper is 100 wide.
            float slotSize = rect.width / (cols + TRAIN_SLOTS);
            
            _trainTransform.sizeDelta = Vector2.one * slotSize * TRAIN_SLOTS;
            _gripperTransform.sizeDelta = new Vector2(slotSize, slotSize * GripperImageRatio);
            // Shrinks from the width the balls had before the first call, so repeated calls give the same result.
            if (_ballsBaseWidth == null)
            {
                _ballsBaseWidth = _ballsTransform.sizeDelta.x;
            }
            // The ball area gives up the train's width, since the train sits to its left.
            _ballsTransform.sizeDelta = new Vector2(_ballsBaseWidth.Value - _trainTransform.sizeDelta.x, 0.0f);

            // Only a portrait layout with more than MAX_BALLS balls raises the train, by 1.5 slots
            // (two slots of spacing minus half a slot); in landscape cols equals balls, so the
            // offset is 0.
            float yOffset = balls > MAX_BALLS && cols != balls ? SPACING_RATIO_Y*slotSize - slotSize / 2 : 0.0f;

            // The balls keep the train's height from before the first call, so repeated calls do not raise them.
            _trainBaseY ??= _trainTransform.localPosition.y;
            // The ball area starts where the train ends, at the train's x plus its width.
            _ballsTransform.localPosition = new Vector3(_trainTransform.localPosition.x + _trainTransform.sizeDelta.x,
                _trainBaseY.Value, _trainTransform.localPosition.z);
            // The train's height is read from the ball area placed just above, so this step must
            // come after that one.
            _trainTransform.localPosition = new Vector3(_trainTransform.localPosition.x,
                _ballsTransform.localPosition.y + yOffset, _trainTransform.localPosition.z);

            // Cells are square slots, with two slots of vertical gap between rows and none between
            // columns.
            _gridLayout.cellSize = Vector2.one * slotSize;
            _gridLayout.spacing = new Vector2(0, SPACING_RATIO_Y * slotSize);

            // Ball controllers refresh only after the grid's cell size and spacing are set.
            foreach (var controller in _ballControllers)
            {
                controller.UpdateBall();
            }
        }
    }
}
