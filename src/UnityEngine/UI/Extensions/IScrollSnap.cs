/*
 * Paged scroll contract to change the page, toggle lerping, query the current page and start a
 * screen change.
 */
using UnityEngine;

namespace UnityEngine.UI.Extensions
{
	interface IScrollSnap
	{
		void ChangePage(int page);
		void SetLerp(bool value);
		int CurrentPage();
		void StartScreenChange();
	}
}
