using UnityEngine;

namespace Contents.Motors.MCD
{
    /// <summary>
    /// Card entry data: sprites, colour and the tags the card carries.
    /// </summary>
    [System.Serializable]
    public class MCDCardScriptable
    {
        public Sprite Sprite;
        public Sprite SmallSprite;
        public Color Color;
        public MCDController.TagsType[] Tags;
        /// <summary>
        /// Whether some side accepts the card; set while the cards of a round are dealt.
        /// </summary>
        public bool CanBePlaced;
    }
}
