/*
 * Serializable row of cell snapshots. The parameterless constructor leaves the array null, while
 * the other stores the given array reference.
 */
using System;

namespace Core.CityBuilder
{
    [Serializable]
    public class CBElementDefinitionSerializedRow
    {
        public CBElementDefinitionSerialized[] _rowElements;

        public CBElementDefinitionSerializedRow()
        {

        }

        public CBElementDefinitionSerializedRow(CBElementDefinitionSerialized[] rowElements)
        {
            _rowElements = rowElements;
        }
    }
}
