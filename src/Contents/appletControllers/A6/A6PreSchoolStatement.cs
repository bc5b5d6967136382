/*
 * Holds one preschool pack's settings, all fixed by the constructor: the number range, whether one
 * card per pair starts in a holder, whether Text is one representation, and the representations to
 * draw from.
 */
using System.Collections.Generic;
using Contents.Motors.Commons;

namespace Contents.AppletControllers.A6
{
    public class A6PreSchoolStatement
    {
        private Range _range;
        private bool _hasCardPlaced;
        private bool _isText;
        private List<NumberRepresentation.RepresentationType> _representations;
        
        public Range Range => _range;
        public bool HasCardPlaced => _hasCardPlaced;
        public bool IsText => _isText;

        public List<NumberRepresentation.RepresentationType> Representations => _representations;
        
        public A6PreSchoolStatement(Range range, bool hasCardPlaced, bool isText, List<NumberRepresentation.RepresentationType> representations)
        {
            _range = range;
            _hasCardPlaced = hasCardPlaced;
            _isText = isText;
            // Keeps the caller's list reference, so statements built from the same list share it.
            _representations = representations;
        }
    }
}
