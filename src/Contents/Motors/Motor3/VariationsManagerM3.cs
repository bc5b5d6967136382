/*
 * Routes Motor3 generation and help requests by variation id to a VariationBlockM3, passing along
 * the dependencies captured at construction. Several ids map to the same block type, but every
 * entry creates its own instance. Fields a block keeps between calls are therefore tracked
 * separately for each id.
 */
using System.Collections.Generic;

namespace Contents.Motors.Motor3
{
	public class VariationsManagerM3
	{
		readonly DependenciesM3 DEPENDECIES;

		/// <summary>
		/// Keys are the variation ids that callers and the devtool use. An id missing from this map
		/// makes the indexers in GenerateVariation and Help throw KeyNotFoundException.
		/// </summary>
		readonly Dictionary<string, VariationBlockM3> VARIATIONS = new()
		{
			{"24", new Var24()},
			{"25", new Var24()},
			{"26", new Var24()},
			{"27", new Var27()},
			{"28", new Var27()},
			{"29", new Var27()},
			{"30", new Var27()},
			{"31", new Var27()},
			{"32", new Var27()},
			{"47", new Var47()},
			{"48", new Var47()},
			{"49", new Var47()},
			{"122", new Var122()},
			{"135", new Var135()},
			{"136", new Var135()},
			{"148", new Var148()},
			{"149", new Var148()},
			{"150", new Var148()},
			{"173", new Var173()},
			{"174", new Var174()},
			{"175", new Var174()},
			{"204", new Var204()},
			{"205", new Var204()},
			{"206", new Var204()},
			{"213", new Var213()},
			{"214", new Var214()},
			{"215", new Var215()},
			{"216", new Var215()},
			{"218", new Var218()},
			{"224", new Var224()},
			{"289", new Var204()},
			{"290", new Var204()},
			{"291", new Var204()},
			{"325", new Var325()},
			{"339", new Var325()},
			{"573", new A136VariationBlock()},
			{"574", new A136VariationBlock()},
			{"575", new A136VariationBlock()},
			{"576", new A136VariationBlock()},
			{"577", new A136VariationBlock()},
			{"578", new A136VariationBlock()},
			{"579", new A136VariationBlock()},
			{"580", new A136VariationBlock()},
			{"581", new A136VariationBlock()},
		};

		public VariationsManagerM3(DependenciesM3 dependencies) => DEPENDECIES = dependencies;

		public Motor3_controller.Statement GenerateVariation(string variationId) => VARIATIONS[variationId].GenerateVariation(variationId, DEPENDECIES);

		public void Help(string variationId, bool calledByHelper) => VARIATIONS[variationId].Help(variationId, calledByHelper);
		
		/// <summary>
		/// Copies the keys into a new list, so a caller can change the returned list without
		/// altering the map.
		/// </summary>
		public List<string> GetVariationIdsForDevtool()
		{
			var ids = new List<string>();
			
			foreach (var id in VARIATIONS)
				ids.Add(id.Key);

			return ids;
		}
	}
}
