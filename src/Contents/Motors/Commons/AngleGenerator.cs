/*
 * Builds a set of Angle displays from a list of integer values and keeps them so that the next
 * call can destroy them. Each call first clears the previous set, then instantiates one prefab per
 * value under the parent. It applies a random color, a cycled label and the line style to each. It
 * returns the array it stores.
 */
using UnityEngine;

namespace Contents.Motors.Commons
{
    public class AngleGenerator : MonoBehaviour
    {
        #region EXPOSED VARIABLES
        [SerializeField] private Color32[]                          _colorsList;
        [SerializeField] private GameObject                         _anglePrefab;
        #endregion
        #region VARIABLES
        private Angle[]                                             _angleList                          = new Angle[0];
        #endregion

        public Angle[] GenerateAngles(int[] angleValuesList, GameObject parent, Angle.LineType lineType = Angle.LineType.FULL, string[] charactersOptions = null)
        {
            ClearAnglesMeasurer();
            _angleList                                              = new Angle[angleValuesList.Length];
            if (parent == null) parent                              = gameObject;
            // With no options given, every label gets the single empty string. Labels cycle with i
            // % length, so three options over five angles give A, B, C, A, B.
            if(charactersOptions == null) charactersOptions         = new string[1] { string.Empty};
            Angle angle;

            for (int i = 0; i < angleValuesList.Length; i++)
            {
                angle                                               = Instantiate(_anglePrefab, parent.transform).GetComponent<Angle>();
                // The integer Random.Range excludes its upper bound, so every index is valid, but
                // _colorsList must not be empty.
                angle.SetAngle(angleValuesList[i], _colorsList[Random.Range(0, _colorsList.Length)]);
                _angleList[i]                                       = angle;
                angle.SetText(charactersOptions[i % charactersOptions.Length].ToString());
                angle.SetLineType(lineType);
            }
            return _angleList;
        }

        private void ClearAnglesMeasurer()
        {
            for (int i = 0; i < _angleList.Length; i++)
            {
                // The null check skips entries whose objects were already destroyed elsewhere.
                if(_angleList[i]!=null) Destroy(_angleList[i].transform.gameObject);
            }
            _angleList                                              = new Angle[0];
        }

    }
}
