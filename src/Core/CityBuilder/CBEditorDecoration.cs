/*
 * Holds an inspector-edited list of integer keys paired with sprites. The getter returns that same
 * list.
 */
using System.Collections.Generic;
using NaughtyAttributes;
using UnityEngine;

namespace Core.CityBuilder
{
    public class CBEditorDecoration : MonoBehaviour
    {
        [SerializeField] [ReorderableList]
        private List<CodificatedSprite> _spriteDefinitions;

        public List<CodificatedSprite> SpriteDefinition => _spriteDefinitions;

        [System.Serializable]
        public class CodificatedSprite
        {
            [SerializeField] private int _key;
            [SerializeField] private Sprite _value;

            public int Key => _key;
            public Sprite Value => _value;
        }
    }
}
