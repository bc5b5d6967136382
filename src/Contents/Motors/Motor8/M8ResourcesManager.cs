/*
 * Holds the Inspector-assigned scene objects that variation blocks use. These are one panel per
 * activity, the A148 help grid, the tutorial animator and the click sound, all exposed read-only.
 * A61 has no panel subclass and uses the base M8GoalsDistribution.
 */
using Contents.Motors.Commons;
using Contents.Tools;
using UnityEngine;

namespace Contents.Motors.Motor8
{
    public class M8ResourcesManager : MonoBehaviour
    {
        [SerializeField]
        private M8GoalsDistribution _a61ActivityPanel;

        [SerializeField]
        private A108Distribution _a108ActivityPanel;

        [SerializeField]
        private A128Distribution _a128ActivityPanel;

        [SerializeField]
        private A130Distribution _a130ActivityPanel;

        [SerializeField]
        private A148Distribution _a148ActivityPanel;

        [SerializeField]
        private ProDraggable _a148HelpGrid;

        [SerializeField]
        private A159Distribution _a159ActivityPanel;

        [SerializeField]
        private A129Distribution _a129ActivityPanel;

        [SerializeField]
        private A161Distribution _a161ActivityPanel;

        [SerializeField]
        private A163Distribution _a163ActivityPanel;

        /// <summary>
        /// M8VariationBlock subscribes to its OnGoalReached event, and A108 help starts its
        /// ball-to-goal animation.
        /// </summary>
        [SerializeField]
        private SmartDraggAnimationController _tutorial;

        /// <summary>
        /// Played through SoundManager each time a ball is selected or deselected.
        /// </summary>
        [SerializeField] private AudioClip _clacSound;

        public M8GoalsDistribution A61ActivityPanel => _a61ActivityPanel;

        public A108Distribution A108ActivityPanel => _a108ActivityPanel;

        public A128Distribution A128ActivityPanel => _a128ActivityPanel;

        public A148Distribution A148ActivityPanel => _a148ActivityPanel;

        public ProDraggable A148HelpGrid => _a148HelpGrid;

        public A159Distribution A159ActivityPanel => _a159ActivityPanel;

        public A129Distribution A129ActivityPanel => _a129ActivityPanel;

        public A130Distribution A130ActivityPanel => _a130ActivityPanel;

        public A161Distribution A161ActivityPanel => _a161ActivityPanel;

        public A163Distribution A163ActivityPanel => _a163ActivityPanel;

        public SmartDraggAnimationController Tutorial => _tutorial;

        public AudioClip ClacSound => _clacSound;
    }
}
