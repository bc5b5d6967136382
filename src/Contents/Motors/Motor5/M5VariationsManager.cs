/*
 * Routes a variation id to the block that generates its statement and handles its help. Each id
 * has its own block instance, so any state a block keeps between calls, such as stored cards, is
 * separate per id. Both public methods catch any exception, whether from an unknown id or from
 * inside the block, and log it in red. GenerateVariation then returns null and Help returns false.
 */
using System.Collections.Generic;
using UnityEngine;
using Utils;

namespace Contents.Motors.Motor5
{
    /// <summary>
    /// Keys in VARIATIONS must match the variation ids passed in; an id that is not a key ends in
    /// the catch below.
    /// </summary>
    public class M5VariationsManager
    {
        //VARIATIONS es un diccionario que asocia el atributo "id" de la variante en variation.json con el bloque que la generará en ejecución
        private readonly Dictionary<string, M5VariationBlock> VARIATIONS = new Dictionary<string, M5VariationBlock>
        {
            ["129"] = new D14VariationBlock(),
            ["130"] = new D14VariationBlock(),
            ["131"] = new D14VariationBlock(),
            ["132"] = new D14VariationBlock(),
            
            ["259"] = new D30VariationBlock(),
            ["260"] = new D30VariationBlock(),
            ["261"] = new D30VariationBlock(),
            ["262"] = new D30VariationBlock(),
            
            ["445"] = new D46VariationBlock(),
            ["446"] = new D46VariationBlock(),
            
            ["447"] = new D47VariationBlock(),
            
            ["452"] = new D49VariationBlock(),
            
            ["502"] = new A125VariationBlock(),
            ["503"] = new A125VariationBlock(),
            ["504"] = new A125VariationBlock(),
            ["505"] = new A125VariationBlock(),
            ["506"] = new A125VariationBlock(),
            ["507"] = new A125VariationBlock(),
            ["508"] = new A125VariationBlock(),

            ["559"] = new A134VariationBlock(),
            ["560"] = new A134VariationBlock(),
            ["561"] = new A134VariationBlock(),
            ["562"] = new A134VariationBlock(),
            ["563"] = new A134VariationBlock(),
            ["564"] = new A134VariationBlock(),
            ["565"] = new A134VariationBlock(),
            ["566"] = new A134VariationBlock(),
        };

        /// <summary>
        /// Handed to the block on every GenerateVariation call; the block keeps it for later Help
        /// calls.
        /// </summary>
        private readonly M5Dependencies DEPENDECIES;

        public M5VariationsManager(M5Dependencies dependencies)
        {
            DEPENDECIES = dependencies;
        }

        public Motor5Controller.Statement GenerateVariation(string variationId)
        {
            try
            {
                // The block's public overload stores the dependencies and resets itself before the
                // variation-specific generation runs.
                return VARIATIONS[variationId].GenerateVariation(variationId, DEPENDECIES);
            }
            catch
            {
                Debug.Log(UtilFunctions.ColorText($"VariationsManger cannot generate statement from variation {variationId}",Color.red));
                return null;
            }
        }
        
        public bool Help(string variationId, bool calledByHelper)
        {
            try
            {
                // The block must have generated a statement first, because the base Help uses the
                // dependencies stored during generation.
                VARIATIONS[variationId].Help(variationId, calledByHelper);
                return true;
            }
            catch
            {
                Debug.Log(UtilFunctions.ColorText($"VariationsManger cannot execute Help from variation {variationId}",Color.red));
                return false;
            }
        }
        
    }
}
