using UnityEngine;

namespace Contents.Tools
{
    /// <summary>
    /// Endless supply of one case: when its case is picked up, a copy takes its place at the
    /// generator and is announced, so the same symbol can be used again.
    /// </summary>
    public class DraggCaseGenerator : MonoBehaviour
    {
        public event DraggCase.DraggCaseDelegate OnGeneratorIsSpawned;

        [SerializeField] private DraggCase _draggCase;

        private void Start()
        {
            if (_draggCase != null)
                _draggCase.OnCaseSelected += DraggCase_OnCaseSelected;
        }

        private void DraggCase_OnCaseSelected(DraggCase picked)
        {
            picked.OnCaseSelected -= DraggCase_OnCaseSelected;
            var copy = Instantiate(picked.gameObject, picked.transform.parent).GetComponent<DraggCase>();
            copy.ResetCase();
            _draggCase = copy;
            copy.OnCaseSelected += DraggCase_OnCaseSelected;
            OnGeneratorIsSpawned?.Invoke(copy);
        }
    }
}
