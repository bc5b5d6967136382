using UnityEngine;

namespace Animations.AppletSelector
{
    /// <summary>
    /// Clase que controla el efecto de mostrar las opciones (Applets) al usuario
    /// </summary>
    public class AppletSelectorRefreshEffect : MonoBehaviour
    {
        //----------------------------------------------------------------------------
        // ATRIBUTOS
        //----------------------------------------------------------------------------

        [SerializeField] private GameObject _appeltsContainer; // Contiene els objectes que mostrem cada cop que interactuem amb el selector

        //----------------------------------------------------------------------------
        // METODOS
        //----------------------------------------------------------------------------

        /// <summary>
        /// Funcion para reactivar el efecto en los elementos cada vez que se despliega
        /// </summary>
        public void RefreshAppets() 
        {
            // Only direct children are visited. Children without an Animator are skipped, and each
            // one that has an Animator gets the "refresh" trigger every time the selector opens.
            for (int i = 0; i < _appeltsContainer.transform.childCount; i++)
            {
                if (_appeltsContainer.transform.GetChild(i).GetComponent<Animator>() != null)
                {
                    _appeltsContainer.transform.GetChild(i).GetComponent<Animator>().SetTrigger("refresh");
                }
            }
        }
    }
}
