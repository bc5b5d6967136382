/*
 * Shows a paginated reorderable GameObject list, two items per page, that gains this object each
 * time Space is pressed.
 */
using UnityEngine;
using Malee;

public class GameObjectExample : MonoBehaviour
{
    [Reorderable(paginate = true, pageSize = 2)]
    public GameObjectList list;

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Space))
        {
            list.Add(this.gameObject);
        }
    }

    [System.Serializable]
    public class GameObjectList : ReorderableArray<GameObject> {}
}
