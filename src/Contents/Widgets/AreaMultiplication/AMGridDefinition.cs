/*
 * Describes a rectangular block of grid cells by an anchor cell and an end cell, and keeps a Rect
 * that covers both cells inclusively. It answers geometric questions against other definitions:
 * containment, overlap, shared rows or columns, exact alignment, and edge contact on the left or
 * top. The Rect is rebuilt whenever the corners change. Each comparison reads the other
 * definition's private Rect, so that Rect needs up-to-date corners. Moving the end corner notifies
 * the optional generator.
 */
using System;
using UnityEngine;

namespace Contents.Widgets.AreaMultiplication
{
    public class AMGridDefinition : IEquatable<AMGridDefinition> 
    {
        public Vector2 AnchorPosition { get; private set; }
        public Vector2 EndPosition { get; private set; }

        private Rect _thisRect;
        
        /// <summary>
        /// Inclusive cell count along y: the truncated difference is pushed one step away from
        /// zero, so anchor y 3 and end y 5 give 2 + 1 = 3 rows, equal corners give 1, and an end
        /// two rows above gives -3.
        /// </summary>
        public int GetHeight()
        {
            var height = (int)(EndPosition.y - AnchorPosition.y);
            
            return height + (height >= 0 ? 1 : - 1);;
        }

        public int GetWidth()
        {
            var width = (int)(EndPosition.x - AnchorPosition.x);

            return width + (width >= 0 ? 1 : - 1);
        }

        public Vector2 GetCenterPoint()
        {
            return Vector3.Lerp(AnchorPosition, EndPosition, 0.5f);
        }

        private AMGridGenerator _gridGenerator;
        
        public AMGridDefinition(Vector2 anchorPosition, Vector2 endPosition, AMGridGenerator gridGenerator = null)
        {
            _thisRect = CreateRect(anchorPosition, endPosition);
            _gridGenerator = gridGenerator;
            SetInitialValues(anchorPosition, endPosition);
        }

        /// <summary>
        /// Unlike SetEndPosition, this accepts any corners, including an end left of or above the
        /// anchor, which gives a negative width or height, and it raises no event.
        /// </summary>
        public void SetInitialValues(Vector2 anchorPosition, Vector2 endPosition)
        {
            AnchorPosition = anchorPosition;
            EndPosition = endPosition;
            
            _thisRect.Set(anchorPosition.x, anchorPosition.y, GetWidth(), GetHeight());
        }
        
        /// <summary>
        /// Resizes from a fixed anchor: an end with a smaller x or y than the anchor is ignored and
        /// the previous end stays.
        /// </summary>
        public void SetEndPosition(Vector2 endPosition)
        {
            if(endPosition.x < AnchorPosition.x || endPosition.y < AnchorPosition.y) return;
            
            EndPosition = endPosition;
            
            _thisRect.Set(AnchorPosition.x, AnchorPosition.y, GetWidth(), GetHeight());
            _gridGenerator?.TriggerGridInProgressUpdatedEvent();
        }
        
        /// <summary>
        /// allowInverse lets Contains accept rects with negative size. The max edge is exclusive,
        /// so anchor (0,0) and end (2,1) give a 3x2 rect that holds point (2,1) but not (3,1).
        /// </summary>
        public bool IsElementInBounds(Vector2 elementPosition)
        {
            return _thisRect.Contains(elementPosition, true);
        }

        public bool AreRowsAlignedWithGrid(AMGridDefinition gridDefinition)
        {
            return _thisRect.yMax == gridDefinition._thisRect.yMax && _thisRect.yMin == gridDefinition._thisRect.yMin;
        }

        public bool AreColumnsAlignedWithGrid(AMGridDefinition gridDefinition)
        {
            return _thisRect.xMax == gridDefinition._thisRect.xMax && _thisRect.xMin == gridDefinition._thisRect.xMin;
        }

        /// <summary>
        /// Both x positions are zeroed, so only the vertical extents decide the intersection.
        /// useOneByOneSquare shrinks this side to the single cell at its anchor, so only the
        /// anchor's row is tested.
        /// </summary>
        public bool HasSharedRowSpaceWithGrid(AMGridDefinition gridDefinition, bool useOneByOneSquare = false)
        {
            Rect thisRect;
            Rect otherRect;

            if (useOneByOneSquare)
            {
                thisRect = new Rect(_thisRect.position, Vector2.one);
            }
            else
            {
                thisRect = new Rect(_thisRect);
            }

            otherRect = new Rect(gridDefinition._thisRect);

            thisRect.x = otherRect.x = 0;
            
            return thisRect.IntersectsWith(otherRect);
        }
        
        public bool HasSharedColumnSpaceWithGrid(AMGridDefinition gridDefinition, bool useOneByOneSquare = false)
        {
            Rect thisRect;
            Rect otherRect;

            if (useOneByOneSquare)
            {
                thisRect = new Rect(_thisRect.position, Vector2.one);
            }
            else
            {
                thisRect = new Rect(_thisRect);
            }

            otherRect = new Rect(gridDefinition._thisRect);
            
            thisRect.y = otherRect.y = 0;
            
            return thisRect.IntersectsWith(otherRect);
        }

        public bool IntersectsWith(AMGridDefinition definition)
        {
            return _thisRect.IntersectsWith(definition._thisRect);
        }
        
        /// <summary>
        /// Left holds when this block starts at the other's exclusive right edge: another block
        /// spanning x 0..2 has xMax 3, so this anchor x must be 3. Top compares yMin with the
        /// other's yMax the same way. Any other side returns false.
        /// </summary>
        public bool LimitsWith(AMGridDefinition gridDefinition, AMGridValidator.SideTypes side)
        {
            var limits = false;
            
            switch (side)
            {
                case AMGridValidator.SideTypes.Left:
                    limits = _thisRect.xMin == gridDefinition._thisRect.xMax;
                    break;
                case AMGridValidator.SideTypes.Top:
                    limits = _thisRect.yMin == gridDefinition._thisRect.yMax;
                    break;
            }

            return limits;
        }

        /// <summary>
        /// Only the corner coordinates take part; the Rect and the generator do not.
        /// </summary>
        public bool Equals(AMGridDefinition other)
        {
            return AnchorPosition.x == other.AnchorPosition.x
                && AnchorPosition.y == other.AnchorPosition.y
                && EndPosition.x == other.EndPosition.x
                && EndPosition.y == other.EndPosition.y;
        }

        private Rect CreateRect(Vector2 pointA, Vector2 pointB)
        {
            return new Rect(AnchorPosition, new Vector2(GetWidth(), GetHeight()));
        }
    }
}
