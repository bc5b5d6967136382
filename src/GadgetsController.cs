/*
 * Opens and closes a gadget menu by setting the Animator's openMenu bool and the menu object's
 * active state together. Start caches the Animator these calls need.
 */
using UnityEngine;
using UnityEngine.UI;

public class GadgetsController : MonoBehaviour
{
    [SerializeField] private GameObject _gadgetMenu;
    [Header("GADGETS")]
    [SerializeField] private Button _blackboardGadget;

    private int _gadgetsNumber;
    private Animator animator;
    void Start()
    {
        animator = GetComponent<Animator>();
        // The child count is read once, so children added to the menu later are not counted.
        _gadgetsNumber = _gadgetMenu.transform.childCount;
    }

    private void SetMenuPositions()
    {
    }

    // Update is called once per frame
    private void Update()
    {
    }

    public void OpenGadgetsMenu()
    {
        animator.SetBool("openMenu", true);
        _gadgetMenu.SetActive(true);
    }

    public void CloseGadgetMenu()
    {
        animator.SetBool("openMenu", false);
        _gadgetMenu.SetActive(false);
    }
}
