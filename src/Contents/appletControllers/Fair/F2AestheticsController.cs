/*
 * Holds a list of visual themes (sprites and colours) and an index to the selected one.
 * SetAestheticGroup picks a theme at random or by index, and AestheticGroupSprites returns the
 * selected theme.
 */
using UnityEngine;

namespace Contents.AppletControllers.Fair
{
    public class F2AestheticsController : MonoBehaviour
    {
        [System.Serializable]
        public struct AestheticGroup
        {
            public Sprite background;
            public Sprite player;
            public Sprite doublePiece;
            public Sprite triplePiece;

            public Color32 gridBoundsColor;
            public Color32 gridColor;
            public Color32 textColor;
        }

        [SerializeField] private AestheticGroup[] _aestheticGroups;

        /// <summary>
        /// SetAestheticGroup must run first; with the initial index of -1 this array access throws.
        /// </summary>
        public AestheticGroup AestheticGroupSprites => _aestheticGroups[_currentGroup];

        private int _currentGroup = -1;

        /// <summary>
        /// -1 picks a random index; the integer Random.Range excludes its upper bound, so every
        /// result is a valid index. An index past the end is logged and leaves the selection
        /// unchanged.
        /// </summary>
        public void SetAestheticGroup(int group = -1)
        {
            if (group == -1)
            {
                _currentGroup = UnityEngine.Random.Range(0, _aestheticGroups.Length);
                return;
            }

            if (group >= _aestheticGroups.Length)
            {
                Debug.LogError($"{group} is not a valid aesthetic group");
                return;
            }

            _currentGroup = group;
        }

    }
}
