/*
 * Scene component holding the editor references the PAES motor needs for the rectangular
 * multiplication widget. OpenRectangularMultiplicationWidget creates a copy of the widget under
 * _widgetParent, set to the two factors, and ClearWidgets destroys it.
 */
using UnityEngine;
using Utils;
using Contents.Widgets.RectangularMultiplicationModel;

namespace Contents.Motors.PAES
{
	/// <summary>
	/// Conectar los elementos privados y expuestos al editor
	/// </summary>	
	public class Dependencies : MonoBehaviour
	{
		[SerializeField] private RectangularMultiplicationModelScheme _rectangularMultiplicationWidget;
		[SerializeField] private RectTransform _widgetParent;

		/// <summary>
		/// Only the latest spawned widget is held, so ClearWidgets destroys just that one.
		/// </summary>
		private GameObject _widgetSpawned;

		public void OpenRectangularMultiplicationWidget(float factor1, float factor2)
		{
			var widget = _rectangularMultiplicationWidget.gameObject.InstantiateAndGet<RectangularMultiplicationModelScheme>(_widgetParent, false);
			widget.SetFixStatement(factor1, factor2);
			_widgetSpawned = widget.gameObject;
		}

		public void ClearWidgets()
		{
			Destroy(_widgetSpawned);
		}
	}
}
