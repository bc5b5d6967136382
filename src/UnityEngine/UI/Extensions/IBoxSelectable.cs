using UnityEngine;

namespace UnityEngine.UI.Extensions
{
	/// <summary>
	/// Object that box selection can select; preSelected marks it while the box is still being
	/// dragged.
	/// </summary>
	public interface IBoxSelectable
	{
		bool selected { get; set; }               //Is the current object Selected
		bool preSelected { get; set; }            //Is the current object pre Selected
		/// <summary>
		/// Lets the selector read the object's position.
		/// </summary>
		Transform transform { get; }              //Mono standard
	}

}
