/*
 * Runs a find-the-objects applet: each statement shows a main image plus object sprites in panels,
 * and the player taps panels to mark objects found. LoadStatement hides the previous main image
 * and resets the found flags and panels. On the first statement it also plays a hand-pointer
 * tutorial. SelectObject and HelpAction mark panels found, and submission runs by itself once
 * every flag is set. The shared state is _selectedSprites, whose length matches the current
 * statement's sprite count.
 */
using System.Collections;
using System.Collections.Generic;
using Core.Contents;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;


namespace Contents.appletControllers.X2
{
    public class X2Controller : Applet
    {
        [SerializeField] private Statement[] _statements;
        [SerializeField] private Image[] _objectPanels;
        [SerializeField] private Sprite _correctSprite;
        [SerializeField] private GameObject _handImage;
        
        private bool[] _selectedSprites;
        /// <summary>
        /// -1 means no statement has been shown yet, so the first LoadStatement has no previous
        /// main image to hide.
        /// </summary>
        private int _lastStatement = -1;
        private Sprite _defaultObjectPanelSprite;

        private void Start()
        {
            OnInit();
            // Captured after OnInit and before the first LoadStatement, from panel 0's initial
            // sprite. Every panel resets to it, even after being swapped for _correctSprite.
            _defaultObjectPanelSprite = _objectPanels[0].sprite;
            LoadStatement();
            StatementTextComponent.Translator.SetImmediate("S798");
        }

        protected override void LoadStatement()
        {
            base.LoadStatement();
            
            if (_lastStatement != -1)
            {
                _statements[_lastStatement]._mainImage.SetActive(false);
            }
            
            _statements[CurrentStatement]._mainImage.SetActive(true);
            // One flag per object sprite. A new bool array already starts false, and the loop
            // below clears it again.
            _selectedSprites = new bool[_statements[CurrentStatement]._objectSprites.Length];

            for (int i = 0; i < _selectedSprites.Length; i++)
            {
                _selectedSprites[i] = false;
            }

            int index = 0;
            // Panels are filled in order, so a statement may not have more sprites than there are
            // panels. For example, with 4 sprites and 6 panels, panels 0–3 are shown and 4–5 are
            // hidden by the loop below.
            foreach (var objectSprite in _statements[CurrentStatement]._objectSprites)
            {
                _objectPanels[index].gameObject.SetActive(true);
                _objectPanels[index].transform.GetChild(0).gameObject.SetActive(true);
                _objectPanels[index].sprite = null; 
                _objectPanels[index].sprite = _defaultObjectPanelSprite;
                _objectPanels[index].transform.GetChild(0).gameObject.GetComponent<Image>().sprite = null;
                _objectPanels[index].transform.GetChild(0).gameObject.GetComponent<Image>().sprite = objectSprite;
                index++;
            }

            for (int i = index; i < _objectPanels.Length; i++)
            {
                _objectPanels[i].gameObject.SetActive(false);
            }

            _lastStatement = CurrentStatement;
            // Hidden here so a hand left over from a previous tutorial does not stay visible on a
            // new statement.
            _handImage.SetActive(false);
            
            if (IsFirstStatement)
            {
                StartCoroutine(Tutorial());
            }
        }

        public override void OnSubmitButtonClick()
        {
            // Ignores submission once completed, including the automatic calls from SelectObject
            // and HelpAction.
            if (CurrentState == State.completed) return;

            // The result is true only when every object is found. A manual submit with any object
            // left therefore reports failure.
            LastResult = AllObjectsFound();
            
            base.OnSubmitButtonClick();
        }

        protected override void HelpAction(bool calledByHelper)
        {
            // Reveals only the first unfound object per call, then returns. The base help runs
            // only when everything was already found. For example, flags [true, false, false]
            // reveal panel 1 with no submit, because panel 2 is still unfound.
            for (int i = 0; i < _selectedSprites.Length; i++)
            {
                if (!_selectedSprites[i])
                {
                    _objectPanels[i].transform.GetChild(0).gameObject.SetActive(false);
                    _objectPanels[i].sprite = _correctSprite;
                    _selectedSprites[i] = true;
                    
                    if(AllObjectsFound()) 
                        OnSubmitButtonClick();
                    return;
                }
            }
            
            base.HelpAction(calledByHelper);
        }

        private bool AllObjectsFound()
        {
            foreach (var selectedSprite in _selectedSprites)
            {
                if (!selectedSprite) return false;
            }

            return true;
        }

        public void SelectObject(int index)
        {
            // Taps are ignored while the UI is locked, including during the tutorial. The index is
            // both the panel index and the flag index, so it must be below the current sprite
            // count.
            if (UI.IsLocked) return;
            
            if (!_selectedSprites[index])
            {
                _objectPanels[index].transform.GetChild(0).gameObject.SetActive(false);
                _objectPanels[index].sprite = _correctSprite;
                _selectedSprites[index] = true;
            }

            // Also runs after tapping a panel that was already found, so a repeated tap can
            // trigger the submit too.
            if(AllObjectsFound()) 
                OnSubmitButtonClick();
        }

        /// <summary>
        /// Points the hand at panel 0 for waitTime seconds, then at the current statement's first
        /// solution, with input locked throughout. The hand is re-parented before each move so its
        /// localPosition matches the target's space. The statement needs at least one solution.
        /// </summary>
        private IEnumerator Tutorial(float waitTime = 3.0f)
        {
            LockUI();
            
            _handImage.SetActive(true);
            _handImage.transform.SetParent(_objectPanels[0].transform.parent);
            _handImage.transform.localPosition = _objectPanels[0].transform.localPosition;
            yield return new WaitForSeconds(waitTime);
            
            _handImage.transform.SetParent(_statements[CurrentStatement]._solutions[0].parent);
            _handImage.transform.localPosition = _statements[CurrentStatement]._solutions[0].localPosition;
            yield return new WaitForSeconds(waitTime);
            _handImage.SetActive(false);
            
            UnLockUI();
        }
        
        /// <summary>
        /// Serializable so statements can be set up in the Inspector. The code reads only
        /// _solutions[0], in the tutorial.
        /// </summary>
        [System.Serializable]
        private struct Statement
        {
            public GameObject _mainImage;
            public Sprite[] _objectSprites;
            public Transform[] _solutions;
        }
    }
}
