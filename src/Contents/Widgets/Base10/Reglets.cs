/*
 * Merges the selected rods into one whose value is their sum, as long as the sum is at most 10.
 */
using UnityEngine;

namespace Contents.Widgets.Base10
{
    public class Reglets : Base10Gadget
    {
        public override void JoinReglets()
        {
            // For example, selected rods of 3 and 4 leave only the first rod, with Value 7. A sum
            // of 11 or more changes nothing.
            if(_selectedReglets.Count > 1)
            {
                int value = 0;
                foreach (Reglet reglet in _selectedReglets)
                {
                    value += (reglet as ScalableReglet).Value;
                }

                if (value <= 10)
                {
                    while (_selectedReglets.Count > 1)
                    {
                        Destroy(_selectedReglets[1].gameObject);
                        _selectedReglets.RemoveAt(1);
                    }
                    (_selectedReglets[0] as ScalableReglet).Value = value;
                }
            }
        }
    }
}
