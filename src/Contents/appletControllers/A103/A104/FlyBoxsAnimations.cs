/*
 * Animation identifiers for fly boxes: escape, return, merge and click.
 */
using UnityEngine;

namespace Contents.AppletControllers.A103.A104
{
    public enum FlyBoxsAnimations
    {
        Escape,
        Return,
        Merge,
        OnClick
    }
}
