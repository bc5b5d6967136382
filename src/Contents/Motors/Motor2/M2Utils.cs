/*
 * Makes one table visible: SetTable hides every entry, then activates only the entry at idx. An
 * out-of-range idx throws after all tables are hidden.
 */
using Contents.Motors.Commons;
using UnityEngine;

namespace Contents.Motors.Motor2
{
    public class M2Utils : MonoBehaviour
    {
        public void SetTable(int idx, TableController[] tables)
        {
            for (int i = 0; i < tables.Length; i++) tables[i].gameObject.SetActive(false);
            tables[idx].gameObject.SetActive(true);
        }
    }
}
