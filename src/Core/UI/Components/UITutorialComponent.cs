/*
 * Builds a paged tutorial from `TutorialInputs`. For the chosen composition, it creates one page
 * object and one indicator per page. It shows only the current page and colours the indicators.
 * `NextPage` and `PreviusPage` move the index, lock the back button on the first page and swap the
 * next arrow for the done image on the last page. Reaching past the last page unlocks the done
 * button once per composition. Setting inputs builds composition 0; enabling the component returns
 * to page 0 and raises `OnOpen`, and disabling it raises `OnClose`.
 */
using static Definitions.General;
using UnityEngine;
using UnityEngine.UI;

namespace Core.UI.Components
{
    public class UITutorialComponent : UIComponent
    {
        int _pagesNumber = 0;
        /// <summary>
        /// Ranges from 0 to `_pagesNumber`. The top value is one past the last page and is reached
        /// only through `NextPage`.
        /// </summary>
        int _actualPage = 0;
        bool _tutorialDone = false;
        TutorialInputs _tutorialInputs;
        
        [SerializeField]
        GameObject _tutorialPagesContainer = null;
        [SerializeField]
        GameObject _tutorialPage = null;
        [SerializeField]
        GameObject _tutorialPageIndicatorContainer = null;
        [SerializeField]
        GameObject _tutorialPageNumber = null;

        [SerializeField] 
        Color _emptyColorPageSprite = new Color();
        [SerializeField] 
        Color _actualColorPageSprite = new Color();

        [SerializeField]
        Button _nextButton = null;
        [SerializeField]
        UIComponent _backButton = null;
        [SerializeField]
        UIComponent _tutorialDoneButton = null;
        [SerializeField]
        GameObject _nextPageArrowImage = null;
        [SerializeField]
        GameObject _tutorialDoneImage = null;

        public event VoidDelegate OnOpen;
        public event VoidDelegate OnClose;
        
        /// <summary>
        /// Inputs hold compositions, each composition holds pages, and each page holds its visual
        /// and text content.
        /// </summary>
        [System.Serializable]
        public struct TutorialCompositions
        {
            [Header("How many pages do you need?")]
            public TutorialPages[] _tutorialPages;
        }
        
        [System.Serializable]
        public struct TutorialInputs
        {
            [Header("How many tutorials need your activity?")]
            [Space(5)]
            public TutorialCompositions[] _tutorialCompositions;
        }

        [System.Serializable]
        public struct TutorialPages
        {
            [Header("Page Visual Content")]
            [Space(5)]
            public Sprite _tutorialSprite;
            public GameObject _tutorialPrefab;
            [Space(10)]
            public AudioClip _tutorialAudioClip;
            public string _tutorialText;
            public string[] _tutorialTextParams;
            public bool _characterTextEnabled;
            public AudioClip _tutorialCharacterAudioClip;
            public string _characterText;
        }

        protected override void OnInputsAreSet()
        {
            base.OnInputsAreSet();
            
            if(Inputs.GetType() != typeof(TutorialInputs))
            {
                throw new System.Exception("Invalid conversion!, input parameter must be TutorialInputs type");
            }

            _tutorialInputs = (TutorialInputs) Inputs;
            ChangeTutorialComposition(0);
        }
        
        public void ChangeTutorialComposition(int id)
        {
            // `id` must index an existing composition. The page count is read first because every
            // following step loops over it.
            this._pagesNumber = _tutorialInputs._tutorialCompositions[id]._tutorialPages.Length;
            // Destroy is deferred to the end of the frame, so the old children are detached from
            // their containers first and GetChild only reaches the new objects.
            CleanPages();
            CleanBalls();
            // Pages and indicators are both created before `CheckActualPage`, which expects each
            // container to hold `_pagesNumber` children.
            InstantiateTutorialPages(id);
            CheckNumberOfPages();
            CheckActualPage();
            // The done button stays locked until the last page has been passed once through
            // NextPage. It holds one lock at most, so that one Unlock frees it.
            _tutorialDone = false;
            if (!_tutorialDoneButton.IsLocked)
                _tutorialDoneButton.Lock();
        }

        /// <summary>
        /// Destroys and detaches every child of the pages container.
        /// </summary>
        private void CleanPages()
        {
            if(_tutorialPagesContainer.transform.childCount > 0)
            {
                foreach (Transform item in _tutorialPagesContainer.transform)
                {
                    Destroy(item.gameObject);
                }
                _tutorialPagesContainer.transform.DetachChildren();
            }
        }

