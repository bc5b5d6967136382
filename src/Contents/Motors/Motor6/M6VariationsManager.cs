/*
 * Maps variation ids to generator blocks, passes the shared dependencies to them, and forwards
 * help requests. Failures are logged in red and reported as null or false instead of propagating.
 */
using System.Collections.Generic;
using UnityEngine;
using Utils;

namespace Contents.Motors.Motor6
{
    public class M6VariationsManager
    {
        readonly M6Dependencies DEPENDECIES;
        /// <summary>
        /// Ids that share a block type each get their own instance, so state kept in one block is
        /// not shared with another id.
        /// </summary>
        readonly Dictionary<int, M6VariationBlock> VARIATIONS = new Dictionary<int, M6VariationBlock>
        {
            [382] = new A97VariationBlock(),
            [383] = new A97VariationBlock(),
            [384] = new A97VariationBlock(),
            [385] = new A97VariationBlock(),
            [386] = new A97VariationBlock(),
            [387] = new A97VariationBlock(),
            [388] = new A97VariationBlock(),
            [389] = new A97VariationBlock(),
            [390] = new A97VariationBlock(),
            [482] = new C33VariationBlock(),
            [483] = new C33VariationBlock(),
            [509] = new A121VariationBlock(),
            [554] = new A132VariationBlock(),
            [555] = new A132VariationBlock(),
            [556] = new A132VariationBlock(),
            [557] = new A133VariationBlock(),
            [558] = new A133VariationBlock(),
            [591] = new B10VariationBlock(),
            [592] = new B10VariationBlock(),
            [632] = new A137VariationBlock(),
            [633] = new A137VariationBlock()
        };
        public M6VariationsManager(M6Dependencies dependencies) => DEPENDECIES = dependencies;

        public Motor6Controller.Motor6Variation GenerateVariation(int variationId)
        {
            // The catch covers both an unknown id (the dictionary lookup throws) and any exception
            // raised while generating; either way the caller receives null.
            try { return VARIATIONS[variationId].GenerateVariation(variationId, DEPENDECIES); }
            catch
            {
                Debug.Log($"VariationsManger cannot generate statement from variation {variationId}".ColorText(Color.red));
                return null;
            }
        }

        public bool Help(int variationId, bool calledByHelper)
        {
            // Returns false for an unknown id or an exception in Help, and true once Help returns.
            try { VARIATIONS[variationId].Help(variationId, calledByHelper); return true; }
            catch { Debug.Log($"VariationsManger cannot execute Help from variation {variationId}".ColorText(Color.red)); return false; }
        }
    }
}
