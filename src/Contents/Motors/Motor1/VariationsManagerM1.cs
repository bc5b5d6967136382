/*
 * Turns a string variation ID into a Motor1Controller.Statement by looking up a VariationBlockM1
 * subclass in a fixed table and letting it build the statement. VariationsManagerM1 owns that
 * table and one shared DependenciesM1; on each GenerateVariation it hands the dependencies to the
 * chosen block, which stores them, runs ResetStatement, then runs its own per-ID builder. Help and
 * AddImagesToGrid dispatch through the same table, and the base Help reads the dependencies the
 * block stored, so a block's help works only after that block has generated at least once. Each
 * block instance keeps its fields between calls, which is why ResetStatement runs before every
 * generation.
 */
using System.Collections.Generic;
using Utils;
using UnityEngine;

namespace Contents.Motors.Motor1
{
    /// <summary>
    /// Template for one family of variations: subclasses supply the protected builder and may
    /// override ResetStatement, Help and AddImagesToGrid, while the public GenerateVariation fixes
    /// the order of dependencies, reset, then build.
    /// </summary>
    public abstract class VariationBlockM1
    {
        /// <summary>
        /// Method to receive a varition id and returns a the statement structure for that variation
        /// </summary>
        /// <returns>a full generate statement for the ID selected</returns>
        protected abstract Motor1Controller.Statement GenerateVariation(string variation);
        /// <summary>
        /// Null until the public GenerateVariation first runs on this instance, and replaced on
        /// every later call; the private setter keeps subclasses from assigning it.
        /// </summary>
        protected DependenciesM1 Dependencies { get; private set; }
        /// <summary>
        /// These shortcuts read Dependencies on every access, so they reflect the latest
        /// dependencies passed in and throw NullReferenceException if used before the first
        /// generation.
        /// </summary>
        protected Motor1Controller MotorController => Dependencies.MotorController;
        protected ResourcesManagerM1 Resources => Dependencies.Resources;
        protected ImageAttributes ImageGenerator => Dependencies.ImageGenerator;
        protected NumberGenerator NumberGenerator => Dependencies.NumberGenerator;
        protected SliceImageComparer SliceImageComparer => Dependencies.SliceImageComparer;
        /// <summary>
        /// Method to get a statement for the variation ID
        /// </summary>
        public Motor1Controller.Statement GenerateVariation(string variation, DependenciesM1 depencencies)
        {
            // Stored first so that a ResetStatement override and the builder can already use
            // Resources, NumberGenerator and the other shortcuts.
            Dependencies = depencencies;
            // Runs before building because the same block instance serves every call for its ID,
            // so fields left from the previous statement would otherwise carry into the new one.
            ResetStatement();
            return GenerateVariation(variation);
        }

        /// <summary>
        /// Empty by default; blocks that keep no per-statement state need not override it.
        /// </summary>
        public virtual void ResetStatement()
        {

        }

        /// <summary>
        /// Method that starts the help for the variation
        /// </summary>
        /// <param name="calledByHelper">bool used to set help rectTransforms, if true help won't be positionated</param>
        public virtual void Help(string variation, bool calledByHelper)
        {
            Dependencies.MotorController.StartHelp(calledByHelper);
        }

        /// <summary>
        /// The base version does nothing and returns false; VariationsManagerM1 also returns false
        /// when the call throws, so a false result alone does not tell the two cases apart.
        /// </summary>
        public virtual bool AddImagesToGrid(string variationId)
        {
            return false;
        }
    }

    /// <summary>
    /// Owns the ID-to-block table and the one DependenciesM1 given at construction, and routes
    /// every call by exact string match on the ID.
    /// </summary>
    public class VariationsManagerM1
    {
        /// <summary>
        /// The same object is passed to every block on every generation, so all blocks share one
        /// set of dependencies.
        /// </summary>
        private readonly DependenciesM1 _dependencies;

