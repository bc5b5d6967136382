/*
 * On click this locks interaction and opens the parental panel; any submit result unlocks
 * interaction, and only a successful one shows the disconnect panel.
 */
using UnityEngine.Events;

namespace Core.CityBuilder
{
	public class FamilyPanelButtonSchoolBehaviour : FamilyPanelButtonBehaviour
	{
		protected override void FamilyPanelButtonClicked()
		{
			LockInteraction();
			_parentalPanelController.OnSubmitResult += result =>
			{
				UnlockInteraction();
				if (result)
				{
					_disconnectPanelContent.SetActive(true);
				}
			};
			_parentalPanelController.Show();
		}
	}
}
