/*
 * Form for creating or editing a household user: a name, an icon picked from a sprite library, an
 * educational plan fetched from the server, and a school link option. The static TargetUser
 * chooses the mode, with null meaning create, and must be set before the screen is enabled. On
 * enable the plans are fetched once and cached in a static array, then icon and plan buttons are
 * cloned from the prefab objects under the same parent and the form is filled. On disable the
 * clones are destroyed and the form and TargetUser are cleared. Submitting posts a new user or
 * puts the edited one, then triggers the back button.
 */
using System.Collections.Generic;
using Contents.AppletSelector;
using Core.Game.Data;
using Core.Game.Entities.UserManagement;
using Core.Game.Login.Others;
using Core.Others;
using Core.UI.Settings;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.UI;
using Utils;

namespace Core.Game.Login.Screens
{
    public class ManageUserSettingsScreen : MonoBehaviour
    {
        public static User TargetUser { get; set; } = null;
        /// <summary>
        /// Once fetched, the plans stay cached for the whole process, so later enables skip the
        /// request.
        /// </summary>
        public static EducationalPlan[] AvailableEducationalPlans { get; set; } = null;

        [SerializeField] private UserIconsScriptableObject _userIconsLibrary;
        [SerializeField] private TMP_InputField _nameField;
        [SerializeField] private GameObject _educationalPlanPrefab;
        [SerializeField] private GameObject _iconPrefab;
        [SerializeField] private Button[] _alleraSchoolOptions;
        [SerializeField] private GameObject _addTitle;
        [SerializeField] private GameObject _editTitle;
        [SerializeField] private Button _backButton;
        [SerializeField] private GameObject _loadingPanel;
        [SerializeField] private global::Contents.UI.UtilsUI.JalleViaButton _submitButton;
        private GameObject[] _availableIcons;
        private GameObject[] _availablePlans;

        /// <summary>
        /// -1 means nothing is selected; Update keeps submit disabled while the icon or plan is
        /// missing.
        /// </summary>
        private int _selectedIcon = -1;
        /// <summary>
        /// -1 means none, 0 means not linked and 1 means linked to the school.
        /// </summary>
        private int _selectedSchoolOptions = -1;
        private EducationalPlan _selectedEducationalPlan = null;

        [System.Serializable] private struct ResponseData
        {
            public EducationalPlan[] educationalPlans;
        }

        [System.Serializable] private struct NewUserResponseData
        {
            public User user;
        }

        private struct RequestData
        {
            public string countryCode;
        }

        /// <summary>
        /// Updates the internal elements from the ui
        /// </summary>
        private void UpdateFrontEnd()
        {
            // The buttons must exist before the selections below, because SelectIcon and
            // SelectPlan index into the generated arrays.
            GenerateAvailableIcons();
            GenerateAvailablePlans();
            if(IsNewUser())
            {
                SetNewUserDefaultValues();
                return;
            }

            SetCurrentUserValues();

        }

        /// <summary>
        /// Generates the selectable Icons from a UserIconsScriptableObject
        /// </summary>
        private void GenerateAvailableIcons()
        {
            _availableIcons = new GameObject[_userIconsLibrary.UserIcons.Length];
            for (int i = 0; i < _availableIcons.Length; i++)
            {
                _availableIcons[i] = Instantiate(_iconPrefab, _iconPrefab.transform.parent);
                // Relies on the prefab's Image order from GetComponentsInChildren: the third Image
                // gets the sprite and the second gets the background colour, both taken from the
                // library at the same index.
                _availableIcons[i].GetComponentsInChildren<Image>()[2].sprite = _userIconsLibrary.UserIcons[i];
                _availableIcons[i].GetComponentsInChildren<Image>()[1].color = _userIconsLibrary.IconBackgroundColors[i];
                // Copies i so each listener keeps its own index instead of the loop variable's
                // final value.
                int auxIndex = i;
                _availableIcons[i].GetComponent<Button>().onClick.AddListener(()=> SelectIcon(auxIndex));
                 _availableIcons[i].SetActive(true);
            }
        }

