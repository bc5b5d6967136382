/*
 * Holds a translation text ID and its parameters for a statement. Each parameter is converted to a
 * translation ID as it is assigned.
 */
using Core.TranslationModule.Components;
using System;
using UnityEngine;

namespace Contents.Motors.Motor2
{
    /// <summary>
    /// Represents the object responsible for holding the structure of
    /// the statement text in the motorial
    /// </summary>
    public class StatementText
    {
        private string[] _parameters = new string[0];

        // Properties
        public string TextID { get; set; }
        public string[] Parameters
        {
            get { return _parameters; }
            set
            {
                // Each entry that parses as an integer goes through the numeric ValueToId
                // overload; any other string goes through the string overload with false.
                _parameters = new string[value.Length];
                for (int i = 0; i < value.Length; i++)
                {
                    if (Int32.TryParse(value[i], out int number))
                    {
                        _parameters[i] = TextTranslator.ValueToId(number);
                    }
                    else
                    {
                        _parameters[i] = TextTranslator.ValueToId(value[i], false);
                    }
                }
            }
        }

        // Constructors
        public StatementText()
        {
            _parameters = new string[0];
            TextID = string.Empty;
        }

        public StatementText(string textId, string[] parameters)
        {
            TextID = textId;
            // Assigned through the property so that constructor parameters get the same
            // conversion.
            Parameters = parameters;
        }
    }
}
