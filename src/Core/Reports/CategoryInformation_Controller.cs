/*
 * Builds the detailed report view from a chosen `EvolutionPanel`. It sends a tracking event for
 * the panel's report type, and copies the panel's text, colours and category data onto the
 * detailed panel. It sets the global situation line from the logged user's course. It then hides
 * every row panel and reactivates one row for each category entry.
 */
using Core.Game.Data;
using Core.TranslationModule.Components;
using TMPro;
using UnityEngine;

namespace Core.Reports
{
    public class CategoryInformation_Controller : MonoBehaviour
    {
        [SerializeField] 
        private TextMeshProUGUI _text;
        [SerializeField]
        private CategoryInformationPanel[] _categoryInformationPanels;
        [SerializeField] 
        private EvolutionPanel _detailedPanel;
        [SerializeField] private TextTranslator _textGlobalSituation = null;
        public void SetCategoryInformation(EvolutionPanel panel)
        {
            IReportsEventSender eventSender = new ReportsEventSender();
            eventSender.SendTrackingEvent(panel.SelectedReportType);
            _text.text = panel.Text;
            _detailedPanel.SetValuesAndAesthetics(panel.AestheticsValues, panel.CategoryInformation);
            _textGlobalSituation.SetImmediate("C288", new string[] {TextTranslator.ValueToId(AccountData.LoggedUser.educationalPlan.course.translation, false)});
            
            for (int i = 0; i < _categoryInformationPanels.Length; i++)
            {
                _categoryInformationPanels[i].gameObject.SetActive(false);
            }
            
            // Bounded by both lengths. With 5 row panels and 3 category entries, rows 0–2 are
            // filled and rows 3–4 stay hidden from the loop above.
            for (int i = 0; i < _categoryInformationPanels.Length && i < panel.CategoryInformation.categoryDatas.Length; i++)
            {
                // Assigned first because `SetPanelInformation` reads its colours from
                // `CurrentCategory`.
                _categoryInformationPanels[i].CurrentCategory = panel;
                _categoryInformationPanels[i].SetPanelInformation(panel.CategoryInformation.categoryDatas[i].name, panel.CategoryInformation.categoryDatas[i].grade);
            }
        }
    }
}