        /// <summary>
        /// Generates the selectable Educational plans from the available Educational Plans
        /// </summary>
        private void GenerateAvailablePlans()
        {
            _availablePlans = new GameObject[AvailableEducationalPlans.Length];
            for (int i = 0; i < _availablePlans.Length; i++)
            {
                _availablePlans[i] = Instantiate(_educationalPlanPrefab, _educationalPlanPrefab.transform.parent);
                // The button label is the translation of the plan's course key.
                _availablePlans[i].GetComponentInChildren<TextMeshProUGUI>().text = Core.TranslationModule.Components.TextTranslator.GetCurrentLanguageValue(AvailableEducationalPlans[i].course.translation, 2, out _, false);
                // Copied per iteration for the same closure reason as the icon index.
                EducationalPlan auxPlan = AvailableEducationalPlans[i];
                _availablePlans[i].GetComponent<Button>().onClick.AddListener(() => SelectPlan(auxPlan));
                _availablePlans[i].SetActive(true);
            }
        }

        /// <summary>
        /// returns a Bool ecncoding if the currentUser is Set as null or does actually has a user set in;
        /// </summary>
        private bool IsNewUser()
        {
            return ManageUserSettingsScreen.TargetUser == null;
        }


        /// <summary>
        /// Sets the default values of the plan to a new user
        /// </summary>
        private void SetNewUserDefaultValues()
        {
            int defaultIconIndex = 0;
            // New users start with the first icon selected.
            SelectIcon(defaultIconIndex);
            _addTitle.SetActive(true);
        }

        /// <summary>
        /// Sets the values to an edit form from the user info
        /// </summary>
        private void SetCurrentUserValues()
        {
            _editTitle.SetActive(true);
            _nameField.text = TargetUser.name;
            // A null icon becomes 0, the first icon.
            SelectIcon(TargetUser.icon.GetValueOrDefault());
            SelectPlan(TargetUser.educationalPlan);
            // Because OnDisable reset the option to -1, this call selects the option rather than
            // toggling it off.
            SelectSchoolOption((!TargetUser.schoolLinked) ? 0 : 1);
        }

        private void OnEnable()
        {
            // Only the first enable in the process calls the server; the loading panel covers the
            // wait.
            if(AvailableEducationalPlans == null)
            {
                _loadingPanel.SetActive(true);
                Dictionary<string, string> data = new Dictionary<string, string>
                {
                    { "countryCode", EncryptedPlayerPrefs.GetString("CountryCode") }
                };
                RequestsController.SendGetRequest(RequestPaths.LoginPaths.GET_EDUCATIONAL_PLANS, data, null, true, (UnityWebRequest request) =>
                {
                    _loadingPanel.SetActive(false);
                    if (request.isHttpError || request.isNetworkError)
                    {
                        // Leaves empty arrays so the cleanup loops in OnDisable have something to
                        // iterate.
                        _availableIcons = _availablePlans = new GameObject[0];
                        ErrorManager.OnError(ErrorManager.ErrorType.httpError, "Unable to get educational plans");
                        return;
                    }
                    AvailableEducationalPlans = JsonUtility.FromJson<ResponseData>(request.downloadHandler.text).educationalPlans;
                    // Drawn only after the plans arrive, since GenerateAvailablePlans reads the
                    // static array.
                    UpdateFrontEnd();
                });
            }
            else
            {
                UpdateFrontEnd();
            }
         
        }

        private void OnDisable()
        {
            // Clean generated values

            foreach (GameObject icon in _availableIcons)
            {
                Destroy(icon);
            }

            foreach (GameObject plan in _availablePlans)
            {
                Destroy(plan);
            }

            _nameField.text = string.Empty;
            _selectedSchoolOptions = _selectedIcon = -1;
            _selectedEducationalPlan = null;
            // Both school option buttons return to the default look for the next use.
            _alleraSchoolOptions[0].GetComponent<SelectableButton>().State = SelectableButton.StateType.defaultState;
            _alleraSchoolOptions[1].GetComponent<SelectableButton>().State = SelectableButton.StateType.defaultState;
            _addTitle.SetActive(false);
            _editTitle.SetActive(false);
            TargetUser = null;
        }

        public void SelectSchoolOption(int schoolOption)
        {
            _alleraSchoolOptions[0].GetComponent<SelectableButton>().State = SelectableButton.StateType.defaultState;
            _alleraSchoolOptions[1].GetComponent<SelectableButton>().State = SelectableButton.StateType.defaultState;
            // Clicking the selected option again deselects it and leaves -1; otherwise the chosen
            // button becomes active. Example: with 1 selected, clicking 1 gives -1 and clicking 0
            // gives 0.
            if (_selectedSchoolOptions != schoolOption)
            {
                _alleraSchoolOptions[schoolOption].GetComponent<SelectableButton>().State = SelectableButton.StateType.activeState;
                _selectedSchoolOptions = schoolOption;
            }
            else
            {
                 _selectedSchoolOptions = -1;
            }
        }

