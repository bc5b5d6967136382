/*
 * Holds data for a card-pairing exercise: a number with its representation type and unpaired flag,
 * a pair of representation types, and a slot that tracks the card and box currently in it. Both
 * CompareTo methods return equality as a bool rather than an ordering, and each reads the
 * argument's members, so a null argument throws.
 */
using System;
using Contents.Motors.Commons;
using Core.Contents;
using static Definitions.General;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using Random = UnityEngine.Random;
namespace Contents.AppletControllers.A6
{
    [Serializable]
    public class ImageBox
    {
        [SerializeField] private int _number;
        [SerializeField] private NumberRepresentation.RepresentationType _representation;
        [SerializeField] private bool _unpaired;
        public int Number => _number;

        public NumberRepresentation.RepresentationType Representation => _representation;
        public bool Unpaired => _unpaired;
        public ImageBox(int number,NumberRepresentation.RepresentationType representation, bool unpaired = false)
        {
            _number = number;
            _representation = representation;
            _unpaired = unpaired;
        }
        public bool CompareTo(ImageBox imageBox)
        {
            
            // Equal only when number, representation and unpaired flag all match.
            return Number == imageBox.Number && Representation == imageBox.Representation && Unpaired == imageBox.Unpaired;
        }
    }
    public class RepresentationPair
    {
        public NumberRepresentation.RepresentationType Representation1 => _representation1;

        public NumberRepresentation.RepresentationType Representation2 => _representation2;
        
        private NumberRepresentation.RepresentationType _representation1;
        
        private NumberRepresentation.RepresentationType _representation2;
        public RepresentationPair(NumberRepresentation.RepresentationType representation1, NumberRepresentation.RepresentationType representation2)
        {
            _representation1 = representation1;
            _representation2 = representation2;
        }

        /// <summary>
        /// Leaves both types at the enum's default value.
        /// </summary>
        public RepresentationPair()
        {
            
        }
        public bool CompareTo(RepresentationPair representationPair)
        {
            
            // Order matters: (A, B) does not match (B, A).
            return _representation1 == representationPair.Representation1 && 
                   _representation2 == representationPair._representation2;
        }
    }
    [Serializable]
    public class SolutionHolder
    {
        public Transform CardHolder => _cardHolder;
        
        public Image ValidationImage => _validationImage;
        /// <summary>
        /// FormerlySerializedAs keeps values saved under the old field names.
        /// </summary>
        [FormerlySerializedAs("cardHolder")] [SerializeField] private Transform _cardHolder;
        
        [FormerlySerializedAs("validationImage")] [SerializeField] private Image _validationImage;

        /// <summary>
        /// These auto-properties are not serialized by Unity; they start as null or false and are
        /// set at runtime.
        /// </summary>
        public ImageBox CurrentImageBox { get; set; }
        
        public Boolean Occupied { get; set; }
        
        public Card CurrentCard { get; set; }
    }
}
