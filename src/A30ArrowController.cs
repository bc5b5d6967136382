/*
 * Passes arrow selection and deselection from this object to the assigned A30Controller, with
 * itself and the arrow number; with no controller assigned the calls do nothing.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = System.Object;

public class A30ArrowController : MonoBehaviour
{

    [SerializeField]
    Contents.AppletControllers.A30.A30Controller _scriptActivitat30;

    public void OnArrowSelectedGO(int num)
    {
        if (_scriptActivitat30 != null)
        {
            _scriptActivitat30.OnArrowSelectedGO(gameObject, num);
        }
    }



    public void OnArrowDeselected()
    {
        if (_scriptActivitat30 != null)
        {
            _scriptActivitat30.OnArrowDeselected();
        }
    }
}
