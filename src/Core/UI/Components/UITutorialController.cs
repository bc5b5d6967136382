/*
 * Pages through a tutorial whose pages are the children of one container. It keeps a matching row
 * of indicator images and the next, back and done controls in step with the current page. Start
 * counts the pages and creates one indicator for each, and OnEnable returns to the first page
 * every time the object is shown. Reaching the last page unlocks the done button, and that unlock
 * lasts for the life of the component.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Core.UI.Components
{
    public class UITutorialController : UIComponent
    {
        [SerializeField] private GameObject _tutorialPagesContainer;
        [SerializeField] private GameObject _tutorialPage;
        [SerializeField] private GameObject _tutorialPageIndicatorContainer;
        [SerializeField] private GameObject _tutorialPageNumber;
        [SerializeField] private Sprite _emptyPageSprite;
        [SerializeField] private Sprite _actualPageSprite;
        [SerializeField] private Button _nextButton;
        [SerializeField] private Button _backButton;
        [SerializeField] private Button _tutorialDoneButton;
        [SerializeField] private GameObject _nextPageArrowImage;
        [SerializeField] private GameObject _tutorialDoneImage;

        private int _pagesNumber;
        private int _actualPage;
        private bool _tutorialDone;

        private void Start()
        {
            CheckNumberOfPages();

            CheckActualPage();
        }

        /// <summary>
        /// Unity runs OnEnable before Start on the first activation, so at that point _pagesNumber
        /// is still 0 and the page loops do nothing. The button images set here then stay until the
        /// next page change, because Start refreshes pages but not buttons.
        /// </summary>
        private void OnEnable()
        {
            _actualPage = 0;
            CheckActualPage();
            CheckButtonsState();
        }

        public void NextPage()
        {
            // Stays on the last page if already there. The unlock below fires the first time that
            // page is reached.
            if (_actualPage < _pagesNumber - 1)
            {
                _actualPage++;
            }

            CheckButtonsState();
            CheckActualPage();
            if (!_tutorialDone && _actualPage == _pagesNumber - 1)
            {
                CloseTutorialUnlock();
            }
        }

        public void PreviusPage()
        {
            if (_actualPage > 0)
            {
                _actualPage--;
            }

            CheckButtonsState();
            CheckActualPage();
        }

        private void CheckActualPage()
        {
            // Indicator i and page i are matched by child index, so the indicator container needs
            // at least as many children as there are pages. Only the current page is left active.
            for (int i = 0; i < _pagesNumber; i++)
            {
                if (i == _actualPage)
                {
                    _tutorialPageIndicatorContainer.transform.GetChild(i).GetComponent<Image>().sprite = _emptyPageSprite;
                }
                else
                {
                    _tutorialPageIndicatorContainer.transform.GetChild(i).GetComponent<Image>().sprite = _actualPageSprite;
                }
            }

            for (int i = 0; i < _pagesNumber; i++)
            {
                if (i != _actualPage)
                {
                    _tutorialPagesContainer.transform.GetChild(i).transform.gameObject.SetActive(false);
                }
                else
                {
                    _tutorialPagesContainer.transform.GetChild(i).transform.gameObject.SetActive(true);
                }
            }
        }

        private void CheckNumberOfPages()
        {
            // Counts pages once, so pages added later are not tracked. One indicator is spawned
            // per page and appended after any children the container already has.
            _pagesNumber = _tutorialPagesContainer.transform.childCount;
            foreach (Transform child in _tutorialPagesContainer.transform)
            {
                Instantiate(_tutorialPageNumber, _tutorialPageIndicatorContainer.transform.position, Quaternion.identity, _tutorialPageIndicatorContainer.transform);
            }
        }

        private void CheckButtonsState()
        {
            if (_actualPage == _pagesNumber - 1)
            {
                NextPageButtonState(false, true);
            }
            else
            {
                NextPageButtonState(true, false);
            }

            if (_actualPage == 0)
            {
                _backButton.interactable = false;
            }
            else
            {
                _backButton.interactable = true;
            }
        }

        /// <summary>
        /// Expects two values: the first shows the next arrow and the second shows the done image.
        /// </summary>
        private void NextPageButtonState(params bool[] state)
        {
            _nextPageArrowImage.SetActive(state[0]);
            _tutorialDoneImage.SetActive(state[1]);
        }

        public void CloseTutorialUnlock()
        {
            _tutorialDone = true;
            _tutorialDoneButton.interactable = true;
        }
    }
}
