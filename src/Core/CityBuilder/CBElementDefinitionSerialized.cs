/*
 * Serializable snapshot of a map cell that keeps only its raw element string, copied when
 * constructed.
 */
using System;

namespace Core.CityBuilder
{
    [Serializable]
    public class CBElementDefinitionSerialized
    {
        public string _rawElement;

        public CBElementDefinitionSerialized(CBElementDefinition elementDefinition)
        {
            _rawElement = elementDefinition.RawElement;
        }
    }
}
