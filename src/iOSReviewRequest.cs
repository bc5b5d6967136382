/*
 * Static entry point for a review request; Request has an empty body, so calling it has no effect.
 */
using Core.IAP.Components.UI;
using UnityEngine;
using UnityEngine.Purchasing;

public class iOSReviewRequest : MonoBehaviour
{
    public static void Request()
    {

    }
}