        /// <summary>
        /// Does the same for the page indicator container.
        /// </summary>
        private void CleanBalls()
        {
            if(_tutorialPageIndicatorContainer.transform.childCount > 0)
            {
                foreach (Transform item in _tutorialPageIndicatorContainer.transform)
                {
                    Destroy(item.gameObject);
                }
                _tutorialPageIndicatorContainer.transform.DetachChildren();
            }
        }

        private void OnEnable()
        {
            // Reopening always starts from the first page.
            this._actualPage = 0;
            CheckActualPage();
            CheckButtonsState();
            OnOpen?.Invoke();
        }

        private void OnDisable()
        {
            OnClose?.Invoke();
        }

        private void InstantiateTutorialPages(int compositionId)
        {
            for (int i = 0; i < _pagesNumber; i++)
            {
                GameObject go = Instantiate(_tutorialPage, transform.position, Quaternion.identity, _tutorialPagesContainer.transform);
                go.name = "tutorialPage_" + i;
                // Each page prefab must carry a `TutorialPageLoad` component. It receives the
                // page's sprite, prefab, text, character flag, character text and text parameters.
                go.GetComponent<TutorialPageLoad>().SetPageValues(
                    _tutorialInputs._tutorialCompositions[compositionId]._tutorialPages[i]._tutorialSprite,
                    _tutorialInputs._tutorialCompositions[compositionId]._tutorialPages[i]._tutorialPrefab,
                    _tutorialInputs._tutorialCompositions[compositionId]._tutorialPages[i]._tutorialText,
                    _tutorialInputs._tutorialCompositions[compositionId]._tutorialPages[i]._characterTextEnabled,
                    _tutorialInputs._tutorialCompositions[compositionId]._tutorialPages[i]._characterText,
                    _tutorialInputs._tutorialCompositions[compositionId]._tutorialPages[i]._tutorialTextParams);
            }
        }

        public void NextPage()
        {
            // With 3 pages, pressing next on page 2 moves to 3. No page matches that index, so all
            // pages are hidden and the done unlock below fires.
            if(this._actualPage < this._pagesNumber)
                this._actualPage++;
            CheckButtonsState();
            CheckActualPage();
            // The unlock happens only the first time the end is reached per composition.
            if(!_tutorialDone && _actualPage == _pagesNumber)
                CloseTutorialUnlock();
        }

        public void PreviusPage()
        {
            // Stops at the first page.
            if(this._actualPage > 0)
                this._actualPage--;
            CheckButtonsState();
            CheckActualPage();
        }

        private void CheckActualPage()
        {
            for (int i = 0; i < _pagesNumber; i++)
            {
                // The current page's indicator takes `_emptyColorPageSprite`, and every other
                // indicator takes `_actualColorPageSprite`.
                if(i == _actualPage)
                    _tutorialPageIndicatorContainer.transform.GetChild(i).GetComponent<Image>().color = _emptyColorPageSprite;
                else
                    _tutorialPageIndicatorContainer.transform.GetChild(i).GetComponent<Image>().color = _actualColorPageSprite;
            }
            
            for (int i = 0; i < _pagesNumber; i++)
            {
                if(i != _actualPage)
                    _tutorialPagesContainer.transform.GetChild(i).transform.gameObject.SetActive(false);
                else
                    _tutorialPagesContainer.transform.GetChild(i).transform.gameObject.SetActive(true);
            }
        }

        private void CheckNumberOfPages()
        {
            for (int i = 0; i < _pagesNumber; i++)
            {
                Instantiate(_tutorialPageNumber, _tutorialPageIndicatorContainer.transform.position, Quaternion.identity, _tutorialPageIndicatorContainer.transform);
            }
        }

        private void CheckButtonsState()
        {
            // On the last page the done image replaces the next arrow.
            if(this._actualPage == this._pagesNumber - 1)
            {
                NextPageButtonState(false, true);
            }
            else
            {
                NextPageButtonState(true, false);
            }

            // The back button is locked only on the first page.
            if(this._actualPage == 0)
            {
                this._backButton.Lock();
            }
            else
            {
                this._backButton.Unlock();
            }
        }

        /// <summary>
        /// The first value toggles the next arrow and the second toggles the done image.
        /// </summary>
        private void NextPageButtonState(params bool[] state)
        {
            _nextPageArrowImage.SetActive(state[0]);
            _tutorialDoneImage.SetActive(state[1]);
        }

        /// <summary>
        /// Public, so it can also be called directly to unlock the done button.
        /// </summary>
        public void CloseTutorialUnlock()
        {
            this._tutorialDone = true;
            this._tutorialDoneButton.Unlock();
        }
    }
}
