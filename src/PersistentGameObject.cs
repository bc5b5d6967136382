/*
 * Keeps its GameObject alive across scene loads once Start runs.
 */
using UnityEngine;

public class PersistentGameObject : MonoBehaviour
{
    void Start()
    {
        DontDestroyOnLoad(gameObject);
    }
}