        /// <summary>
        /// Each entry creates its own instance even when several IDs use the same class; "1" and
        /// "2" each get a separate A48VariationBlock, so state left in one never reaches the other.
        /// The table is built per manager instance, so two managers never share blocks. Keys are
        /// digit strings matched exactly, so "01" would not find "1", and the numbering has gaps
        /// such as "8" to "32". A repeated key makes the initializer's Add throw ArgumentException
        /// when the manager is constructed.
        /// </summary>
        private readonly Dictionary<string, VariationBlockM1> _variations = new()
        {
            { "1", new A48VariationBlock() },
            { "2", new A48VariationBlock() },
            { "3", new A49VariationBlock() },
            { "4", new A50VariationBlock() },
            { "5", new A50VariationBlock() },
            { "6", new A50VariationBlock() },
            { "7", new A50VariationBlock() },

            { "33", new A57VariationBlock() },
            { "34", new A57VariationBlock() },
            { "35", new A57VariationBlock() },
            { "36", new A58VariationBlock() },
            { "37", new A58VariationBlock() },
            { "38", new A58VariationBlock() },
            { "39", new A58VariationBlock() },

            { "40", new A59VariationBlock() },
            { "41", new A59VariationBlock() },
            { "42", new A59VariationBlock() },
            { "43", new A59VariationBlock() },
            { "44", new A59VariationBlock() },
            { "45", new A59VariationBlock() },
            { "46", new A59VariationBlock() },

            { "50", new A76VariationBlock() },
            { "51", new A76VariationBlock() },
            { "52", new A76VariationBlock() },
            { "53", new A76VariationBlock() },
            { "54", new A76VariationBlock() },
            { "55", new A76VariationBlock() },
            { "56", new A76VariationBlock() },
            { "57", new A76VariationBlock() },

            { "72", new A79VariationBlock() },
            { "73", new A79VariationBlock() },

            { "74", new A80VariationBlock() },
            { "75", new A80VariationBlock() },
            { "76", new A80VariationBlock() },
            { "77", new A80VariationBlock() },
            { "78", new A80VariationBlock() },
            { "79", new A80VariationBlock() },
            { "80", new A80VariationBlock() },

            { "83", new A82VariationBlock() },
            { "84", new A82VariationBlock() },
            { "85", new A82VariationBlock() },
            { "86", new A82VariationBlock() },
            { "87", new A82VariationBlock() },
            { "88", new A82VariationBlock() },
            { "89", new A82VariationBlock() },
            { "90", new A82VariationBlock() },
            { "91", new A82VariationBlock() },
            { "92", new A82VariationBlock() },
            { "93", new A82VariationBlock() },
            { "94", new A82VariationBlock() },
            { "95", new A82VariationBlock() },
            { "96", new A82VariationBlock() },

            { "111", new C33VariationBlock() },
            { "112", new A85VariationBlock() },

            { "113", new A86VariationBlock() },

            { "114", new A87VariationBlock() },
            { "115", new A87VariationBlock() },
            { "116", new A87VariationBlock() },

            { "117", new A88VariationBlock() },
            { "118", new A88VariationBlock() },
            { "119", new A88VariationBlock() },

            { "123", new C21VariationBlock() },
            { "124", new C21VariationBlock() },

            { "137", new C18VariationBlock() },
            { "138", new C18VariationBlock() },

            { "139", new C23VariationBlock() },
            { "140", new C23VariationBlock() },

            { "145", new D10VariationBlock() },
            { "146", new D10VariationBlock() },
            { "147", new D10VariationBlock() },

            { "151", new B4VariationBlock() },
            { "152", new B4VariationBlock() },
            { "153", new B4VariationBlock() },
            { "154", new B4VariationBlock() },
            { "155", new B4VariationBlock() },
            { "156", new B4VariationBlock() },

            { "157", new C24VariationBlock() },
            { "158", new C24VariationBlock() },

            { "176", new D12VariationBlock() },
            { "177", new D12VariationBlock() },
            { "178", new D12VariationBlock() },

            { "179", new D16VariationBlock() },
            { "180", new D16VariationBlock() },
            { "181", new D16VariationBlock() },
            { "182", new D16VariationBlock() },

            { "183", new D18VariationBlock() },
            { "184", new D18VariationBlock() },
            { "185", new D18VariationBlock() },
            { "186", new D18VariationBlock() },

            { "187", new D20VariationBlock() },
            { "188", new D20VariationBlock() },
            { "189", new D20VariationBlock() },
            { "190", new D20VariationBlock() },

            { "191", new D22VariationBlock() },
            { "192", new D22VariationBlock() },
            { "193", new D22VariationBlock() },
            { "194", new D22VariationBlock() },

            { "195", new D11VariationBlock() },
            { "196", new D11VariationBlock() },
            { "197", new D11VariationBlock() },
            { "198", new D11VariationBlock() },
            { "199", new D11VariationBlock() },
            { "200", new D11VariationBlock() },

            { "207", new C24VariationBlock() },
            { "208", new C24VariationBlock() },
            { "209", new C24VariationBlock() },

            { "210", new C21VariationBlock() },
            { "211", new C21VariationBlock() },
            { "212", new C21VariationBlock() },

            { "217", new C27VariationBlock() },

            { "226", new C29VariationBlock() },

            { "230", new E4VariationBlock() },
            { "231", new E4VariationBlock() },

            { "232", new E5VariationBlock() },
            { "233", new E5VariationBlock() },
            { "234", new E5VariationBlock() },
            { "235", new E5VariationBlock() },

            { "244", new D24VariationBlock() },
            { "245", new D24VariationBlock() },
            { "246", new D24VariationBlock() },

            { "247", new D25VariationBlock() },
            { "248", new D25VariationBlock() },
            { "249", new D25VariationBlock() },

            { "254", new D28VariationBlock() },
            { "255", new D28VariationBlock() },
            { "256", new D28VariationBlock() },
            { "257", new D28VariationBlock() },

            { "263", new D31VariationBlock() },
            { "264", new D31VariationBlock() },
            { "265", new D31VariationBlock() },
            { "266", new D31VariationBlock() },

            { "277", new D35VariationBlock() },
            { "278", new D35VariationBlock() },
            { "279", new D35VariationBlock() },

            { "280", new D36VariationBlock() },
            { "281", new D36VariationBlock() },
            { "282", new D36VariationBlock() },
            { "283", new D36VariationBlock() },

            { "299", new D43VariationBlock() },
            { "300", new D43VariationBlock() },

            { "331", new E10VariationBlock() },
            { "332", new E10VariationBlock() },
            { "333", new E10VariationBlock() },
            { "334", new E10VariationBlock() },
            { "335", new E10VariationBlock() },
            { "336", new E10VariationBlock() },

            { "340", new E12VariationBlock() },
            { "341", new E12VariationBlock() },

            { "348", new E10VariationBlock() },
            { "349", new E10VariationBlock() },

            { "350", new A94VariationBlock() },
            { "351", new A94VariationBlock() },
            { "352", new A94VariationBlock() },
            { "353", new A94VariationBlock() },
            { "354", new A94VariationBlock() },
            { "355", new A94VariationBlock() },
            { "356", new A94VariationBlock() },
            { "357", new A94VariationBlock() },

            { "358", new A95VariationBlock() },
            { "359", new A95VariationBlock() },
            { "360", new A95VariationBlock() },
            { "361", new A95VariationBlock() },
            { "362", new A95VariationBlock() },
            { "363", new A95VariationBlock() },
            { "364", new A95VariationBlock() },
            { "365", new A95VariationBlock() },
            { "366", new A95VariationBlock() },
            { "367", new A95VariationBlock() },
            { "368", new A95VariationBlock() },
            { "369", new A95VariationBlock() },
            { "370", new A95VariationBlock() },
            { "371", new A95VariationBlock() },
            { "372", new A95VariationBlock() },

            { "407", new E13VariationBlock() },

            { "422", new B7VariationBlock() },
            { "426", new B7VariationBlock() },

            { "431", new C21VariationBlock() },
            { "435", new C21VariationBlock() },

            { "441", new D44VariationBlock() },
            { "442", new D44VariationBlock() },

            { "443", new D45VariationBlock() },
            { "444", new D45VariationBlock() },

            { "448", new D48VariationBlock() },
            { "449", new D48VariationBlock() },

            { "450", new D49VariationBlock() },
            { "451", new D49VariationBlock() },
            { "455", new D49VariationBlock() },

            { "463", new A54VariationBlock() },
            { "464", new A54VariationBlock() },

            { "490", new D52VariationBlock() },
            { "491", new D52VariationBlock() },

            { "494", new A76VariationBlock() },
            { "495", new A76VariationBlock() },
            { "496", new A76VariationBlock() },
            { "497", new A76VariationBlock() },
            { "582", new C21VariationBlock() },
            { "583", new C21VariationBlock() },

            { "593", new B10VariationBlock() },
            { "594", new B10VariationBlock() },
            { "595", new B10VariationBlock() },
            { "596", new B10VariationBlock() },

            { "600", new B11VariationBlock() },
            { "601", new B11VariationBlock() },

            { "616", new C41VariationBlock() },
            { "617", new C41VariationBlock() },

            { "629", new D43VariationBlock() },
            { "630", new A76VariationBlock() },
            { "631", new A76VariationBlock() }
    };

