/*
 * Builds a help controller from an MCD controller, its card list and its set array.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Contents.Motors.MCD
{
    public interface IMCDHelpFactory
    {
        MCDHelpController Generate(MCDController controller, List<MCDCard> cards, MCDSet[] sets);
    }
}
