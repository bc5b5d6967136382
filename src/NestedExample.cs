/*
 * Demonstrates nested reorderable lists: the outer list holds ExampleChild entries, and each one
 * draws its own inner list on a single line.
 */
using UnityEngine;
using Malee;

public class NestedExample : MonoBehaviour
{
    [Reorderable]
    public ExampleChildList list;

    [System.Serializable]
    public class ExampleChild
    {
        [Reorderable(singleLine = true)]
        public NestedChildList nested;
    }

    [System.Serializable]
    public class NestedChild
    {
        public float myValue;
    }

    [System.Serializable]
    public class NestedChildCustomDrawer
    {
        public bool myBool;
        public GameObject myGameObject;
    }

    [System.Serializable]
    public class ExampleChildList : ReorderableArray<ExampleChild> {}

    /// <summary>
    /// The inner list's element type is NestedChildCustomDrawer, so each nested entry holds a bool
    /// and a GameObject.
    /// </summary>
    [System.Serializable]
    public class NestedChildList : ReorderableArray<NestedChildCustomDrawer> {}
}
