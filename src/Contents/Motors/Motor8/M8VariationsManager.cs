/*
 * Chooses the variation block for a BlockId and forwards the motor controller's calls to it. The
 * table holds a separate block instance per id, so each variation keeps its own state.
 * InitVariation records the current id and initializes that block. GenerateVariation, IsResulOK
 * and Help then act on that block, so they must follow InitVariation. In debug builds the whole
 * table is also handed to the controller's dev tool.
 */
using System.Collections.Generic;
using Contents.Motors.Commons;
using Contents.Tools;
using Utils;
using UnityEngine;

namespace Contents.Motors.Motor8
{
    public class M8VariationsManager
    {
        private readonly M8Dependencies _dependencies;
        private int _currentVariation;

        /// <summary>
        /// Every entry builds its own block. A128_7 appears twice, and an indexer initializer
        /// overwrites the first instance, so the second is kept. Looking up an id missing from this
        /// table throws KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<int, M8VariationBlock> _variations = new Dictionary<int, M8VariationBlock>()
        {
            [(int) BlockId.A61_1] = new A61VariationBlock(),
            [(int) BlockId.A61_2] = new A61VariationBlock(),
            [(int) BlockId.A61_3] = new A61VariationBlock(),
            [(int) BlockId.A61_4] = new A61VariationBlock(),
            [(int) BlockId.A61_5] = new A61VariationBlock(),
            [(int) BlockId.A61_6] = new A61VariationBlock(),
            [(int) BlockId.A61_7] = new A61VariationBlock(),
            [(int) BlockId.A61_8] = new A61VariationBlock(),
            [(int) BlockId.A61_9] = new A61VariationBlock(),
            [(int) BlockId.A128_1] = new A128VariationBlock(),
            [(int) BlockId.A128_2] = new A128VariationBlock(),
            [(int) BlockId.A128_3] = new A128VariationBlock(),
            [(int) BlockId.A128_4] = new A128VariationBlock(),
            [(int) BlockId.A128_5] = new A128VariationBlock(),
            [(int) BlockId.A128_6] = new A128VariationBlock(),
            [(int) BlockId.A128_7] = new A128VariationBlock(),
            [(int) BlockId.A128_7] = new A128VariationBlock(),
            [(int) BlockId.A128_8] = new A128VariationBlock(),
            [(int) BlockId.A128_9] = new A128VariationBlock(),
            [(int) BlockId.A108_1] = new A108VariationBlock(),
            [(int) BlockId.A108_2] = new A108VariationBlock(),
            [(int) BlockId.A108_3] = new A108VariationBlock(),
            [(int) BlockId.A108_4] = new A108VariationBlock(),
            [(int) BlockId.A108_5] = new A108VariationBlock(),
            [(int) BlockId.A108_6] = new A108VariationBlock(),
            [(int) BlockId.A108_7] = new A108VariationBlock(),
            [(int) BlockId.A129_1] = new A129VariationBlock(),
            [(int) BlockId.A129_2] = new A129VariationBlock(),
            [(int) BlockId.A129_3] = new A129VariationBlock(),
            [(int) BlockId.A129_4] = new A129VariationBlock(),
            [(int) BlockId.A129_5] = new A129VariationBlock(),
            [(int) BlockId.A129_6] = new A129VariationBlock(),
            [(int) BlockId.A148_1] = new A148VariationBlock(),
            [(int) BlockId.A148_2] = new A148VariationBlock(),
            [(int) BlockId.A148_3] = new A148VariationBlock(),
            [(int) BlockId.A130_1] = new A130VariationBlock(),
            [(int) BlockId.A130_2] = new A130VariationBlock(),
            [(int) BlockId.A130_3] = new A130VariationBlock(),
            [(int) BlockId.A130_4] = new A130VariationBlock(),
            [(int) BlockId.A130_5] = new A130VariationBlock(),
            [(int) BlockId.A130_6] = new A130VariationBlock(),
            [(int) BlockId.A130_7] = new A130VariationBlock(),
            [(int) BlockId.A130_8] = new A130VariationBlock(),
            [(int) BlockId.A130_9] = new A130VariationBlock(),
            [(int) BlockId.A130_10] = new A130VariationBlock(),
            [(int) BlockId.A161_1] = new A161VariationBlock(),
            [(int) BlockId.A161_2] = new A161VariationBlock(),
            [(int) BlockId.A161_3] = new A161VariationBlock(),
            [(int) BlockId.A161_4] = new A161VariationBlock(),
            [(int) BlockId.A161_5] = new A161VariationBlock(),
            [(int) BlockId.A161_6] = new A161VariationBlock(),
            [(int) BlockId.A130_11] = new A130VariationBlock(),
            [(int) BlockId.A159_3_1] = new A159_3VariationBlock(),
            [(int) BlockId.A159_3_2] = new A159_3VariationBlock(),
            [(int) BlockId.A163_1] = new A163VariationBlock(),
            [(int) BlockId.A163_2] = new A163VariationBlock()
        };

        public M8VariationsManager(M8Dependencies dependencies)
        {
            _dependencies = dependencies;
            
            // Debug.isDebugBuild is true in the editor and in development builds; other builds
            // skip the dev-tool registration.
            if (!Debug.isDebugBuild)
                return;
            
            dependencies.MotorController.AddVariationsToDevTool(_variations);
        }

        /// <summary>
        /// Stores the id before initializing the block, so later calls reach the same block; an
        /// unknown id throws after _currentVariation has already changed.
        /// </summary>
        public void InitVariation(int variationId)
        {
            _currentVariation = variationId;
            _variations[variationId].InitVariation(variationId, _dependencies);
        }

        /// <summary>
        /// Runs the block's ResetStatement and SetVariation, producing a fresh round on the panel
        /// InitVariation set up.
        /// </summary>
        public void GenerateVariation()
        {
            _variations[_currentVariation].GenerateVariation();
        }

        public bool IsResulOK() => _variations[_currentVariation].IsResulOK();

        public void Help(bool calledByHelper) => _variations[_currentVariation].Help(calledByHelper);
    }
}
