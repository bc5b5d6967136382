/*
 * Defines an asset type, created from the ScriptableObject Example menu entry, that holds a
 * paginated reorderable list of structs labelled by their myString value.
 */
using UnityEngine;
using Malee;

[CreateAssetMenu(fileName = "New ScriptableObject Example", menuName = "ScriptableObject Example")]
public class ScriptableObjectExample : ScriptableObject
{
    [SerializeField]
    [Reorderable(paginate = true, pageSize = 0, elementNameProperty = "myString")]
    private MyList list;

    [System.Serializable]
    private struct MyObject
    {
        public bool myBool;
        public float myValue;
        public string myString;
    }

    [System.Serializable]
    private class MyList : ReorderableArray<MyObject> {}
}
