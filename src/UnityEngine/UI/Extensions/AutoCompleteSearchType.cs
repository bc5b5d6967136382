using UnityEngine;
using System.Collections;

namespace UnityEngine.UI.Extensions
{	
	/// <summary>
	/// Options to switch the search dynamically
	/// Linq is more suited to large lists and large queries
	/// ArraySort is better for small lists and small queires
	/// Benefits may well also come from the underlying collection type
	/// List is better for Linq queries due to IEnumerable implementation
	/// Array is fixed size but faster
	/// </summary>
	public enum AutoCompleteSearchType
	{			
		/// <summary>
		/// Sorts the array; suits small lists.
		/// </summary>
		ArraySort,
		/// <summary>
		/// Uses Linq queries; suits large lists.
		/// </summary>
		Linq
	}
}
