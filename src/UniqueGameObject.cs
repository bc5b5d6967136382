/*
 * Keeps one live copy. The first instance registers and activates _mainObject, and later ones
 * destroy their own GameObject. The slot is freed only when the registered instance is destroyed.
 */
using UnityEngine;

public class UniqueGameObject : MonoBehaviour
{
    private static UniqueGameObject _instance;
    [SerializeField] private GameObject _mainObject;
    // Start is called before the first frame update
    void Start()
    {
        if(_instance != null)
        {
            Destroy(gameObject);
        }
        else
        {
            _instance = this;
            _mainObject.SetActive(true);
        }
    }

    private void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }
}
