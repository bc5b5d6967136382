/*
 * Counts placed reglets against a configured maximum and sets how many unit places the
 * Base10Gadget allows. While the count is under the maximum, the allowance follows the size of the
 * result; once the maximum is reached, it drops to 2.
 */
using System.Collections.Generic;
using Contents.Widgets.Base10;
using UnityEngine;

namespace Contents.AppletControllers.A40
{
    public class RegletSnapValidator : MonoBehaviour
    {
        [SerializeField]
        private A40_Controller _a40Controller;
        
        [SerializeField]
        private Base10Gadget _b10;
        
        [SerializeField]
        private List<Reglet> _reglets = new List<Reglet>();

        [SerializeField]
        private int _maxNumberOfReglets;


        /// <summary>
        /// Picks the limit by integer division. 2500 gives 2 at /1000, so 4. 250 gives 0 and then
        /// 2, so 3. 99, or any negative result, falls through to 2.
        /// </summary>
        public void CheckNumberOfUnits(int result)
        {
            if ((result / 1000) >= 1)
            {
                _b10.LimitUnitUsage = 4;
            }
            else if (result / 100 >= 1)
            {
                _b10.LimitUnitUsage = 3;
            }
            else
            {
                _b10.LimitUnitUsage = 2;
            }
        }
        
        
        
        public bool CheckMaxNumberOfReglets(Reglet r)
        {
            //si el color es blau o negre, no cal comprovar res
            if (r.Value == 10 || r.Value == 10)
                return false;
            
            _reglets.Add(r);
            // Every reglet whose value is not 10 is counted, even one already in the list.
            // Reaching the maximum (for example the third of three) caps usage at 2.
            if (_reglets.Count >= _maxNumberOfReglets)
            {
                _b10.LimitUnitUsage = 2;
                return true;
            }

            return false;
        }

        private bool CheckAfterDelete()
        {
            return (_reglets.Count < _maxNumberOfReglets);
        }

        public void DestroyReglet(Reglet r)
        {
            if (_reglets.Contains(r))
            {
                _reglets.Remove(r);
                // The limit is recomputed from the controller's current result only once the count
                // is back below the maximum.
                if (_a40Controller != null && CheckAfterDelete())
                {
                    CheckNumberOfUnits(_a40Controller.Result);
                }
            }
        }

        public void ResetValues()
        {
            // Leaves LimitUnitUsage as it was.
            _reglets.Clear();
        }

        // Start is called before the first frame update
        void Start()
        {
        }
    }
}
