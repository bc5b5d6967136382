/*
 * Holds fixed lookup tables from GPShape.PolygonTypes to text ids, built once when the class is
 * first used. Three tables pass each raw id through TextTranslator.ValueToId, and one keeps the
 * raw strings, so a caller can pick either form for the same type. The tables cover different sets
 * of types. Indexing a table with a type it lacks throws KeyNotFoundException, and TryGetValue or
 * ContainsKey avoids that.
 */
using Contents.Widgets.Geopla.Shape;
using Core.TranslationModule.Components;
using System.Collections.Generic;

namespace Contents.Widgets.Geopla.Others
{
    public static class PolygonTextIds
    {
        /// <summary>
        /// Holds the same raw ids as POLYGON_TEXT_IDS but has no Circle entry, so indexing Circle
        /// here throws. trapezoid and trapezius both map to "S1899", so they resolve to one and the
        /// same text.
        /// </summary>
        public static readonly Dictionary<GPShape.PolygonTypes, string> POLYGON_TEXT_PLURAL_IDS = new Dictionary<GPShape.PolygonTypes, string>()
        {
            { GPShape.PolygonTypes.triangle, TextTranslator.ValueToId("S748") },
            { GPShape.PolygonTypes.square, TextTranslator.ValueToId("S750") },
            { GPShape.PolygonTypes.rectangle, TextTranslator.ValueToId("S1901") },
            { GPShape.PolygonTypes.quadrilateral, TextTranslator.ValueToId("S749") },
            { GPShape.PolygonTypes.trapezoid, TextTranslator.ValueToId("S1899") },
            { GPShape.PolygonTypes.pentagon, TextTranslator.ValueToId("S751") },
            { GPShape.PolygonTypes.hexagon, TextTranslator.ValueToId("S752") },
            { GPShape.PolygonTypes.heptagon, TextTranslator.ValueToId("S753") },
            { GPShape.PolygonTypes.octagon, TextTranslator.ValueToId("S3983") },
            { GPShape.PolygonTypes.rhombus, TextTranslator.ValueToId("S1900") },
            { GPShape.PolygonTypes.trapezius, TextTranslator.ValueToId("S1899") },
        };

        /// <summary>
        /// Has eleven polygon entries plus Circle. Each value is ValueToId of the string that
        /// RAW_POLYGON_TEXT_IDS holds for the same key, so the two tables have to be edited
        /// together to stay in step.
        /// </summary>
        public static readonly Dictionary<GPShape.PolygonTypes, string> POLYGON_TEXT_IDS = new Dictionary<GPShape.PolygonTypes, string>()
        {
            { GPShape.PolygonTypes.triangle, TextTranslator.ValueToId("S748") },
            { GPShape.PolygonTypes.square, TextTranslator.ValueToId("S750") },
            { GPShape.PolygonTypes.rectangle, TextTranslator.ValueToId("S1901") },
            { GPShape.PolygonTypes.quadrilateral, TextTranslator.ValueToId("S749") },
            { GPShape.PolygonTypes.trapezoid, TextTranslator.ValueToId("S1899") },
            { GPShape.PolygonTypes.pentagon, TextTranslator.ValueToId("S751") },
            { GPShape.PolygonTypes.hexagon, TextTranslator.ValueToId("S752") },
            { GPShape.PolygonTypes.heptagon, TextTranslator.ValueToId("S753") },
            { GPShape.PolygonTypes.octagon, TextTranslator.ValueToId("S3983") },
            { GPShape.PolygonTypes.rhombus, TextTranslator.ValueToId("S1900") },
            { GPShape.PolygonTypes.trapezius, TextTranslator.ValueToId("S1899") },
            { GPShape.PolygonTypes.Circle, TextTranslator.ValueToId("S5557") },
        };

        /// <summary>
        /// Has the same keys and strings as POLYGON_TEXT_IDS, without the ValueToId call, for
        /// callers that need the value before conversion.
        /// </summary>
        public static readonly Dictionary<GPShape.PolygonTypes, string> RAW_POLYGON_TEXT_IDS = new Dictionary<GPShape.PolygonTypes, string>()
        {
            { GPShape.PolygonTypes.triangle, "S748" },
            { GPShape.PolygonTypes.square, "S750" },
            { GPShape.PolygonTypes.rectangle, "S1901" },
            { GPShape.PolygonTypes.quadrilateral, "S749" },
            { GPShape.PolygonTypes.trapezoid, "S1899" },
            { GPShape.PolygonTypes.pentagon, "S751" },
            { GPShape.PolygonTypes.hexagon, "S752" },
            { GPShape.PolygonTypes.heptagon, "S753" },
            { GPShape.PolygonTypes.octagon, "S3983" },
            { GPShape.PolygonTypes.rhombus, "S1900" },
            { GPShape.PolygonTypes.trapezius, "S1899" },
            { GPShape.PolygonTypes.Circle, "S5557" },
        };

        /// <summary>
        /// Draws on a separate run of raw ids from the other tables. It adds keys they lack:
        /// parallelogram, the five triangle subtypes, triangleIsosclesRectangle and concaveQuad. It
        /// has no Circle entry. Unlike the first two tables, it gives trapezoid and trapezius
        /// distinct ids.
        /// </summary>
        public static readonly Dictionary<GPShape.PolygonTypes, string> POLYGON_TEXT_SINGULAR_IDS = new Dictionary<GPShape.PolygonTypes, string>()
        {
            { GPShape.PolygonTypes.triangle, TextTranslator.ValueToId("S4500")},
            { GPShape.PolygonTypes.square, TextTranslator.ValueToId("S4498") },
            { GPShape.PolygonTypes.rectangle, TextTranslator.ValueToId("S4499") },
            { GPShape.PolygonTypes.quadrilateral, TextTranslator.ValueToId("S4516") },
            { GPShape.PolygonTypes.trapezoid, TextTranslator.ValueToId("S4514") },
            { GPShape.PolygonTypes.pentagon, TextTranslator.ValueToId("S4502") },
            { GPShape.PolygonTypes.hexagon, TextTranslator.ValueToId("S4503") },
            { GPShape.PolygonTypes.heptagon, TextTranslator.ValueToId("S4504") },
            { GPShape.PolygonTypes.octagon,  TextTranslator.ValueToId("S4505") },
            { GPShape.PolygonTypes.rhombus, TextTranslator.ValueToId("S4501") },
            { GPShape.PolygonTypes.trapezius, TextTranslator.ValueToId("S4513") },
            { GPShape.PolygonTypes.parallelogram, TextTranslator.ValueToId("S4515")},
            { GPShape.PolygonTypes.triangleAcutangle, TextTranslator.ValueToId("S4511") },
            { GPShape.PolygonTypes.triangleIsosceles, TextTranslator.ValueToId("S4509") },
            { GPShape.PolygonTypes.triangleObtusangle, TextTranslator.ValueToId("S4510") },
            { GPShape.PolygonTypes.triangleRectangle, TextTranslator.ValueToId("S4508") },
            { GPShape.PolygonTypes.triangleScalane, TextTranslator.ValueToId("S4512") },
            { GPShape.PolygonTypes.triangleIsosclesRectangle, TextTranslator.ValueToId("S4551") },
            { GPShape.PolygonTypes.concaveQuad, TextTranslator.ValueToId("S4552") },
        };
    }
}
