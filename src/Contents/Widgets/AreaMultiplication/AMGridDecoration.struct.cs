/*
 * Holds the assets a grid element uses for its empty, selected, full and solved looks, either as
 * sprites or as textures, plus materials for the first three looks. Each constructor fills one
 * asset kind and sets the other kind to null.
 */
using UnityEngine;

namespace Contents.Widgets.AreaMultiplication
{
    public struct AMGridDecoration
    {
        public Sprite EmptySprite { get; set; }
        /// <summary>
        /// Only the Empty assets have public setters. Everything else is fixed once the struct is
        /// constructed.
        /// </summary>
        public Sprite SelectedSprite { get; private set; }
        public Sprite FullSprite { get; private set; }
        public Sprite SolvedSprite { get; private set; }

        public Texture2D EmptyTexture { get; set; }
        public Texture2D SelectedTexture { get; private set; }
        public Texture2D FullTexture { get; private set; }
        public Texture2D SolvedTexture { get; private set; }

        public Material EmptyMaterial { get; set; }
        public Material SelectedMaterial { get; private set; }
        public Material FullMaterial { get; private set; }

        public AMGridDecoration(Sprite emptySprite, Sprite selectedSprite, Sprite fullSprite, Sprite solvedSprite,
            Material emptySpriteMaterial, Material selectedSpriteMaterial, Material fullSpriteMaterial)
        {
            EmptySprite = emptySprite;
            SelectedSprite = selectedSprite;
            FullSprite = fullSprite;
            SolvedSprite = solvedSprite;

            // A struct constructor has to assign every auto-property before it returns, hence the
            // explicit nulls.
            EmptyTexture = null;
            SelectedTexture = null;
            FullTexture = null;
            SolvedTexture = null;

            EmptyMaterial = emptySpriteMaterial;
            SelectedMaterial = selectedSpriteMaterial;
            FullMaterial = fullSpriteMaterial;
        }

        public AMGridDecoration(Texture2D emptySprite, Texture2D selectedSprite, Texture2D fullSprite, Texture2D solvedSprite,
            Material emptySpriteMaterial, Material selectedSpriteMaterial, Material fullSpriteMaterial)
        {
            EmptySprite = null;
            SelectedSprite = null;
            FullSprite = null;
            SolvedSprite = null;

            EmptyTexture = emptySprite;
            SelectedTexture = selectedSprite;
            FullTexture = fullSprite;
            SolvedTexture = solvedSprite;

            EmptyMaterial = emptySpriteMaterial;
            SelectedMaterial = selectedSpriteMaterial;
            FullMaterial = fullSpriteMaterial;
        }
    }
}
