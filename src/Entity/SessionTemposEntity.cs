/*
 * Serializable record of an id with minimum and maximum durations as floats.
 */
using UnityEngine;

namespace Entity
{
    [System.Serializable]
    public struct SessionTemposEntity
    {
        public int id;
        public float minDuration;
        public float maxDuration;
    }
}
