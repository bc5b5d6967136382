/*
 * An empty MonoBehaviour with no fields or methods of its own.
 */
using UnityEngine;
using Contents.Motors.Commons.Series;
using Contents.Motors.Commons.SimpleNumericLine;
using Contents.Motors.Motor1;
using Contents.Motors.Probability;


namespace Contents.Motors.Motor1
{
    public class M1Utils : MonoBehaviour
    {


    }
}
