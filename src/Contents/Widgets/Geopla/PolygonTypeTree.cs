/*
 * Models a fixed is-a hierarchy of shape types and flattens it into an ancestor list. Each
 * PolygonTypeNode pairs a type with the types it also counts as, and the static TREE_NODES table
 * lists one node per type. FindPolygonTypes looks up the start node and appends its parents. It
 * then moves to the node of the last parent appended and repeats until it reaches a node whose
 * parent array is null.
 */
using Contents.Widgets.Geopla.Shape;
using Definitions;
using System.Collections.Generic;

namespace Contents.Widgets.Geopla
{
    public class PolygonTypeNode
    {
        private GPShape.PolygonTypes _type;
        /// <summary>
        /// Null marks a root and ends the walk in FindPolygonTypes. An empty array would instead
        /// make the walk look up the same node again forever.
        /// </summary>
        private GPShape.PolygonTypes[] _parentTypes;

        public GPShape.PolygonTypes Type { get { return _type; } }
        public GPShape.PolygonTypes[] ParentTypes { get { return _parentTypes; } }

        public PolygonTypeNode(GPShape.PolygonTypes type, GPShape.PolygonTypes[] parentTypes)
        {
            _type = type;
            _parentTypes = parentTypes;
        }
    }

    public class PolygonTypeTree
    {
        /// <summary>
        /// Find takes the first match, so each type should appear once. Only the last parent in
        /// each array is walked further. For square, rectangle is followed and rhombus is not, and
        /// rhombus's own parent, parallelogram, is still reached through rectangle.
        /// </summary>
        private static readonly List<PolygonTypeNode> TREE_NODES = new List<PolygonTypeNode>()
        {
            new PolygonTypeNode(GPShape.PolygonTypes.square, new GPShape.PolygonTypes[]{ GPShape.PolygonTypes.rhombus, GPShape.PolygonTypes.rectangle }),
            new PolygonTypeNode(GPShape.PolygonTypes.NonOrthogonalSquare, new GPShape.PolygonTypes[]{ GPShape.PolygonTypes.rhombus, GPShape.PolygonTypes.rectangle, GPShape.PolygonTypes.square }),
            new PolygonTypeNode(GPShape.PolygonTypes.rhombus, new GPShape.PolygonTypes[]{ GPShape.PolygonTypes.parallelogram }),
            new PolygonTypeNode(GPShape.PolygonTypes.rectangle, new GPShape.PolygonTypes[]{ GPShape.PolygonTypes.parallelogram }),
            new PolygonTypeNode(GPShape.PolygonTypes.NonOrthogonalRectangle, new GPShape.PolygonTypes[]{ GPShape.PolygonTypes.parallelogram, GPShape.PolygonTypes.rectangle }),
            new PolygonTypeNode(GPShape.PolygonTypes.parallelogram, new GPShape.PolygonTypes[]{ GPShape.PolygonTypes.trapezius }),
            new PolygonTypeNode(GPShape.PolygonTypes.trapezius, new GPShape.PolygonTypes[]{ GPShape.PolygonTypes.quadrilateral }),
            new PolygonTypeNode(GPShape.PolygonTypes.trapezoid, new GPShape.PolygonTypes[]{ GPShape.PolygonTypes.quadrilateral }),
            new PolygonTypeNode(GPShape.PolygonTypes.concaveQuad, new GPShape.PolygonTypes[]{ GPShape.PolygonTypes.quadrilateral }),
            new PolygonTypeNode(GPShape.PolygonTypes.quadrilateral, null),
            new PolygonTypeNode(GPShape.PolygonTypes.triangle, null),
            new PolygonTypeNode(GPShape.PolygonTypes.triangleAcutangle, new GPShape.PolygonTypes[]{ GPShape.PolygonTypes.triangle }),
            new PolygonTypeNode(GPShape.PolygonTypes.triangleIsosceles, new GPShape.PolygonTypes[]{ GPShape.PolygonTypes.triangle }),
            new PolygonTypeNode(GPShape.PolygonTypes.triangleObtusangle, new GPShape.PolygonTypes[]{ GPShape.PolygonTypes.triangle }),
            new PolygonTypeNode(GPShape.PolygonTypes.triangleRectangle, new GPShape.PolygonTypes[]{ GPShape.PolygonTypes.triangle }),
            new PolygonTypeNode(GPShape.PolygonTypes.triangleScalane, new GPShape.PolygonTypes[]{ GPShape.PolygonTypes.triangle }),
            new PolygonTypeNode(GPShape.PolygonTypes.pentagon, null),
            new PolygonTypeNode(GPShape.PolygonTypes.hexagon, null),
            new PolygonTypeNode(GPShape.PolygonTypes.heptagon, null),
            new PolygonTypeNode(GPShape.PolygonTypes.octagon, null),
            new PolygonTypeNode(GPShape.PolygonTypes.nonagon, null),
            new PolygonTypeNode(GPShape.PolygonTypes.decagon, null),
            new PolygonTypeNode(GPShape.PolygonTypes.Circle, new GPShape.PolygonTypes[]{ GPShape.PolygonTypes.Ellipsis }),
            new PolygonTypeNode(GPShape.PolygonTypes.Ellipsis, null)
        };

        /// <summary>
        /// Example: square gives square, rhombus, rectangle. Rectangle's node then adds
        /// parallelogram, then trapezius, then quadrilateral, whose null parents stop the loop.
        /// Results can repeat: NonOrthogonalSquare yields rhombus and rectangle twice, because its
        /// last parent, square, lists them again.
        /// </summary>
        public static List<GPShape.PolygonTypes> FindPolygonTypes(GPShape.PolygonTypes polygonType)
        {
            List<GPShape.PolygonTypes> polygonCategories = new List<GPShape.PolygonTypes>();

            // A type with no node, such as triangleIsosclesRectangle, makes Find return null, and
            // the next line then throws NullReferenceException.
            var tmpNode = TREE_NODES.Find(x => x.Type == polygonType);

            polygonCategories.Add(tmpNode.Type);
            while (tmpNode.ParentTypes != null)
            {
                for (int i = 0; i < tmpNode.ParentTypes.Length; i++)
                {
                    polygonCategories.Add(tmpNode.ParentTypes[i]);
                }
                // Continues from the last entry, which is the last parent just added. That parent
                // needs its own node, or the loop condition throws.
                tmpNode = TREE_NODES.Find(x => x.Type == polygonCategories[polygonCategories.Count - 1]);
            }

            return polygonCategories;
        }
    }
}
