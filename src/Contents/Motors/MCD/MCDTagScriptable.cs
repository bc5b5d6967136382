/*
 * Serializable data for one tag: the sprites, modifier, colour and tag value that MCDSet copies
 * into an MCDTag.
 */
using Contents.Motors.Shared;
using UnityEngine;

namespace Contents.Motors.MCD
{
    [System.Serializable]
    public class MCDTagScriptable
    {
        public Sprite Sprite;
        public Sprite SmallSprite;
        public Sprite Modifier;
        public Color Color;
        public MCDController.TagsType Tag;
    }
}
