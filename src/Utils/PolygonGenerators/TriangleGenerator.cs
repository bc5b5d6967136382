/*
 * Sends triangle generation to one of five specialised generators, chosen by the first polygon
 * argument or at random, and offers tests that classify a triangle from its three vertices.
 * Generate reads the argument as a TriangleType. GetTriangleVertexPositions maps that type to a
 * GPShape.PolygonTypes key in the table the constructor builds, and the chosen generator returns
 * the vertices. The classification methods each rebuild the same three side vectors and round
 * their lengths, then compare squared lengths, angles or equalities. They do not read the
 * generator table.
 */
using Contents.Widgets.Geopla.Shape;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Utils.PolygonGenerators
{
    public class TriangleGenerator : IPolygonGenerator
    {
        /// <summary>
        /// The constructor fills this once per instance with five generators. The switches below
        /// index it directly, so a missing key would throw KeyNotFoundException.
        /// </summary>
        public readonly Dictionary<GPShape.PolygonTypes, IPolygonGenerator> TRIANGLEGENERATORS;

        /// <summary>
        /// Declaration order sets the values 0 to 5, which is how polygonArgs[0] and the random
        /// roll map to a kind; reordering members changes what callers get.
        /// </summary>
        public enum TriangleType
        {
            Acute,
            Obtus,
            Rectangle,
            Isosceles,
            Escale,
            None
        }

        public TriangleGenerator()
        {
            TRIANGLEGENERATORS = new Dictionary<GPShape.PolygonTypes, IPolygonGenerator>
            {
                { GPShape.PolygonTypes.triangleAcutangle, new TriangleAcutangleGenerator() },
                { GPShape.PolygonTypes.triangleIsosceles, new TriangleIsoscelesGenerator() },
                { GPShape.PolygonTypes.triangleObtusangle, new TriangleObtusangleGenerator() },
                { GPShape.PolygonTypes.triangleRectangle, new TriangleRectangleGenerator() },
                { GPShape.PolygonTypes.triangleScalane, new TriangleScalaneGenerator() }
            };
        }

        /// <summary>
        /// A null or empty polygonArgs means TriangleType.None, which leads to a random kind.
        /// </summary>
        Vector2[] IPolygonGenerator.Generate(Vector2[][] gridPoints, params int[] polygonArgs)
        {
            TriangleType type = TriangleType.None;
            if (polygonArgs != null && polygonArgs.Length > 0)
                type = (TriangleType)polygonArgs[0];
            return GetTriangleVertexPositions(gridPoints, (TriangleType)type);
        }

        /// <summary>
        /// Each kind calls its generator with gridPoints only, so the sub-generators receive an
        /// empty polygonArgs.
        /// </summary>
        private Vector2[] GetTriangleVertexPositions(Vector2[][] gridPoints, TriangleType triangleType)
        {
            Vector2[] vertices = new Vector2[3];
            switch (triangleType)
            {
                case TriangleType.Acute:
                    return TRIANGLEGENERATORS[GPShape.PolygonTypes.triangleAcutangle].Generate(gridPoints);
                case TriangleType.Obtus:
                    return TRIANGLEGENERATORS[GPShape.PolygonTypes.triangleObtusangle].Generate(gridPoints);
                case TriangleType.Rectangle:
                    return TRIANGLEGENERATORS[GPShape.PolygonTypes.triangleRectangle].Generate(gridPoints);
                case TriangleType.Isosceles:
                    return TRIANGLEGENERATORS[GPShape.PolygonTypes.triangleIsosceles].Generate(gridPoints);
                case TriangleType.Escale:
                    return TRIANGLEGENERATORS[GPShape.PolygonTypes.triangleScalane].Generate(gridPoints);
                case TriangleType.None:
                    return GenerateRandomTriangle(gridPoints);
            }
            // Reached when the cast value matches no member, for example polygonArgs[0] = 9, and
            // then returns three (0,0) vertices.
            return vertices;
        }

        private Vector2[] GenerateRandomTriangle(Vector2[][] gridPoints)
        {
            Vector2[] vertices = new Vector2[3];
            // Integer Random.Range excludes 5, so the roll is 0 to 4, which covers Acute through
            // Escale with equal odds.
            TriangleType random = (TriangleType)UnityEngine.Random.Range(0, 5);
            switch (random)
            {
                case TriangleType.Acute:
                    return TRIANGLEGENERATORS[GPShape.PolygonTypes.triangleAcutangle].Generate(gridPoints);
                case TriangleType.Obtus:
                    return TRIANGLEGENERATORS[GPShape.PolygonTypes.triangleObtusangle].Generate(gridPoints);
                case TriangleType.Rectangle:
                    return TRIANGLEGENERATORS[GPShape.PolygonTypes.triangleRectangle].Generate(gridPoints);
                case TriangleType.Isosceles:
                    return TRIANGLEGENERATORS[GPShape.PolygonTypes.triangleIsosceles].Generate(gridPoints);
                case TriangleType.Escale:
                    return TRIANGLEGENERATORS[GPShape.PolygonTypes.triangleScalane].Generate(gridPoints);
            }
            return vertices;
        }

        /// <summary>
        /// Compares the squared longest side with the sum of the other two squares, then rejects
        /// any triangle with a rounded 90-degree angle. The angles are recomputed unless all three
        /// are passed in.
        /// </summary>
        public bool IsAcuteTriangle(Vector2[] triangleVertexPositions, float? aAngle = null, float? bAngle = null, float? cAngle = null)
        {
            bool isAcuteTriangle = false;

            // Side A runs from vertex 0 to 1, B from 1 to 2 and C from 0 to 2. The Vector3 casts
            // set z to 0 so that Vector3.Angle applies.
            Vector3 sideALenght = (Vector3)triangleVertexPositions[1] - (Vector3)triangleVertexPositions[0];
            Vector3 sideBLenght = (Vector3)triangleVertexPositions[2] - (Vector3)triangleVertexPositions[1];
            Vector3 sideCLenght = (Vector3)triangleVertexPositions[2] - (Vector3)triangleVertexPositions[0];

            float iterativeSideALenght = (float)System.Math.Round(sideALenght.magnitude, 4);
            float iterativeSideBLenght = (float)System.Math.Round(sideBLenght.magnitude, 4);
            float iterativeSideCLenght = (float)System.Math.Round(sideCLenght.magnitude, 4);

            float greatestSize = 0f;
            float middleSize = 0f;
            float reminderSize = 0f;

            if (aAngle == null || bAngle == null || cAngle == null)
            {
                // Each angle is the unsigned angle between two side vectors, rounded to whole
                // degrees, so the test against 90 compares exact integers.
                aAngle = Mathf.RoundToInt(Vector3.Angle(sideCLenght, sideALenght));
                bAngle = Mathf.RoundToInt(Vector3.Angle(sideALenght, sideBLenght));
                cAngle = Mathf.RoundToInt(Vector3.Angle(sideCLenght, sideBLenght));
            }
            // Only a strictly longest side is taken; if two or three sides tie for the maximum,
            // all three sizes stay 0. The other two need no order, because only their sum of
            // squares is used.
            if ((iterativeSideALenght > iterativeSideBLenght) && (iterativeSideALenght > iterativeSideCLenght))
            {
                greatestSize = iterativeSideALenght;
                middleSize = iterativeSideBLenght;
                reminderSize = iterativeSideCLenght;
            }
            else if ((iterativeSideBLenght > iterativeSideALenght) && (iterativeSideBLenght > iterativeSideCLenght))
            {
                greatestSize = iterativeSideBLenght;
                middleSize = iterativeSideALenght;
                reminderSize = iterativeSideCLenght;
            }
            else if ((iterativeSideCLenght > iterativeSideBLenght) && (iterativeSideCLenght > iterativeSideALenght))
            {
                greatestSize = iterativeSideCLenght;
                middleSize = iterativeSideBLenght;
                reminderSize = iterativeSideALenght;
            }
            // Lengths are rounded to 4 places and squares to 3, so a 3-4-5 triangle gives exactly
            // 25 against 9 + 16.
            float pitagoras1 = (float)System.Math.Round(greatestSize * greatestSize, 3);
            float pitagoras2 = (float)System.Math.Round(middleSize * middleSize, 3);
            float pitagoras3 = (float)System.Math.Round(reminderSize * reminderSize, 3);

            // Example: vertices (0,0), (2,0), (1,2) give sides 2, 2.2361 and 2.2361. The two
            // longest tie, so every square is 0 and 0 < 0 fails, and the tie branch then returns
            // true.
            if (pitagoras1 < pitagoras2 + pitagoras3)
                isAcuteTriangle = true;
            else if (greatestSize == 0f && (iterativeSideALenght == iterativeSideBLenght || iterativeSideALenght == iterativeSideCLenght ||
                iterativeSideBLenght == iterativeSideCLenght))
                isAcuteTriangle = true;

            // A right angle overrides both branches above, so a triangle with a rounded angle of
            // exactly 90 is never reported as acute.
            if (aAngle == 90 || bAngle == 90 || cAngle == 90)
                isAcuteTriangle = false;

            return isAcuteTriangle;
        }

        /// <summary>
        /// Uses the same side and angle setup as IsAcuteTriangle, but tests whether the longest
        /// square exceeds the sum of the other two.
        /// </summary>
        public bool IsObtusTriangle(Vector2[] triangleVertexPositions, float? aAngle = null, float? bAngle = null, float? cAngle = null)
        {
            bool isObtusTriangle = false;

            Vector3 sideALenght = (Vector3)triangleVertexPositions[1] - (Vector3)triangleVertexPositions[0];
            Vector3 sideBLenght = (Vector3)triangleVertexPositions[2] - (Vector3)triangleVertexPositions[1];
            Vector3 sideCLenght = (Vector3)triangleVertexPositions[2] - (Vector3)triangleVertexPositions[0];

            float iterativeSideALenght = (float)System.Math.Round(sideALenght.magnitude, 4);
            float iterativeSideBLenght = (float)System.Math.Round(sideBLenght.magnitude, 4);
            float iterativeSideCLenght = (float)System.Math.Round(sideCLenght.magnitude, 4);

            float greatestSize = 0f;
            float middleSize = 0f;
            float reminderSize = 0f;

            if (aAngle == null || bAngle == null || cAngle == null)
            {
                aAngle = Mathf.RoundToInt(Vector3.Angle(sideCLenght, sideALenght));
                bAngle = Mathf.RoundToInt(Vector3.Angle(sideALenght, sideBLenght));
                cAngle = Mathf.RoundToInt(Vector3.Angle(sideCLenght, sideBLenght));
            }
            if ((iterativeSideALenght > iterativeSideBLenght) && (iterativeSideALenght > iterativeSideCLenght))
            {
                greatestSize = iterativeSideALenght;
                middleSize = iterativeSideBLenght;
                reminderSize = iterativeSideCLenght;
            }
            else if ((iterativeSideBLenght > iterativeSideALenght) && (iterativeSideBLenght > iterativeSideCLenght))
            {
                greatestSize = iterativeSideBLenght;
                middleSize = iterativeSideALenght;
                reminderSize = iterativeSideCLenght;
            }
            else if ((iterativeSideCLenght > iterativeSideBLenght) && (iterativeSideCLenght > iterativeSideALenght))
            {
                greatestSize = iterativeSideCLenght;
                middleSize = iterativeSideBLenght;
                reminderSize = iterativeSideALenght;
            }

            float pitagoras1 = (float)System.Math.Round(greatestSize * greatestSize, 3);
            float pitagoras2 = (float)System.Math.Round(middleSize * middleSize, 3);
            float pitagoras3 = (float)System.Math.Round(reminderSize * reminderSize, 3);

            // A tie for the longest side leaves all squares at 0, so the result stays false.
            // Example: (0,0), (1,0), (3,1) give sides 1, 2.2361 and 3.1623, and 10 > 1 + 5 returns
            // true.
            if (pitagoras1 > pitagoras2 + pitagoras3)
                isObtusTriangle = true;
            else if (iterativeSideALenght == iterativeSideBLenght || iterativeSideALenght == iterativeSideCLenght ||
                iterativeSideBLenght == iterativeSideCLenght)
            {
                isObtusTriangle = false;
            }

            // As in the acute test, a rounded 90-degree angle forces false.
            if (aAngle == 90 || bAngle == 90 || cAngle == 90)
                isObtusTriangle = false;

            return isObtusTriangle;
        }

        /// <summary>
        /// Counts the triangle as isosceles when any two side lengths match at 4 decimals;
        /// otherwise it falls back to two angles being equal.
        /// </summary>
        public bool IsIsoscelesTriangle(Vector2[] triangleVertexPositions, float? aAngle = null, float? bAngle = null, float? cAngle = null)
        {
            bool isIsoscelesTriangle = false;

            Vector3 sideALenght = (Vector3)triangleVertexPositions[1] - (Vector3)triangleVertexPositions[0];
            Vector3 sideBLenght = (Vector3)triangleVertexPositions[2] - (Vector3)triangleVertexPositions[1];
            Vector3 sideCLenght = (Vector3)triangleVertexPositions[2] - (Vector3)triangleVertexPositions[0];

            float iterativeSideALenght = (float)System.Math.Round(sideALenght.magnitude, 4);
            float iterativeSideBLenght = (float)System.Math.Round(sideBLenght.magnitude, 4);
            float iterativeSideCLenght = (float)System.Math.Round(sideCLenght.magnitude, 4);

            if (aAngle == null || bAngle == null || cAngle == null)
            {
                aAngle = Mathf.RoundToInt(Vector3.Angle(sideCLenght, sideALenght));
                bAngle = Mathf.RoundToInt(Vector3.Angle(sideALenght, sideBLenght));
                cAngle = Mathf.RoundToInt(Vector3.Angle(sideCLenght, sideBLenght));
            }
            if (iterativeSideALenght != iterativeSideBLenght && iterativeSideALenght != iterativeSideCLenght &&
                iterativeSideBLenght != iterativeSideCLenght)
            {
                // Computed angles are whole degrees, so two angles that round to the same degree
                // count as equal; angles supplied by the caller are compared as given.
                if (aAngle == bAngle || aAngle == cAngle || bAngle == cAngle)
                    isIsoscelesTriangle = true;
            }
            else
                isIsoscelesTriangle = true;

            return isIsoscelesTriangle;
        }

        /// <summary>
        /// Rounds lengths to 2 decimals, coarser than the tests above, so 2.236 and 2.244 both
        /// become 2.24 and count as equal.
        /// </summary>
        public bool HasAllSidesDifferent(Vector2[] triangleVertexPositions, float? aAngle = null, float? bAngle = null, float? cAngle = null)
        {
            bool hasAllSidesDifferent = false;
            Vector3 sideALenght = (Vector3)triangleVertexPositions[1] - (Vector3)triangleVertexPositions[0];
            Vector3 sideBLenght = (Vector3)triangleVertexPositions[2] - (Vector3)triangleVertexPositions[1];
            Vector3 sideCLenght = (Vector3)triangleVertexPositions[2] - (Vector3)triangleVertexPositions[0];

            float iterativeSideALenght = (float)System.Math.Round(sideALenght.magnitude, 2);
            float iterativeSideBLenght = (float)System.Math.Round(sideBLenght.magnitude, 2);
            float iterativeSideCLenght = (float)System.Math.Round(sideCLenght.magnitude, 2);

            if (iterativeSideALenght != iterativeSideBLenght && iterativeSideALenght != iterativeSideCLenght
                    && iterativeSideBLenght != iterativeSideCLenght)
            {
                hasAllSidesDifferent = true;
            }

            return hasAllSidesDifferent;
        }
    }
}
