/*
 * Gives each help kind a factory. Unless Generate is overridden, it builds the common
 * MCDHelpController over the given controller, cards and sets. The three kinds below add nothing,
 * so each yields that same help.
 */
using System.Collections.Generic;

namespace Contents.Motors.MCD
{
    /// <summary>
    /// Builds the help controller of a state.
    /// </summary>
    public abstract class MCDHelpFactory : IMCDHelpFactory
    {
        public virtual MCDHelpController Generate(MCDController controller, List<MCDCard> cards, MCDSet[] sets)
        {
            return new MCDHelpController(controller, cards, sets);
        }
    }

    public class MCDCardHelpFactory : MCDHelpFactory { }

    public class MCDTagHelpFactory : MCDHelpFactory { }

    public class MCDCardTagHelpFactory : MCDHelpFactory { }
}
