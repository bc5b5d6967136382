/*
 * Chooses between automatic and manual navigation.
 */
using UnityEngine;

namespace UnityEngine.UI.Extensions
{
	public enum NavigationMode
	{
		Auto,
		Manual
	}
}
