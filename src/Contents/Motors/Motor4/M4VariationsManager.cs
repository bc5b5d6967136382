/*
 * Routes variation ids to the block that builds or explains them. A fixed map links id strings to
 * block instances, and the one M4Dependencies is passed to whichever block a call reaches. Lookup
 * or block failures are logged in red and become null or false instead of exceptions. A separate
 * method lists ids for a developer tool.
 */
using System.Collections.Generic;
using UnityEngine;
using Utils;

namespace Contents.Motors.Motor4 {
    public class M4VariationsManager {
        /// <summary>
        /// Given once in the constructor and handed to a block on every GenerateVariation call.
        /// </summary>
        private readonly M4Dependencies _dependencies;

        /// <summary>
        /// Each id gets its own block instance even when several ids share a class, as 65 to 71 do
        /// for A78VariationBlock. Instances live as long as the manager, so state they keep carries
        /// over between calls unless ResetStatement clears it. Keys are exact strings, so "065"
        /// finds nothing.
        /// </summary>
        private readonly Dictionary<string, M4VariationBlock> _variations = new Dictionary<string, M4VariationBlock>() {
            {"65", new A78VariationBlock()},
            {"66", new A78VariationBlock()},
            {"67", new A78VariationBlock()},
            {"68", new A78VariationBlock()},
            {"69", new A78VariationBlock()},
            {"70", new A78VariationBlock()},
            {"71", new A78VariationBlock()},
            {"125", new D13VariationBlock()},
            {"126", new D13VariationBlock()},
            {"127", new D13VariationBlock()},
            {"128", new D13VariationBlock()},
            {"253", new D27VariationBlock()},
            {"287", new D38VariationBlock()},
            {"288", new D38VariationBlock()},
            {"275", new D34VariationBlock()},
            {"276", new D34VariationBlock()},
            {"284", new D37VariationBlock()},
            {"285", new D37VariationBlock()},
            {"286", new D37VariationBlock()},
            {"295", new D41VariationBlock()},
            {"296", new D41VariationBlock()},
            {"330", new E9VariationBlock()}, 
            {"347", new E9VariationBlock()}, 
            {"439", new C28VariationBlock()},
            {"440", new C28VariationBlock()},
            {"453", new D49VariationBlock()},
            {"454", new D49VariationBlock()},
            {"473", new A107VariationBlock()},
            {"474", new A107VariationBlock()},
            {"475", new A107VariationBlock()},
            {"476", new A107VariationBlock()},
            {"477", new A107VariationBlock()},
            {"478", new A107VariationBlock()},
            {"552", new C28VariationBlock()}, 
            {"553", new C28VariationBlock()},
            {"567", new A135VariationBlock()},
            {"568", new A135VariationBlock()},
            {"569", new A135VariationBlock()},
            {"570", new A135VariationBlock()},
            {"571", new A135VariationBlock()},
            {"572", new A135VariationBlock()},
            {"690", new B23VariationBlock()},
            {"693", new C52VariationBlock()},
            {"694", new C52VariationBlock()},
            {"697", new D67VariationBlock()},
            {"698", new D67VariationBlock()},
            {"717", new D68VariationBlock()},
            {"718", new D68VariationBlock()},
            {"743", new A175VariationBlock()},
            {"744", new A175VariationBlock()},
            {"745", new A175VariationBlock()},
            {"746", new A175VariationBlock()},
            {"747", new A175VariationBlock()},
            {"748", new A175VariationBlock()},
            {"749", new A175VariationBlock()},
            {"750", new A175VariationBlock()},
            {"751", new A175VariationBlock()},
            {"752", new A175VariationBlock()},
            {"776", new B21VariationBlock()},
            {"777", new B21VariationBlock()},
            {"778", new B21VariationBlock()},
            {"779", new B21VariationBlock()},
            {"789", new C52VariationBlock()}
        };

        public M4VariationsManager(M4Dependencies dependencies) {
            _dependencies = dependencies;
        }

        /// <summary>
        /// Returns null either when the id has no entry, because the indexer throws
        /// KeyNotFoundException, or when the block itself throws. The bare catch swallows both, so
        /// callers must check for null.
        /// </summary>
        public Motor4Controller.Statement GenerateVariation(string variationId) {
            try {
                // The block's public GenerateVariation stores the dependencies and resets its
                // statement before building.
                return _variations[variationId].GenerateVariation(variationId, _dependencies);
            }
            catch {
                Debug.Log(UtilFunctions.ColorText("VariationsManger cannot generate statement from variation " + variationId, Color.red));
                return null;
            }
        }

        /// <summary>
        /// Returns true only if the block's Help ran without throwing. The base Help uses
        /// dependencies set by an earlier GenerateVariation on the same block. If that has not
        /// happened, the call ends in the catch and returns false.
        /// </summary>
        public bool Help(string variationId, bool calledByHelper) {
            try {
                _variations[variationId].Help(variationId, calledByHelper);
                return true;
            }
            catch {
                Debug.Log(UtilFunctions.ColorText("VariationsManger cannot execute Help from variation " + variationId, Color.red));
                return false;
            }
        }

        /// <summary>
        /// Builds the list by hand rather than from _variations, so the two differ. Ids 8 to 11, 58
        /// to 64, 81, 82, 161, 162, 170 to 172 and 201 to 203 have no dictionary entry, and
        /// GenerateVariation returns null for them.
        /// </summary>
        public List<string> GenerateDevtoolVariations() {
            List<string> variations = new List<string>();

            for (int i = 8; i <= 11; i++) {
                variations.Add(i.ToString());
            }

            for (int i = 58; i <= 71; i++) {
                variations.Add(i.ToString());
            }

            for (int i = 81; i <= 82; i++) {
                variations.Add(i.ToString());
            }

            for (int i = 125; i <= 128; i++) {
                variations.Add(i.ToString());
            }

            for(int i = 161; i <= 162; i++) {
                variations.Add(i.ToString());
            }

            for (int i = 170; i <= 172; i++) {
                variations.Add(i.ToString());
            }

            for (int i = 201; i <= 203; i++) {
                variations.Add(i.ToString());
            }
            
            variations.Add("253");

            for(int i = 275; i <= 276; i++) {
                variations.Add(i.ToString());
            }

            // This range covers two block classes: D37 for 284 to 286 and D38 for 287 and 288.
            for (int i = 284; i <= 288; i++) {
                variations.Add(i.ToString());
            }

            variations.Add("295");
            variations.Add("296");

            variations.Add("330");
            variations.Add("347");

            variations.Add("439");
            variations.Add("440");

            variations.Add("453");
            variations.Add("454");

            for (int i = 473; i <= 478; i++) {
                variations.Add(i.ToString());
            }
            
            variations.Add("552");
            variations.Add("553");

            for (int i = 567; i <= 572; i++) {
                variations.Add(i.ToString());
            }

            variations.Add("690");

            variations.Add("693");

            variations.Add("694");

            variations.Add("697");
            variations.Add("698");

            variations.Add("717");
            variations.Add("718");

            for (int i = 743; i <= 752; i++) {
                variations.Add(i.ToString());
            }

            // 789 is added before 776 to 779, so the list follows code order rather than numeric
            // order.
            variations.Add("789");

            for (int i = 776; i <= 779; i++) {
                variations.Add(i.ToString());
            }

            return variations;
        }
    }
}
