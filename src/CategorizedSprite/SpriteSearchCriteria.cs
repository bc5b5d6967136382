/*
 * Wraps a caller-supplied filter delegate that reads one list of sprites and writes its picks into
 * another. ExecuteSearchCriteria hands the delegate a fresh empty list on every call, so results
 * never build up across calls.
 */
using System.Collections.Generic;
using UnityEngine.Events;

namespace CategorizedSprite
{
    public class SpriteSearchCriteria
    {
        private UnityAction<List<CategorizedSprite>, List<CategorizedSprite>> _searchCriteria;
        
        public SpriteSearchCriteria(UnityAction<List<CategorizedSprite>, List<CategorizedSprite>> searchCriteria)
        {
            _searchCriteria = searchCriteria;
        }

        public List<CategorizedSprite> ExecuteSearchCriteria(List<CategorizedSprite> listOfSprites)
        {
            var resultList = new List<CategorizedSprite>();
            // The delegate fills resultList in place. Whatever it adds, in whatever order, is the
            // result, and a delegate that adds nothing yields an empty list.
            _searchCriteria(listOfSprites, resultList);
            return resultList;
        }
    }
}
