/*
 * Maps pack indices 0–3 to their pack definitions; C44Controller looks packs up here by
 * CurrentPack, so any other index throws.
 */
using System.Collections.Generic;

namespace Contents.AppletControllers.C44
{
    public class C44PackContainer
    {
        private Dictionary<int, C44Pack> _packs;

        public Dictionary<int, C44Pack> Packs => _packs;

        public C44PackContainer()
        {
            _packs = new Dictionary<int, C44Pack>()
            {
                {0, new C44Pack00()},
                {1, new C44Pack01()},
                {2, new C44Pack02()},
                {3, new C44Pack03()}
            };
        }
    }
}
