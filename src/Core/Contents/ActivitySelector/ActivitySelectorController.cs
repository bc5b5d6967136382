/*
 * Builds a grid of buttons on Awake, one for each build scene other than ActivitySelectorReview.
 * It first requests translations if they are not fetched yet and caps the frame rate at 60. Scene
 * names come from the build settings, one ActivityElement is cloned from a hidden template for
 * each name, and the elements are then placed in row objects cloned from a row template,
 * _elementsPerRow to a row.
 */
using Core.TranslationModule;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Core.Contents.ActivitySelector
{
    public class ActivitySelectorController : MonoBehaviour
    {
        [SerializeField, Range(1, 5)] private int _elementsPerRow = 5;
        [SerializeField] private GameObject _activityRowElementPrefab;
        [SerializeField] private GameObject _activityElementPrefab;

        private void Awake()
        {
            if(!TranslationsAPIHandler.IsFetched)
            {
                TranslationsAPIHandler.FetchData();
            }
            Application.targetFrameRate = 60;
            // The templates are hidden so that only the clones, which FillElementList activates,
            // are shown.
            _activityRowElementPrefab.SetActive(false);
            _activityElementPrefab.SetActive(false);
            string[] sceneNames = GetSceneNamesInBuild();
            List<ActivityElement> elements = CreateActivityElements(sceneNames);
            FillElementList(elements);
        }
        private string[] GetSceneNamesInBuild()
        {
            int sceneCount = SceneManager.sceneCountInBuildSettings;

            // The array has room for every build scene but one, so exactly one scene named
            // ActivitySelectorReview must be in the build; e.g. 6 build scenes give 5 names.
            string[] sceneNames = new string[sceneCount - 1];
            int index = 0;

            for (int i = 0; i < sceneCount; i++)
            {
                string sceneName = Path.GetFileNameWithoutExtension(SceneUtility.GetScenePathByBuildIndex(i));

                if (sceneName != "ActivitySelectorReview")
                {
                    sceneNames[index] = sceneName;
                    index++;
                }
            }

            return sceneNames;
        }
        private List<ActivityElement> CreateActivityElements(string[] sceneNames)
        {
            List<ActivityElement> elements = new List<ActivityElement>();
            for (int i = 0; i < sceneNames.Length; i++)
            {
                string sceneName = sceneNames[i];
                ActivityElement element = _activityElementPrefab.InstantiateAndGet<ActivityElement>();
                // Passes i + 1 as the build index, which points at the named scene only when the
                // excluded scene sits at build index 0; e.g. the name at position 0 loads index 1.
                element.Init(sceneName, i + 1);
                elements.Add(element);
            }
            return elements;
        }
        private void FillElementList(List<ActivityElement> activityElements)
        {
            Transform currentRow = null;
            for(int i = 0;i < activityElements.Count;i++)
            {
                Component element = activityElements[i];
                // A new row is cloned under the template's parent at every multiple of
                // _elementsPerRow; e.g. 7 elements at 5 per row give rows of 5 and 2.
                if (i % _elementsPerRow == 0)
                {
                    currentRow = _activityRowElementPrefab.InstantiateAndGet<Transform>(parent: _activityRowElementPrefab.transform.parent);
                    currentRow.gameObject.SetActive(true);
                }
                // Passing false keeps the element's local layout values rather than its world
                // position when it moves into the row.
                element.transform.SetParent(currentRow, false);
                element.gameObject.SetActive(true);
            }
        }
    }
}
