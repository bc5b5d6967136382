/*
 * Creates one Builder per configured colour and tracks which one is selected, so that at most one
 * is active. Select and deselect events from each builder drive ActiveBuilder, and IsInstantiating
 * reports whether one is set. Init must run before any LinkBuilder call, because linking needs the
 * materials and the moke-brick controller that Init creates. Locking sends the active builder back
 * to None and marks every linked builder locked, and Builder checks that lock before handling
 * clicks and drags.
 */
using Contents.Widgets.CityBuilder.MainCamera;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Contents.Widgets.CityBuilder
{
    public class BuildBar : MonoBehaviour
    {
        public enum BuildBarStatus
        {
            Locked,
            Unlocked
        }

        [SerializeField] private Builder _builderPrefab;
        [SerializeField] private MokeBrick _cubeMokeRender;

        /// <summary>
        /// Alpha 0 makes the builder background invisible when deselected; both colours are handed
        /// to each builder in LinkBuilder.
        /// </summary>
        [SerializeField] private Color32 _builderDeselected = new Color32(221, 221, 221, 0);
        [SerializeField] private Color32 _builderSelected = new Color32(221, 221, 221, 255);

        [SerializeField] private Transform _builderPrefabsParent;

        private ShowBrickMokeController _showMokeBrickController;
        private BrickMaterials _materials;

        public Builder ActiveBuilder { get; private set; }
        public List<Builder> Builders { get; } = new List<Builder>();
        public bool IsInstantiating => ActiveBuilder != null;
        public MokeBrick ActiveMokeBrick { get; private set; }
        public BuildBarStatus IsLocked { get; private set; }

        public void Init(CityBuilderCamera camera, BrickMaterials materials,BrickColoursOptions[] colorOptions)
        {
            _materials = materials;

            _cubeMokeRender.Init(camera);
            ActiveMokeBrick = _cubeMokeRender;

            IsLocked = BuildBarStatus.Unlocked;

            // This is created before the loop because LinkBuilder subscribes each new builder to
            // it.
            _showMokeBrickController = new ShowBrickMokeController(ActiveMokeBrick);
            
            foreach (var color in colorOptions)
            {
                var builder = Instantiate(_builderPrefab,_builderPrefabsParent);
                LinkBuilder(builder, color);
            }
        }

        public void LinkBuilder(Builder builder, BrickColoursOptions colorOption)
        {
            Builders.Add(builder);
            builder.Init(_materials.GetColorSetup(colorOption), _builderSelected, _builderDeselected);
            builder.OnBuilderSelected += Builder_OnBuilderSelected;
            builder.OnBuilderDeselected += Builder_OnBuilderDeselected;
            _showMokeBrickController.SubscribeToViewEvent(builder);
        }

        private void Builder_OnBuilderDeselected(Builder selectedBuilder)
        {
            // Only the current builder clears ActiveBuilder. Selecting a builder deselects all the
            // others, which raises this handler for each of them after ActiveBuilder already
            // points at the new one.
            if(selectedBuilder == ActiveBuilder)
            {
                ActiveBuilder = null;
            }
        }

        private void Builder_OnBuilderSelected(Builder selectedBuilder)
        {
            // Example: with A active and B selected, ActiveBuilder becomes B first, then
            // A.SetState(None) raises deselect for A, and that leaves B in place.
            ActiveBuilder = selectedBuilder;

            foreach(var builder in Builders)
            {
                if(builder != selectedBuilder)
                {
                    builder.SetState(BuildMethods.None);
                }
            }
        }

        /// <summary>
        /// Counts builders by their own active flag, regardless of whether a parent is inactive.
        /// </summary>
        public int GetActiveBuilders()
        {
            int count = 0;

            for (int i = 0; i < Builders.Count; i++)
            {
                if (Builders[i].gameObject.activeSelf)
                {
                    count++;
                }
            }

            return count;
        }

        public void DeactivateRndBuilder()
        {
            List<int> activeBuilderIndices = new List<int>();

            for (int i = 0; i < Builders.Count; i++)
            {
                if (Builders[i].gameObject.activeSelf)
                {
                    activeBuilderIndices.Add(i);
                }
            }

            // Random.Range with int arguments excludes the upper bound, so the index falls within
            // the collected active indices.
            Builders[activeBuilderIndices[UnityEngine.Random.Range(0,activeBuilderIndices.Count)]].gameObject.SetActive(false);
        }

        public void Locked(BuildBarStatus status)
        {   
            IsLocked = status;

            if(ActiveBuilder != null)
            {
                // SetState(None) raises OnBuilderDeselected, which clears ActiveBuilder before the
                // lock is applied.
                ActiveBuilder.SetState(BuildMethods.None);
            }

            var lockStatus = status == BuildBarStatus.Locked ? Builder.BuilderStatus.Locked : Builder.BuilderStatus.Unlocked;

            foreach (var builder in Builders)
            {
                builder.CurrentState = lockStatus;
            }
        }

        /// <summary>
        /// Tools linked from the widget side go through the same LinkBuilder path as builders
        /// created in Init.
        /// </summary>
        public void LinkToolToWidget(Builder builder, BrickColoursOptions brickColoursOptions)
        {
            LinkBuilder(builder, brickColoursOptions);
        }
    }
}
