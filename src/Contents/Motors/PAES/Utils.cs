/*
 * Helpers for composed translations: one fetches a template and puts a space before each
 * placeholder, and the other splits out the ids that start with 'S'.
 */
using System.Collections.Generic;
using Core.TranslationModule.Components;

namespace Contents.Motors.PAES
{
    public static class Utils
    {
        public static void ExtractSimpleIds(string composed, Dictionary<int, string> ids)
        {
            var currentWordIdx = 0;
            var found = true;
            foreach (var character in composed)
            {
                // Each 'S' starts a new id under the current key, and a space ends it and advances
                // the key, so "S12 apples S34" gives 0→S12 and 1→S34.
                if (character == 'S')
                {
                    found = true;
                    ids.Add(currentWordIdx, "");
                }
                else if (found && character == ' ')
                {
                    found = false;
                    currentWordIdx += 1;
                    continue;
                }
                else if (!found || !ids.ContainsKey(currentWordIdx))
                {
                    continue;
                }

                ids[currentWordIdx] += character;
            }
        }

        public static string CleanComposedId(string id)
        {
            return TextTranslator.GetCurrentLanguageValue(id, 1, out _).Replace("#", "").Replace("{", " {");
        }
    }
}
