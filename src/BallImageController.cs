/*
 * Sets the shadow's height to a fixed fraction of the ball's current height each time UpdateBall
 * is called.
 */
using UnityEngine;
using UnityEngine.UI;

public class BallImageController : MonoBehaviour
{
    #region Secret - Private fields and properties

    private const float SHADOW_PROPORTION = 0.6f;

    #endregion

    #region Public - Stored references

    [SerializeField] private RectTransform _ballTransform;
    [SerializeField] private RectTransform _shadowTransform;
    #endregion

    #region MonoBehaviour

    private void Awake()
    {
    }

    #endregion

    #region Modifiers

    public void UpdateBall()
    {
        // A width delta of 0 leaves the shadow's width to its anchors; a ball 100 units tall gives
        // a shadow 60 tall.
        _shadowTransform.sizeDelta = new Vector2(0f, _ballTransform.rect.height * SHADOW_PROPORTION);
    }

    #endregion
}
