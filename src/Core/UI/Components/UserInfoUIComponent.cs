/*
 * Fills a user header: the name and session coins as plain text, and two translated lines. "C213"
 * takes the code name and pack, and "C212" takes the course id as a translation id plus progress.
 */
using Core.TranslationModule.Components;
using TMPro;
using UnityEngine;

namespace Core.UI.Components
{
    public class UserInfoUIComponent : UIComponent
    {
        [SerializeField] private TextMeshProUGUI _userName = null;
        [SerializeField] private TextMeshProUGUI _totalCoinsText = null;
        [SerializeField] private TextTranslator _appletInfo = null;
        [SerializeField] private TextTranslator _accomplishedText = null;

        public void Set(string userName, int sessionCoins, string codeName, int pack, int accomplishedContents, int totalContents, string courseId)
        {
            _userName.text = userName;
            _totalCoinsText.text = sessionCoins.ToString();
            _appletInfo.SetImmediate("C213", new string[]{codeName,pack.ToString()});
            // Progress is written as accomplished/total. For example, 4 of 10 becomes "4/10".
            _accomplishedText.SetImmediate("C212", new string []{TextTranslator.ValueToId(courseId, false),accomplishedContents+"/"+totalContents});
        }
    }
}