        /// <summary>
        /// The VarationManager class constructor
        /// </summary>
        /// <param name="dependencies">The dependencies passed to every variation</param>
        public VariationsManagerM1(DependenciesM1 dependencies)
        {
            // There is no null check: a null dependencies is stored and handed to blocks, and
            // fails only when a block reads through it.
            _dependencies = dependencies;
        }

        /// <summary>
        /// This method generates a statement following the variation ID and the structure of the motor
        /// </summary>
        /// <param name="variationId">Operation variation</param>
        /// <returns>Statement structure</returns>
        public Motor1Controller.Statement GenerateVariation(string variationId)
        {
            // The indexer throws KeyNotFoundException for an ID missing from the table, such as
            // "8"; unlike AddImagesToGrid there is no fallback here.
            return _variations[variationId].GenerateVariation(variationId, _dependencies);
        }

        /// <summary>
        /// This method starts the help for each variation  
        /// </summary>
        /// <param name="variationId">for each variation there is a different help pop-up</param>
        /// <param name="calledByHelper">bool to determine if variation is called from the helper pop-up(AutomaticHelp script)</param>
        public void Help(string variationId, bool calledByHelper)
        {
            // Throws for an unknown ID just as GenerateVariation does; for a known ID whose block
            // has never generated, the base Help dereferences a null Dependencies and throws
            // NullReferenceException.
            _variations[variationId].Help(variationId, calledByHelper);
        }

        public bool AddImagesToGrid(string variationId)
        {
            // The catch covers both an unknown ID and any exception raised inside a block's
            // override; for example ID "8" logs the message and returns false instead of throwing.
            try
            {
                return _variations[variationId].AddImagesToGrid(variationId);
            }
            catch
            {
                // Logged with Debug.Log rather than an error log, so the console lists it as an
                // ordinary message.
                Debug.Log(UtilFunctions.ColorText("VariationsManger cannot execute " + nameof(AddImagesToGrid) + " from variation " + variationId, Color.red));
                return false;
            }
        }

        /// <summary>
        /// Builds a new list on each call, so callers can change it without touching the table; the
        /// order follows Dictionary enumeration, which the type does not promise to match the
        /// initializer order.
        /// </summary>
        public List<string> GetVariationIdsForDevtool()
        {
            List<string> ids = new();
            foreach (var variation in _variations)
            {
                ids.Add(variation.Key);
            }
            return ids;
        }
    }
}
