using Core.TranslationModule.Components;

namespace Contents.Motors.Shared
{
    /// <summary>
    /// Junta los valores necesarios para traducir un texto
    /// </summary>
    public class StatementText
    {
        public string Id { get; }
        public string[] Parameters { get; }

        /// <summary>
        /// Constructor de texto de la consiga
        /// </summary>
        /// <param name="id">Key del texto</param>
        /// <param name="parameters">Parámetros que pueda necesitar</param>
        public StatementText(string id, string[] parameters = null)
        {
            Id = id;
            // Null when no parameters are given, not an empty array.
            Parameters = parameters;
        }
    }
}
