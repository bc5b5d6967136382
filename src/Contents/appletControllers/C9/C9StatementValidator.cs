/*
 * Decides whether the answer to a C9 statement is correct on the geoplane, branching first on the
 * statement's variation and then on its target line relation. MarkPointLineCrosses compares a pin
 * position with a cross position. Draw expects exactly two shapes, classifies their line pair
 * through the geoplane's LINE_GENERATOR, and for some targets also checks where the lines meet.
 * Select walks the shapes as consecutive pairs and records the shapes of every matching pair in
 * correctShapes. It passes only when those shapes are selected and no shape of a non-matching pair
 * is. Any variation or target not handled returns false.
 */
using System.Collections.Generic;
using Contents.Widgets.Geopla;
using Contents.Widgets.Geopla.Shape;
using UnityEngine;

namespace Contents.AppletControllers.C9
{
    /// <summary>
    /// Holds no state, so one instance can check any number of statements.
    /// </summary>
    public class C9StatementValidator
    {
        /// <summary>
        /// pinPosition and crossPosition are read only by the MarkPointLineCrosses variation and
        /// the two CrossOnPoint targets; every other branch ignores them.
        /// </summary>
        public bool IsInputOK(C9Controller.Statement statement, GPGeoplaController geopla,
            out List<C9Controller.CorrectShape> correctShapes, Vector3? pinPosition = null, Vector3? crossPosition = null)
        {
            // Starts false, so every path that never sets it reports a wrong answer, including
            // early returns and unhandled cases.
            var result = false;
            // A new list is assigned on every call. Callers get it empty from every branch except
            // Select, the only one that adds to it.
            correctShapes = new List<C9Controller.CorrectShape>();

            var fatherVariation = statement.variation;

            // Variations other than MarkPointLineCrosses, Draw and Select keep result false.
            switch (fatherVariation)
            {
                case C9Controller.StatementVariations.MarkPointLineCrosses:
                    // Both positions are needed. The casts drop z, and the test compares the
                    // squared distance with 0.5, so the points must lie closer than about 0.707
                    // units. For example, pin (0,0) and cross (0.6,0.3) give 0.36 + 0.09 = 0.45
                    // and pass, while cross (0.6,0.5) gives 0.61 and fails.
                    if (pinPosition != null && crossPosition != null)
                    {
                        var distance = (Vector2)crossPosition - (Vector2)pinPosition;
                        result = distance.sqrMagnitude < 0.5f;
                    }

                    break;
                case C9Controller.StatementVariations.Draw:
                    // Together with the two checks below, this requires exactly two shapes, the
                    // second having at most two vertices. The first shape's vertex count is not
                    // checked.
                    if (geopla.Shapes.Count > 2)
                    {
                        Debug.Log("There are more than 2 shapes on screen when only 2 are desired for this statement.");
                        return result;
                    }

                    // The Count >= 2 guard keeps Shapes[1] in range before its vertex count is
                    // read.
                    if (geopla.Shapes.Count >= 2 && geopla.Shapes[1].VertexsCount > 2)
                    {
                        Debug.Log("The drawn shape has more then two vertex.");
                        return result;
                    }

                    // Zero or one shape also returns false, but without a log message.
                    if (geopla.Shapes.Count < 2)
                    {
                        return result;
                    }

                    // Each target reads only Shapes[0] and Shapes[1]. A target not listed below
                    // keeps result false.
                    switch (statement.variationTargets)
                    {
                        case C9Controller.Variationtargets.ParallelLines:
                        case C9Controller.Variationtargets.ParallelToOther:
                            // The first two vertex positions of each shape are taken as the
                            // endpoints of its line, so both shapes need at least two vertices.
                            var vp = geopla.Shapes[0].VertexPositions;
                            var vertex0 = vp[0];
                            var vertex1 = vp[1];
                            var vp2 = geopla.Shapes[1].VertexPositions;
                            var vertex2 = vp2[0];
                            var vertex3 = vp2[1];

                            // Passes only when LINE_GENERATOR classifies the two lines as
                            // parallel.
                            if (geopla.LINE_GENERATOR.GetLineTypeOfPair(vertex0, vertex1, vertex2, vertex3) ==
                                LinesGenerator.LineType.parallel)
                            {
                                result = true;
                            }

                            break;
                        case C9Controller.Variationtargets.PerpendicularLines:
                        case C9Controller.Variationtargets.PerpendicularToOther:
                            var vp3 = geopla.Shapes[0].VertexPositions;
                            var vertex23 = vp3[0];
                            var vertex24 = vp3[1];
                            var vp23 = geopla.Shapes[1].VertexPositions;
                            var vertex25 = vp23[0];
                            var vertex26 = vp23[1];

                            // Being perpendicular is not enough. FindIntersection must also set
                            // its second out flag, held in segmentsIntersect; its other outputs
                            // are discarded.
                            if (geopla.LINE_GENERATOR.GetLineTypeOfPair(vertex23, vertex24, vertex25, vertex26) ==
                                LinesGenerator.LineType.perpendicular)
                            {
                                geopla.LINE_GENERATOR.FindIntersection(vertex23, vertex24, vertex25, vertex26,
                                    out var _, out bool segmentsIntersect, out var _, out var _, out var _);
                                if (segmentsIntersect == true)
                                {
                                    result = true;
                                }
                            }

                            break;
                        // These four targets share one test, so the secant and plain oblique
                        // targets are judged the same here: any pair classified as oblique passes.
                        case C9Controller.Variationtargets.SecantOblique:
                        case C9Controller.Variationtargets.SecantObliqueToOther:
                        case C9Controller.Variationtargets.Oblique:
                        case C9Controller.Variationtargets.ObliqueToOther:
                            var vp4 = geopla.Shapes[0].VertexPositions;
                            var vertex4 = vp4[0];
                            var vertex5 = vp4[1];
                            var vp5 = geopla.Shapes[1].VertexPositions;
                            var vertex6 = vp5[0];
                            var vertex7 = vp5[1];

                            if (geopla.LINE_GENERATOR.GetLineTypeOfPair(vertex4, vertex5, vertex6, vertex7) ==
                                LinesGenerator.LineType.oblique)
                            {
                                result = true;
                            }

                            break;
                        // A null pin gives false here, whereas DoubleCrossOnPoint throws.
                        case C9Controller.Variationtargets.CrossOnPoint:
                            if (pinPosition == null)
                            {
                                result = false;
                            }
                            else
                            {
                                // The endpoints come from the transforms of each shape's first
                                // vector rather than from VertexPositions, and shape 1 is passed
                                // before shape 0.
                                var nvertex0 =
                                    (Vector2)geopla.Shapes[1].VectorsList[0].A.transform
                                        .position;
                                var nvertex1 = (Vector2)geopla.Shapes[1].VectorsList[0].B.transform
                                    .position;
                                var nvertex2 =
                                    (Vector2)geopla.Shapes[0].VectorsList[0].A.transform
                                        .position;
                                var nvertex3 = (Vector2)geopla.Shapes[0].VectorsList[0].B.transform
                                    .position;
                                // FindIntersection's second out flag is written straight into
                                // result, so a false flag ends the check. Only when it is true is
                                // the intersection compared with the pin, which must be within 0.1
                                // units. For example, intersection (2,3) with pin (2.05,3) passes
                                // at 0.05, while pin (2.2,3) fails at 0.2.
                                geopla.LINE_GENERATOR.FindIntersection(nvertex0,
                                    nvertex1, nvertex2, nvertex3, out var _, out result, out var intersection, out var _,
                                    out var _);
                                if (result == true)
                                {
                                    if (Vector2.Distance(intersection, pinPosition.Value) < 0.1f)
                                    {
                                        result = true;
                                    }
                                    else
                                    {
                                        result = false;
                                    }
                                }
                            }

                            break;
                        case C9Controller.Variationtargets.DoubleCrossOnPoint:
                            // A missing pin throws here instead of returning false.
                            if (pinPosition == null)
                            {
                                throw new System.Exception("Pin position should not be null");
                            }

                            // Uses the same endpoint source as CrossOnPoint, but passes shape 0
                            // before shape 1.
                            var nvertex4 =
                                (Vector2)geopla.Shapes[0].VectorsList[0].A.transform.position;
                            var nvertex5 = (Vector2)geopla.Shapes[0].VectorsList[0].B.transform
                                .position;
                            var nvertex6 =
                                (Vector2)geopla.Shapes[1].VectorsList[0].A.transform.position;
                            var nvertex7 = (Vector2)geopla.Shapes[1].VectorsList[0].B.transform
                                .position;
                            geopla.LINE_GENERATOR.FindIntersection(
                                nvertex4,
                                nvertex5, nvertex6, nvertex7, out var _, out var segmentsCross, out var intersectionPoint,
                                out var _, out var _);
                            // The distance is checked before the intersect flag. When segmentsCross is false
                            // the intersection point may not be meaningful, but the && still makes
                            // the result false.
                            if (Vector2.Distance(intersectionPoint, pinPosition.Value) < 0.1f && segmentsCross == true)
                            {
                                // Example: intersection (1,1) and pin (1,1.08) lie 0.08 apart,
                                // under the 0.1 limit, so this branch runs if segmentsCross is
                                // also true.
                                result = true;
                            }
                            else
                            {
                                result = false;
                            }

                            break;
                    }

                    break;
                case C9Controller.StatementVariations.Select:

                    // Select targets not listed below, such as CrossOnPoint, keep result false.
                    switch (statement.variationTargets)
                    {
                        case C9Controller.Variationtargets.ParallelLines:
                        case C9Controller.Variationtargets.ParallelToOther:
                            // Becomes true when a matching shape is still unselected, or when a
                            // shape of a non-matching pair is selected. The answer passes only if
                            // it stays false.
                            var hasAnewInput = false;

                            // Shapes are read in consecutive pairs, (0,1), (2,3) and so on, so the
                            // shape count is expected to be even. Every pair is visited, so
                            // correctShapes lists the shapes of all parallel pairs whether or not
                            // they are selected.
                            for (int i = 0; i < geopla.Shapes.Count; i += 2)
                            {
                                var vp = geopla.Shapes[i].VertexPositions;
                                var vertex0 = vp[0];
                                var vertex1 = vp[1];
                                var vp2 = geopla.Shapes[i + 1].VertexPositions;
                                var vertex2 = vp2[0];
                                var vertex3 = vp2[1];

                                if (geopla.LINE_GENERATOR.GetLineTypeOfPair(vertex0, vertex1, vertex2, vertex3) ==
                                    LinesGenerator.LineType.parallel)
                                {
                                    // Both shapes of a matching pair are tagged ParallelToOther,
                                    // even when the target is ParallelLines.
                                    var cs = new C9Controller.CorrectShape()
                                    {
                                        shape = geopla.Shapes[i],
                                        typeOfLine = C9Controller.Variationtargets.ParallelToOther
                                    };
                                    correctShapes.Add(cs);
                                    // An unselected matching shape marks the answer as incomplete.
                                    if (cs.shape.IsSelected == false)
                                    {
                                        hasAnewInput = true;
                                    }

                                    cs.shape = geopla.Shapes[i + 1];
                                    cs.typeOfLine = C9Controller.Variationtargets.ParallelToOther;
                                    correctShapes.Add(cs);
                                    if (cs.shape.IsSelected == false)
                                    {
                                        hasAnewInput = true;
                                    }
                                }
                                else
                                {
                                    // Selecting either shape of a pair that is not parallel counts
                                    // as a wrong choice.
                                    if (geopla.Shapes[i].IsSelected || geopla.Shapes[i + 1].IsSelected)
                                    {
                                        hasAnewInput = true;
                                    }
                                }
                            }

                            // Example with two pairs, the first parallel and the second not: the
                            // answer passes only when both shapes of the first pair are selected
                            // and neither shape of the second is.
                            result = hasAnewInput == false;
                            break;
                        case C9Controller.Variationtargets.SecantOblique:
                        case C9Controller.Variationtargets.SecantObliqueToOther:
                        case C9Controller.Variationtargets.Oblique:
                        case C9Controller.Variationtargets.ObliqueToOther:
                            var hasAnewInput2 = false;
                            // Unlike the other Select loops, this one stops at the first pair that
                            // sets the flag. correctShapes can therefore hold only the oblique
                            // pairs found up to that point.
                            for (int i = 0; i < geopla.Shapes.Count && hasAnewInput2 == false; i += 2)
                            {
                                var vp4 = geopla.Shapes[i].VertexPositions;
                                var vertex4 = vp4[0];
                                var vertex5 = vp4[1];
                                var vp5 = geopla.Shapes[i + 1].VertexPositions;
                                var vertex6 = vp5[0];
                                var vertex7 = vp5[1];

                                if (geopla.LINE_GENERATOR.GetLineTypeOfPair(vertex4, vertex5, vertex6, vertex7) ==
                                    LinesGenerator.LineType.oblique)
                                {
                                    // All four oblique targets tag matching shapes as
                                    // ObliqueToOther.
                                    var cs = new C9Controller.CorrectShape()
                                    {
                                        shape = geopla.Shapes[i],
                                        typeOfLine = C9Controller.Variationtargets.ObliqueToOther
                                    };
                                    correctShapes.Add(cs);
                                    if (cs.shape.IsSelected == false)
                                    {
                                        hasAnewInput2 = true;
                                    }

                                    cs.shape = geopla.Shapes[i + 1];
                                    cs.typeOfLine = C9Controller.Variationtargets.ObliqueToOther;
                                    correctShapes.Add(cs);
                                    if (cs.shape.IsSelected == false)
                                    {
                                        hasAnewInput2 = true;
                                    }
                                }
                                else
                                {
                                    if (geopla.Shapes[i].IsSelected || geopla.Shapes[i + 1].IsSelected)
                                    {
                                        hasAnewInput2 = true;
                                    }
                                }
                            }

                            // Because the loop stops only once the flag is set, stopping early
                            // cannot change this result.
                            result = hasAnewInput2 == false;
                            break;
                        case C9Controller.Variationtargets.PerpendicularLines:
                        case C9Controller.Variationtargets.PerpendicularToOther:
                            //Buscando si hay perpendiculares no seleccionadas.
                            var hasAnewInput3 = false;
                            // Uses the same pairing and selection rule as the parallel case, with
                            // perpendicular as the matching relation; every pair is visited.
                            for (int i = 0; i < geopla.Shapes.Count; i += 2)
                            {
                                var vp3 = geopla.Shapes[i].VertexPositions;
                                var vertex23 = vp3[0];
                                var vertex24 = vp3[1];
                                var vp23 = geopla.Shapes[i + 1].VertexPositions;
                                var vertex25 = vp23[0];
                                var vertex26 = vp23[1];

                                if (geopla.LINE_GENERATOR.GetLineTypeOfPair(vertex23, vertex24, vertex25, vertex26) ==
                                    LinesGenerator.LineType.perpendicular)
                                {
                                    var cs = new C9Controller.CorrectShape()
                                    {
                                        shape = geopla.Shapes[i],
                                        typeOfLine = C9Controller.Variationtargets.PerpendicularToOther
                                    };
                                    correctShapes.Add(cs);
                                    if (cs.shape.IsSelected == false)
                                    {
                                        hasAnewInput3 = true;
                                    }

                                    cs.shape = geopla.Shapes[i + 1];
                                    cs.typeOfLine = C9Controller.Variationtargets.PerpendicularToOther;
                                    correctShapes.Add(cs);
                                    if (cs.shape.IsSelected == false)
                                    {
                                        hasAnewInput3 = true;
                                    }
                                }
                                else
                                {
                                    if (geopla.Shapes[i].IsSelected || geopla.Shapes[i + 1].IsSelected)
                                    {
                                        hasAnewInput3 = true;
                                    }
                                }
                            }

                            result = hasAnewInput3 == false;
                            break;
                        case C9Controller.Variationtargets.NotParallel:
                            var hasAnewInput4 = false;

                            // For NotParallel, both perpendicular and oblique pairs count as
                            // matching and must be fully selected. Selecting either shape of any
                            // other pair, such as a parallel one, fails the answer.
                            for (int i = 0; i < geopla.Shapes.Count; i += 2)
                            {
                                var vp = geopla.Shapes[i].VertexPositions;
                                var vertex0 = vp[0];
                                var vertex1 = vp[1];
                                var vp2 = geopla.Shapes[i + 1].VertexPositions;
                                var vertex2 = vp2[0];
                                var vertex3 = vp2[1];

                                var pair = geopla.LINE_GENERATOR.GetLineTypeOfPair(vertex0, vertex1, vertex2, vertex3);
                                if (pair == LinesGenerator.LineType.perpendicular)
                                {
                                    var cs = new C9Controller.CorrectShape()
                                    {
                                        shape = geopla.Shapes[i],
                                        typeOfLine = C9Controller.Variationtargets.PerpendicularToOther
                                    };
                                    // Perpendicular pairs are tagged PerpendicularToOther and
                                    // oblique pairs ObliqueToOther, so the entries in
                                    // correctShapes keep the relation each pair actually has.
                                    correctShapes.Add(cs);
                                    if (cs.shape.IsSelected == false)
                                    {
                                        hasAnewInput4 = true;
                                    }

                                    cs.shape = geopla.Shapes[i + 1];
                                    cs.typeOfLine = C9Controller.Variationtargets.PerpendicularToOther;
                                    correctShapes.Add(cs);
                                    if (cs.shape.IsSelected == false)
                                    {
                                        hasAnewInput4 = true;
                                    }
                                }
                                else if (pair == LinesGenerator.LineType.oblique)
                                {
                                    var cs = new C9Controller.CorrectShape()
                                    {
                                        shape = geopla.Shapes[i],
                                        typeOfLine = C9Controller.Variationtargets.ObliqueToOther
                                    };
                                    correctShapes.Add(cs);
                                    if (cs.shape.IsSelected == false)
                                    {
                                        hasAnewInput4 = true;
                                    }

                                    cs.shape = geopla.Shapes[i + 1];
                                    cs.typeOfLine = C9Controller.Variationtargets.ObliqueToOther;
                                    correctShapes.Add(cs);
                                    if (cs.shape.IsSelected == false)
                                    {
                                        hasAnewInput4 = true;
                                    }
                                }
                                else
                                {
                                    if (geopla.Shapes[i].IsSelected || geopla.Shapes[i + 1].IsSelected)
                                    {
                                        hasAnewInput4 = true;
                                    }
                                }
                            }

                            result = hasAnewInput4 == false;
                            break;
                        case C9Controller.Variationtargets.NotPerpendicular:
                            var hasAnewInput5 = false;

                            // NotPerpendicular mirrors NotParallel: oblique and parallel pairs
                            // must be fully selected. Selecting either shape of a perpendicular
                            // pair, or of any other non-matching pair, fails the answer.
                            for (int i = 0; i < geopla.Shapes.Count; i += 2)
                            {
                                var vp = geopla.Shapes[i].VertexPositions;
                                var vertex0 = vp[0];
                                var vertex1 = vp[1];
                                var vp2 = geopla.Shapes[i + 1].VertexPositions;
                                var vertex2 = vp2[0];
                                var vertex3 = vp2[1];

                                var pair = geopla.LINE_GENERATOR.GetLineTypeOfPair(vertex0, vertex1, vertex2, vertex3);
                                if (pair == LinesGenerator.LineType.oblique)
                                {
                                    var cs = new C9Controller.CorrectShape()
                                    {
                                        shape = geopla.Shapes[i],
                                        typeOfLine = C9Controller.Variationtargets.ObliqueToOther
                                    };
                                    correctShapes.Add(cs);
                                    if (cs.shape.IsSelected == false)
                                    {
                                        hasAnewInput5 = true;
                                    }

                                    cs.shape = geopla.Shapes[i + 1];
                                    cs.typeOfLine = C9Controller.Variationtargets.ObliqueToOther;
                                    correctShapes.Add(cs);
                                    if (cs.shape.IsSelected == false)
                                    {
                                        hasAnewInput5 = true;
                                    }
                                }
                                else if (pair == LinesGenerator.LineType.parallel)
                                {
                                    // Parallel pairs are tagged ParallelToOther, separate from the
                                    // ObliqueToOther tag used just above.
                                    var cs = new C9Controller.CorrectShape()
                                    {
                                        shape = geopla.Shapes[i],
                                        typeOfLine = C9Controller.Variationtargets.ParallelToOther
                                    };
                                    correctShapes.Add(cs);
                                    if (cs.shape.IsSelected == false)
                                    {
                                        hasAnewInput5 = true;
                                    }

                                    cs.shape = geopla.Shapes[i + 1];
                                    cs.typeOfLine = C9Controller.Variationtargets.ParallelToOther;
                                    correctShapes.Add(cs);
                                    if (cs.shape.IsSelected == false)
                                    {
                                        hasAnewInput5 = true;
                                    }
                                }
                                else
                                {
                                    if (geopla.Shapes[i].IsSelected || geopla.Shapes[i + 1].IsSelected)
                                    {
                                        hasAnewInput5 = true;
                                    }
                                }
                            }

                            result = hasAnewInput5 == false;
                            break;
                    }

                    break;
            }

            return result;
        }
    }
}
