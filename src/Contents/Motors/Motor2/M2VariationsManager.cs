/*
 * Sends Motor2 work to the generator registered for a variation id string: it builds the
 * statement, runs the help and handles the pre-submit step. Ids are looked up in a fixed table,
 * and every entry is its own block instance, even where several ids share a block class. The two
 * try/catch methods absorb failures. When GenerateVariation fails it logs in red and returns null.
 * When Help fails it falls back to the controller's generic help. PreSubmitButtonClick does
 * nothing for an unregistered id.
 */
using System.Collections.Generic;
using UnityEngine;
using Utils;

namespace Contents.Motors.Motor2
{
    public class M2VariationsManager
    {
        #region Atributos privados

        /// <summary>
        /// This bundle is handed to every block on each GenerateVariation call, and the block keeps
        /// it as its Dependencies.
        /// </summary>
        private readonly M2Dependencies DEPENDECIES;

        /// <summary>
        /// Keys are exact strings, so "020" or " 20" find nothing. The collection initializer adds
        /// each pair with Add, so a repeated key would throw when the manager is constructed. Each
        /// key gets its own new block, so block instance state is never shared between ids, even
        /// when they use the same class. Because the field belongs to the instance, two managers
        /// also hold separate blocks.
        /// </summary>
        private readonly Dictionary<string, M2VariationBlock> VARIATIONS = new Dictionary<string, M2VariationBlock>()
        {
            {"20", new A54VariationBlock() },
            {"21", new A54VariationBlock() },
            {"22", new A54VariationBlock() },
            {"23", new A54VariationBlock() },

            {"133", new D9VariationBlock() },
            {"134", new D9VariationBlock() },

            {"219", new C28VariationBlock() },
            {"220", new C28VariationBlock() },
            {"221", new C28VariationBlock() },
            {"222", new C28VariationBlock() },

            {"228", new E3VariationBlock() },
            {"229", new E3VariationBlock() },

            {"242", new A92VariationBlock() },
            {"243", new A92VariationBlock() },

            {"250", new D26VariationBlock() },
            {"251", new D26VariationBlock() },
            {"252", new D26VariationBlock() },

            {"258", new D37VariationBlock() },
            {"267", new D32VariationBlock() },
            {"268", new D32VariationBlock() },
            {"269", new D32VariationBlock() },
            {"270", new D32VariationBlock() },

            {"311", new E3VariationBlock() },
            {"312", new E3VariationBlock() },
            {"313", new E3VariationBlock() },
            {"314", new E3VariationBlock() },
            {"315", new E3VariationBlock() },
            {"316", new E3VariationBlock() },
            {"317", new E6VariationBlock() },

            {"321", new E6VariationBlock() },
            {"322", new E6VariationBlock() },
            {"323", new E6VariationBlock() },
            {"324", new E6VariationBlock() },

            {"326", new E8VariationBlock() },
            {"327", new E8VariationBlock() },
            {"328", new E8VariationBlock() },
            {"329", new E8VariationBlock() },

            {"337", new E11VariationBlock() },
            {"338", new E11VariationBlock() },

            {"391", new A98VariationBlock() },
            {"392", new A98VariationBlock() },
            {"393", new A98VariationBlock() },
            {"394", new A98VariationBlock() },
            {"395", new A98VariationBlock() },
            {"396", new A98VariationBlock() },
            {"397", new A98VariationBlock() },
            {"398", new A98VariationBlock() },
            {"399", new A98VariationBlock() },

            {"418", new B6VariationBlock() },
            {"419", new B6VariationBlock() },
            {"421", new B6VariationBlock() },
            {"423", new B6VariationBlock() },
            {"425", new B6VariationBlock() },
            {"427", new B6VariationBlock() },
            {"429", new B6VariationBlock() },
            {"417", new B7VariationBlock() },
            {"420", new B7VariationBlock() },
            {"424", new B7VariationBlock() },
            {"428", new B7VariationBlock() },
            {"432", new C28VariationBlock() },
            {"433", new C28VariationBlock() },
            {"434", new C28VariationBlock() },
            {"436", new C28VariationBlock() },
            {"437", new C28VariationBlock() },
            {"438", new C28VariationBlock() },

            {"465", new A93VariationBlock() },
            {"466", new A93VariationBlock() },
            {"467", new A93VariationBlock() },
            {"468", new A93VariationBlock() },
            {"469", new A93VariationBlock() },
            {"470", new A100VariationBlock() },
            {"471", new A101VariationBlock() },
            {"472", new A98VariationBlock() },
            {"479", new A93VariationBlock() },

            {"481", new A100VariationBlock() },
            {"480", new A100VariationBlock() },

            {"492", new D26VariationBlock() },

            {"499", new A123VariationBlock() },
            {"500", new A123VariationBlock() },
            {"501", new A123VariationBlock() },

            {"597", new E5VariationBlock() },
            {"598", new E5VariationBlock() },

            {"618", new C42VariationBlock() },
            {"619", new C42VariationBlock() },
            {"620", new C42VariationBlock() },

            {"621", new C43VariationBlock() },
            {"622", new C43VariationBlock() },
            {"624", new C43VariationBlock() },
            {"625", new A145VariationBlock() },
            {"626", new A145VariationBlock() },
            {"627", new A145VariationBlock() },
            {"628", new A145VariationBlock() },
            {"649", new A101VariationBlock() },
            {"650", new A101VariationBlock() },
            {"651", new A145VariationBlock() },
            {"661", new A93VariationBlock() },
        };

        #endregion Atributos privados

        #region Constructor

        /// <summary>
        /// Only the dependencies are stored here. They are not checked for null, so a null value
        /// surfaces only when a block or Help uses it.
        /// </summary>
        public M2VariationsManager(M2Dependencies dependencies)
        {
            DEPENDECIES = dependencies;
        }

        #endregion Constructor

        #region Metodos

        public Motor2Controller.Statement GenerateVariation(string variationId)
        {
            // The catch covers both a missing key (KeyNotFoundException) and any exception thrown
            // inside the block's generation. Both end in the same log line and a null result, so
            // callers must handle null.
            try
            {
                return VARIATIONS[variationId].GenerateVariation(variationId, DEPENDECIES);
            }
            catch
            {
                // The log does not include the exception, so only the variation id tells which
                // case failed.
                Debug.Log(UtilFunctions.ColorText("VariationsManger cannot generate statement from variation " + variationId, Color.red));
                return null;
            }
        }

        /// <summary>
        /// Help runs the block's own help when the id is registered and the block does not throw.
        /// </summary>
        public void Help(string variationId, bool calledByHelper)
        {
            try
            {
                VARIATIONS[variationId].Help(variationId, calledByHelper);
            }
            catch
            {
                // If the id is unknown, or the block's help throws, this logs in red and then
                // starts the controller's generic help. The learner still gets help either way.
                Debug.Log(UtilFunctions.ColorText("VariationsManger cannot execute Help from variation " + variationId, Color.red));
                DEPENDECIES.MotorController.StartHelp(calledByHelper);
            }
        }

        public void PreSubmitButtonClick(string variationId)
        {
            // This is checked with ContainsKey and has no try/catch. An unknown id is skipped
            // silently, but an exception from the block's own PreSubmitButtonClick reaches the
            // caller.
            if (VARIATIONS.ContainsKey(variationId))
            {
                VARIATIONS[variationId].PreSubmitButtonClick();
            }
        }

        #endregion Metodos
    }
}
