/*
 * Asset grouping statements under a pack number. StatementBuilder keys its caches by Pack and
 * cycles through PAESStatements. It feeds Steps and Helps into the step and help counts, and
 * Activity into the choice of help widget.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;

namespace Contents.Motors.PAES
{
    [CreateAssetMenu(fileName = "-Pack", menuName = "PAES/Pack")]
    public class SerializedPack : ScriptableObject
    {
        [SerializeField] private int _pack;
        [SerializeField, ItemCanBeNull] private List<SerializedStatement> _paesStatements;
        [SerializeField] private int _steps;
        [SerializeField] private int _helps;
        [SerializeField] private int _activity;

        public int Pack => _pack;
        public List<SerializedStatement> PAESStatements => _paesStatements;
        public int Steps => _steps;
        public int Helps => _helps;
        public int Activity => _activity;
    }
}
