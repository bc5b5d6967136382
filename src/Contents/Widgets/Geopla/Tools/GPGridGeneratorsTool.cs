/*
 * Drives a panel for choosing one of four grid generator types. _generatorTools and
 * _gridGeneratorSelectors are parallel arrays indexed by GeneratorTypes. Activating a switcher
 * shows the matching generator selector and turns off the other switchers, and using a generator
 * records it as the current one and resyncs the switchers to it. The main button toggles the
 * panel, and Lock disables the button and hides everything. The shared parent of the selectors is
 * shown and hidden through element 0, so both arrays need at least one entry.
 */
using UnityEngine;
using UnityEngine.UI;
using Contents.Tools;
using Contents.Widgets.Geopla.GridGenerators;
using static Definitions.General;

namespace Contents.Widgets.Geopla.Tools
{
    public class GPGridGeneratorsTool : GPTool
    {
        public enum GeneratorTypes
        {
            ortogonal,
            isometric,
            circular,
            triangular
        }

        [SerializeField] private GameObjectSwitcher[] _generatorTools;
        [SerializeField] private Button _mainButton;
        [SerializeField] private GameObject _mainPanel;
        [SerializeField] private GPGridGenerator[] _gridGeneratorSelectors;

        /// <summary>
        /// True while a generator selector is shown and has not been used yet.
        /// </summary>
        private bool _isSelectorActive;
        private GeneratorTypes _currentGridGenerator;

        public override void ResetToolState()
        {
            base.ResetToolState();
            for (int i = 0; i < _gridGeneratorSelectors.Length; i++)
            {
                _gridGeneratorSelectors[i].gameObject.transform.parent.gameObject.SetActive(false);
                _gridGeneratorSelectors[i].gameObject.SetActive(false);
                // The same index is used for both arrays, so they must be the same length.
                _generatorTools[i].Disactive();
            }
            _mainPanel.SetActive(false);
            _isSelectorActive = false;
        }

        public void DisablePanel()
        {
            _mainPanel.SetActive(false);
            _isSelectorActive = false;
            _gridGeneratorSelectors[0].gameObject.transform.parent.gameObject.SetActive(false);
            for (int i = 0; i < _gridGeneratorSelectors.Length; i++)
            {
                _gridGeneratorSelectors[i].gameObject.SetActive(false);
            }
            // Ends by resyncing the switchers to the last generator used.
            this.CheckToolButtons();
        }

        public void ToggleMainPanelVisibility()
        {
            if (!_mainPanel.activeSelf)
            {
                // With the panel hidden but a selector still showing, a toggle closes the selector
                // instead of opening the panel.
                if (_isSelectorActive)
                {
                    DisablePanel();
                }
                else
                {
                    _mainPanel.SetActive(true);
                }
            }
            else
            {
                DisablePanel();
            }
        }

        public void ActiveGridGenerator(GeneratorTypes generatorType)
        {
            ActiveGridGenerator((int)generatorType);
        }
        
        private void Start()
        {
            for (int i = 0; i < _generatorTools.Length; i++)
            {
                // Copies the index into a local so each lambda captures its own value; capturing i
                // would give every handler the value left after the loop.
                var currentTool = i;
                _generatorTools[i].OnActive += () => {
                    this.ActiveGridGenerator(currentTool);
                    DisableTools(currentTool);
                };
            }

            for (int i = 0; i < _gridGeneratorSelectors.Length; i++)
            {
                var currentGenerator = i;
                _gridGeneratorSelectors[i].OnUse += () =>
                {
                    // The selector's array index becomes the enum value, which relies on the array
                    // order matching GeneratorTypes.
                    _currentGridGenerator = (GeneratorTypes)currentGenerator;
                    _isSelectorActive = false;
                    CheckToolButtons();
                };
            }
        }

        public void ActiveGridGenerator(int generatorType)
        {
            // Shows the shared parent, then the chosen selector, and hides the main panel, so only
            // one of them is visible.
            _gridGeneratorSelectors[0].gameObject.transform.parent.gameObject.SetActive(true);
            _gridGeneratorSelectors[generatorType].gameObject.SetActive(true);
            _mainPanel.SetActive(false);

            _isSelectorActive = true;
        }

        public override void Lock()
        {
            base.Lock();
            _mainButton.interactable = false;
            this.DisablePanel();
        }

        public override void Unlock()
        {
            base.Unlock();
            _mainButton.interactable = true;
        }

        private void DisableTools(int exclusionIndex)
        {
            for (int i = 0; i < _generatorTools.Length; i++)
            {
                if (i != exclusionIndex) _generatorTools[i].Disactive();
            }
        }

        private void CheckToolButtons()
        {
            // _currentGridGenerator defaults to ortogonal (0), so until a generator is used this
            // resyncs to the first switcher.
            _generatorTools[(int)_currentGridGenerator].Active(false);
            this.DisableTools((int)_currentGridGenerator);
        }
    }
}
