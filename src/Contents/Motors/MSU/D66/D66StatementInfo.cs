/*
 * Describes a D66 statement from a map of sprite sizes to scale multipliers. Each entry gets one
 * fullscreen horizontal button, and the class also keeps the list of sizes in use and the step
 * count.
 */
using System.Collections.Generic;

namespace Contents.Motors.MSU.D66
{
    public class D66StatementInfo
    {
        public enum SpriteSize
        {
            Small, Medium, Big
        }

        private ButtonsConfiguration _buttonsConfiguration;
        
        private int _buttonsNumber;
        private int _numberOfSteps;
        private List<SpriteSize> _usedSizes = new List<SpriteSize>();
        private Dictionary<SpriteSize, float> _spritesSizeMultipliers;
        
        public Dictionary<SpriteSize, float> SpritesSizeMultipliers => _spritesSizeMultipliers;
        public int ButtonsNumber => _buttonsNumber;
        public int NumberOfSteps => _numberOfSteps;
        public List<SpriteSize> UsedSizes => _usedSizes;
        public ButtonsConfiguration ButtonsConfiguration => _buttonsConfiguration;

        public D66StatementInfo(Dictionary<SpriteSize, float> spritesSizeMultipliers, int numberOfSteps)
        {
            // The button count is the entry count. For example, a map with Small and Big gives 2
            // buttons, and UsedSizes then holds those two keys.
            _buttonsNumber = spritesSizeMultipliers.Count;
            _numberOfSteps = numberOfSteps;
            _buttonsConfiguration = new ButtonsConfiguration(
                MSUButtonHandler.ButtonType.FullscreenHorizontal,
                _buttonsNumber);
            
            _spritesSizeMultipliers = spritesSizeMultipliers;
            // Keys are added in the dictionary's enumeration order, which is not guaranteed to
            // match insertion order.
            foreach (var spriteSize in _spritesSizeMultipliers.Keys)
            {
                _usedSizes.Add(spriteSize);
            }
        }
    }
}
