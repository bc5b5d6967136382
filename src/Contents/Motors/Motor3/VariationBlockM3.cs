/*
 * Base for Motor3 variation generators: the public GenerateVariation stores the dependencies,
 * resets statement state, then hands the id to the subclass override.
 */
using UnityEngine;

namespace Contents.Motors.Motor3
{
	public abstract class VariationBlockM3
	{
		protected abstract Motor3_controller.Statement GenerateVariation(string variation);

		protected DependenciesM3 Dependencies { get; private set; }

		/// <summary>
		/// Dependencies is set only here, so Help needs at least one earlier call of this method.
		/// </summary>
		public Motor3_controller.Statement GenerateVariation(string variation, DependenciesM3 depencencies)
		{
			Dependencies = depencencies;
			ResetStatement();
			
			return GenerateVariation(variation);
		}

		public virtual void ResetStatement() {}

		public virtual void Help(string variation, bool calledByHelper)
		{
			Dependencies.Motor3.StartHelp(calledByHelper);
		}
	}
}
