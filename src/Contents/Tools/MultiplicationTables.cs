using System.Collections.Generic;
using UnityEngine;

namespace Contents.Tools
{
    /// <summary>
    /// The multiplication tables as lists of operations (table × multiplier = result).
    /// </summary>
    public class MultiplicationTables
    {
        public class Operation
        {
            public int Operand1 { get; }
            public int Operand2 { get; }
            public int Result { get; }

            public Operation(int operand1, int operand2)
            {
                Operand1 = operand1;
                Operand2 = operand2;
                Result = operand1 * operand2;
            }
        }

        private readonly List<List<Operation>> _tables = new List<List<Operation>>();

        /// <summary>
        /// Builds the tables 0 to numTables - 1, each with the multipliers 0 to maxMultiplier.
        /// </summary>
        public void GenerateTables(int numTables, int maxMultiplier)
        {
            _tables.Clear();
            for (var table = 0; table < numTables; table++)
            {
                var operations = new List<Operation>();
                for (var multiplier = 0; multiplier <= maxMultiplier; multiplier++)
                    operations.Add(new Operation(table, multiplier));
                _tables.Add(operations);
            }
        }

        /// <summary>
        /// Every operation of the given tables whose multiplier is at least minMultiplier.
        /// </summary>
        public List<Operation> GetAllOperationsFromTables(int[] tables, int minMultiplier)
        {
            var operations = new List<Operation>();
            foreach (var table in tables)
                operations.AddRange(_tables[table].FindAll(o => o.Operand2 >= minMultiplier));
            return operations;
        }

        /// <summary>
        /// The result of a random operation of the table.
        /// </summary>
        public int GetRndNumberFromTable(int table)
        {
            var operations = _tables[table];
            return operations[Random.Range(0, operations.Count)].Result;
        }
    }
}
