/*
 * Base view for one classroom tile. It holds the serialized UI pieces and the attached classroom,
 * and redraws through the virtual UpdateFrontEnd whenever a classroom is assigned. Subclasses
 * decide what redrawing means; this base does nothing when it redraws.
 */
using Core.Game.Entities.UserManagement;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Core.Game.Login.Others
{
    public class AbstractClassRoomContainer : MonoBehaviour
    {
        [SerializeField] protected GameObject _nonSetGameObject;
        [SerializeField] protected Sprite[] _iconSprites;

        [SerializeField] protected Image _topPanel;
        [SerializeField] protected TextMeshProUGUI _course;
        [SerializeField] protected GameObject _crossGameObject;
        [SerializeField] protected Image _classroomImage;
        protected Classroom _attachedClassroom;

        private bool _isSet;
        public Sprite[] IconSprites
        {
            get => _iconSprites;
            set => _iconSprites = value;
        }

        public Classroom AttachedClassroom
        {
            get => _attachedClassroom;
            // Assigning a classroom redraws at once, so callers need no separate refresh call.
            set
            {
                _attachedClassroom = value;
                UpdateFrontEnd();
            }
        }

        public Image AttachedImage
        {
            get => _classroomImage;
        }

        public Image TopPanelImage
        {
            get => _topPanel;
        }

        public bool IsSet
        {
            // A classroom counts as set when its icon is not -1 and its name is non-empty; a null
            // icon passes the icon test because null != -1 is true.
            get => _attachedClassroom.icon != -1 && !string.IsNullOrEmpty(_attachedClassroom.name);
        }

        protected virtual void UpdateFrontEnd()
        {
        }
    }
}
