/*
 * Hides every child column of each configured group when this component is disabled, unless
 * CurrentState is Enable; CurrentState starts as Disable and is only changed from outside.
 */
using UnityEngine;

public class AdjustableInputGridController : MonoBehaviour
{
    #region Enums
    public enum State {
        Enable, 
        Disable
    }
    #endregion

    #region Serializable Private vars
    [SerializeField] private Transform[] _groups;
    #endregion

    #region Properties
    public State CurrentState { get; set; } = State.Disable;
    #endregion

    #region Private Methods
    private void OnDisable() {
        if (CurrentState == State.Enable)
            return;

        foreach (var group in _groups)
            foreach (Transform column in group)
                column.gameObject.SetActive(false);
    }
    #endregion
}
