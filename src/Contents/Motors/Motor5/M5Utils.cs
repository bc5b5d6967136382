/*
 * Fills one DataType slot at a time with a random quantity in a chosen unit of mass, length or
 * capacity. Each SetDataType overload draws an integer from min inclusive to max exclusive and
 * scales it by multiplier. It converts the result to a base unit (grams, metres or litres) and
 * redraws while that converted value is already in numbers, then records it and builds the label.
 * The Generate methods map a case number to a unit and a range. Passing the same numbers list for
 * every slot keeps their converted values distinct.
 */
using System.Collections.Generic;
using System.Linq;
using Utils;
using UnityEngine;
using Random = System.Random;

namespace Contents.Motors.Motor5
{
    public class M5Utils : MonoBehaviour
    {
        //funcion generica MASA
        private static void SetDataType(int min, int max, int i, List<float> numbers, DataType[] dataTypes, MassUnits units, int multiplier = 1)
        {
            // min 1, max 21 and multiplier 100 give 100 to 2000 in steps of 100.
            dataTypes[i].value = UnityEngine.Random.Range(min, max) * multiplier;
            dataTypes[i].MassType = units;
            // The range must still hold a value whose converted value is not already in numbers,
            // or this loop does not end.
            while (
                numbers.Contains(ConversionController.ConvertMassTo(dataTypes[i].value, dataTypes[i].MassType, MassUnits.g)))
            {
                dataTypes[i].value = UnityEngine.Random.Range(min, max) * multiplier;
            }
            numbers.Add(ConversionController.ConvertMassTo(dataTypes[i].value, dataTypes[i].MassType, MassUnits.g));
            // The label is the value followed by the unit string; the helper that builds the unit
            // string also receives the value as an integer.
            dataTypes[i].text = $"{dataTypes[i].value} {(UtilFunctions.GetStringMassUnit(units, (int)dataTypes[i].value))}";
        }
        //funcion generica LONGITUD
        private static void SetDataType(int min, int max, int i, List<float> numbers, DataType[] dataTypes, LongitudeUnits units, int multiplier = 1)
        {
            dataTypes[i].value = UnityEngine.Random.Range(min, max) * multiplier;
            dataTypes[i].LongitudeType = units;
            while (
                numbers.Contains(ConversionController.ConvertLongitudeTo(dataTypes[i].value, dataTypes[i].LongitudeType, LongitudeUnits.m)))
            {
                dataTypes[i].value = UnityEngine.Random.Range(min, max) * multiplier;
            }
            numbers.Add(ConversionController.ConvertLongitudeTo(dataTypes[i].value, dataTypes[i].LongitudeType, LongitudeUnits.m));
            dataTypes[i].text = $"{dataTypes[i].value} {(UtilFunctions.GetStringLongitudeUnit(units, (int)dataTypes[i].value))}";
        }
        //funcion generica CAPACIDAD
        private static void SetDataType(int min, int max, int i, List<float> numbers, DataType[] dataTypes, CapacityUnits units, int multiplier = 1)
        {
            dataTypes[i].value = UnityEngine.Random.Range(min, max) * multiplier;
            dataTypes[i].CapacityType = units;
            while (
                numbers.Contains(ConversionController.ConvertVolumeTo(dataTypes[i].value, dataTypes[i].CapacityType, CapacityUnits.l)))
            {
                dataTypes[i].value = UnityEngine.Random.Range(min, max) * multiplier;
            }
            numbers.Add(ConversionController.ConvertVolumeTo(dataTypes[i].value, dataTypes[i].CapacityType, CapacityUnits.l));
            // Unlike mass and length, the capacity unit string is built without the value.
            dataTypes[i].text = $"{dataTypes[i].value} {(UtilFunctions.GetStringCapacityUnit(units))}";
        }

        /// <summary>
        /// Cases 0 to 5 pick g, kg, t, mg, dg or cg; any other number leaves the slot untouched.
        /// var is not read here.
        /// </summary>
        public static void GenerateMassNumber(int number, DataType[] dataTypes, int i, List<float> numbers, string var)
        {
            switch (number)
            {
                case 0: // g, kg, t, mg, dg, cg
                    SetDataType(1, 21, i, numbers, dataTypes, MassUnits.g, 100);
                    break;
                case 1:
                    SetDataType(1, 10, i, numbers, dataTypes, MassUnits.kg);
                    break;
                case 2:
                    SetDataType(1, 10, i, numbers, dataTypes, MassUnits.t);
                    break;
                case 3:
                    SetDataType(1, 21, i, numbers, dataTypes, MassUnits.mg, 100);
                    break;
                case 4:
                    SetDataType(1, 21, i, numbers, dataTypes, MassUnits.dg, 100);
                    break;
                case 5:
                    SetDataType(1, 21, i, numbers, dataTypes, MassUnits.cg, 100);
                    break;
            }
        }

        public static void GenerateLongitudeNumber(int number, DataType[] dataTypes, int i, List<float> numbers, string var)
        {
            switch (number)
            {
                case 0: // pam, peu, passes
                    SetDataType(1, 6, i, numbers, dataTypes, LongitudeUnits.pams);
                    break;
                case 1:
                    // Only 1 to 3 can be drawn, so this unit offers just three values.
                    SetDataType(1, 4, i, numbers, dataTypes, LongitudeUnits.peus);
                    break;
                case 2:
                    SetDataType(1, 4, i, numbers, dataTypes, LongitudeUnits.passes);
                    break;
                case 3: // cm, m, km
                    SetDataType(1, 101, i, numbers, dataTypes, LongitudeUnits.cm, 10);
                    break;
                case 4:
                    // Variation "259" uses whole metres from 1 to 10; the others use 10 to 2000 in
                    // steps of 10.
                    if (var == "259")
                    {
                        SetDataType(1, 11, i, numbers, dataTypes, LongitudeUnits.m, 1);
                    }
                    else
                    {
                        SetDataType(1, 201, i, numbers, dataTypes, LongitudeUnits.m, 10);
                    }
                    break;
                case 5:
                    SetDataType(1, 11, i, numbers, dataTypes, LongitudeUnits.km);
                    break;
                case 6: // mm, hm
                    SetDataType(1, 101, i, numbers, dataTypes, LongitudeUnits.mm, 10);
                    break;
                case 7:
                    SetDataType(1, 11, i, numbers, dataTypes, LongitudeUnits.hm, 10);
                    break;
            }
        }

        /// <summary>
        /// Case 1 is litres: 1 to 10 for variation "297", otherwise 1 to 200. Cases 0, 2 and 3 pick
        /// ml, cl or hl, and any other number leaves the slot untouched.
        /// </summary>
        public static void GenerateCapacityNumber(int number, DataType[] dataTypes, int i, List<float> numbers, string var)
        {
            switch (number)
            {
                case 0: // ml
                    SetDataType(1, 21, i, numbers, dataTypes, CapacityUnits.ml, 100);
                    break;
                case 1: // l
                    if (var == "297") SetDataType(1, 11, i, numbers, dataTypes, CapacityUnits.l);
                    else SetDataType(1, 201, i, numbers, dataTypes, CapacityUnits.l);
                    break;
                case 2: // cl
                    SetDataType(1, 21, i, numbers, dataTypes, CapacityUnits.cl, 10);
                    break;
                case 3: // hl
                    SetDataType(1, 10, i, numbers, dataTypes, CapacityUnits.hl);
                    break;
            }
        }
    }
}