        public void SendRequest()
        {
            _backButton.gameObject.SetActive(false);
            if (TargetUser == null)
            {
                _loadingPanel.SetActive(true);
                // The new user is filled from the form before posting; its id comes back in the
                // response.
                User newUser = new User();
                UpdateUserFromView(newUser);

                _submitButton.LoadingEffect.StartLoadingAnimation();
                RequestsController.SendPostRequest(RequestPaths.SettingsPath.MANAGE_USER, newUser, true, (UnityWebRequest request) =>
                {
                    if (request.isHttpError)
                    {
                        ErrorManager.OnError(ErrorManager.ErrorType.httpError, "Unable to create user");
                        return;
                    }
                    NewUserResponseData userResponse = JsonUtility.FromJson<NewUserResponseData>(request.downloadHandler.text);
                    // Only the id is taken from the server; the rest of the stored user is what
                    // the form produced.
                    newUser.id = userResponse.user.id;
                    _loadingPanel.SetActive(false);
                    _submitButton.LoadingEffect.FinishLoadingAnimation();
                    _backButton.gameObject.SetActive(true);

                    // Adds the user to the local house list so the users list shows it without a
                    // reload, then leaves through the back button's handlers.
                    AccountData.HouseInformation.Users.Add(newUser);
                    _backButton.onClick.Invoke();
                });
            }
            else
            {
                // TargetUser is changed in place before the request is sent.
                UpdateUserFromView(TargetUser);

                _loadingPanel.SetActive(true);
                _submitButton.LoadingEffect.StartLoadingAnimation();
                RequestsController.SendPutRequest(RequestPaths.SettingsPath.MANAGE_USER + "/" + TargetUser.id, TargetUser, true, (UnityWebRequest request) =>
                {
                    if (request.isHttpError)
                    {
                        ErrorManager.OnError(ErrorManager.ErrorType.httpError, "Unable to edit user");
                        return;
                    }
                    _loadingPanel.SetActive(false);
                    _submitButton.LoadingEffect.FinishLoadingAnimation();
                    _backButton.gameObject.SetActive(true);
                    _backButton.onClick.Invoke();
                });
            }
        }


        private void SelectIcon(int iconIndex)
        {
            // Out-of-range indexes are ignored, including every index when no icons were built.
            if (iconIndex < 0 || iconIndex >= _availableIcons.Length) return;
            this._selectedIcon = iconIndex;
            for (int i = 0; i < _availableIcons.Length; i++)
            {
                _availableIcons[i].transform.GetChild(0).localScale = Vector3.one;
            }
            // The selected icon's first child is drawn 1.4 times larger in x and y; every other
            // icon was reset to normal size just above.
            _availableIcons[_selectedIcon].transform.GetChild(0).localScale = new Vector3(1.4f, 1.4f, 1);
        }

        private void SelectPlan(EducationalPlan selectPlan)
        {
            _selectedEducationalPlan = selectPlan;
            int selectedPlanIndex = -1;
            for (int i = 0; i < AvailableEducationalPlans.Length; i++)
            {
                // Plans are matched by codename, not by reference, so the user's plan is
                // highlighted even though it is a different object from the fetched one. The index
                // works because _availablePlans was built in the same order.
                if(AvailableEducationalPlans[i].codename == selectPlan.codename)
                {
                    selectedPlanIndex = i;
                    break;
                }
            }

            // A plan with no matching codename is still stored as selected, but no button is
            // highlighted.
            if (selectedPlanIndex != -1)
            {
                foreach (GameObject plan in _availablePlans)
                {
                    plan.GetComponent<SelectableButton>().State = SelectableButton.StateType.defaultState;
                }
                _availablePlans[selectedPlanIndex].GetComponent<SelectableButton>().State = SelectableButton.StateType.activeState;
            }
        }

        private void Update()
        {
            // While the loading animation runs, the button state is left alone.
            if (!_submitButton.LoadingEffect.IsRunning)
            {
                // Submit needs a non-empty name, an icon and a plan; the school option is not
                // required.
                _submitButton.Interactable = _nameField.text != string.Empty && _selectedIcon > -1 && _selectedEducationalPlan != null;

            }
        }

        private void UpdateUserFromView(User user)
        {
            user.name = _nameField.text;
            user.educationalPlan = _selectedEducationalPlan;
            // Any value other than option 1, including -1, stores schoolLinked as false.
            user.schoolLinked = _selectedSchoolOptions == 1;
            user.icon = _selectedIcon;
            _backButton.interactable = true;
        }
    }
}
