/*
 * Fills and shows a help note for the current problem: two hint lines follow a bold translated
 * header, then a second bold header and a translated help question. Each hint is a translated
 * template formatted with one operand value, and the ids embedded in it are then swapped for their
 * translations. Headers with no translation show the id itself.
 */
using Core.TranslationModule.Components;
using UnityEngine;
using TMPro;
using Utils;
using System.Collections.Generic;
using MyBox;


namespace Contents.Motors.PAES
{
    public class StickyNote : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI _textMesh;

        private const string DATA_ID = "S1056";
        private const string QUESTION_ID = "S1057";
        private const char ENTER = '\n';

        public void NoteVisibility(bool visibility) => gameObject.SetActive(visibility);

        public void SetHelpText(Operation operation, SerializedStatement statement)
        {
            var dataFieldText = GetStringFromId(DATA_ID);
            var questionFieldText = GetStringFromId(QUESTION_ID);
            
            // Needs at least two HelpHints; each one formats the Values entry it names using the
            // operation's NumDecimals.
            var hint1Number = operation.Values[statement.HelpData.HelpHints[0].AnswerHint].NumberToString(statement.Operation.NumDecimals);
            var hint1Composed = ComposeHint(statement.HelpData.HelpHints[0].Hint, hint1Number);

            var hint2Number = operation.Values[statement.HelpData.HelpHints[1].AnswerHint].NumberToString(statement.Operation.NumDecimals);
            var hint2Composed = ComposeHint(statement.HelpData.HelpHints[1].Hint, hint2Number);

            _textMesh.text = dataFieldText.Bold() + ENTER;
            _textMesh.text += hint1Composed + ENTER;
            _textMesh.text += hint2Composed + ENTER;
            _textMesh.text += ENTER;
            _textMesh.text += questionFieldText.Bold() + ENTER;
            _textMesh.text += GetStringFromId(statement.HelpData.HelpQuestion);
        }

        private string GetStringFromId(string id)
        {
            var text = TextTranslator.GetCurrentLanguageValue(id, 0, out var found);
            // Falls back to the id itself when the current language has no entry for it.
            return found ? text : id;
        }

        private string ComposeHint(string id, string parameter)
        {
            var ids = new Dictionary<int, string>();
            // Formats the template with the number, then records the ids found in the formatted
            // text.
            var result = GetIdsFromComposed(id, parameter, ids);
            foreach (var val in ids)
            {
                // Every extracted id is replaced in place by its translation.
                result = result.Replace(val.Value, TextTranslator.GetCurrentLanguageValue(val.Value, 0, out _));
            }

            return result;
        }


        private string GetIdsFromComposed(string id, string parameter, Dictionary<int, string> ids)
        {
            var stringComposedId = string.Format(Utils.CleanComposedId(id), parameter);
            Utils.ExtractSimpleIds(stringComposedId, ids);
            return stringComposedId;
        }

    }
}
