/*
 * Shows a number as a list of ball objects plus a gripper marker: the value decides which balls
 * are active and where among them the gripper sits.
 */
using System.Collections.Generic;
using Contents.Motors.Commons;
using UnityEngine;
using UnityEngine.UI;

public class NumberAsBalls : MonoBehaviour
{
    #region Private - Constants

    private const int BALLS_PER_ROW = 10;

    #endregion


    [SerializeField] private GameObject _gripperGameObject;
    [SerializeField] private GameObject _blankGameObject;

    [SerializeField] private List<RectTransform> _ballsTransforms;

    
    #region Public - Modifiers

    public void SetGripple(int value)
    {
        SetBallsLength(value);
        // Called after the set of active balls changes and before the gripper is placed.
        _adapter.UpdateTransforms();
        _gripperGameObject.SetActive(true);
        // The gripper takes the sibling index of the ball at index value, so value must be below
        // the ball count.
        _gripperGameObject.transform.SetSiblingIndex(_ballsTransforms[value].GetSiblingIndex());
        // The blank is shown only above 10, so exactly 10 shows all balls without it.
        if (value > BALLS_PER_ROW)
        {
            _blankGameObject.SetActive(true);
        }
    }

    public void ResetRepresentation()
    {
        foreach (var t in _ballsTransforms)
        {
            t.gameObject.SetActive(true);
        }
        _gripperGameObject.SetActive(false);
        _blankGameObject.SetActive(false);
    }

    private void SetBallsLength(int value)
    {
        // Below 10, the last 10 balls in the list are hidden; at 10 or more, all of them are
        // shown.
        if (value < BALLS_PER_ROW)
        {
            for (int i = (_ballsTransforms.Count - 1) ; i > (_ballsTransforms.Count - 1) - BALLS_PER_ROW; i--)
            {
                _ballsTransforms[i].gameObject.SetActive(false);
            }
        }
        else
        {
            foreach (var t in _ballsTransforms)
            {
                t.gameObject.SetActive(true);
            }
        }
    }

    #endregion

    [SerializeField] private BallsRepresentationAdapter _adapter;
}
