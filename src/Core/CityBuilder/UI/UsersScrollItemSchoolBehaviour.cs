/*
 * Logs a school student in when their entry in the user list is clicked, using login data models
 * supplied with the button. The click looks up the model whose user id matches _user's id and
 * authenticates with that model's username and code. The response callback then selects that
 * model's user.
 */
using Core.Game.Entities.UserManagement;
using Core.Game.GameRequests;
using Core.Game.Login;
using Core.Game.Login.AlleraLogin.DataModel;
using Core.Game.Login.Screens;
using UnityEngine;
using UnityEngine.UI;

namespace Core.CityBuilder.UI
{
	public class UsersScrollItemSchoolBehaviour : UsersScrollItemBehaviour
	{
		private AlleraLoginDataModel[] _alleraLoginDataModels;
		/// <summary>
		/// alleraLoginDataModels must be set before any click, since ButtonClicked iterates over
		/// it.
		/// </summary>
		public void SetButtonBehaviour(Button button, User user, GameObject loadingPanel, AlleraLoginDataModel[] alleraLoginDataModels)
		{
			SetButtonBehaviour(button, user, loadingPanel);
			_alleraLoginDataModels = alleraLoginDataModels;
		}

		protected override void ButtonClicked()
		{
			// Stays -1 when no data model matches the user id, and the click is then ignored.
			int targetUser = -1;

			for (int i = 0; i < _alleraLoginDataModels.Length; i++)
			{
				if (_alleraLoginDataModels[i].user.id == _user.id)
				{
					targetUser = i;
					break;

				}
			}

			if (targetUser == -1)
			{
				return;
			}

			// A null username is sent as an empty string, and the code field serves as the
			// password.
			string username = _alleraLoginDataModels[targetUser].user.username ?? string.Empty;
			string password = _alleraLoginDataModels[targetUser].code;

			// The callback selects the user whatever the response status.
			AuthenticationAPIHandler.AuthenticateAccount(username, password, LoginHouseScreenRegister.LoginOptionType.Email, string.Empty, false,
				(LoginResponseStatus response, GameRequestsController.LoginRequests.LoginAccountResponseData data) =>
				{
					SelectUser(_alleraLoginDataModels[targetUser].user);
					return;
				});
		}
	}
}
