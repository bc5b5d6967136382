/*
 * A report category button that pairs inspector-set looks (logo, background and highlight colours)
 * with runtime data (a global percentage and per-category contents). It paints these onto its
 * images, its radial fill and its percentage text. `CategoryInformation_Controller` reads
 * `AestheticsValues`, `CategoryInformation`, `Text` and `SelectedReportType` from the clicked
 * panel to fill the detailed view. `SetValuesAndAesthetics` applies the colours first and then the
 * values.
 */
using Core.Game.GameRequests;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Core.Reports
{
    public class EvolutionPanel : MonoBehaviour
    {
        /// <summary>
        /// Serializable so the colours and logo are set in the inspector. At runtime they are
        /// exposed read-only.
        /// </summary>
        [System.Serializable]
        public struct AestheticsValuesStruct
        {
            [SerializeField] private Sprite       _logo;
            [SerializeField] private Color        _backgroundColor;
            [SerializeField] private Color        _highlightColor;

            public Sprite Logo => _logo;
            public Color BackgroundColor => _backgroundColor;
            public Color HighlightColor => _highlightColor;
        }

        /// <summary>
        /// Not serializable, so it is only filled at runtime. Being a struct, the
        /// `CategoryInformation` getter hands out a copy, so any change must be written back
        /// through the setter.
        /// </summary>
        public struct CategoryInformationStruct
        {
            public int GlobalPercentage
            {
                get => percentage;
                set => percentage = value;
            }
            public GameRequestsController.ReportsRequests.Contents[] categoryDatas;
            
            private int percentage;
        }
        
        [Header("Properties")] 
        [SerializeField] TextMeshProUGUI _text;
        [SerializeField] Image           _logoImage;
        [SerializeField] Image           _backgroundImage;
        [SerializeField] Image           _revertImage;
        [SerializeField] Image           _highlightImage;
        [SerializeField] TextMeshProUGUI _percentageText;
        [SerializeField] Animator        _buttonAnimator;
        [SerializeField] Animator        _radialLinesAnimator;
        /// <summary>
        /// Sent as the tracking event when this panel opens the detailed view.
        /// </summary>
        [SerializeField] public ReportType SelectedReportType;
        
        [Header("Aesthetics Values")] 
        [SerializeField]
        private AestheticsValuesStruct _aestheticsValues;
        private CategoryInformationStruct _categoryInformation;

        public AestheticsValuesStruct AestheticsValues => _aestheticsValues;
        public CategoryInformationStruct CategoryInformation
        {
            get => _categoryInformation;
            set => _categoryInformation = value;
        }

        public string Text => _text.text;
        public Animator ButtonAnimator => _buttonAnimator;
        
        public void SetValues(CategoryInformationStruct categoryInformation)
        {
            this._categoryInformation = categoryInformation;
            // Turns a 0–100 percentage into a 0–1 radial fill. For example, 75 gives 0.75, and the
            // text reads "75%".
            _highlightImage.fillAmount = categoryInformation.GlobalPercentage / 100f;
            
            // The percentage label is optional on some panels.
            if(_percentageText != null)
                _percentageText.text = categoryInformation.GlobalPercentage + "%";

            // The radial lines animation is enabled only once values are set.
            _radialLinesAnimator.enabled = true;
        }

        public void SetAesthetics(AestheticsValuesStruct aestheticsValues)
        {
            _logoImage.sprite = aestheticsValues.Logo;
            _backgroundImage.color = aestheticsValues.BackgroundColor;
            // The revert image shares the background colour.
            _revertImage.color = aestheticsValues.BackgroundColor;
            _highlightImage.color = aestheticsValues.HighlightColor;

            // The title text is optional and takes the highlight colour.
            if (_text != null)
            {
                _text.color = aestheticsValues.HighlightColor;
            }
        }

        public void SetValuesAndAesthetics(AestheticsValuesStruct aestheticsValues, CategoryInformationStruct categoryInformation)
        {
            this.SetAesthetics(aestheticsValues);
            this.SetValues(categoryInformation);
        }

        /// <summary>
        /// `None` is first, so it is also the default value.
        /// </summary>
        public enum ReportType
        {
            None,
            Measure,
            Geometry,
            NumerationAndCalculus,
            StatisticsAndProbability,
            SeriesAndPatrons
        }
    }
}
